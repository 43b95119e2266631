namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// The temperature module's live data as the channels and the diagnosis read it
    /// (Temperature.Entity's members under the name they use).
    /// </summary>
    public static class Entity
    {
        public static LiveData LiveData
        {
            get { return Temperature.Entity.LiveData; }
        }

        public static float AutoCJC_Celsius1
        {
            get { return Temperature.Entity.AutoCJC_Celsius1; }
        }

        public static float AutoCJC_Celsius2
        {
            get { return Temperature.Entity.AutoCJC_Celsius2; }
        }

        public static float AutoCJC_Raw_Celsius1
        {
            get { return Temperature.Entity.AutoCJC_Raw_Celsius1; }
        }

        public static float AutoCJC_Raw_Celsius2
        {
            get { return Temperature.Entity.AutoCJC_Raw_Celsius2; }
        }
    }
}
