// Stands in for SelreFen.IO.Zip.UpdateProgressEventHandler of the SelreFen framework.
namespace SelreFen.IO.Zip
{
    /// <summary>
    /// Extraction progress in percent (0 to 100).
    /// </summary>
    public delegate void UpdateProgressEventHandler(int progress);
}
