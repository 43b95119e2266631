// Stand-in for Xmas11.Json.TypeNameHandling (values as Newtonsoft.Json's).
namespace Xmas11.Json
{
    /// <summary>
    /// Whether type names in the text choose the types created.
    /// </summary>
    public enum TypeNameHandling
    {
        None = 0
    }
}
