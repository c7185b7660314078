// Stand-in for UnityEngine.AudioListener (Unity engine): holds its values; hears nothing.
namespace UnityEngine
{
    public class AudioListener : AudioBehaviour
    {
        public static float volume = 1f;
        public static bool pause;

        /// <summary>
        /// Only zeros; Unity gives the mixed output.
        /// </summary>
        public static void GetOutputData(float[] samples, int channel) { if (samples != null) System.Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { if (samples != null) System.Array.Clear(samples, 0, samples.Length); }
    }
}
