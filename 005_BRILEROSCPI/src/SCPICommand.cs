/*
 * Declares private constants for a calibration code string and update package file names, plus a
 * static field for an update-progress handler, all within the SCPICommand class.
 */
using BRILERO.BG;
using BRILERO.Communication;
using BRILERO.Diagnosis;
using BRILERO.Module;
using BRILERO.Module.Temperature;
using Resources;
using System.Windows.Forms;
using SelreFen.Comm.SerialPorts;
using SelreFen.Formulae.Boiling;
using SelreFen.IO.Log;
using SelreFen.SensorLib;

namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        private const string factorCalibrationCode = "FACTORY_CALIBRATION_CODE";

        private const string UpdagePackage_Default_FileName = "BRILERO.ddtupdate";
        /// <summary>
        /// Matches any file ending in .ddtupdate, including the default BRILERO.ddtupdate name above.
        /// </summary>
        private const string UpdatePackage_SearchPattern = "*.ddtupdate";

        /// <summary>
        /// Being static, this one handler reference is shared by every SCPICommand instance, and it
        /// stays null until code assigns it.
        /// </summary>
        private static SelreFen.IO.Zip.UpdateProgressEventHandler s;
    }
}
