// Stands in for SelreFen.Comm.Core.IClient: one connected peer that a protocol listener answers.
namespace SelreFen.Comm.Core
{
    /// <summary>
    /// A connected peer (a PC on the remote link) that replies are sent to.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// Sends one reply line to the peer.
        /// </summary>
        void Send(string text);
    }
}
