using System;
using System.IO;
using BRILERO.Core;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// The main board's state at the time it is read: whether the SD card is present and usable.
    /// </summary>
    public class MainBoardLivedata
    {
        /// <summary>
        /// The SD card is present.
        /// </summary>
        public bool SdCardExist { get; private set; }

        /// <summary>
        /// The SD card takes a file (written and removed again).
        /// </summary>
        public bool SdCardNormal { get; private set; }

        /// <summary>
        /// Reads the state now.
        /// </summary>
        public MainBoardLivedata()
        {
            string card = FilePath.SDCard.Replace('\\', Path.DirectorySeparatorChar);
            SdCardExist = Directory.Exists(card);
            if (!SdCardExist) return;
            try
            {
                string probe = Path.Combine(card, ".diagnosis");
                File.WriteAllText(probe, "1");
                File.Delete(probe);
                SdCardNormal = true;
            }
            catch (Exception)
            {
                SdCardNormal = false;
            }
        }
    }
}
