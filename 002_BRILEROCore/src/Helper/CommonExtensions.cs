namespace BRILERO.Core.Common.Extensions
{
    /// <summary>
    /// The namespace the deployment service imports; it holds no extensions the tool calls.
    /// </summary>
    internal static class CommonExtensions
    {
    }
}
