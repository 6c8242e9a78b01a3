using UnityEngine;

public class SALSA_Template_CustomAudioAnalysisPlugin : MonoBehaviour {

    void Start()
    {
    }

    /// <summary>
    /// Returns the peak sample value of the first channel over the first 64 frames
    /// of the interleaved audio data.
    /// </summary>
    /// <param name="channels"></param>
    /// <param name="audioData"></param>
    private float CalcSimpleMaxPeakValue(int channels, float[] audioData)
    {
        //// Analysis ////
        float pcmPeak = 0f;
        // Equals 64 times channels; stereo gives 128, reading indexes 0, 2, ... 126. audioData
        // needs more than 63 * channels samples.
        int normal = (256 * channels) / 4;

        /// multi-channel sampled
        for (int i = 0; i < normal; i += 1 * channels)
        {
            // Starting at 0 means all-negative input returns 0.
            if (pcmPeak < audioData[i])
            {
                pcmPeak = audioData[i];
            }
        }
        return pcmPeak;
    }
}
