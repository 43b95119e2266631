// Stand-in for Telerik.Reporting.Processing.RenderingResult.
namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        public RenderingResult(byte[] documentBytes)
        {
            DocumentBytes = documentBytes;
        }

        public byte[] DocumentBytes { get; private set; }
    }
}
