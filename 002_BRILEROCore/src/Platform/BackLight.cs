namespace BRILERO.Core.Platform
{
    /// <summary>
    /// The display backlight. On this machine there is no backlight to drive: the level asked for is
    /// kept here, where the screens and the power manager read it back.
    /// </summary>
    public static class BackLight
    {
        #region 属性
        /// <summary>
        /// Brightness in percent the backlight runs at (0 while off).
        /// </summary>
        public static uint Percent { get; private set; } = 100;
        #endregion

        #region 方法
        /// <summary>
        /// Sets the brightness; false for more than 100 %.
        /// </summary>
        public static bool SetBackLightPercent(uint percent)
        {
            if (percent > 100) return false;
            Percent = percent;
            return true;
        }

        /// <summary>
        /// Switches the backlight off.
        /// </summary>
        public static void SetBackLightOff()
        {
            Percent = 0;
        }
        #endregion
    }
}
