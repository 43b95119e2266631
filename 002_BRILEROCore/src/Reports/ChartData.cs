/*
 * One named chart category whose count may be null.
 */
namespace BRILERO.Core.Reports
{
    public class ChartData
    {
        public int? Count { get; set; }
        public string Name { get; set; }
    }
}
