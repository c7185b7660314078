// Stand-in for UnityEngine.XR (Unity XR input). Without a headset every device is invalid and every feature read fails
// with the default value. The stand-in headset (TLD_XR_HEADSET=1; XR Management's loader starts it, see XRManagement.cs)
// makes the head and hand devices valid, and each feature then reads the Input stand-in under "<device> <feature>":
// <device> is Head (the eyes too), LeftHand or RightHand, <feature> the usage's name (CommonUsages below). A bool
// feature is that virtual button ("RightHand TriggerButton"), a float that axis ("RightHand Trigger"), a Vector2 or
// Vector3 the axes "<name> X", "<name> Y" (and "<name> Z"), the rotation the axes "<name> X/Y/Z" as Euler degrees
// ("RightHand DeviceRotation Y"). So the start's typed `axis` and `button` commands move and press the controllers.
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public enum XRNode { LeftEye = 0, RightEye = 1, CenterEye = 2, Head = 3, LeftHand = 4, RightHand = 5, GameController = 6, TrackingReference = 7, HardwareTracker = 8 }

    public struct InputFeatureUsage<T>
    {
        public string name { get; set; }
        public InputFeatureUsage(string usageName) { name = usageName; }
    }

    public struct InputDevice
    {
        readonly string m_device; // "Head", "LeftHand", "RightHand"; null: no device

        internal InputDevice(string device) { m_device = device; }

        public bool isValid => m_device != null && XRSettings.isDeviceActive;
        public string name => isValid ? "Stand-in headset " + m_device : "";

        string Name(string usage) => m_device + " " + usage;
        float Axis(string usage) => Input.GetAxis(Name(usage));

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value) { value = isValid && Input.GetButton(Name(usage.name)); return isValid; }
        public bool TryGetFeatureValue(InputFeatureUsage<uint> usage, out uint value) { value = default; return false; }
        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value) { value = isValid ? Axis(usage.name) : 0f; return isValid; }
        public bool TryGetFeatureValue(InputFeatureUsage<Vector2> usage, out Vector2 value)
        {
            value = isValid ? new Vector2(Axis(usage.name + " X"), Axis(usage.name + " Y")) : default;
            return isValid;
        }
        public bool TryGetFeatureValue(InputFeatureUsage<Vector3> usage, out Vector3 value)
        {
            value = isValid ? new Vector3(Axis(usage.name + " X"), Axis(usage.name + " Y"), Axis(usage.name + " Z")) : default;
            return isValid;
        }
        public bool TryGetFeatureValue(InputFeatureUsage<Quaternion> usage, out Quaternion value)
        {
            value = isValid ? Quaternion.Euler(Axis(usage.name + " X"), Axis(usage.name + " Y"), Axis(usage.name + " Z")) : Quaternion.identity;
            return isValid;
        }
    }

    public static class InputDevices
    {
        public static InputDevice GetDeviceAtXRNode(XRNode node) => node switch
        {
            XRNode.LeftHand => new InputDevice("LeftHand"),
            XRNode.RightHand => new InputDevice("RightHand"),
            XRNode.LeftEye or XRNode.RightEye or XRNode.CenterEye or XRNode.Head => new InputDevice("Head"),
            _ => default,
        };

        public static void GetDevices(List<InputDevice> inputDevices) => inputDevices?.Clear();
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> isTracked = new InputFeatureUsage<bool>("IsTracked");
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
        public static readonly InputFeatureUsage<bool> primaryTouch = new InputFeatureUsage<bool>("PrimaryTouch");
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool>("SecondaryButton");
        public static readonly InputFeatureUsage<bool> secondaryTouch = new InputFeatureUsage<bool>("SecondaryTouch");
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>("GripButton");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> menuButton = new InputFeatureUsage<bool>("MenuButton");
        public static readonly InputFeatureUsage<bool> primary2DAxisClick = new InputFeatureUsage<bool>("Primary2DAxisClick");
        public static readonly InputFeatureUsage<bool> primary2DAxisTouch = new InputFeatureUsage<bool>("Primary2DAxisTouch");
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
        public static readonly InputFeatureUsage<Vector3> deviceVelocity = new InputFeatureUsage<Vector3>("DeviceVelocity");
        public static readonly InputFeatureUsage<Vector3> deviceAngularVelocity = new InputFeatureUsage<Vector3>("DeviceAngularVelocity");
    }

    // The headset is active while XR Management's subsystems run with its loader.
    public static class XRSettings
    {
        internal static bool s_Active;
        public static bool enabled { get => s_Active; set { } }
        public static bool isDeviceActive => s_Active;
        public static string loadedDeviceName => s_Active ? "Stand-in headset" : "";
    }
}
