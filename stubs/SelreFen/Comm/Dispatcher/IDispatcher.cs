// Stand-in for SelreFen.Comm.Dispatcher.IDispatcher: sends a protocol command and returns the
// device's reply (the protocol's telegram or response type), or null when none came in time.
namespace SelreFen.Comm.Dispatcher
{
    public interface IDispatcher
    {
        /// <summary>
        /// Sends the command under the protocol's default policy.
        /// </summary>
        object Execute(object command);

        /// <summary>
        /// Sends the command; the policy sets how long to wait for the reply.
        /// </summary>
        object Execute(object command, object policy);
    }
}
