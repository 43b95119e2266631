// Stand-in for SelreFen.Protocols.Cppi.iCppiV2Telegram, a CPPI-V2 telegram: address, 16-bit
// command, data block and, in a reply, the module's status. Framing: see iCppiV2Dispatcher.
namespace SelreFen.Protocols.Cppi
{
    public class iCppiV2Telegram : iCppiTelegram
    {
        /// <summary>
        /// The status a module gives a command it carried out.
        /// </summary>
        public const byte STATUS_OK = 0x00;

        public iCppiV2Telegram(byte address, ushort command)
            : this(address, command, null)
        {
        }

        public iCppiV2Telegram(byte address, ushort command, byte[] block)
            : base(address, command, block)
        {
        }

        internal iCppiV2Telegram(byte address, ushort command, byte status, byte[] block)
            : base(address, command, block)
        {
            Status = status;
        }

        /// <summary>
        /// The reply's status byte (STATUS_OK when done).
        /// </summary>
        public byte Status { get; private set; }

        /// <summary>
        /// True for a reply that came and reports STATUS_OK.
        /// </summary>
        public static bool IsStatusOk(iCppiV2Telegram telegram)
        {
            return telegram != null && telegram.Status == STATUS_OK;
        }
    }
}
