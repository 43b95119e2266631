/*
 * Holds a tare setting: whether it is enabled, the tare value and the id of its unit, with
 * value-based == and != operators.
 */
using System;

namespace BRILERO.Module.Functions {
    public class TareConfig {
        private bool _enable;
        public bool Enable { get { return _enable; } set { _enable = value; } }
        private int _unitID;
        public int UnitID { get { return _unitID; } set { _unitID = value; } }
        private double _tareValue;
        public double TareValue { get { return _tareValue; } set { _tareValue = value; } }

        public TareConfig() { }

        /// <summary>
        /// config must be non-null. The copy carries the same three values, so it compares == to
        /// the source.
        /// </summary>
        public TareConfig(TareConfig config) : this(config.Enable, config.TareValue, config.UnitID) { }

        public TareConfig(bool enable, double value, int unitID) {
            Enable = enable;
            TareValue = value;
            UnitID = unitID;
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise all three fields must match, with the
        /// tare value compared as an exact double.
        /// </summary>
        public static bool operator ==(TareConfig config1, TareConfig config2) {
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return object.Equals(config1, config2);
            if (config1.Enable == config2.Enable && config1.UnitID == config2.UnitID && config1.TareValue == config2.TareValue) return true;
            return false;
        }

        public static bool operator !=(TareConfig config1, TareConfig config2) {
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return !object.Equals(config1, config2);
            if (config1.Enable != config2.Enable || config1.UnitID != config2.UnitID || config1.TareValue != config2.TareValue) return true;
            return false;
        }
    }
}
