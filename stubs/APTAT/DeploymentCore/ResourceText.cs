// Stand-in for APTAT.DeploymentCore.ResourceText: a localizable text with its fallback.
namespace APTAT.DeploymentCore
{
    /// <summary>
    /// The last argument is the text shown; the others name the resource.
    /// </summary>
    public class ResourceText
    {
        public static readonly ResourceText Empty = new ResourceText(null, string.Empty);

        public ResourceText(string resourceSet, string resourceName, string text)
        {
            Text = text;
        }

        public ResourceText(string resourceName, string text)
            : this(null, resourceName, text)
        {
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
