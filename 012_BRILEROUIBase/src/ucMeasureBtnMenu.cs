using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Functions;
using BRILERO.UI.Components;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Base
{
    /// <summary>
    /// A channel's tool menu: filter, tare, statistics and scale switched on or off (each shown
    /// when the channel has the feature), and its settings. A switch writes a new feature config
    /// into the channel's settings, which the channel applies and reports back; Settings raises
    /// SettingTapped for the panel to open the channel's settings screen.
    /// </summary>
    public class ucMeasureBtnMenu : ucMenu
    {
        #region Fields
        private const int ItemHeight = 60;
        private const int MenuWidth = 220;

        private readonly ucMenuItem itemFilter = new ucMenuItem();
        private readonly ucMenuItem itemTare = new ucMenuItem();
        private readonly ucMenuItem itemStatistic = new ucMenuItem();
        private readonly ucMenuItem itemScale = new ucMenuItem();
        private readonly ucMenuItem itemSetting = new ucMenuItem();
        #endregion

        #region Properties
        /// <summary>
        /// The channel the menu works on.
        /// </summary>
        public BaseChannel CurrentChannel { get; set; }

        /// <summary>
        /// The next Show places the menu anew (the panel's layout changed).
        /// </summary>
        public bool NeedMenuLocationChange { get; set; } = true;

        /// <summary>
        /// Raised by the Settings item.
        /// </summary>
        public event EventHandler SettingTapped;
        #endregion

        #region Methods
        public ucMeasureBtnMenu()
        {
            itemFilter.ClickedHandler = delegate { Switch(s => s.FilterConfig = new FilterConfig(s.FilterConfig) { Enable = !s.FilterConfig.Enable }); };
            itemTare.ClickedHandler = delegate
            {
                Switch(s => s.TareConfig = s.TareConfig.Enable ? new TareConfig(false, s.TareConfig.TareValue, s.TareConfig.UnitID)
                    : new TareConfig(true, CurrentChannel.PV.Value, CurrentChannel.PV.Unit.Id));
            };
            itemStatistic.ClickedHandler = delegate { Switch(s => s.DataStatisticsConfig = new DataStatisticsConfig(!s.DataStatisticsConfig.Enable)); };
            itemScale.ClickedHandler = delegate { Switch(s => s.ScaleConfig = new ScaleConfig(s.ScaleConfig) { ScaleEnable = !s.ScaleConfig.ScaleEnable }); };
            itemSetting.ClickedHandler = delegate
            {
                Hide();
                if (SettingTapped != null)
                    SettingTapped(this, EventArgs.Empty);
            };
            itemSetting.Text = "Settings";
            foreach (ucMenuItem item in new[] { itemFilter, itemTare, itemStatistic, itemScale, itemSetting })
            {
                item.Size = new Size(MenuWidth, ItemHeight);
                item.DownBorder = true;
                Controls.Add(item);
            }
            StatusBarVisible = false;
            Border = true;
            ClientSize = new Size(MenuWidth, ItemHeight);
        }

        /// <summary>
        /// Applies one switch to the channel's settings and shows the new states.
        /// </summary>
        private void Switch(Action<ChannelSettings> change)
        {
            change(CurrentChannel.ChannelSettings);
            InitializeMenu();
        }

        /// <summary>
        /// Shows the items of the channel's features with their states, one under the other.
        /// </summary>
        public void InitializeMenu()
        {
            ChannelSettings s = CurrentChannel == null ? null : CurrentChannel.ChannelSettings;
            int top = 0;
            top = Place(itemFilter, "Filter", s != null && CurrentChannel.FilterSupport && s.FilterConfig != null, s != null && s.FilterConfig != null && s.FilterConfig.Enable, top);
            top = Place(itemTare, "Tare", s != null && CurrentChannel.TareSupport && s.TareConfig != null, s != null && s.TareConfig != null && s.TareConfig.Enable, top);
            top = Place(itemStatistic, "Statistics", s != null && CurrentChannel.StatisticSupport && s.DataStatisticsConfig != null, s != null && s.DataStatisticsConfig != null && s.DataStatisticsConfig.Enable, top);
            top = Place(itemScale, "Scale", s != null && CurrentChannel.ScaleSupport && s.ScaleConfig != null, s != null && s.ScaleConfig != null && s.ScaleConfig.ScaleEnable, top);
            itemSetting.Location = new Point(0, top);
            ClientSize = new Size(MenuWidth, top + ItemHeight);
        }

        /// <summary>
        /// Shows or hides a switch item with its state at top; the next free top.
        /// </summary>
        private static int Place(ucMenuItem item, string text, bool visible, bool on, int top)
        {
            item.Visible = visible;
            if (!visible)
                return top;
            item.Text = text + ": " + global::Resources.StringsManager.GetString(on ? "On" : "Off");
            item.Location = new Point(0, top);
            return top + ItemHeight;
        }

        /// <summary>
        /// Opens the menu beside the anchor: towards the left/right and above/below as the
        /// direction says (Bottom alone: below, right edges aligned), kept on the screen, with
        /// the switches as they are now (a remote command may have changed them).
        /// Nothing opens while the menu is disabled.
        /// </summary>
        public void Show(Control anchor, MenuPopupDirection direction)
        {
            if (!Enabled)
                return;
            InitializeMenu();
            if (NeedMenuLocationChange || !Visible)
            {
                PlaceBeside(this, anchor, direction);
                NeedMenuLocationChange = false;
            }
            Show(anchor);
        }

        /// <summary>
        /// Places a menu beside its anchor as the direction says, kept on the screen.
        /// </summary>
        internal static void PlaceBeside(Form menu, Control anchor, MenuPopupDirection direction)
        {
            Rectangle r = anchor.RectangleToScreen(anchor.ClientRectangle);
            bool right = (direction & MenuPopupDirection.Right) == MenuPopupDirection.Right;
            bool top = (direction & MenuPopupDirection.Top) == MenuPopupDirection.Top;
            int x = right ? r.Left : r.Right - menu.Width;
            int y = top ? r.Top - menu.Height : r.Bottom;
            Rectangle screen = BRILERO.Windows.Utils.ScreenRectangle;
            menu.Location = new Point(Math.Max(0, Math.Min(x, screen.Right - menu.Width)), Math.Max(0, Math.Min(y, screen.Bottom - menu.Height)));
        }
        #endregion
    }
}
