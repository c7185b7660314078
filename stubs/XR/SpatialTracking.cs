// Stand-in for UnityEngine.SpatialTracking.TrackedPoseDriver (Unity's XR Legacy Input Helpers): the component the
// scene puts on a tracked camera or controller transform. Each frame it sets its transform's local position and
// rotation from its device's DevicePosition and DeviceRotation (UnityEngine.XR), while that device is valid.
using UnityEngine.XR;

namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        public enum DeviceType { GenericXRDevice = 0, GenericXRController = 1, GenericXRRemote = 2 }
        public enum TrackedPose { LeftEye = 0, RightEye = 1, Center = 2, Head = 3, LeftPose = 4, RightPose = 5 }

        public DeviceType deviceType { get; private set; }
        public TrackedPose poseSource { get; private set; } = TrackedPose.Center;

        public bool SetPoseSource(DeviceType deviceType, TrackedPose pose)
        {
            this.deviceType = deviceType;
            poseSource = pose;
            // Any pair is taken here; Unity's returns false for a pose its device type does not
            // offer.
            return true;
        }

        void Update()
        {
            var device = InputDevices.GetDeviceAtXRNode((XRNode)poseSource); // the poses are numbered as the nodes
            if (!device.isValid) return;
            if (device.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 p)) transform.localPosition = p;
            if (device.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion r)) transform.localRotation = r;
        }
    }
}
