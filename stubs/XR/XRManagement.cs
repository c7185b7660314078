// Stand-in for UnityEngine.XR.Management (XR Plug-in Management). The loader finds a headset only when the setting
// TLD_XR_HEADSET=1 attaches the stand-in one (XR.cs); starting the subsystems then makes it active, stopping them or
// deinitialising the loader makes it inactive again. Without it the manager starts nothing and reports no loader.
using System;

namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject { }

    sealed class StandInHeadsetLoader : XRLoader { }

    public sealed class XRManagerSettings : ScriptableObject
    {
        XRLoader m_Loader;

        public bool automaticLoading { get; set; }
        public bool automaticRunning { get; set; }
        public XRLoader activeLoader => m_Loader;
        public bool isInitializationComplete => m_Loader != null;

        public void InitializeLoaderSync()
        {
            if (m_Loader == null && Environment.GetEnvironmentVariable("TLD_XR_HEADSET") == "1")
                m_Loader = new StandInHeadsetLoader { name = "Stand-in headset loader" };
        }
        public void StartSubsystems() => XRSettings.s_Active = m_Loader != null;
        public void StopSubsystems() => XRSettings.s_Active = false;
        public void DeinitializeLoader()
        {
            StopSubsystems();
            m_Loader = null;
        }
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
