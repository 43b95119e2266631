namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Base of the button controls (ucButton, ucTextButton, ucConfirmRadioButton).
    /// </summary>
    public class ucBaseButton : ucBaseControl
    {
        private string localizableTextKeyword = string.Empty;
        /// <summary>
        /// The language key of the button's text; the buttons show its text, when the language
        /// has one, instead of the text set.
        /// </summary>
        public string LocalizableTextKeyword
        {
            get { return localizableTextKeyword; }
            set
            {
                localizableTextKeyword = value;
                Invalidate();
            }
        }
    }
}
