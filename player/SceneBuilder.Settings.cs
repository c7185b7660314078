// Stand-in for the scene's settings screen, game mode window and outfit editor: the widgets' events as the inspector wires
// them, the dropdowns' option words, the control-row and outfit-button prefabs, the outfit characters' segments, and the
// main menu's language picker.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Builds the settings screen, the game mode window and the outfit editor. Every custom
        /// widget is created before the passes further down add the uGUI components, so those
        /// passes reach the new widgets as well.
        /// </summary>
        static void SettingsScreen(GameObject root, settingsscript st, gamemodesettingsscript gs)
        {
            // the tabs start closed; the outfit editor and the control rows live in theirs
            foreach (var tab in new[] { st.tabGraphics, st.tabControls, st.tabSteeringWheel, st.tabMisc, st.tabPlayer }) tab.obj[0].SetActive(false);
            var sp = st.playerOutfitSettings;
            // worldPositionStays is false, so the panel keeps its local layout under the player
            // tab.
            sp.transform.SetParent(st.tabPlayer.obj[0].transform, false);
            st.keyPrefab.transform.SetParent(st.tabControls.obj[0].transform, false);
            // Each button hands its own index to Pressed as the stored argument, so button 2 calls
            // Pressed(2).
            for (int i = 0; i < st.keyPrefab.buttons.Length; i++) st.keyPrefab.buttons[i].onClick.AddPersistentListener(st.keyPrefab, nameof(controlsKey.Pressed), i);
            st.IFCustomRadioPath = Child(st.tabMisc.obj[0], "CustomRadioPath").AddComponent<TMP_InputField>();
            st.IFCustomRadioPath.onEndEdit.AddPersistentListener(st, nameof(settingsscript.ChangedCustomRadioPath));

            // the main menu's language picker
            var lang = st.menu.language;
            lang.menu = Child(st.menu.gameObject, "Language").AddComponent<TMP_Dropdown>();
            lang.menu.onValueChanged.AddPersistentListener(lang, nameof(ls.SelectedLanguage));

            // the settings' defaults, the toggles' and defS's alike: graphics on but the fps limit, depth of field and
            // antialiasing; autosave, help texts and crosshair on; no head bob, no wheel (its axes Joy1-5)
            foreach (int i in new[] { 1, 2, 3, 4, 6, 7, 8, 9, 11, 12, 13, 14, 15 }) st.tabGraphics.toggles[i].def = true;
            foreach (int i in new[] { 0, 5, 6 }) st.tabMisc.toggles[i].def = true;
            st.defS = new settingsscript.setting
            {
                BVsync = true, BEnableShadows = true, BMirrors = true, BPostProcessing = true, BEnableSunGlassesEffects = true,
                BReflection = true, BGrass = true, BSmoke = true, BFog = true, BFarTerrain = true, BHeatHaze = true, BCloudShadow = true,
                BSkyObjs = true, BAutoSave = true, BHelp = true, BCrosshair = true,
                CSSteer = "Joy1", CSGas = "Joy2", CSBrake = "Joy3", CSClutch = "Joy4", CSHandBrake = "Joy5",
            };

            // dropdowns: (type, option words, default); resolution, fullscreen and display change the resolution
            var WordIds = new System.Func<ls.w[], int[]>(a => a.Select(x => (int)x).ToArray());
            Options(st.tabGraphics.dropdrops[0], dropdownsetting.dropdowntype.resolution, null, 0).forceChangeRes = true;
            Options(st.tabGraphics.dropdrops[1], dropdownsetting.dropdowntype.fullscreen, null, 0).forceChangeRes = true;
            Options(st.tabGraphics.dropdrops[2], dropdownsetting.dropdowntype.screen, null, 0).forceChangeRes = true;
            // The default is an index into the words: 1 picks pertexture.
            Options(st.tabGraphics.dropdrops[3], 0, WordIds(new[] { ls.w.disabled, ls.w.pertexture, ls.w.forcedon }), 1);
            Options(st.tabGraphics.dropdrops[4], 0, WordIds(new[] { ls.w.forwardrenderingpath, ls.w.deferredrenderingpath }), 0);
            // This is the same screen type as graphics dropdown 2, but forceChangeRes is left
            // unset here.
            Options(st.tabMisc.dropdrops[0], dropdownsetting.dropdowntype.screen, null, 0);
            Options(st.tabMisc.dropdrops[1], 0, WordIds(new[] { ls.w.none, ls.w.c64colorpalette, ls.w.sepia }), 0); // postprocesscontrol's LUTs
            Options(st.tabMisc.dropdrops[2], 0, WordIds(new[] { ls.w.none, ls.w.physLockGloveRacks, ls.w.physLockTrunk, ls.w.physLockPassenger }), 0);
            Options(st.tabMisc.dropdrops[3], 0, WordIds(new[] { ls.w.off, ls.w.anaglyph, ls.w.sbsLR, ls.w.sbsRL, ls.w.depthR }), 0); // S3D m3DType

            // the outfit editor: hue, brightness and saturation sliders (0-100), the player model (off, hidden in first person,
            // on) and character dropdowns, the segment button prefab (label, on/off toggle) that UpdButtons copies per segment
            var panel = sp.gameObject;
            var sliders = new[] { "Color", "Brightness", "Saturation" }.Select(n =>
            {
                var sl = Add<slidersettingscript>(panel, n + "Slider");
                sl.sliderMaxValue = sl.maxValue = 100f;
                sl.ev.AddPersistentListener(sp, nameof(settingsplayercustomscript.SlidersChanged));
                return sl;
            }).ToArray();
            (sp.ColorSlider, sp.BrightnessSlider, sp.SaturationSlider) = (sliders[0], sliders[1], sliders[2]);
            // Default 1 is playermodelDisableInFps, the middle of the three words.
            sp.dropdownPlayerModel = Options(Add<dropdownsetting>(panel, "PlayerModel"), 0, WordIds(new[] { ls.w.off, ls.w.playermodelDisableInFps, ls.w.on }), 1);
            sp.dropdownCharacter = Add<dropdownsetting>(panel, "Character");
            sp.dropdownCharacter.dtype = dropdownsetting.dropdowntype.strings;
            sp.dropdownCharacter.stringWords = new[] { "Man", "Woman" };
            sp.dropdownCharacter.useDefInt = true;
            sp.dropdownPlayerModel.settingPlayer = sp.dropdownCharacter.settingPlayer = sp;
            var bt = Child(panel, "SegmentButton").AddComponent<RectTransform>();
            bt.gameObject.AddComponent<Button>();
            bt.gameObject.AddComponent<languagetext>().tmp = Child(bt.gameObject, "Label").AddComponent<TextMeshProUGUI>();
            // This togglesetting gets its Toggle in the pass below, so every copy of the prefab
            // carries one.
            Add<togglesetting>(bt.gameObject, "Toggle").ev.AddPersistentListener(sp, nameof(settingsplayercustomscript.PressedToggle));
            sp.buttonPrefab = bt;

            // every setting widget: its uGUI widget on its own object, firing the wrapper as the scene's listeners do
            foreach (var t in root.GetComponentsInChildren<togglesetting>(true))
            {
                t.toggle = t.gameObject.AddComponent<Toggle>();
                t.toggle.onValueChanged.AddPersistentListener(t, nameof(togglesetting.Changed));
            }
            foreach (var sl in root.GetComponentsInChildren<slidersettingscript>(true))
            {
                sl.slider = sl.gameObject.AddComponent<Slider>();
                sl.slider.onValueChanged.AddPersistentListener(sl, nameof(slidersettingscript.ChangedWithSlider));
                sl.IF = Child(sl.gameObject, "IF").AddComponent<TMP_InputField>();
                sl.IF.onEndEdit.AddPersistentListener(sl, nameof(slidersettingscript.ChangedWithIF));
                sl.resetButton = Child(sl.gameObject, "Reset").AddComponent<Button>();
                sl.resetButton.onClick.AddPersistentListener(sl, nameof(slidersettingscript.PressedReset));
            }
            foreach (var d in root.GetComponentsInChildren<dropdownsetting>(true))
            {
                d.dropdown = d.gameObject.AddComponent<TMP_Dropdown>();
                d.dropdown.onValueChanged.AddPersistentListener(d, nameof(dropdownsetting.Changed));
            }
            // the game mode window's toggles and sliders save the window; the image-map ones show only for an image map
            foreach (var c in gs.toggles.Select(t => t.ev).Concat(gs.sliders.Select(s => s.ev)))
                c.AddPersistentListener(gs, nameof(gamemodesettingsscript.OnChangedAnything));
            // Toggles 0-2 are kept out of imageMapSettings, so they stay shown whatever the map.
            gs.imageMapSettings.AddRange(gs.toggles.Skip(3).Select(t => t.gameObject).Concat(gs.sliders.Select(s => s.gameObject)));

            // the outfit characters: the editor's preview, the menu backdrop's, the player's and its ragdoll's
            var fps = playerPrefab.GetComponent<fpscontroller>();
            // Characters runs on each of the four outfits. An outfit whose characters already hold
            // segments is left as it is.
            foreach (var o in new[] { sp.outfit, mainMenuMap.GetComponentInChildren<playermodeloutfitscript>(true), fps.outfit, fps.prefabRagdol.GetComponent<playermodeloutfitscript>() })
                Characters(o);
        }

        /// <summary>
        /// Sets a dropdown's type, words and default index, and returns the dropdown so calls can
        /// chain. Null words keep the words the dropdown already has, for the types that fill their
        /// own options. Passing 0 as the type gives the enum's zero value.
        /// </summary>
        static dropdownsetting Options(dropdownsetting d, dropdownsetting.dropdowntype type, int[] words, int def)
        {
            d.dtype = type;
            if (words != null) d.words = words;
            d.useDefInt = true; d.defInt = def;
            return d;
        }

        // The man and the woman (playermodeloutfitscript.SetRandom picks 0 or 1), each one body mesh with a material slot
        // per segment: (label word, can be switched off, on by default, colour). Prefabs keep theirs between scene loads.
        static void Characters(playermodeloutfitscript o)
        {
            // The two characters are added only to an empty list, so a prefab built on an earlier
            // load keeps its own.
            if (o.characters.Length == 0) o.characters = new[] { Add<characterscript>(o.gameObject, "Man"), Add<characterscript>(o.gameObject, "Woman") };
            var skin = new Color(0.87f, 0.67f, 0.53f); var hair = new Color(0.3f, 0.2f, 0.1f);
            // The array index of each segment is its material slot.
            var man = new[] { (ls.w.plhair, true, true, hair), (ls.w.pleyebrows, false, true, hair), (ls.w.plmustache, true, false, hair),
                (ls.w.pleyes, false, true, new Color(0.3f, 0.5f, 0.8f)), (ls.w.plshirt, true, true, new Color(0.8f, 0.8f, 0.75f)),
                (ls.w.plpants, false, true, new Color(0.2f, 0.3f, 0.5f)), (ls.w.plshoes, true, true, new Color(0.25f, 0.2f, 0.15f)), (ls.w.plskin, false, true, skin) };
            for (int c = 0; c < o.characters.Length; c++)
            {
                var ch = o.characters[c].ch;
                // A character that already has segments is skipped, so nothing is added twice.
                if (ch.segments.Length > 0) continue;
                // The woman's list is the man's with the mustache swapped for eyelashes in the
                // same place, so every other segment keeps its slot number.
                var segs = c == 0 ? man : man.Select(s => s.Item1 == ls.w.plmustache ? (ls.w.pleyelashes, false, true, hair) : s).ToArray();
                var body = Child(o.characters[c].gameObject, "Body").AddComponent<SkinnedMeshRenderer>();
                body.sharedMaterials = segs.Select(s => new Material { name = s.Item1.ToString() }).ToArray();
                ch.renderers = new Renderer[] { body };
                // Segment i uses material slot i of the one body: the shirt is slot 4 and the skin
                // slot 7.
                ch.segments = segs.Select((s, i) => new characterscript.segment
                {
                    name = s.Item1.ToString(), languageName = (int)s.Item1, Renderer = new Renderer[] { body }, materialSlotNums = new[] { i },
                    defMat = new Material { name = s.Item1.ToString() }, disableAble = s.Item2, defEnabled = s.Item3, BEnabled = s.Item3,
                    defColor = s.Item4, Ccolor = s.Item4,
                }).ToArray();
            }
        }
    }
}
