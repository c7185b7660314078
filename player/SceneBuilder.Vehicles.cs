// Stand-in for Unity's scene file, the vehicles' part: every vehicle type (itemdatabase.CarType) built by one builder with
// the parts itemdatabase names for its type, each in its slot (doors, bumpers with the plate, hood, trunk, engine, coolant
// tank, meters, glovebox, mirrors, headlights), the car's own lights, switches, body, sounds and debug canvas; the bike's
// pedals and the bus's doors; the part prefabs a saved car is loaded back from; and the sled, the trailer and the siphon
// hose. The start house holds the start cars and hands out a bike, a sled, a trailer, a bus and a hose.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        // A vehicle's frame: where its parts sit (a car's places scaled), its mass, wheel size and springs.
        sealed class Frame
        {
            /// <summary>
            /// Positions are scaled by scale. bike turns on the frame, the pedals and the
            /// balancing. hub is the type of the wheel hubs.
            /// </summary>
            public Vector3 scale; public float mass, radius, spring; public bool bike; public mainscript.kerekagyTypes hub;
            /// <summary>
            /// The bus turns the roof's (0, 1.35, 0.3) into (0, 1.89, 0.72).
            /// </summary>
            public Vector3 At(float x, float y, float z) => Vector3.Scale(new Vector3(x, y, z), scale);
        }

        static readonly Frame CarFrame = new Frame { scale = Vector3.one, mass = 1000f, radius = 0.35f, spring = 35000f, hub = mainscript.kerekagyTypes.car };
        static readonly Frame BusFrame = new Frame { scale = new Vector3(1.4f, 1.4f, 2.4f), mass = 6000f, radius = 0.5f, spring = 200000f, hub = mainscript.kerekagyTypes.bus };
        static readonly Frame BikeFrame = new Frame { scale = new Vector3(0.3f, 1f, 0.5f), mass = 80f, radius = 0.3f, spring = 8000f, bike = true, hub = mainscript.kerekagyTypes.bike };

        /// <summary>
        /// The frame is chosen by prefix: bus01 takes the bus frame. Anything that starts with
        /// neither bus nor bike takes the car frame, random included.
        /// </summary>
        static Frame VehicleFrame(string type) => type.StartsWith("bus") ? BusFrame : type.StartsWith("bike") ? BikeFrame : CarFrame;

        static readonly string[] VehicleTypes = Enum.GetNames(typeof(itemdatabase.CarType));

        // The type a vehicle object is named after (the type's name, or its itemdatabase field: gcar01, gcar01full).
        static string VehicleType(string name)
        {
            // The leading g is dropped and both sides are lower-cased. The longest matching type
            // wins, so gcar10kseat gives car10k, not car10. With no match the answer is random.
            string n = (name.StartsWith("g") ? name.Substring(1) : name).ToLowerInvariant();
            return VehicleTypes.Where(t => n.StartsWith(t.ToLowerInvariant())).OrderByDescending(t => t.Length).FirstOrDefault() ?? "random";
        }

        // The parts itemdatabase names for a type: its fields g<type><role> (the type as written: gcar10Kmh is car10's,
        // gcar10kseat car10k's); where two types start a field, the one that leaves a role other fields have too (gcar02kmh
        // is car02's kmh, gcar02ktrunk car02k's trunk). A variant (car02k) keeps its base's (car02) parts that it does not
        // name itself. Wheels, rims, tyres and hubcaps are the wheels' own.
        static List<(string role, string field)> NamedParts(string type)
        {
            // random and none name no parts.
            if (type == "random" || type == "none") return new List<(string, string)>();
            var own = Owners().Where(o => o.Value.type == type && PartKind(o.Value.role) != null).Select(o => (o.Value.role, field: o.Key)).ToList();
            // The base is the longest other type that this one starts with: car02k's base is
            // car02. The recursion ends because each base is shorter than the type before it.
            var baseType = VehicleTypes.Where(t => t != type && type.StartsWith(t)).OrderByDescending(t => t.Length).FirstOrDefault();
            // Base parts are added only for roles the variant does not name itself.
            if (baseType != null) own.AddRange(NamedParts(baseType).Where(p => !own.Exists(o => o.role == p.role)));
            // Any engine other than enginediesel drops the diesel one, since both would go into
            // the car's single EngineSlot.
            if (own.Exists(p => PartKind(p.role) == "engine" && p.role != "enginediesel")) own.RemoveAll(p => p.role == "enginediesel"); // one engine in the slot
            return own;
        }

        static Dictionary<string, (string type, string role)> owners;
        static Dictionary<string, (string type, string role)> Owners()
        {
            // Built on the first call and kept for every later one.
            if (owners != null) return owners;
            // For each field, every type that the name after the g starts with (random and none
            // aside) becomes a candidate. The match is case-sensitive and the longest types come
            // first. The rest of the name, lower-cased, is that candidate's role.
            var candidates = typeof(itemdatabase).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("g")).ToDictionary(f => f.Name,
                f => VehicleTypes.Where(t => t != "random" && t != "none" && f.Name.Substring(1).StartsWith(t)).OrderByDescending(t => t.Length)
                    .Select(t => (type: t, role: f.Name.Substring(1 + t.Length).ToLowerInvariant())).ToList());
            // A role that some field yields from a single candidate counts as a real role.
            var known = new HashSet<string>(candidates.Values.Where(c => c.Count == 1).Select(c => c[0].role));
            owners = new Dictionary<string, (string, string)>();
            foreach (var kv in candidates.Where(kv => kv.Value.Count > 0))
                owners[kv.Key] = kv.Value.FirstOrDefault(c => known.Contains(c.role)) is var k && k.type != null ? k : kv.Value[0];
            return owners;
        }

        // What a named part is, by its role: null for what is not a part in a slot of the vehicle.
        static string PartKind(string role)
        {
            // The checks run in order and the first match wins, so slidedoor has to be caught
            // before the EndsWith("door") rule. The wheel words are tested with Contains, so any
            // role that holds one of them is no slot part.
            if (role == "" || role.StartsWith("full") || role.StartsWith("utanfuto") || role == "tank2"
                || new[] { "wheel", "tire", "rim", "felni", "hubcap", "gumi" }.Any(role.Contains)) return null;
            if (role.Contains("tank")) return null; // the fuel tank is built in (CarParts), its fluids saved with the vehicle
            if (role == "slidedoor") return "slidedoor";
            if (role.EndsWith("door") || role.EndsWith("ajto")) return "door";
            if (role.Contains("bumper")) return "bumper";
            if (role.StartsWith("engine")) return "engine";
            if (role == "coolant") return "coolant";
            if (role.Contains("kmh") || role.Contains("rpm") || role.Contains("mph") || role.Contains("tacho") || role == "temp") return "meter";
            if (role.StartsWith("headlight") || role == "lamp") return "headlight";
            if (role.Contains("mirror")) return "mirror";
            return "part";
        }

        // itemdatabase's item ids by field name, as ItemInit tables them.
        static Dictionary<string, int> itemIds;
        /// <summary>
        /// Filled once. A probe itemdatabase gets a distinct marker prefab in every GameObject
        /// field, ItemInit places the markers, and each marker's index in items becomes that
        /// field's id. Index 0 and gerror are skipped. A field ItemInit never places, or an unknown
        /// name, gives 0. If one marker sits at two indices, the later index wins.
        /// </summary>
        static int ItemId(string field)
        {
            if (itemIds == null)
            {
                var probe = Engine.NewPrefab("ItemIdProbe").AddComponent<itemdatabase>();
                var marks = new Dictionary<GameObject, string>();
                foreach (var f in typeof(itemdatabase).GetFields())
                    if (f.FieldType == typeof(GameObject)) { var m = Engine.NewPrefab(f.Name); f.SetValue(probe, m); marks[m] = f.Name; }
                probe.ItemInit();
                itemIds = new Dictionary<string, int>();
                for (int i = 1; i < probe.items.Length; i++) if (marks.TryGetValue(probe.items[i], out var n) && n != "gerror") itemIds[n] = i;
            }
            return itemIds.TryGetValue(field, out var id) ? id : 0;
        }

        // After the start cars and their saved prefabs (SaveableStartCars): the named parts' prefabs that a saved vehicle's
        // slots are loaded back from, the whole bikes and buses (itemdatabase's g<type>full), the vehicles' save records, the
        // sled, the trailer and the hose.
        static void Vehicles()
        {
            // dbPrefabs must already hold an entry for every field used here; its indexer throws
            // on a missing key.
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            var fields = typeof(itemdatabase).GetFields().ToDictionary(f => f.Name);
            foreach (var type in VehicleTypes)
            {
                // The two default headlights are appended for every type. The partscript check
                // builds each prefab once and leaves any entry that already carries a partscript
                // as it is.
                foreach (var (role, field) in NamedParts(type).Append(("headlight", "gmediumroundheadlight")).Append(("headlight", "gbusheadlight")))
                    if (dbPrefabs[fields[field]].GetComponent<partscript>() == null)
                    {
                        dbPrefabs[fields[field]] = NamedPart(Engine.NewPrefab(field), FieldType(field), role, field).gameObject;
                        FillTree(dbPrefabs[fields[field]]);
                    }
                // Matched against g<type>full without regard to case.
                var full = fields.Values.FirstOrDefault(f => string.Equals(f.Name, "g" + type + "full", StringComparison.OrdinalIgnoreCase));
                if (full == null || !type.StartsWith("b")) continue; // the whole bikes and buses that spawners hand out
                var car = Engine.NewPrefab(full.Name);
                Car(car);
                FillTree(car);
                // CarIds is indexed by the type's enum value.
                ToSave(car, CarIds[(int)Enum.Parse(typeof(itemdatabase.CarType), type)]); // saved as the bare car and its parts
                dbPrefabs[full] = car;
            }
            dbPrefabs[fields["gutanfuto"]] = Trailer("gutanfuto");
            dbPrefabs[fields["gutanfutofull"]] = Trailer("gutanfutofull");
            Sled(); Hose();
            var startCars = house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars;
            // Every start car and every database prefab holding a carscript gets its save record,
            // including the whole bikes and buses just built.
            foreach (var c in startCars.Concat(dbPrefabs.Values).Select(g => g.GetComponent<carscript>()).Where(c => c != null)) VehicleSave(c);
        }

        // The start house's vehicles, in its fixed spawn beside the start car (so they come after the loot and the buried
        // gold have drawn their random numbers), on its level yard: a trailer and a sled to the left, a bike behind them, a
        // bus to the right, a siphon hose behind; a wire brush by the start car. Each is saved from its start on, as the
        // start car is.
        static void VehicleLoot()
        {
            // Positions are local to the fixed spawn, 0.1 above its ground.
            var spawn = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")].GetComponent<poiScript>().fixedSpawn.transform;
            foreach (var (field, x, z) in new[] { ("gbike01full", -4f, -6.5f), ("gutanfutofull", -5f, 4f), ("gszanko", -3f, -2.5f),
                ("gbus01full", 9f, 6f), ("gleszivocso", 0f, -2.2f), ("gdrotkefe01", 2f, 7.5f) })
            {
                var g = UnityEngine.Object.Instantiate(dbPrefabs[typeof(itemdatabase).GetField(field)], spawn);
                // Renamed to the field, which drops Unity's "(Clone)" suffix.
                g.name = field;
                g.transform.localPosition = new Vector3(x, 0.1f, z);
                g.GetComponent<tosaveitemscript>().manualStart = true;
            }
        }

        // itemdatabase.carTypeToCarID: the item id each vehicle type is saved as.
        static int[] carIds;
        static int[] CarIds
        {
            get
            {
                // Filled once by a probe's CarTypeInit and then kept.
                if (carIds != null) return carIds;
                var probe = Engine.NewPrefab("CarIds").AddComponent<itemdatabase>();
                probe.CarTypeInit();
                return carIds = probe.carTypeToCarID;
            }
        }

        // A vehicle's save record: its named parts' slots (each part saved as an item of its own), its fuel tank, its own
        // switches (not its parts'), its body's wear, its bus doors, its tow hook.
        static void VehicleSave(carscript c)
        {
            var t = c.GetComponent<tosaveitemscript>();
            if (t == null) return;
            // Only slots named Slot_ are recorded, which is why VehicleBody renames the engine
            // slot.
            t.partslotscripts = c.GetComponentsInChildren<partslotscript>(true).Where(s => s.name.StartsWith("Slot_")).ToArray();
            // c.tankslot must hold a part with a tankscript by this point.
            t.tanks = new[] { c.tankslot.part.GetComponent<tankscript>() };
            // Usables inside a part are left to that part's own save record; a door's handle is
            // one of them.
            t.usables = c.GetComponentsInChildren<usablescript>(true).Where(u => u.GetComponentInParent<partscript>() == null).ToArray();
            t.partconditions = new[] { c.condition };
            t.busdoorscript = c.GetComponent<busdoorscripts>();
            if (t.busdoorscript != null) t.busdoorscript.tosave = t; // its doors are sent to the other players by its id
            t.attachTargets = c.GetComponentsInChildren<attachTargetscript>(true);
            foreach (var a in t.attachTargets) a.tosaveitem = t;
        }

        // The rest of a vehicle: its type (a save records it), crash and horn numbers, electronics, the light switch
        // (off, low, high beam), the body's paint and wear, blood, rear lights, centre of mass, the steering wheel, the
        // developer console's speed canvas, the tow hook; a slot for each named part and, in a whole vehicle, the part in
        // it; the bike's pedals and the bus's doors.
        static void VehicleBody(GameObject g, carscript c, string type, bool whole)
        {
            var f = VehicleFrame(type);
            // type must be an exact enum name, case included, or Enum.Parse throws.
            c.carType = (itemdatabase.CarType)Enum.Parse(typeof(itemdatabase.CarType), type);
            c.kerekagyType = f.hub;
            c.crashMultiplier = c.crashBloodMultiplier = c.crashHornMultiplier = c.crashFallOffMultiplier = 1f;
            c.SHornSound = Add<AudioSource>(g, "Horn");
            c.SHornSound.clip = AudioClip.Create("Horn", 4410, 1, 44100, false);
            c.SHornSound.loop = true;
            c.HornPitchMin = 0.9f; c.HornPitchMax = 1.1f; // cold to hot
            c.electronics = Add<electronicsscript>(g, "Electronics");
            c.electronics.maxOutput = 1f;
            c.electronics.lights = new electronicsscript.lightclass[0];
            // the light switch: L turns it off, low, high beam
            c.lightUsable.turnable = true; c.lightUsable.maxTurnState = 2; c.lightUsable.turnText = ls.w.lights;
            c.lightUsable.transform.localPosition = f.At(-0.6f, 1.1f, 0.7f);
            // A 5 cm cube.
            Knob(c.lightUsable, 0.05f);
            // the body: its paint and wear on its shell; the roof's (a bike's frame's) box forwards a repair tool to it
            var shell = Child(g, "Body");
            c.condition = Worn(shell, itemdatabase.repairProperty.femkaszni, "body");
            c.condition.randomStart = true; c.condition.randomMin = 3; c.condition.randomMax = 4; // rusty, for the wire brush
            var roof = Child(g, f.bike ? "Frame" : "Roof"); // a bike's frame, low between its wheels
            // The bike's frame height is not scaled; the car's roof is.
            roof.transform.localPosition = f.bike ? new Vector3(0f, 0.5f, 0f) : f.At(0f, 1.35f, 0.3f);
            var roofBox = roof.AddComponent<BoxCollider>();
            // The box is 1.5 x 0.05 x 1.2 on a car and 2.1 x 0.07 x 2.88 on the bus.
            roofBox.isTrigger = true; roofBox.size = Vector3.Scale(new Vector3(1.5f, 0.05f, 1.2f), f.scale);
            roof.AddComponent<partconditionforward>().condition = c.condition;
            c.blood = Add<washtriggerscript>(g, "Blood"); // the windscreen's blood after a bad crash, washed off
            c.blood.CleanProperty = itemdatabase.cleanProperty.blood;
            c.blood.objects = new GameObject[0];
            c.blood.gameObject.SetActive(false);
            c.SBlood01 = new AudioClip();
            RearLights(g, c, f);
            var com = g.AddComponent<setcenterofmass>();
            com.T = Child(g, "CenterOfMass").transform;
            com.T.localPosition = f.At(0f, 0.3f, 0f);
            com.R = c.RB; com.car = c;
            // the steering wheel: the look ray finds it as the car to drive
            c.TsteerWheel = Child(g, "SteeringWheel").transform;
            c.TsteerWheel.localPosition = f.At(-0.3f, 1.3f, 0.6f);
            var dt = c.TsteerWheel.gameObject.AddComponent<drivetriggerscript>();
            dt.Car = c;
            var wheelBox = dt.gameObject.AddComponent<BoxCollider>();
            // Not scaled: every frame gets the same 30 cm box.
            wheelBox.isTrigger = true; wheelBox.size = new Vector3(0.3f, 0.3f, 0.1f);
            // the developer console's speed canvas (console setting kmh)
            var canvas = Child(g, "DebugCanvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<carDebugCanvScript>().car = c;
            c.debugCanvas = canvas;
            var hook = Child(g, "TowHook").AddComponent<attachTargetscript>(); // a trailer's grip hitches here
            // On the bus this ends up at z -5.76 (-2.4 x 2.4).
            hook.transform.localPosition = f.At(0f, 0.5f, -2.4f);
            hook.tipus = new[] { "towhook" };
            hook.target = hook.transform;
            var hookBox = hook.gameObject.AddComponent<BoxCollider>();
            hookBox.isTrigger = true; hookBox.size = new Vector3(0.2f, 0.2f, 0.2f);

            // the named parts, each in its slot
            var named = NamedParts(type);
            // A type that names no headlight gets a default left and right pair, using the bus
            // headlight for buses.
            if (!named.Exists(p => PartKind(p.role) == "headlight"))
                foreach (var side in new[] { "headlightl", "headlightr" }) named.Add((side, type.StartsWith("bus") ? "gbusheadlight" : "gmediumroundheadlight"));
            rendszamscript front = null, rear = null;
            var meters = new List<carscript.kmhslottype>();
            foreach (var (role, field) in named)
            {
                string kind = PartKind(role), owner = FieldType(field), fit = field == "gmediumroundheadlight" || field == "gbusheadlight" ? "headlight" : role; // the default headlights fit either side
                // The part's place among the parts of its kind, in list order: the third meter
                // gets index 2.
                int index = named.FindAll(p => PartKind(p.role) == kind).FindIndex(p => p.role == role);
                var at = PartPlace(kind, role, index);
                // The engine reuses the car's own EngineSlot. Every other slot is new, with a box
                // at 90% of the part's size; a bumper's slot is 1.62 x 0.27 x 0.18.
                var slot = kind == "engine" ? c.EngineSlot : VehicleSlot(g, "Slot_" + role, f.At(at.x, at.y, at.z), owner, fit, PartSize(SizeKind(kind, role)) * 0.9f);
                // Renamed so that VehicleSave's Slot_ filter records it.
                if (kind == "engine") { slot.maintipus = new[] { owner }; slot.name = "Slot_" + role; }
                if (kind == "coolant") c.coolantSlot = slot;
                if (kind == "headlight") c.headlights.Add(slot);
                if (kind == "meter") meters.Add(new carscript.kmhslottype { slots = new[] { slot }, types = new[] { "speed", "rpm", "fuel", "temp" }, modifier = 1f });
                // A bare vehicle gets its empty slots only.
                if (!whole) continue;
                var part = NamedPart(Child(slot.gameObject, field), owner, fit, field);
                Mount(slot, part);
                var plate = part.GetComponentInChildren<rendszamscript>();
                // A plate on a bumper whose role starts with f counts as the front plate.
                if (plate != null && role.StartsWith("f")) front = plate; else if (plate != null) rear = plate;
                foreach (var h in part.GetComponentsInChildren<headlightscript>()) h.electronics = c.electronics;
            }
            if (rear != null) rear.sameAsThis = front; // the front plate shows the rear one's number
            c.kmhmeters = meters.ToArray();
            c.CoolantBoil = Add<AudioSource>(g, "CoolantBoil"); c.coolantBoilMaxSound = 1f; c.CoolantSteamMaxRate = 20f;
            if (f.bike) Bike(g, c);
            if (type.StartsWith("bus")) BusDoors(g, c, f);
        }

        // A type menuhandler.RandomStartCar can pick (it has a chance there): the start house holds it whole.
        static bool StartCarType(string type) => typeof(menuhandler).GetField(type + "Chance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null;

        // The type a named part's field belongs to ("" for a part of no type: the round headlight).
        static string FieldType(string field) => Owners().TryGetValue(field, out var o) ? o.type : "";

        // Where a part sits on a car (before the frame's scale): doors at the hinge, meters and glovebox on the dashboard.
        static Vector3 PartPlace(string kind, string role, int i)
        {
            // -1 for the left, 1 for the right, 0 for parts on the middle line.
            float side = role.Contains("left") || role == "lmirror" || role == "headlightl" || role == "trunkl" ? -1f
                : role.Contains("right") || role == "rmirror" || role == "headlightr" || role == "trunkr" ? 1f : 0f;
            switch (kind)
            {
                case "door": case "slidedoor":
                    // The fl, fr, rl and rr prefixes are tested before slide, side and trap.
                    if (role.StartsWith("fl")) return new Vector3(-0.9f, 0.8f, 0.9f);
                    if (role.StartsWith("fr")) return new Vector3(0.9f, 0.8f, 0.9f);
                    if (role.StartsWith("rl")) return new Vector3(-0.9f, 0.8f, -0.1f);
                    if (role.StartsWith("rr")) return new Vector3(0.9f, 0.8f, -0.1f);
                    if (role.Contains("slide")) return new Vector3(0.9f, 0.8f, -0.1f); // a van's sliding door, and its side door opposite
                    if (role.Contains("side")) return new Vector3(-0.9f, 0.8f, -0.1f);
                    if (role.Contains("trap")) return new Vector3(0f, 1.45f, -0.2f);
                    return new Vector3(-0.5f, 0.8f, -2.3f); // at the back, hinged on the left
                case "bumper": return new Vector3(0f, 0.4f, role.StartsWith("f") ? 2.25f : -2.25f);
                case "engine": return new Vector3(0f, 0.6f, 1.5f);
                case "coolant": return new Vector3(0.45f, 0.9f, 1.7f);
                // Meters sit 15 cm apart starting from -0.3, so the fifth one (index 4) sits at
                // 0.3.
                case "meter": return new Vector3(-0.3f + 0.15f * i, 1.15f, 0.9f);
                case "headlight": return new Vector3(0.6f * side, 0.7f, 2.2f);
                case "mirror": return side == 0f ? new Vector3(0f, 1.3f, 0.7f) : new Vector3(side, 1.1f, 0.8f);
            }
            if (role.Contains("hood")) return new Vector3(0f, role.StartsWith("inner") ? 0.9f : 1f, 1.6f);
            if (role.Contains("trunk")) return new Vector3(0.4f * side, 0.75f, -2.3f); // the tailgate, below the trunk's opening
            if (role == "kesztyutarto" || role == "glovebox") return new Vector3(0.35f, 0.9f, 0.9f);
            if (role.Contains("seat")) return new Vector3(0f, 0.45f, -0.7f);
            if (role.Contains("frame")) return new Vector3(0f, 0.25f, 0f);
            // i % 3 - 1 cycles through -1, 0 and 1, so index 4 lands in the middle at x 0.
            return new Vector3(0.3f * (i % 3 - 1), 0.7f, 2f); // grilles, indicators, plates and the like: at the front
        }

        static Vector3 PartSize(string kind) => kind switch
        {
            "door" => new Vector3(0.06f, 0.9f, 1f), "slidedoor" => new Vector3(0.06f, 0.9f, 1f), "bumper" => new Vector3(1.8f, 0.3f, 0.2f),
            "engine" => new Vector3(0.66f, 0.55f, 0.66f), "coolant" => new Vector3(0.25f, 0.25f, 0.2f), "meter" => new Vector3(0.14f, 0.14f, 0.05f),
            "headlight" => new Vector3(0.2f, 0.2f, 0.1f), "mirror" => new Vector3(0.15f, 0.1f, 0.05f), "hood" => new Vector3(1.2f, 0.05f, 0.8f),
            "tailgate" => new Vector3(1.2f, 0.4f, 0.05f), "seat" => new Vector3(1.2f, 0.3f, 0.5f), "frame" => new Vector3(1.2f, 0.1f, 3f), "small" => new Vector3(0.3f, 0.2f, 0.2f),
            _ => new Vector3(0.5f, 0.3f, 0.5f),
        };

        /// <summary>
        /// Only the kind "part" is refined by role. A glovebox falls to PartSize's default of 0.5 x
        /// 0.3 x 0.5, and any other unnamed part to small.
        /// </summary>
        static string SizeKind(string kind, string role) => kind != "part" ? kind : role.Contains("hood") ? "hood" : role.Contains("trunk") ? "tailgate"
            : role.Contains("seat") ? "seat" : role.Contains("frame") ? "frame" : role == "kesztyutarto" || role == "glovebox" ? "part" : "small";

        // A slot on a vehicle for one kind of part: a trigger the look ray finds, empty or full; a mounted part's own boxes
        // are off (disableCollidersOnCraft: the body is the car's).
        static partslotscript VehicleSlot(GameObject car, string name, Vector3 at, string owner, string kind, Vector3 size)
        {
            var s = Add<partslotscript>(car, name);
            s.transform.localPosition = at;
            s.T = s.transform;
            s.maintipus = new[] { owner }; s.tipus = new[] { kind };
            s.disableCollidersOnCraft = true;
            var box = s.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = size;
            return s;
        }

        // A part put in its slot at the start, as the scene holds it (partslotscript.FStart2 crafts it).
        static void Mount(partslotscript slot, partscript part)
        {
            // worldPositionStays is false, so the part sits at the slot's origin. The links run
            // both ways.
            part.transform.SetParent(slot.transform, false);
            slot.part = part; part.slot = slot;
        }

        // A part of a vehicle: the body its slot takes while it is mounted (partslotscript.Craft), the pickup handle, the slot
        // kind it fits, the crash it falls off at, its wear, and for an itemdatabase-named part its save record.
        static partscript VehiclePart(GameObject g, string owner, string kind, Vector3 size, float kg, mainscript.defFallOffChance fall, itemdatabase.repairProperty rp, string field)
        {
            // A size of zero adds no box: a door's panel brings its own, and a tyre has none.
            g.AddComponent<Rigidbody>().mass = kg;
            if (size != Vector3.zero) g.AddComponent<BoxCollider>().size = size;
            var part = Part(g);
            part.maintipus = new[] { owner }; part.tipus = new[] { kind };
            part.fallOffCategory = fall;
            part.condition = Worn(g, rp, kind);
            // A null field leaves the part without a save record.
            if (field != null)
            {
                var t = part.tosaveitem = g.AddComponent<tosaveitemscript>();
                t.id = ItemId(field);
                t.part = part;
                t.partconditions = new[] { part.condition };
            }
            return part;
        }

        // A part's wear and paint (partconditionscript): new to rusty by its repair property, its own materials.
        static partconditionscript Worn(GameObject g, itemdatabase.repairProperty rp, string tipus)
        {
            var c = g.AddComponent<partconditionscript>();
            c.RepairProperty = rp; c.tipus = tipus; c.color = Color.gray;
            // The renderer goes on g itself; Meter and Mirror later pick up this same MeshRenderer
            // with GetComponent.
            c.renderers = new List<Renderer> { g.AddComponent<MeshRenderer>() };
            c.colors = new List<Color> { Color.gray, Color.red, Color.white };
            c.childs = new List<partconditionscript>();
            c.randomTipusok = new partconditionscript.tipusclass[0]; c.randomChildsSet = new partconditionscript[0];
            c.MatList = new List<Material>(); c.MesList = new List<Mesh>(); c.GoList = new List<GameObject>();
            c.defNew = new Material(); c.defUsed = new Material(); c.defMiddle = new Material(); c.defOld = new Material(); c.defRusty = new Material();
            return c;
        }

        // A named part, built by its kind.
        static partscript NamedPart(GameObject g, string owner, string role, string field)
        {
            string kind = PartKind(role);
            // Engines are built by EnginePart and skip everything below.
            if (kind == "engine") return EnginePart(g, owner, field);
            var fall = kind switch
            {
                "door" or "slidedoor" => mainscript.defFallOffChance.door, "bumper" => mainscript.defFallOffChance.bumper,
                "coolant" => mainscript.defFallOffChance.coolant, "meter" => mainscript.defFallOffChance.kmh,
                "headlight" => mainscript.defFallOffChance.headlight, "mirror" => role.StartsWith("f") ? mainscript.defFallOffChance.frontMirror : mainscript.defFallOffChance.sideMirror,
                _ => role.Contains("hood") || role.Contains("trunk") ? mainscript.defFallOffChance.hood : role == "kesztyutarto" ? mainscript.defFallOffChance.kesztyutarto
                    : role.Contains("seat") ? mainscript.defFallOffChance.seat : mainscript.defFallOffChance.none,
            };
            bool doorLike = kind == "door" || kind == "slidedoor";
            // Doors weigh 30 kg, bumpers 15 and anything else 5. Seats wear as leather, meters and
            // headlights take paint only, and the rest use femkaszni.
            var part = VehiclePart(g, owner, role, doorLike ? Vector3.zero : PartSize(SizeKind(kind, role)), doorLike ? 30f : kind == "bumper" ? 15f : 5f, fall,
                role.Contains("seat") ? itemdatabase.repairProperty.leather : kind == "meter" || kind == "headlight" ? itemdatabase.repairProperty.paintOnly : itemdatabase.repairProperty.femkaszni, field);
            var t = part.tosaveitem;
            switch (kind)
            {
                // The x from PartPlace gives the door's side: fl gives -0.9 and opens to +70°,
                // while a trap at x 0 lifts.
                case "door": case "slidedoor": Door(g, t, kind == "slidedoor", PartPlace(kind, role, 0).x); break;
                // The plate sits 0.11 in front of a front bumper, or 0.11 behind a rear one.
                case "bumper": t.rendszam = Plate(g, role.StartsWith("f") ? 0.11f : -0.11f); break;
                case "coolant": Coolant(g, t); break;
                // rpm roles show rpm, temp shows temp, stuff roles show fuel and temp, and any
                // other meter shows all four.
                case "meter": t.meter = Meter(g, role.Contains("rpm") ? new[] { "rpm" } : role == "temp" ? new[] { "temp" } : role.Contains("stuff") ? new[] { "fuel", "temp" } : new[] { "speed", "rpm", "fuel", "temp" }); break;
                case "headlight": Headlight(g); break;
                case "mirror": t.mirrorsStart = new List<mirrorscript> { Mirror(g) }; break;
            }
            return part;
        }

        // A door: hinged at its front edge (door_rot) or sliding back (door_move); E turns its handle (usablescript: closed,
        // open), which inputconnect hands to the hinge or the slide.
        static void Door(GameObject g, tosaveitemscript t, bool slides, float side)
        {
            var u = g.AddComponent<usablescript>();
            u.turnable = true; u.maxTurnState = 1; u.turnText = ls.w.openclose;
            var ic = g.AddComponent<inputconnect>();
            // -1 matches state 0 in turnInput, so the door starts shut.
            ic.value = -1f; // closed
            u.turnInput = new List<usablescript.inputTurnClass>
            {
                new usablescript.inputTurnClass { inputValue = -1f, state = new List<int> { 0 }, turnInput = new List<inputconnect> { ic } },
                new usablescript.inputTurnClass { inputValue = 1f, state = new List<int> { 1 }, turnInput = new List<inputconnect> { ic } },
            };
            var hinge = Child(g, "Hinge");
            var panel = Child(hinge, "Panel");
            // Half of the door's 1 m length behind the hinge, so the hinge sits at the panel's
            // front edge.
            panel.transform.localPosition = new Vector3(0f, 0f, -0.5f);
            panel.AddComponent<BoxCollider>().size = PartSize("door");
            // Moved under the panel so the handle swings or slides with it.
            Knob(u, 0f).transform.SetParent(panel.transform, false); // the handle E finds, on while the door is mounted
            if (slides)
            {
                var m = ic.Sdoor_move = g.AddComponent<door_move>();
                m.input = -1f; m.speed = 1f; m.door = panel.transform;
                m.t0 = Child(hinge, "Closed").transform; m.t0.localPosition = panel.transform.localPosition;
                // Open lies 0.1 further out and 0.8 further back than Closed.
                m.t1 = Child(hinge, "Open").transform; m.t1.localPosition = new Vector3(0.1f, 0f, -1.3f);
            }
            else
            {
                var r = ic.Sdoor_rot = hinge.AddComponent<door_rot>();
                r.input = r.state = -1f; r.speed = 2f;
                if (side == 0f) { r.axis = Vector3.right; r.max = -60f; } // a hatch lifts
                else { r.axis = Vector3.up; r.max = side < 0f ? 70f : -70f; } // outwards
                t.door_rots = new[] { r };
            }
            t.usables = new[] { u };
        }

        // A switch's box, a trigger the look ray finds (the body's own boxes are the car's to stand on); it is the box
        // usablescript takes for itself (col). A size of 0: a door's handle, as big as the door.
        static BoxCollider Knob(usablescript u, float size)
        {
            // A positive size puts a cube on the usable itself. A size of 0 puts a door-sized box
            // (0.06 x 0.9 x 1) on a new Handle child.
            var box = size > 0f ? u.gameObject.AddComponent<BoxCollider>() : Child(u.gameObject, "Handle").AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size > 0f ? Vector3.one * size : PartSize("door");
            u.col = box;
            return box;
        }

        // A licence plate on a bumper: its number (rendszamscript, random at first) on a text.
        static rendszamscript Plate(GameObject bumper, float z)
        {
            var p = Add<rendszamscript>(bumper, "Plate");
            p.transform.localPosition = new Vector3(0f, 0.05f, z);
            p.text = Add<TextMeshPro>(p.gameObject, "Text");
            return p;
        }

        // The coolant tank: 5 litres of water it cools the engine with (coolantTankscript), its fan and its cap.
        static void Coolant(GameObject g, tosaveitemscript t)
        {
            var ct = g.AddComponent<coolantTankscript>();
            ct.condition = g.GetComponent<partconditionscript>();
            ct.coolant = Add<tankscript>(g, "Water");
            // 5 l of water in a 5 l tank, so it starts full.
            ct.coolant.F = Fluids(5f, (mainscript.fluidenum.water, 5f));
            ct.maxValue = 20f; ct.maxFanValue = 20f; ct.maxFanSpeed = 720f; ct.maxFluidLoss = 0.2f;
            // The fan comes on at 95 and goes off at 85, a 10 degree gap.
            ct.minThermostatTemp = 70f; ct.maxThermostatTemp = 90f; ct.fanOnTemp = 95f; ct.fanOffTemp = 85f;
            ct.Fan = Child(g, "Fan").transform;
            var cap = Add<tankcapscript>(g, "Cap");
            cap.transform.localPosition = new Vector3(0f, 0.15f, 0f);
            // Turned -90° about x, so the cap's forward axis points up.
            cap.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            var box = cap.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = new Vector3(0.1f, 0.1f, 0.1f);
            cap.col = box; cap.Tank = ct.coolant; cap.valve = 1f; cap.radius = 1f; cap.defPourAngle = 90f; cap.noPour = true;
            t.tanks = new[] { ct.coolant }; t.tankcapscripts = new[] { cap };
        }

        // A meter (meterscript): a needle (mutatoscript) for each of its values, and the warning lamps (ledkijelzoscript).
        static meterscript Meter(GameObject g, string[] tipus)
        {
            var m = g.AddComponent<meterscript>();
            m.R = g.GetComponent<MeshRenderer>();
            m.mutatok = new List<meterscript.meterstuff>();
            m.szamlapok = new List<meterscript.szamlap>();
            for (int i = 0; i < tipus.Length; i++)
            {
                var n = Add<mutatoscript>(g, "Needle_" + tipus[i]);
                n.P = m; n.i = i; n.R = n.gameObject.AddComponent<MeshRenderer>();
                n.mutato = Child(n.gameObject, "Pointer").transform;
                n.Z = true; n.minAngle = 0f; n.maxAngle = -270f;
                // Full scale per type: speed 200, rpm 8000, fuel 60, and 150 for anything else.
                n.maxValue = tipus[i] switch { "speed" => 200f, "rpm" => 8000f, "fuel" => 60f, _ => 150f };
                m.mutatok.Add(new meterscript.meterstuff { tipus = tipus[i], mutato = n });
            }
            var leds = new List<ledkijelzoscript>();
            // Warning lamps go only on a meter that shows speed.
            foreach (var v in tipus.Contains("speed") ? new[] { "oil", "fuel", "battery", "headlight", "headlight2", "handbrake", "temp" } : new string[0])
            {
                var l = Add<ledkijelzoscript>(g, "Led_" + v);
                l.vname = v; l.multiplier = 1f;
                l.leds = new List<ledkijelzoscript.led> { new ledkijelzoscript.led { r = l.gameObject.AddComponent<MeshRenderer>(), on = new Material(), off = new Material(),
                    minValue = v == "temp" ? 120f : 0.5f, maxValue = float.MaxValue } };
                leds.Add(l);
            }
            m.leds = leds.ToArray();
            return m;
        }

        // A headlight: off, low and high beam (headlightscript states 0-2), its light and glass for each, fading in 0.1 s.
        static void Headlight(GameObject g)
        {
            var h = g.AddComponent<headlightscript>();
            h.energyMove = 10f;
            h.MOFF = new Material();
            h.states = new List<headlightscript.lightState>();
            for (int i = 0; i < 3; i++)
            {
                // State i has intensity i. State 0 gets no light and no material.
                var s = new headlightscript.lightState { intensity = i, Ls = new List<Light>(), Rs = new List<Renderer>(), defLColors = new List<Color>() };
                if (i > 0)
                {
                    s.L = Add<Light>(g, i == 1 ? "LowBeam" : "HighBeam");
                    // The low beam reaches 30 and the high beam 60.
                    s.L.type = LightType.Spot; s.L.range = 30f * i;
                    s.R = s.L.gameObject.AddComponent<MeshRenderer>();
                    s.M = new Material();
                }
                h.states.Add(s);
            }
        }

        // A mirror (mirrorscript): its glass and the camera that renders what it shows.
        static mirrorscript Mirror(GameObject g)
        {
            var m = g.AddComponent<mirrorscript>();
            var cam = Add<Camera>(g, "MirrorCam");
            cam.gameObject.AddComponent<camscript>().cam = cam;
            m.M = new mainscript.mirror { R = g.GetComponent<MeshRenderer>(), T = g.transform, C = cam, CT = cam.transform };
            return m;
        }

        // A wheel's tyre (gumiscript): its radius and grip, its wear.
        static void Tyre(partslotscript slot, string type, float radius)
        {
            slot.T = slot.transform;
            slot.maintipus = new string[0]; slot.tipus = new[] { "tyre" };
            // No box and no save record, since the tyre sits inside the wheel's box.
            var part = VehiclePart(Child(slot.gameObject, "TyreRubber"), type, "tyre", Vector3.zero, 8f, // inside the wheel's box
                mainscript.defFallOffChance.gumi, itemdatabase.repairProperty.gumi, null);
            // Cleared after VehiclePart set it, so the tyre names no vehicle type.
            part.maintipus = new string[0];
            var gumi = part.gameObject.AddComponent<gumiscript>();
            gumi.pc = part.condition; gumi.radius = radius; gumi.slip1 = gumi.slip2 = 1f;
            Mount(slot, part);
        }

        // A wheel's look at the ground (talajnezo): dust and the ground, spring and skid sounds.
        static void Ground(WheelCollider w, carscript c)
        {
            var t = Add<talajnezo>(w.gameObject, "Ground");
            t.W = w; t.Car = c; t.RB = c.RB; t.LM = NotPlayer; t.rateM = 1f;
            t.grasss = new List<ParticleSystem>();
            foreach (var n in new[] { "GroundSource", "SpringSource", "SlideSource" })
            {
                var a = Add<AudioSource>(t.gameObject, n);
                a.clip = AudioClip.Create(n, 4410, 1, 44100, false);
                // The fields are set by name. Each of the three names must match a public field of
                // talajnezo, or GetField returns null and SetValue throws.
                typeof(talajnezo).GetField(n).SetValue(t, a);
            }
        }

        // The rear lights (rearlights, on the car, where a hitched trailer finds them): tail lamps with the headlights, brake
        // lamps and lights, reverse lamps and lights, at the back.
        static void RearLights(GameObject g, carscript c, Frame f)
        {
            var r = g.AddComponent<rearlights>();
            r.car = c;
            var back = Child(g, "RearLights");
            back.transform.localPosition = f.At(0f, 0.7f, -2.25f);
            Renderer[] Lamps(string n) => new Renderer[] { Add<MeshRenderer>(back, n + "L"), Add<MeshRenderer>(back, n + "R") };
            r.HLamp = Lamps("Tail"); r.FLamp = Lamps("Brake"); r.RLamp = Lamps("Reverse");
            r.FLight = new[] { Add<Light>(back, "BrakeLight").gameObject };
            r.RLight = new[] { Add<Light>(back, "ReverseLight").gameObject };
        }

        // The bike's pedals (bikepedalscript): sitting on it, the throttle key pedals the rear wheel; the cranks turn.
        static void Bike(GameObject g, carscript c)
        {
            var b = c.bikepedal = Add<bikepedalscript>(g, "Pedals");
            b.transform.localPosition = new Vector3(0f, 0.45f, 0f);
            // ToArray copies the wheels as they stand now.
            b.WHDriven = c.WHDriven.ToArray(); b.DrivenWheelSlots = c.DrivenWheelSlots.ToArray();
            b.seat = g.GetComponentInChildren<seatscript>(true);
            b.playerUse = true;
            b.Axis = new[] { Child(b.gameObject, "Crank").transform };
            b.pedals = new[] { Child(b.Axis[0].gameObject, "PedalL").transform, Child(b.Axis[0].gameObject, "PedalR").transform };
            b.pedalsInverse = new Transform[0]; b.pedalFeetHolder = new Transform[0]; b.pedalAxisIndex = new int[0];
            b.ratio = 3f; b.pedalingSpeedModifier = 6f; b.pedalInputDebounce = 0.5f; b.gas_press = b.gas_tap = 1f;
            c.balanced = true; c.balanceP = 200f; c.balanceD = 20f; c.balanceMaxForce = 2000f; // it keeps itself upright
            // its handlebar (pushgripable): standing beside the bike, F at it takes it (push and steer) and walks the bike
            var bar = Add<pushgripable>(g, "Handlebar");
            bar.transform.localPosition = new Vector3(0f, 1.1f, 0.45f);
            var barBox = bar.gameObject.AddComponent<BoxCollider>();
            barBox.isTrigger = true; barBox.size = new Vector3(0.6f, 0.15f, 0.15f);
            bar.HT = Child(bar.gameObject, "Grip").transform; // the left grip, where a hand holds it
            bar.HT.localPosition = new Vector3(-0.3f, 0f, 0f);
            bar.car = c;
            c.pushgrip = new[] { bar };
        }

        // The bus's front door: two leaves (busdooropenscript) that a button by the door opens and closes (busdoorscripts),
        // and the entry's box stretched between the leaves' edges (dinamiccolliderforbus).
        static void BusDoors(GameObject g, carscript c, Frame f)
        {
            var bd = g.AddComponent<busdoorscripts>();
            bd.electronics = c.electronics;
            var button = Add<usablescript>(g, "DoorButton");
            button.transform.localPosition = f.At(1.05f, 0.9f, 1.6f);
            button.turnable = true; button.maxTurnState = 1; button.turnText = ls.w.openclose;
            Knob(button, 0.15f);
            var leaves = new busdooropenscript[2];
            var edges = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                var l = leaves[i] = Add<busdooropenscript>(g, "DoorLeaf" + i);
                // On the bus the hinges sit at z 3.12 and 1.68. The edges, each 0.7 toward the
                // other, meet near 2.4, where the entry box sits.
                l.transform.localPosition = f.At(0.9f, 0.8f, i == 0 ? 1.3f : 0.7f);
                l.closed = Vector3.zero; l.opened = new Vector3(0f, i == 0 ? 90f : -90f, 0f);
                l.minspeed = l.maxspeed = 4f; l.minTime = 0.5f; l.sounds = new[] { new AudioClip() };
                var leaf = Child(l.gameObject, "Leaf");
                // Each leaf's box centre is half of its 0.7 width away from the hinge.
                leaf.transform.localPosition = new Vector3(0f, 0f, i == 0 ? -0.35f : 0.35f);
                var leafBox = leaf.AddComponent<BoxCollider>();
                leafBox.isTrigger = true; leafBox.size = new Vector3(0.05f, 1.6f, 0.7f);
                edges[i] = Child(l.gameObject, "Edge").transform;
                edges[i].localPosition = new Vector3(0f, 0f, i == 0 ? -0.7f : 0.7f);
            }
            bd.doors = new[] { new busdoorscripts.busdoor { Usign = new usablescript[0], Uopen = new usablescript[0], Uclose = new usablescript[0],
                UBoth = new[] { button }, Rbs = new Renderer[0], Rbc = new Renderer[0], doors = leaves } };
            var gap = g.AddComponent<dinamiccolliderforbus>();
            var entry = Child(g, "Entry").AddComponent<BoxCollider>();
            entry.transform.localPosition = f.At(0.9f, 0.8f, 1f);
            entry.isTrigger = true; entry.size = new Vector3(0.5f, 1.6f, 0f);
            gap.cols = new List<dinamiccolliderforbus.col> { new dinamiccolliderforbus.col { collider = entry, t1 = edges[0], t2 = edges[1] } };
        }

        // The trailer (utanfutoscript): a box on two free-rolling wheels (wheeltorque), its brake lever, its rear lights that
        // show the towing car's, and its grip at the front (attachgripscript): a handle, jointed to the trailer, that the
        // player carries to a car's tow hook.
        static GameObject Trailer(string field)
        {
            var g = Engine.NewPrefab(field);
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 300f;
            var body = g.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.7f, 0f); body.size = new Vector3(1.6f, 0.6f, 2.6f);
            var u = g.AddComponent<utanfutoscript>();
            u.RB = rb; u.brakeForce = 2000f;
            u.CenterOfMass = Child(g, "CenterOfMass").transform;
            u.CenterOfMass.localPosition = new Vector3(0f, 0.5f, 0f);
            u.CenterOfMassAttached = Child(g, "CenterOfMassAttached").transform;
            // When hitched, the centre of mass moves 0.6 forward, toward the grip.
            u.CenterOfMassAttached.localPosition = new Vector3(0f, 0.5f, 0.6f);
            u.brake = Add<usablescript>(g, "Brake");
            u.brake.transform.localPosition = new Vector3(0.5f, 0.7f, 1.4f);
            u.brake.turnable = true; u.brake.maxTurnState = 1; u.brake.turnText = ls.w.turn;
            Knob(u.brake, 0.1f);
            u.wheels = new List<WheelCollider>();
            foreach (var x in new[] { -0.9f, 0.9f })
            {
                var w = Add<WheelCollider>(g, x < 0f ? "WheelL" : "WheelR");
                w.transform.localPosition = new Vector3(x, 0.35f, -0.3f);
                w.radius = 0.3f; w.suspensionDistance = 0.2f;
                w.suspensionSpring = new JointSpring { spring = 15000f, damper = 2000f, targetPosition = 0.5f };
                Add<wheeltorque>(w.gameObject, "Torque").C = w;
                u.wheels.Add(w);
            }
            var r = Add<rearlights>(g, "RearLights");
            r.transform.localPosition = new Vector3(0f, 0.6f, -1.3f);
            r.utanfuto = u;
            // The trailer uses one renderer for the tail, brake and reverse lamps.
            r.HLamp = r.FLamp = r.RLamp = new Renderer[] { Add<MeshRenderer>(r.gameObject, "Lamps") };
            r.FLight = new[] { Add<Light>(r.gameObject, "BrakeLight").gameObject };
            r.RLight = new[] { Add<Light>(r.gameObject, "ReverseLight").gameObject };
            var t = g.AddComponent<tosaveitemscript>();
            t.id = ItemId("gutanfuto"); t.RB = rb; t.usables = new[] { u.brake };
            var grip = t.attachgrip = g.AddComponent<attachgripscript>();
            grip.tosaveitem = t; grip.utanfuto = u; grip.grips = new attachgripscript[0];
            grip.GripPos = Child(g, "GripPos").transform;
            grip.GripPos.localPosition = new Vector3(0f, 0.6f, 1.8f);
            // VgripPos copies the grip's local position as it was set just above.
            grip.fixGripPos = true; grip.VgripPos = grip.GripPos.localPosition;
            var j = g.AddComponent<ConfigurableJoint>();
            // The connected anchor is not worked out automatically, and all three linear axes are
            // locked.
            j.autoConfigureConnectedAnchor = false;
            j.xMotion = j.yMotion = j.zMotion = ConfigurableJointMotion.Locked;
            grip.J = j;
            // Both trailer prefabs share one grip prefab, built on the first call.
            if (trailerGrip == null) trailerGrip = TrailerGrip();
            grip.GripPrefab = trailerGrip;
            FillTree(g);
            UnityEngine.Object.DestroyImmediate(grip.Grip); // instantiated at its start
            grip.Grip = null;
            return g;
        }

        static GameObject trailerGrip;

        // The trailer's grip: carried in the hand, F at a car's tow hook hitches it (attachablescript).
        static GameObject TrailerGrip()
        {
            var g = Engine.NewPrefab("TrailerGrip");
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 5f;
            var box = g.AddComponent<BoxCollider>();
            box.size = new Vector3(0.15f, 0.15f, 0.3f);
            var p = g.AddComponent<pickupable>();
            p.RB = rb; p.canHoldRightHand = false;
            var a = g.AddComponent<attachablescript>();
            a.tipus = new[] { "towhook" }; a.RB = rb; a.C = new List<Collider> { box };
            return g;
        }

        // The sled (szankoScript): a board on two runners, a seat on it; sat on, the throttle pushes it and the steering
        // turns it; loaded heavy enough it slides on its runners by itself.
        static void Sled()
        {
            var g = Item("szanko", new Vector3(0.6f, 0.15f, 1.2f), 10f);
            var s = g.AddComponent<szankoScript>();
            s.rb = g.GetComponent<Rigidbody>();
            s.mass = Mass(g, 10f);
            var seat = Add<seatscript>(g, "Seat");
            seat.transform.localPosition = new Vector3(0f, 0.2f, -0.2f);
            var box = seat.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = new Vector3(0.5f, 0.4f, 0.6f);
            seat.sitPos = seat.transform;
            s.seats = new[] { seat };
            // The runners are 0.5 apart, each a 0.1 wheel with 5 cm of travel.
            s.wheels = new[] { -0.25f, 0.25f }.Select(x =>
            {
                var w = Add<WheelCollider>(g, x < 0f ? "RunnerL" : "RunnerR");
                w.transform.localPosition = new Vector3(x, 0.1f, 0f);
                w.radius = 0.1f; w.suspensionDistance = 0.05f;
                w.suspensionSpring = new JointSpring { spring = 2000f, damper = 250f, targetPosition = 0.5f };
                return w;
            }).ToArray();
            s.cols = new Collider[] { g.GetComponent<BoxCollider>() };
            s.source = g.AddComponent<AudioSource>();
            s.source.clip = AudioClip.Create("Sled", 4410, 1, 44100, false);
            s.source.loop = true; // started once as it is sat on, its volume set by the speed
            s.slideAboveMass = 50f; s.moveForce = 300f; s.maxSpeed = 6f; s.velocityForwardLerp = 2f; s.turnForce = 1f; s.angularVelocityLerp = 2f;
            s.soundMinSpeed = 0.5f; s.soundMaxSpeed = 6f; s.soundMaxVolume = 1f; s.soundMinPitch = 0.8f; s.soundMaxPitch = 1.2f; s.soundPitchMaxSpeed = 6f;
            var com = g.AddComponent<setcenterofmass>();
            com.T = Child(g, "CenterOfMass").transform; com.R = s.rb; com.szan = s;
            g.GetComponent<tosaveitemscript>().seats = new[] { seat };
            FillTree(g);
        }

        // The siphon hose (tubescript): a coil carried in the hand whose two ends, jointed to it, go onto tank caps (F at a
        // cap); fuel runs through it from the higher tank into the lower one.
        static void Hose()
        {
            var g = Item("leszivocso", new Vector3(0.25f, 0.08f, 0.25f), 1f);
            var coil = g.AddComponent<tubescript>();
            coil.isMain = true; coil.p = coil.mainPickupable = g.GetComponent<pickupable>();
            coil.RB = g.GetComponent<Rigidbody>(); coil.C = g.GetComponent<BoxCollider>();
            coil.Graphic = Child(g, "Coil");
            tubescript End(string name, float x)
            {
                var e = Child(g, name);
                e.transform.localPosition = new Vector3(x, 0f, 0f);
                var rb = e.AddComponent<Rigidbody>();
                rb.mass = 0.2f;
                var t = e.AddComponent<tubescript>();
                t.RB = rb; t.C = e.AddComponent<BoxCollider>(); ((BoxCollider)t.C).size = new Vector3(0.04f, 0.04f, 0.08f);
                t.p = e.AddComponent<pickupable>(); t.mainPickupable = coil.p; t.Graphic = Child(e, "Graphic");
                t.breakForce = float.PositiveInfinity; t.tubes = new List<tubescript>();
                t.owncap = Add<tankcapscript>(e, "Mouth"); // pours what the other end draws
                t.owncap.radius = 0.5f; t.owncap.defPourAngle = 90f; t.owncap.maxSpeed = 2f; t.owncap.maxRate = 50f;
                var j = e.AddComponent<ConfigurableJoint>(); // hangs on the coil till it goes onto a cap
                j.connectedBody = coil.RB;
                j.xMotion = j.yMotion = j.zMotion = ConfigurableJointMotion.Locked;
                return t;
            }
            // The ends sit 0.15 to either side of the coil, 0.3 apart.
            coil.T1 = End("End1", -0.15f);
            coil.T2 = End("End2", 0.15f);
            coil.tubes = new List<tubescript> { coil.T1, coil.T2 };
            FillTree(g);
        }
    }
}
