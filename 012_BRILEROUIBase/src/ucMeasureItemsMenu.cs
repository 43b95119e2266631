using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Core;
using BRILERO.Module.BaseChannels;
using BRILERO.UI.Components;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Base
{
    /// <summary>
    /// The function choice of a channel panel: the channels ChannelManager offers for the panel's
    /// slot, one item each; a tapped one is loaded into the slot (an error sound when it cannot be).
    /// </summary>
    public class ucMeasureItemsMenu : ucMenu
    {
        #region Fields
        private const int ItemHeight = 60;
        private const int MenuWidth = 260;
        #endregion

        #region Methods
        public ucMeasureItemsMenu()
        {
            StatusBarVisible = false;
            Border = true;
        }

        /// <summary>
        /// Lists the channels offered for the slot beside the anchor; nothing opens when there
        /// are none.
        /// </summary>
        public void Show(int channelNo, Control anchor, MenuPopupDirection direction)
        {
            List<BaseChannel> channels = ChannelManager.Entity.GetChannelList(channelNo);
            if (channels == null || channels.Count == 0)
                return;
            SuspendLayout();
            while (Controls.Count > 0)
                Controls[0].Dispose();
            for (int i = 0; i < channels.Count; i++)
            {
                ucMenuItem item = new ucMenuItem();
                item.Text = channels[i].ItemText;
                item.Tag = channels[i];
                item.Location = new Point(0, i * ItemHeight);
                item.Size = new Size(MenuWidth, ItemHeight);
                item.DownBorder = true;
                item.ClickedHandler = item_Clicked;
                Controls.Add(item);
            }
            ClientSize = new Size(MenuWidth, channels.Count * ItemHeight);
            ResumeLayout(false);
            ucMeasureBtnMenu.PlaceBeside(this, anchor, direction);
            Show(anchor);
        }

        private void item_Clicked(object sender, EventArgs e)
        {
            Hide();
            if (!ChannelManager.Entity.LoadChannel(((BaseChannel)((ucMenuItem)sender).Tag).FunctionType, null))
                Sound.Error();
        }
        #endregion
    }
}
