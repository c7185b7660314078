// Stand-in for the scene's menu parts: the exit question (closed until menuhandler.PressedExit asks it in a game), and the
// steering wheel tab's live view: per axis (steer, gas, brake, clutch, handbrake) the bar (-1..1), the value text and the
// enabled mark that settingsscript.Update refreshes each frame.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Menu(menuhandler menu, settingsscript st)
        {
            (menu.SureExit = Child(menu.gameObject, "SureExit")).SetActive(false);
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
