// Stand-in for Unity's scene file, the melee part: the player's melee hand (weaponhandlingscript with its Animator), the
// melee weapons itemdatabase lists as such (katana, crowbar, shovel: meleeweaponscript with one animation controller,
// a short clip per attack trigger carrying the AttackStart / AttackEnd events), the breakable jug (itemdatabase.i.kocsog:
// breakablescript, a breakchilds handle, its gib of the kocsogGib pieces with gibscript), and the crowbar and the jug in
// the start house.
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Melee()
        {
            // the attack animations play on the hand's own object, where their events find weaponhandlingscript
            var hand = playerPrefab.GetComponent<fpscontroller>().meleeWeaponHandle;
            if (hand.anim != null && hand.anim.gameObject != hand.gameObject) Object.DestroyImmediate(hand.anim.gameObject);
            hand.anim = hand.gameObject.AddComponent<Animator>();

            var attacks = new RuntimeAnimatorController { name = "MeleeAttacks", speedParameter = "Speed" };
            attacks.animationClips = System.Array.ConvertAll(new[] { "AttackForward", "AttackLeft", "AttackRight", "AttackBack", "AttackStab" },
                n => new AnimationClip { name = n, length = 0.5f, events = new[] { new AnimationEvent { functionName = "AttackStart", time = 0.15f },
                    new AnimationEvent { functionName = "AttackEnd", time = 0.35f } } });
            MeleeWeapon("katana", new Vector3(0.04f, 0.04f, 1f), 1.2f, attacks, 1.5f, 30f, 0f).hurtFood = true;
            MeleeWeapon("crowbar", new Vector3(0.04f, 0.04f, 0.75f), 2.5f, attacks, 1f, 25f, 0f);
            MeleeWeapon("shovel", new Vector3(0.25f, 0.05f, 1.1f), 2f, attacks, 0.8f, 15f, 1f);
            Jug();
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            Loot(house, "crowbar", new Vector3(-1.7f, 0.1f, -0.5f)); // to the left, a little behind
            Loot(house, "kocsog", new Vector3(-2.6f, 0.3f, -1.6f)); // farther that way
        }

        // A melee weapon: swung (the mouse button, in the right hand) it hits what is in the box before its grip, up to
        // 1.4 m along it (the swing's sweep); speed is the swing's, shovelSpeed digs buried items.
        static meleeweaponscript MeleeWeapon(string name, Vector3 size, float kg, RuntimeAnimatorController attacks, float speed, float damage, float shovelSpeed)
        {
            var g = Item(name, size, kg);
            var m = g.AddComponent<meleeweaponscript>();
            m.p = g.GetComponent<pickupable>();
            m.p.canHoldRightHand = true;
            m.AnimationController = attacks;
            m.attackClips = new[] { new AudioClip() }; m.attackVolume = 1f;
            m.mask = NotPlayer;
            m.speed = speed; m.damage = damage; m.force = 20f; m.shovelSpeed = shovelSpeed;
            m.allparticle = 10f; m.spark = m.sand = m.blood = m.plant = m.wood = 1f;
            m.Trigger = PrefabChild(g, "Trigger").transform;
            m.Trigger.localPosition = new Vector3(0f, 0f, 0.6f);
            m.Trigger.localScale = new Vector3(0.3f, 0.3f, 0.8f); // the box's half extents
            m.T = PrefabChild(g, "Tip").transform;
            m.T.localPosition = new Vector3(0f, 0f, size.z * 0.5f);
            FillTree(g);
            return m;
        }

        // A clay jug (itemdatabase.i.kocsog): a hit of 6 or more breaks it (a swing, a shot, a fall from 1.8 m) into its
        // eleven pieces; a shot at its handle counts as one at the jug. What only touches it (a trigger) leaves it whole.
        static void Jug()
        {
            var g = Item("kocsog", new Vector3(0.3f, 0.45f, 0.3f), 3f);
            var b = g.AddComponent<breakablescript>();
            b.health = 6f; b.noTrigger = true; b.childModifier = 1f;
            b.clips = new[] { new AudioClip() };
            var handle = Add<breakchilds>(g, "Handle");
            handle.transform.localPosition = new Vector3(0.18f, 0.1f, 0f);
            handle.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.2f, 0.1f);
            handle.P = b;
            b.childs = new[] { handle };
            g.GetComponent<tosaveitemscript>().breakable = b;

            // the gib: the pieces, each an item of its own, that gibscript scatters and lets go of
            var gib = Engine.NewPrefab("kocsogGib");
            var main = gib.AddComponent<gibscript>();
            main.gibMain = true;
            main.childs = new Transform[11];
            for (int i = 0; i < 11; i++)
            {
                string n = "kocsogGib" + i.ToString("00");
                var c = Piece(n); // the gib's piece, then the item on its own (itemdatabase's: made last)
                c.transform.SetParent(gib.transform, false);
                c.transform.localPosition = Quaternion.Euler(0f, i * 360f / 11f, 0f) * new Vector3(0.1f, 0.04f * (i % 3) - 0.04f, 0f);
                main.childs[i] = c.transform;
                FillTree(Piece(n));
            }
            FillTree(gib);
            b.Gib = b.reducedGib = gib;
            FillTree(g);
        }

        // A piece of a gib: an item, gone when the player is 100 m away.
        static GameObject Piece(string name)
        {
            var g = Item(name, new Vector3(0.12f, 0.1f, 0.03f), 0.25f);
            var s = g.AddComponent<gibscript>();
            s.distance = true; s.life = 100f;
            return g;
        }

        // mainscript's part that melee hits reach: a hit sound per surface (mainscript.soundHitType); how a gib scatters.
        static void MeleeNumbers(mainscript m)
        {
            m.meleeHitSounds = new mainscript.meleeHitSound[System.Enum.GetNames(typeof(mainscript.soundHitType)).Length];
            for (int i = 0; i < m.meleeHitSounds.Length; i++) m.meleeHitSounds[i] = new mainscript.meleeHitSound { a = new[] { new AudioClip() } };
            m.gibMainChildsRandomRot = 30f; m.gibMainChildsRandomPos = 0.05f; m.gibMainChildsAddForce = 1f; m.gibMainChildsAddTorque = 1f;
        }
    }
}
