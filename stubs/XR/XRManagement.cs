// Stand-in for UnityEngine.XR.Management (XR Plug-in Management): no XR loader exists, so the manager starts nothing
// and reports no active loader.
namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject { }

    public sealed class XRManagerSettings : ScriptableObject
    {
        public bool automaticLoading { get; set; }
        public bool automaticRunning { get; set; }
        public XRLoader activeLoader => null;
        public bool isInitializationComplete => false;
        public void InitializeLoaderSync() { }
        public void StartSubsystems() { }
        public void StopSubsystems() { }
        public void DeinitializeLoader() { }
    }

    public sealed class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings s_Instance;
        XRManagerSettings m_Manager;

        public static XRGeneralSettings Instance => s_Instance ??= new XRGeneralSettings();
        public XRManagerSettings Manager { get => m_Manager ??= new XRManagerSettings(); set => m_Manager = value; }
        public bool InitManagerOnStart { get; set; }
    }
}
