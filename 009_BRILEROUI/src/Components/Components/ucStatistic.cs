using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// The statistics strip below a channel's reading: up to five items (name above, value
    /// below) side by side. Up to three items leave the right end free for the zero button; four
    /// or five share the whole width.
    /// </summary>
    public class ucStatistic : ucUserControl
    {
        #region Fields
        /// <summary>
        /// Width of an item when at most three are shown.
        /// </summary>
        private const int NarrowItemWidth = 140;

        public StatisticItem lblSVValue = new StatisticItem();
        public StatisticItem lblTVValue = new StatisticItem();
        public StatisticItem lblFVValue = new StatisticItem();
        public StatisticItem lblFifVValue = new StatisticItem();
        public StatisticItem lblSixVValue = new StatisticItem();
        #endregion

        #region Properties
        /// <summary>
        /// Four or more items are shown (they take the zero button's place).
        /// </summary>
        public bool HasFourItem { get; private set; }

        private StatisticItem[] Items
        {
            get { return new StatisticItem[] { lblSVValue, lblTVValue, lblFVValue, lblFifVValue, lblSixVValue }; }
        }
        #endregion

        #region Methods
        public ucStatistic()
        {
            foreach (StatisticItem item in Items)
            {
                item.Visible = item.VisibleReal = false;
                Controls.Add(item);
            }
        }

        /// <summary>
        /// Shows the items marked true (in the order SV, TV, FV, fifth, sixth) and lays them out.
        /// </summary>
        public void ChangeVisible(bool[] visibles)
        {
            StatisticItem[] items = Items;
            int count = 0;
            for (int i = 0; i < items.Length; i++)
                if (i < visibles.Length && visibles[i])
                    count++;
            HasFourItem = count >= 4;
            int width = HasFourItem ? Width / count : NarrowItemWidth;
            int left = 0;
            for (int i = 0; i < items.Length; i++)
            {
                items[i].VisibleReal = i < visibles.Length && visibles[i];
                items[i].Visible = items[i].VisibleReal;
                if (items[i].VisibleReal)
                {
                    items[i].Bounds = new Rectangle(left, 0, width, Height);
                    left += width;
                }
            }
        }
        #endregion

        /// <summary>
        /// One statistics item: its name (Text) above its value (SecondText).
        /// </summary>
        public class StatisticItem : ucBaseControl
        {
            private string secondText = string.Empty;

            /// <summary>
            /// Whether the item is meant to show, whatever its parents' visibility.
            /// </summary>
            public bool VisibleReal { get; set; }

            /// <summary>
            /// The value line.
            /// </summary>
            public string SecondText
            {
                get { return secondText; }
                set
                {
                    if (secondText != value)
                    {
                        secondText = value;
                        Invalidate();
                    }
                }
            }

            public override string Text
            {
                get { return base.Text; }
                set
                {
                    if (base.Text != value)
                    {
                        base.Text = value;
                        Invalidate();
                    }
                }
            }

            public StatisticItem()
            {
                Font = new Font("Lucida Sans Unicode", 12f, FontStyle.Regular);
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        GraphicsHelper.DrawBackground(g, this);
                        int half = Height / 2;
                        GraphicsHelper.DrawString(g, Text, Font, global::Resources.ThemesManager.Theme.ListTailForeClr,
                            new Rectangle(2, 0, Width - 4, half), Alignment.MiddleCenter, true);
                        GraphicsHelper.DrawString(g, SecondText, Font, ForeColor,
                            new Rectangle(2, half, Width - 4, Height - half), Alignment.MiddleCenter, true);
                    }
                    e.Graphics.DrawImage(bmp, 0, 0);
                }
            }
        }
    }
}
