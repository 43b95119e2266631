// Stand-in for SelreFen.Protocols.Cppi.iCppiTelegram, a CPPI (version 1) telegram: the module
// address, a one-byte command and a data block. Framing: see iCppiV2Dispatcher.
namespace SelreFen.Protocols.Cppi
{
    public class iCppiTelegram
    {
        public iCppiTelegram(byte address, ushort command, byte[] block)
        {
            Address = address;
            Command = command;
            Block = block ?? new byte[0];
        }

        /// <summary>
        /// The module's address: the destination of a command, the source of a reply.
        /// </summary>
        public byte Address { get; private set; }

        public ushort Command { get; private set; }

        /// <summary>
        /// The data: a command's parameters, or a reply's data after its status byte.
        /// </summary>
        public byte[] Block { get; private set; }
    }
}
