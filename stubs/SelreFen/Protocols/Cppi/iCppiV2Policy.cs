// Stand-in for SelreFen.Protocols.Cppi.iCppiV2Policy: how long a CPPI-V2 command waits for its reply.
namespace SelreFen.Protocols.Cppi
{
    public class iCppiV2Policy
    {
        public iCppiV2Policy(int timeoutMilliseconds)
        {
            Timeout = timeoutMilliseconds;
        }

        /// <summary>
        /// Milliseconds to wait for the reply.
        /// </summary>
        public int Timeout { get; private set; }
    }
}
