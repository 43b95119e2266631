// Stand-in for SelreFen.OS.Multimedia (the wave-out volume of Windows CE). This machine's sound
// is left alone: the volume asked for is kept in the process and read back.
namespace SelreFen.OS
{
    /// <summary>
    /// The loudness of the instrument's sounds, in percent.
    /// </summary>
    public static class Multimedia
    {
        private static uint volumePercent = 100;

        /// <summary>
        /// The wave-out volume, 0..100.
        /// </summary>
        public static uint GetWaveOutVolumePercent()
        {
            return volumePercent;
        }

        /// <summary>
        /// Sets the wave-out volume; false for a value outside 0..100.
        /// </summary>
        public static bool SetWaveOutVolumePercent(float percent)
        {
            if (percent < 0 || percent > 100) return false;
            volumePercent = (uint)System.Math.Round(percent);
            return true;
        }
    }
}
