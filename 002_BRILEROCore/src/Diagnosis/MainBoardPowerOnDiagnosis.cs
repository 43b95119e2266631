namespace BRILERO.Diagnosis
{
    /// <summary>
    /// The main board's power-on checks.
    /// </summary>
    public static class MainBoardPowerOnDiagnosis
    {
        /// <summary>
        /// The main board's state, read when asked.
        /// </summary>
        public static MainBoardLivedata Livedata
        {
            get { return new MainBoardLivedata(); }
        }
    }
}
