// Stand-in for SelreFen.Protocols.Universal.iUniversalPolicy: how long a command waits for its reply.
namespace SelreFen.Protocols.Universal
{
    public class iUniversalPolicy
    {
        public iUniversalPolicy(int timeoutMilliseconds)
        {
            Timeout = timeoutMilliseconds;
        }

        /// <summary>
        /// Milliseconds to wait for the reply's terminator.
        /// </summary>
        public int Timeout { get; private set; }
    }
}
