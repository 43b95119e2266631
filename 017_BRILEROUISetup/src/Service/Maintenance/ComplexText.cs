/*
 * Pairs a text with a flag that says whether it may be truncated.
 */
namespace BRILERO.UI.Setup.Service.Maintenance
{
    /// <summary>
    /// 带是否可截取的状态
    /// </summary>
    public class ComplexText
    {
        public ComplexText(string text, bool truncation)
        {
            this.Text = text;
            this.Truncation = truncation;
        }
        public string Text;
        public bool Truncation;
    }
}
