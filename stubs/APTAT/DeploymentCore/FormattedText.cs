// Stand-in for APTAT.DeploymentCore.FormattedText.
namespace APTAT.DeploymentCore
{
    /// <summary>
    /// A resource text with its format arguments; ToString renders it.
    /// </summary>
    public class FormattedText
    {
        private readonly ResourceText _text;
        private readonly object[] _args;

        public FormattedText(ResourceText text, params object[] args)
        {
            _text = text;
            _args = args;
        }

        public override string ToString()
        {
            return _args.Length == 0 ? _text.Text : string.Format(_text.Text, _args);
        }
    }
}
