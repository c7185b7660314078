/*
 * Serves as one row of the controls settings screen for a single action. The row's buttons forward
 * presses to settingsscript.s, using actionId to say which action is being rebound, cleared or
 * reset. UpdText refreshes the row: it writes the display names of the action's three key slots
 * into the three button labels, and it sets the row title from actionId through a large switch
 * over inputscript.IN. Each case passes its matching ls.w entry to ls.l.g, and any value without a
 * case falls back to the enum member's name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class controlsKey : MonoBehaviour
{
    /// <summary>
    /// Serves both as the index into settingsscript.s.S.inputs and as the value cast to
    /// inputscript.IN in UpdText, so both must follow the same numbering.
    /// </summary>
    public int actionId;

    public RectTransform rect;

    public TextMeshProUGUI text;

    /// <summary>
    /// Expected to hold at least three labels, one for each key slot written in UpdText.
    /// </summary>
    public TextMeshProUGUI[] buttontexts;

    /// <summary>
    /// Indexed by the same slot number that Pressed receives, so buttons[i] must be the button for
    /// key slot i.
    /// </summary>
    public Button[] buttons;

    /// <summary>
    /// _i is the key slot being rebound. The matching button is passed along with it.
    /// </summary>
    public void Pressed(int _i)
    {
        settingsscript.s.PressedControl(actionId, _i, buttons[_i]);
    }

    /// <summary>
    /// Forwards the clear request for this row's action, identified only by actionId.
    /// </summary>
    public void PressedNone()
    {
        settingsscript.s.PressedNone(actionId);
    }
    /// <summary>
    /// Forwards the reset for this row's action only.
    /// </summary>
    public void PressedReset()
    {
        settingsscript.s.ResetControls(actionId);
    }
    /// <summary>
    /// Reads the current bindings each time it is called, so it must be called again after any
    /// rebind, clear or reset for the labels to change.
    /// </summary>
    public void UpdText()
    {
        // Slots 0 to 2 are read unconditionally, so the action's keys list must hold at least
        // three entries.
        buttontexts[0].text = settingsscript.s.S.inputs[actionId].keys[0].GetName();
        buttontexts[1].text = settingsscript.s.S.inputs[actionId].keys[1].GetName();
        buttontexts[2].text = settingsscript.s.S.inputs[actionId].keys[2].GetName();

        // Each case only chooses which ls.w entry to pass to ls.l.g. Adding an action means adding
        // a case here, or its title falls through to the default.
        switch ((inputscript.IN)actionId)
        {
            case inputscript.IN.forward:
                text.text = ls.l.g(ls.w.controls_forward);
                break;
            case inputscript.IN.back:
                text.text = ls.l.g(ls.w.controls_back);
                break;
            case inputscript.IN.left:
                text.text = ls.l.g(ls.w.controls_left);
                break;
            case inputscript.IN.right:
                text.text = ls.l.g(ls.w.controls_right);
                break;
            case inputscript.IN.lookup:
                text.text = ls.l.g(ls.w.controls_lookup);
                break;
            case inputscript.IN.lookdown:
                text.text = ls.l.g(ls.w.controls_lookdown);
                break;
            case inputscript.IN.lookleft:
                text.text = ls.l.g(ls.w.controls_lookleft);
                break;
            case inputscript.IN.lookright:
                text.text = ls.l.g(ls.w.controls_lookright);
                break;
            case inputscript.IN.lmb:
                text.text = ls.l.g(ls.w.controls_lmb);
                break;
            case inputscript.IN.rmb:
                text.text = ls.l.g(ls.w.controls_rmb);
                break;
            case inputscript.IN.mmb:
                text.text = ls.l.g(ls.w.controls_mmb);
                break;
            case inputscript.IN.run:
                text.text = ls.l.g(ls.w.controls_run);
                break;
            case inputscript.IN.jump:
                text.text = ls.l.g(ls.w.controls_jump);
                break;
            case inputscript.IN.duck:
                text.text = ls.l.g(ls.w.controls_duck);
                break;
            case inputscript.IN.use:
                text.text = ls.l.g(ls.w.controls_use);
                break;
            case inputscript.IN.pickup:
                text.text = ls.l.g(ls.w.controls_pickup);
                break;
            case inputscript.IN.reload:
                text.text = ls.l.g(ls.w.controls_reload);
                break;
            case inputscript.IN.mountdismount:
                text.text = ls.l.g(ls.w.controls_mountdismount);
                break;
            case inputscript.IN.push:
                text.text = ls.l.g(ls.w.controls_push);
                break;
            case inputscript.IN.equiprecenter:
                text.text = ls.l.g(ls.w.controls_equiprecenter);
                break;
            case inputscript.IN.looklean:
                text.text = ls.l.g(ls.w.controls_looklean);
                break;
            case inputscript.IN.piss:
                text.text = ls.l.g(ls.w.controls_piss);
                break;
            case inputscript.IN.burpfart:
                text.text = ls.l.g(ls.w.controls_burpfart);
                break;
            case inputscript.IN.target:
                text.text = ls.l.g(ls.w.controls_target);
                break;
            case inputscript.IN.map:
                text.text = ls.l.g(ls.w.controls_map);
                break;
            case inputscript.IN.glue:
                text.text = ls.l.g(ls.w.controls_glue);
                break;
            case inputscript.IN.sleep:
                text.text = ls.l.g(ls.w.controls_sleep);
                break;
            case inputscript.IN.pointrubwave:
                text.text = ls.l.g(ls.w.controls_pointrubwave);
                break;
            case inputscript.IN.hum:
                text.text = ls.l.g(ls.w.controls_hum);
                break;
            case inputscript.IN.smoke:
                text.text = ls.l.g(ls.w.controls_smoke);
                break;
            case inputscript.IN.removeSunglasses:
                text.text = ls.l.g(ls.w.controls_removeSunglasses);
                break;
            case inputscript.IN.inventory1:
                text.text = ls.l.g(ls.w.controls_inventory1);
                break;
            case inputscript.IN.inventory2:
                text.text = ls.l.g(ls.w.controls_inventory2);
                break;
            case inputscript.IN.inventory3:
                text.text = ls.l.g(ls.w.controls_inventory3);
                break;
            case inputscript.IN.inventory4:
                text.text = ls.l.g(ls.w.controls_inventory4);
                break;
            case inputscript.IN.scrollup:
                text.text = ls.l.g(ls.w.controls_scrollup);
                break;
            case inputscript.IN.scrolldown:
                text.text = ls.l.g(ls.w.controls_scrolldown);
                break;
            case inputscript.IN.camera:
                text.text = ls.l.g(ls.w.controls_camera);
                break;
            case inputscript.IN.zoom:
                text.text = ls.l.g(ls.w.controls_zoom);
                break;
            case inputscript.IN.hidehud:
                text.text = ls.l.g(ls.w.controls_hidehud);
                break;
            case inputscript.IN.smalldropcam:
                text.text = ls.l.g(ls.w.controls_smalldropcam);
                break;
            case inputscript.IN.screenshot3D:
                text.text = ls.l.g(ls.w.controls_screenshot3D);
                break;
            case inputscript.IN.screenshot360:
                text.text = ls.l.g(ls.w.controls_screenshot360);
                break;
            case inputscript.IN.camera360:
                text.text = ls.l.g(ls.w.controls_camera360);
                break;
            case inputscript.IN.vrrecenter:
                text.text = ls.l.g(ls.w.controls_vrrecenter);
                break;
                // This case has the same form as the others, despite its different indentation.
                case inputscript.IN.multiplayerchat:
                text.text = ls.l.g(ls.w.controls_multiplayerchat);
                break;
            case inputscript.IN.voicechat:
                text.text = ls.l.g(ls.w.controls_voicechat);
                break;
            case inputscript.IN.keylook:
                text.text = ls.l.g(ls.w.controls_keylook);
                break;
            case inputscript.IN.togglemousedrive:
                text.text = ls.l.g(ls.w.controls_togglemousedrive);
                break;
            case inputscript.IN.gas:
                text.text = ls.l.g(ls.w.controls_gas);
                break;
            case inputscript.IN.brake:
                text.text = ls.l.g(ls.w.controls_brake);
                break;
            case inputscript.IN.steerleft:
                text.text = ls.l.g(ls.w.controls_steerleft);
                break;
            case inputscript.IN.steerright:
                text.text = ls.l.g(ls.w.controls_steerright);
                break;
            case inputscript.IN.clutch:
                text.text = ls.l.g(ls.w.controls_clutch);
                break;
            case inputscript.IN.handbrake:
                text.text = ls.l.g(ls.w.controls_handbrake);
                break;
            case inputscript.IN.shiftup:
                text.text = ls.l.g(ls.w.controls_shiftup);
                break;
            case inputscript.IN.shiftdown:
                text.text = ls.l.g(ls.w.controls_shiftdown);
                break;
            case inputscript.IN.gearr:
                text.text = ls.l.g(ls.w.controls_gearr);
                break;
            case inputscript.IN.gearn:
                text.text = ls.l.g(ls.w.controls_gearn);
                break;
            case inputscript.IN.gear1:
                text.text = ls.l.g(ls.w.controls_gear1);
                break;
            case inputscript.IN.gear2:
                text.text = ls.l.g(ls.w.controls_gear2);
                break;
            case inputscript.IN.gear3:
                text.text = ls.l.g(ls.w.controls_gear3);
                break;
            case inputscript.IN.gear4:
                text.text = ls.l.g(ls.w.controls_gear4);
                break;
            case inputscript.IN.gear5:
                text.text = ls.l.g(ls.w.controls_gear5);
                break;
            case inputscript.IN.gear6:
                text.text = ls.l.g(ls.w.controls_gear6);
                break;
            case inputscript.IN.ignition:
                text.text = ls.l.g(ls.w.controls_ignition);
                break;
            case inputscript.IN.horn:
                text.text = ls.l.g(ls.w.controls_horn);
                break;
            case inputscript.IN.lights:
                text.text = ls.l.g(ls.w.controls_lights);
                break;

            // Cases that are not listed show the enum member's name. A number with no matching
            // member prints as digits, for example 999 gives "999".
            default:
                text.text = ((inputscript.IN)actionId).ToString();
                break;
        }
    }
}
