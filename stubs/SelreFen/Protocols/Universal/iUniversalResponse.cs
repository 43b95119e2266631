// Stand-in for SelreFen.Protocols.Universal.iUniversalResponse: a reply up to its terminator.
namespace SelreFen.Protocols.Universal
{
    public class iUniversalResponse
    {
        public iUniversalResponse(string dataStr)
        {
            DataStr = dataStr;
        }

        /// <summary>
        /// The reply text without its terminator.
        /// </summary>
        public string DataStr { get; private set; }
    }
}
