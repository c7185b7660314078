// Stand-in for the scene's menu parts: the menu panel with its main-menu-only part (seed, language, Continue, news), the
// exit question (closed until menuhandler.PressedExit asks it in a game), and the steering wheel tab's live view: per axis
// (steer, gas, brake, clutch, handbrake) the bar (-1..1), the value text and the enabled mark that settingsscript.Update
// refreshes each frame.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Menu(menuhandler menu, settingsscript st)
        {
            // the menu panel (shown paused and in the main menu); the seed field, the language picker, Continue (the last
            // save) and the news only in the main menu; the multiplayer button on the panel
            menu.Menu = Child(menu.gameObject, "Menu");
            var mainOnly = Child(menu.Menu, "MainMenu");
            menu.menuMainMenu.Add(mainOnly);
            menu.IF_Seed.transform.SetParent(mainOnly.transform, false);
            menu.language.menu.transform.SetParent(mainOnly.transform, false);
            Btn(mainOnly, "Continue", "Continue", menu.PressedContinueMainMenu);
            menu.newsObj = Child(mainOnly, "News");
            menu.newsText = Add<TextMeshProUGUI>(menu.newsObj, "NewsText");
            Btn(menu.newsObj, "Close", "Close", null).onClick.AddPersistentListener(menu.newsObj, nameof(GameObject.SetActive), false);
            menu.newsButton = Btn(mainOnly, "NewsButton", "News", null).gameObject;
            menu.newsButton.GetComponent<Button>().onClick.AddPersistentListener(menu.newsObj, nameof(GameObject.SetActive), true);
            menu.ButtonMulti = Ui(menu.Menu, "ButtonMulti");
            (menu.SureExit = Child(menu.gameObject, "SureExit")).SetActive(false);
            menu.GCPickups = Many<Image>(menu.gameObject, "GCPickup", 2); // beside the other crosshair images: the load's weight, fading in
            var tab = st.tabSteeringWheel.obj[0];
            Slider Show(string n) { var s = Add<Slider>(tab, n + "Show"); s.minValue = -1f; s.maxValue = 1f; s.interactable = false; return s; }
            TextMeshProUGUI Value(string n) => Add<TextMeshProUGUI>(tab, n + "Value");
            Image Enabled(string n) => Add<Image>(tab, n + "Enabled");
            (st.SteerShow, st.SteerValue, st.SteerEnabled) = (new[] { Show("Steer") }, new[] { Value("Steer") }, new[] { Enabled("Steer") });
            (st.GasShow, st.GasValue, st.GasEnabled) = (new[] { Show("Gas") }, new[] { Value("Gas") }, new[] { Enabled("Gas") });
            (st.BrakeShow, st.BrakeValue, st.BrakeEnabled) = (new[] { Show("Brake") }, new[] { Value("Brake") }, new[] { Enabled("Brake") });
            (st.ClutchShow, st.ClutchValue, st.ClutchEnabled) = (new[] { Show("Clutch") }, new[] { Value("Clutch") }, new[] { Enabled("Clutch") });
            (st.HandbrakeShow, st.HandbrakeValue, st.HandbrakeEnabled) = (new[] { Show("Handbrake") }, new[] { Value("Handbrake") }, new[] { Enabled("Handbrake") });
        }
    }
}
