using SelreFen.Protocols.SCPI;

namespace BRILERO.Comm
{
    /// <summary>
    /// The USB-function link the PC sends SCPI commands over. This host has no USB function: the link
    /// is the SCPI listener's loopback TCP port.
    /// </summary>
    public class iUsbClient
    {
        #region Entity
        private static readonly iUsbClient entity = new iUsbClient();

        /// <summary>
        /// The link of the instrument.
        /// </summary>
        public static iUsbClient Entity
        {
            get { return entity; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Drops the connected PCs, as re-enumerating the USB function does; the port takes them again.
        /// </summary>
        public void Close()
        {
            ScpiListener.Entity.CloseClients();
        }
        #endregion
    }
}
