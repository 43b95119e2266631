using SelreFen.Application.Core;

namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// One reading of an external pressure module, kept in kPa.
    /// </summary>
    public class PMLiveData
    {
        public PMLiveData()
            : this(float.NaN, PressureUnit.kPa)
        {
        }

        /// <summary>
        /// value in unit; a reading without a known unit is taken as kPa.
        /// </summary>
        public PMLiveData(float value, PressureUnit unit)
        {
            PressurekPa = unit == null ? value : (float)PressureUnit.ConverttoKPa(value, unit);
        }

        /// <summary>
        /// The reading in kPa, of the pressure type the module measures.
        /// </summary>
        public float PressurekPa { get; private set; }
    }
}
