/*
 * Reads one XR hand controller into public fields each frame and drives finger curl and hand poses
 * from them. Update fetches the device for the configured XRNode when it is invalid, then reads
 * axes, buttons, touches and velocities in VR. Outside VR, trigger and grip become 1 or 0 from
 * hold flags set elsewhere. Holds are then compared with the previous frame to raise one-frame
 * Down and Up flags, and HandPose feeds finger values before any matching poses override them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.XR;

public class handControllerInputScript : MonoBehaviour
{
    public List<vrFingerScript> fingers;
    public List<vrHandPose> handPoses;
    public Transform real;
    public Transform graphics;
    public Transform laserT;
    public laserScript laser;
    public XRNode hand;
    private UnityEngine.XR.InputDevice device;
    public Vector2 stick;
    public float trigger;
    public float grip;
    public bool triggerButtonDown;
    public bool gripButtonDown;
    public bool stickButtonDown;
    public bool button1Down;
    public bool button2Down;
    public bool buttonMenuDown;
    public bool triggerButtonHold;
    public bool stickButtonHold;
    public bool gripButtonHold;
    public bool button1Hold;
    public bool button2Hold;
    public bool buttonMenuHold;
    public bool triggerButtonUp;
    public bool gripButtonUp;
    public bool stickButtonUp;
    public bool button1Up;
    public bool button2Up;
    public bool buttonMenuUp;
    public bool stickTouch;
    public bool button1Touch;
    public bool button2Touch;
    private bool Last_triggerButton;
    private bool Last_gripButton;
    private bool Last_stickButton;
    private bool Last_button1;
    private bool Last_button2;
    private bool Last_buttonMenu;
    public Vector3 velocity;
    public Vector3 angularVelocity;

    void Update()
    {
        // The device is looked up again while invalid, so a controller that connects later is
        // picked up.
        if (!device.isValid)
        {
            device = InputDevices.GetDeviceAtXRNode(hand);
        }
        if (mainscript.IsVR())
        {
            device.TryGetFeatureValue(CommonUsages.primary2DAxis, out stick);
            device.TryGetFeatureValue(CommonUsages.trigger, out trigger);
            device.TryGetFeatureValue(CommonUsages.grip, out grip);
            device.TryGetFeatureValue(CommonUsages.triggerButton, out triggerButtonHold);
            device.TryGetFeatureValue(CommonUsages.gripButton, out gripButtonHold);
            device.TryGetFeatureValue(CommonUsages.primary2DAxisClick, out stickButtonHold);
            device.TryGetFeatureValue(CommonUsages.primaryButton, out button1Hold);
            device.TryGetFeatureValue(CommonUsages.secondaryButton, out button2Hold);
            device.TryGetFeatureValue(CommonUsages.menuButton, out buttonMenuHold);
            device.TryGetFeatureValue(CommonUsages.deviceVelocity, out velocity);
            device.TryGetFeatureValue(CommonUsages.deviceAngularVelocity, out angularVelocity);
            device.TryGetFeatureValue(CommonUsages.primary2DAxisTouch, out stickTouch);
            device.TryGetFeatureValue(CommonUsages.primaryTouch, out button1Touch);
            device.TryGetFeatureValue(CommonUsages.secondaryTouch, out button2Touch);
        }
        else
        {
            // Outside VR the hold flags are not read from the device, and the stick, touch and
            // velocity fields keep their last values.
            trigger = triggerButtonHold?1f:0f;
            grip = gripButtonHold?1f:0f;
        }
        // Down is true only on the frame a hold goes from off to on; Up covers the reverse change.
        triggerButtonDown = triggerButtonHold && !Last_triggerButton;
        gripButtonDown = gripButtonHold && !Last_gripButton;
        stickButtonDown = stickButtonHold && !Last_stickButton;
        button1Down = button1Hold && !Last_button1;
        button2Down = button2Hold && !Last_button2;
        buttonMenuDown = buttonMenuHold && !Last_buttonMenu;
        triggerButtonUp = !triggerButtonHold && Last_triggerButton;
        gripButtonUp = !gripButtonHold && Last_gripButton;
        stickButtonUp = !stickButtonHold && Last_stickButton;
        button1Up = !button1Hold && Last_button1;
        button2Up = !button2Hold && Last_button2;
        buttonMenuUp = !buttonMenuHold && Last_buttonMenu;
        // The last states are stored only after both edge sets are computed, because storing them
        // first would cancel every edge.
        Last_triggerButton = triggerButtonHold;
        Last_gripButton = gripButtonHold;
        Last_stickButton = stickButtonHold;
        Last_button1 = button1Hold;
        Last_button2 = button2Hold;
        Last_buttonMenu = buttonMenuHold;
        HandPose();
    }
    public void HandPose()
    {
        if (fingers==null || fingers.Count<1)
        {
            return;
        }
        // Thumb value: 1 while a face button is pressed, 0.5 while a surface is touched or the
        // stick is clicked, and 0 otherwise.
        fingers[0].Upd((button1Hold || button2Hold)?1f:((button1Touch || button2Touch || stickTouch || stickButtonHold)?0.5f:0f));
        fingers[1].Upd(trigger);
        fingers[2].Upd(grip);
        // Fingers 3 and 4 copy finger 2's target, so the last three fingers follow grip; the list
        // needs at least five entries.
        fingers[3].Upd(fingers[2].targetValue);
        fingers[4].Upd(fingers[2].targetValue);

        // Poses are applied in list order, so a later matching pose overrides an earlier one on
        // the same finger.
        for (int i = 0; i < handPoses.Count; i++)
        {
            if (handPoses[i].condition.Check(this))
            {
                handPoses[i].Use(this);
            }
        }
    }
    [System.Serializable]
    public class vrHandPoseCondition
    {
        public conditionType triggerPress;
        public conditionType gripPress;
        public conditionType stickPress;
        public conditionType button1Press;
        public conditionType button2Press;
        public conditionType stickTouch;
        public conditionType button1Touch;
        public conditionType button2Touch;
        /// <summary>
        /// A whatever condition ignores its input, hasToDo requires the input to be held or
        /// touched, and hasToNotDo requires it not to be. All conditions must hold: with only
        /// triggerPress set to hasToDo, the check passes whenever the trigger is held.
        /// </summary>
        public bool Check(handControllerInputScript _input)
        {
            if (
            (triggerPress == conditionType.hasToDo && !_input.triggerButtonHold)
            ||
            (triggerPress == conditionType.hasToNotDo && _input.triggerButtonHold)
            ||
            (gripPress == conditionType.hasToDo && !_input.gripButtonHold)
            ||
            (gripPress == conditionType.hasToNotDo && _input.gripButtonHold)
            ||
            (stickPress == conditionType.hasToDo && !_input.stickButtonHold)
            ||
            (stickPress == conditionType.hasToNotDo && _input.stickButtonHold)
            ||
            (button1Press == conditionType.hasToDo && !_input.button1Hold)
            ||
            (button1Press == conditionType.hasToNotDo && _input.button1Hold)
            ||
            (button2Press == conditionType.hasToDo && !_input.button2Hold)
            ||
            (button2Press == conditionType.hasToNotDo && _input.button2Hold)
            ||
            (stickTouch == conditionType.hasToDo && !_input.stickTouch)
            ||
            (stickTouch == conditionType.hasToNotDo && _input.stickTouch)
            ||
            (button1Touch == conditionType.hasToDo && !_input.button1Touch)
            ||
            (button1Touch == conditionType.hasToNotDo && _input.button1Touch)
            ||
            (button2Touch == conditionType.hasToDo && !_input.button2Touch)
            ||
            (button2Touch == conditionType.hasToNotDo && _input.button2Touch)
            )
            {
                return false;
            }
            return true;
        }
    }
    [System.Serializable]
    public class vrHandPose
    {
        public vrHandPoseCondition condition;
        public float[] values;
        public bool[] ignoreValue;
        public void Use(handControllerInputScript _input)
        {
            // The loop stops at the shorter of the finger list and values, and ignoreValue must
            // have an entry for every index reached.
            for (int i = 0; i < _input.fingers.Count && i<values.Length; i++)
            {
                if (!ignoreValue[i])
                {
                    _input.fingers[i].Upd(values[i]);
                }
            }
        }
    }
    public enum conditionType
    {
        whatever, hasToDo, hasToNotDo
    }
}
