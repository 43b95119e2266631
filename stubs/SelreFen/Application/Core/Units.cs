// Stand-in for SelreFen.Application.Core.Units (SelreFen framework): the unit table, looked up by
// id and by name, and unit conversion.
using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Every known unit, by id and by name.
    /// </summary>
    public static class Units
    {
        #region Fields
        private static readonly Unit[] all = BuildTable();
        #endregion

        #region Methods
        private static Unit[] BuildTable()
        {
            Unit[] fixedUnits = { TemperatureUnit.C, TemperatureUnit.F, TemperatureUnit.K, ElectricUnit.mV, ElectricUnit.ohm, HumidityUnit.RH, GeneralUnit.Percent };
            Unit[] table = new Unit[fixedUnits.Length + PressureUnit.All.Length];
            fixedUnits.CopyTo(table, 0);
            PressureUnit.All.CopyTo(table, fixedUnits.Length);
            return table;
        }

        /// <summary>
        /// The unit with the id; the textual id gives a new TextualUnit (its name is the caller's),
        /// an unknown id gives null.
        /// </summary>
        public static Unit GetUnitById(int id)
        {
            if (id == TextualUnit.TEXTUAL_ID) return new TextualUnit(string.Empty);
            foreach (Unit u in all)
            {
                if (u.Id == id) return u;
            }
            return null;
        }

        /// <summary>
        /// The unit with the name, matched exactly first, then ignoring case; an unknown name gives null.
        /// </summary>
        public static Unit GetUnitByName(string name)
        {
            if (name == null) return null;
            name = name.Trim();
            foreach (Unit u in all)
            {
                if (u.Name == name) return u;
            }
            foreach (Unit u in all)
            {
                if (string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)) return u;
            }
            return null;
        }

        /// <summary>
        /// Converts a value between units of one kind (see Unit.Convert).
        /// </summary>
        public static double Convert(double value, Unit from, Unit to)
        {
            return Unit.Convert(value, from, to);
        }
        #endregion
    }
}
