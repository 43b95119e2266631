/*
 * Draws one short text tag for each feature running on a channel, side by side across the
 * control's width. OnChannelFeatureStateChanged keeps the running list in the order the features
 * started and repaints only when a state really changes. OnPaint then draws the background and the
 * tags into an off-screen bitmap and copies it onto the control in one step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Module.Base;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// The icons of the features running on a channel (filter, tare, statistics, scale, ...), side
    /// by side. The icon art is missing: each icon is the feature's short tag.
    /// </summary>
    public class ucIconBar : ucBaseControl
    {
        #region Fields
        private readonly List<FeatureType> running = new List<FeatureType>();
        #endregion

        #region Methods
        public ucIconBar()
        {
            Font = new Font("Lucida Sans Unicode", 9f, FontStyle.Bold);
        }

        /// <summary>
        /// Shows or hides the feature's icon.
        /// </summary>
        public void OnChannelFeatureStateChanged(FeatureType item, bool isRunning)
        {
            // A repeated report (already running, or stopped while not listed) returns without a
            // repaint, so the list never holds a feature twice.
            if (isRunning == running.Contains(item))
                return;
            if (isRunning)
                running.Add(item);
            else
                running.Remove(item);
            Invalidate();
        }

        /// <summary>
        /// The tag drawn for a feature.
        /// </summary>
        private static string Tag(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.Filtering: return "F";
                case FeatureType.Stabilize: return "St";
                case FeatureType.Tare: return "T";
                case FeatureType.Statistic: return "Σ";
                case FeatureType.Scale: return "S";
                case FeatureType.Step: return "Sp";
                // Any FeatureType value not listed above is drawn as "Sl".
                default: return "Sl";
            }
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole area with its own background.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Math.Max keeps the bitmap at least 1×1 when the control has zero width or height.
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    GraphicsHelper.DrawBackground(g, this);
                    if (running.Count > 0)
                    {
                        // Integer division: a width of 100 with three tags gives 33 pixels each,
                        // leaving the last pixel column empty.
                        int w = Width / running.Count;
                        for (int i = 0; i < running.Count; i++)
                            GraphicsHelper.DrawString(g, Tag(running[i]), Font, ForeColor, new Rectangle(i * w, 0, w, Height), Alignment.MiddleCenter, true);
                    }
                }
                e.Graphics.DrawImage(bmp, 0, 0);
            }
        }
        #endregion
    }
}
