/*
 * Holds one pressure value in kilopascals together with the time it belongs to. Both values are
 * fixed when the object is constructed.
 */
using System;

namespace BRILERO.Module.ExternalModules
{
    public class OverPItem
    {
        private float _value_kPa;
        public float Value_kPa
        {
            get { return _value_kPa; }
            private set { _value_kPa = value; }
        }

        private DateTime _dateTime;
        public DateTime DateTime
        {
            get { return _dateTime; }
            private set { _dateTime = value; }
        }

        /// <summary>
        /// Stores both arguments as given, with no range or date-kind checks.
        /// </summary>
        public OverPItem(float value_kPa, DateTime dateTime)
        {
            _value_kPa = value_kPa;
            _dateTime = dateTime;
        }
    }
}
