using SelreFen.Application.Core;

namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// One pressure module reading, in the module's unit.
    /// </summary>
    public class PMLiveData
    {
        public PMLiveData()
            : this(float.NaN, PressureUnit.kPa)
        {
        }

        public PMLiveData(float pressure, PressureUnit unit)
        {
            Pressure = pressure;
            Unit = unit;
        }

        public float Pressure { get; private set; }
        public PressureUnit Unit { get; private set; }

        /// <summary>
        /// The reading in kPa; NaN when the unit is not known.
        /// </summary>
        public float PressurekPa
        {
            get { return Unit == null ? float.NaN : (float)PressureUnit.ConverttoKPa(Pressure, Unit); }
        }
    }
}
