/*
 * Builds a sensor-category menu and shows only the entries for the chosen sensor group.
 * InitializeComponent creates seven 200×75 items, each tagged with a SensorsCheck value, inside a
 * 200×525 area. The constructor then hides every item and shows a subset again, moving those items
 * to the top and adjusting corner rounding so the shorter list still looks closed.
 */
using BRILERO.UI.Components;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Base.SensorLibrary
{   
    public class SensorMgrFormMenu : ucMenu
    {
        public ucMenuItem itemSmartRTD;
        public ucMenuItem itemSPRT;
        public ucMenuItem itemCVD;
        public ucMenuItem itemCustemRTD;
        public ucMenuItem itemStandardTC;
        public ucMenuItem itemIndustryTC;
        public ucMenuItem itemIndustryRTD;
        private IContainer components = null;

        public SensorMgrFormMenu(SensorsGroup sensorsGroup)
        {
            InitializeComponent();

            // Because every item is hidden first, a group value with no case below leaves the menu
            // empty.
            foreach (ucMenuItem item in Controls)
            {
                item.Visible = false;
            }

            switch (sensorsGroup)
            {
                // Only this case shows itemSmartRTD, which keeps its designer position at 450.
                case SensorsGroup.all:

                    foreach (ucMenuItem item in Controls)
                    {
                        item.Visible = true;
                    }
                    break;

                case SensorsGroup.RTD:

                    // Offsets step by the 75-pixel item height, so IndustryRTD at 0, then SPRT,
                    // CVD and CustemRTD, form a gap-free stack.
                    this.itemSPRT.Location = new System.Drawing.Point(0, 75);
                    this.itemCVD.Location = new System.Drawing.Point(0, 150);
                    this.itemCustemRTD.Location = new System.Drawing.Point(0, 225);
                    this.itemIndustryRTD.Location = new System.Drawing.Point(0, 0);

                    this.itemSPRT.Visible = true;
                    this.itemCVD.Visible = true;
                    this.itemCustemRTD.Visible = true;
                    this.itemIndustryRTD.Visible = true;

                    // CustemRTD is the last visible RTD entry, so it takes the rounded bottom
                    // corners and drops its lower border.
                    this.itemCustemRTD.BottomLeftRound = true;
                    this.itemCustemRTD.BottomRightRound = true;
                    this.itemCustemRTD.DownBorder = false;
                    break;

                case SensorsGroup.TC:

                    this.itemStandardTC.Location = new System.Drawing.Point(0, 75);
                    this.itemIndustryTC.Location = new System.Drawing.Point(0, 0);

                    this.itemIndustryTC.Visible = true;
                    this.itemStandardTC.Visible = true;

                    // IndustryTC moves up from 75 to 0, so it takes the rounded top corners;
                    // StandardTC already has rounded bottom corners.
                    this.itemIndustryTC.TopLeftRound = true;
                    this.itemIndustryTC.TopRightRound = true;
                    this.itemIndustryTC.DownBorder = true;

                    break;
            }            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.itemSPRT = new ucMenuItem();
            this.itemCVD = new ucMenuItem();            
            this.itemIndustryTC = new ucMenuItem();            
            this.itemIndustryRTD = new ucMenuItem();
            this.itemCustemRTD = new ucMenuItem();
            this.itemStandardTC = new ucMenuItem();
            this.itemSmartRTD = new ucMenuItem();

            this.SuspendLayout();

            // 
            // itemSmartRTD
            // 
            this.itemSmartRTD.LocalizableTextKeyword = "Sensor_Smart";
            this.itemSmartRTD.ActiveImage = null;
            this.itemSmartRTD.AutoAdjustmentFont = true;
            this.itemSmartRTD.Border = false;
            this.itemSmartRTD.BottomLeftRound = false;
            this.itemSmartRTD.BottomRightRound = false;
            this.itemSmartRTD.ClickedHandler = null;
            this.itemSmartRTD.IsDefaultColorKey = false;
            this.itemSmartRTD.Layout = TextImageLayout.ImageBeforeText;
            this.itemSmartRTD.Location = new System.Drawing.Point(0, 450);
            this.itemSmartRTD.Name = "itemSmart";
            this.itemSmartRTD.Round = true;
            this.itemSmartRTD.TopLeftRound = false;
            this.itemSmartRTD.TopRightRound = false;
            this.itemSmartRTD.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemSmartRTD.TabIndex = 0;
            this.itemSmartRTD.Text = "Smart";
            this.itemSmartRTD.Border = true;
            this.itemSmartRTD.Tag = SensorsCheck.Smart;
            this.itemSmartRTD.DownBorder = true; 

            // 
            // itemSPRT
            // 
            this.itemSPRT.LocalizableTextKeyword = "Sensor_SPRT";
            this.itemSPRT.ActiveImage = null;
            this.itemSPRT.AutoAdjustmentFont = true;
            this.itemSPRT.Border = false;
            this.itemSPRT.BorderColor = Color.FromArgb(40, 40, 40);
            this.itemSPRT.BottomLeftRound = false;
            this.itemSPRT.BottomRightRound = false;
            this.itemSPRT.ClickedHandler = null;
            this.itemSPRT.IsDefaultColorKey = false;
            this.itemSPRT.Layout = TextImageLayout.ImageBeforeText;
            this.itemSPRT.Location = new System.Drawing.Point(0, 150);
            this.itemSPRT.Name = "itemSPRT";
            this.itemSPRT.Round = true;
            this.itemSPRT.TopLeftRound = false;
            this.itemSPRT.TopRightRound = false;
            this.itemSPRT.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemSPRT.TabIndex = 0;
            this.itemSPRT.Text = "SPRT";
            this.itemSPRT.Border = true;
            this.itemSPRT.Tag = SensorsCheck.SPRTs;
            this.itemSPRT.DownBorder = true;  
          
            // 
            // itemCVD
            // 
            this.itemCVD.LocalizableTextKeyword = "Sensor_CVD";
            this.itemCVD.ActiveImage = null;
            this.itemCVD.AutoAdjustmentFont = true;
            this.itemCVD.Border = false;
            this.itemCVD.BorderColor = Color.FromArgb(40, 40, 40);
            this.itemCVD.BottomLeftRound = false;
            this.itemCVD.BottomRightRound = false;
            this.itemCVD.ClickedHandler = null;
            this.itemCVD.IsDefaultColorKey = false;
            this.itemCVD.Layout = TextImageLayout.ImageBeforeText;
            this.itemCVD.Location = new System.Drawing.Point(0, 225);
            this.itemCVD.Name = "itemSPRT";
            this.itemCVD.Round = true;
            this.itemCVD.TopLeftRound = false;
            this.itemCVD.TopRightRound = false;
            this.itemCVD.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemCVD.TabIndex = 0;
            this.itemCVD.Text = "CVD";
            this.itemCVD.Border = true;
            this.itemCVD.Tag = SensorsCheck.CVDs;
            this.itemCVD.DownBorder = true;

            // 
            // itemCustemRTD
            // 
            this.itemCustemRTD.LocalizableTextKeyword = "Sensor_RTD";
            this.itemCustemRTD.ActiveImage = null;
            this.itemCustemRTD.AutoAdjustmentFont = true;
            this.itemCustemRTD.Border = false;
            this.itemCustemRTD.BorderColor = Color.FromArgb(40, 40, 40);
            this.itemCustemRTD.BottomLeftRound = false;
            this.itemCustemRTD.BottomRightRound = false;
            this.itemCustemRTD.ClickedHandler = null;
            this.itemCustemRTD.IsDefaultColorKey = false;
            this.itemCustemRTD.Layout = TextImageLayout.ImageBeforeText;
            this.itemCustemRTD.Location = new System.Drawing.Point(0, 300);
            this.itemCustemRTD.Name = "itemSPRT";
            this.itemCustemRTD.Round = true;
            this.itemCustemRTD.TopLeftRound = false;
            this.itemCustemRTD.TopRightRound = false;
            this.itemCustemRTD.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemCustemRTD.TabIndex = 0;
            this.itemCustemRTD.Text = "CustemRTD";
            this.itemCustemRTD.Border = true;
            this.itemCustemRTD.Tag = SensorsCheck.RTDs;
            this.itemCustemRTD.DownBorder = true;

            // 
            // itemStandardTC
            // 
            this.itemStandardTC.LocalizableTextKeyword = "Sensor_StandardTC";
            this.itemStandardTC.ActiveImage = null;
            this.itemStandardTC.AutoAdjustmentFont = true;
            this.itemStandardTC.Border = false;
            this.itemStandardTC.BorderColor = Color.FromArgb(40, 40, 40);
            this.itemStandardTC.BottomLeftRound = true;
            this.itemStandardTC.BottomRightRound = true;
            this.itemStandardTC.ClickedHandler = null;
            this.itemStandardTC.IsDefaultColorKey = false;
            this.itemStandardTC.Layout = TextImageLayout.ImageBeforeText;
            this.itemStandardTC.Location = new System.Drawing.Point(0, 375);
            this.itemStandardTC.Name = "itemSPRT";
            this.itemStandardTC.Round = false;
            this.itemStandardTC.TopLeftRound = false;
            this.itemStandardTC.TopRightRound = false;
            this.itemStandardTC.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemStandardTC.TabIndex = 0;
            this.itemStandardTC.Text = "StandardTC";
            this.itemStandardTC.Border = true;
            this.itemStandardTC.Tag = SensorsCheck.StandardTCs;
            this.itemStandardTC.DownBorder = false;

            // 
            // itemIndustryRTD
            // 
            this.itemIndustryRTD.LocalizableTextKeyword = "IndustryRTD";
            this.itemIndustryRTD.ActiveImage = null;
            this.itemIndustryRTD.AutoAdjustmentFont = true;
            this.itemIndustryRTD.Border = false;
            this.itemIndustryRTD.BorderColor = Color.FromArgb(40, 40, 40);
            this.itemIndustryRTD.BottomLeftRound = false;
            this.itemIndustryRTD.BottomRightRound = false;
            this.itemIndustryRTD.ClickedHandler = null;
            this.itemIndustryRTD.IsDefaultColorKey = false;
            this.itemIndustryRTD.Layout = TextImageLayout.ImageBeforeText;
            this.itemIndustryRTD.Location = new System.Drawing.Point(0, 0);
            this.itemIndustryRTD.Name = "itemSPRT";
            this.itemIndustryRTD.Round = true;
            this.itemIndustryRTD.TopLeftRound = true;
            this.itemIndustryRTD.TopRightRound = true;
            this.itemIndustryRTD.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemIndustryRTD.TabIndex = 0;
            this.itemIndustryRTD.Text = "IndustryRTD";
            this.itemIndustryRTD.Border = true;
            this.itemIndustryRTD.Tag = SensorsCheck.RTD;
            this.itemIndustryRTD.DownBorder = true; 
          
            //
            // itemIndustryTC
            //
            this.itemIndustryTC.LocalizableTextKeyword = "IndustryTC";
            this.itemIndustryTC.ActiveImage = null;
            this.itemIndustryTC.AutoAdjustmentFont = true;
            this.itemIndustryTC.Border = false;
            this.itemIndustryTC.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.itemIndustryTC.ClickedHandler = null;
            this.itemIndustryTC.IsDefaultColorKey = false;
            this.itemIndustryTC.Layout = BRILERO.Windows.Forms.TextImageLayout.ImageBeforeText;            
            this.itemIndustryTC.Location = new System.Drawing.Point(0, 75);
            this.itemIndustryTC.Name = "itemAllDelete";
            this.itemIndustryTC.Round = true;
            this.itemIndustryTC.Size = new System.Drawing.Size((int)(200 * 1), (int)(75 * 1));
            this.itemIndustryTC.TabIndex = 1;
            this.itemIndustryTC.Text = "IndustryTC";
            this.itemIndustryTC.TopLeftRound = false;
            this.itemIndustryTC.TopRightRound = false;
            this.itemIndustryTC.BottomLeftRound = false;
            this.itemIndustryTC.BottomRightRound = false;
            this.itemIndustryTC.Border = true;
            this.itemIndustryTC.Tag = SensorsCheck.TC;
            this.itemIndustryTC.DownBorder = true; 

            // 
            // SensorMgrFormMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false; 
            this.Controls.Add(this.itemSmartRTD); 
            this.Controls.Add(this.itemIndustryTC);
            this.Controls.Add(this.itemIndustryRTD);      
            this.Controls.Add(this.itemCVD);            
            this.Controls.Add(this.itemStandardTC);      
            this.Controls.Add(this.itemSPRT); 
            this.Controls.Add(this.itemCustemRTD);
            this.ClientSize = new System.Drawing.Size((int)(200 * 1), (int)(75 * 7));

            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SensorMgrFormMenu";
            this.Text = "SensorMgrFormMenu";
            this.ResumeLayout(false);
        }
        #endregion        
    }
}
