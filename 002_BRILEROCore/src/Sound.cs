using System;
using BRILERO.Core.Settings;

namespace BRILERO.Core
{
    /// <summary>
    /// The instrument's prompt sounds.
    /// </summary>
    public static class Sound
    {
        /// <summary>
        /// Set while the aging application runs; it silences the prompts.
        /// </summary>
        public static bool AgingExecuting { get; set; }

        /// <summary>
        /// The error prompt: a beep, when prompt beeps are on and aging is not running.
        /// </summary>
        public static void Error()
        {
            if (AgingExecuting || !SystemSettings.PromptBeepEnable) return;
            try
            {
                Console.Beep();
            }
            catch (Exception)
            {
                // A console without a bell leaves the prompt silent.
            }
        }
    }
}
