// Stand-in for SelreFen.Protocols.Cppi.CppiCommands_V2, the base of a CPPI-V2 module's command
// set: the dispatcher, the module address and the identity commands every module answers.
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Identity commands: 1 firmware version, 2 hardware version, 3 serial number; each reply block
    /// is ASCII text.
    /// </summary>
    public class CppiCommands_V2
    {
        public const ushort CMD_GET_FIRMWARE_VERSION = 1;
        public const ushort CMD_GET_HARDWARE_VERSION = 2;
        public const ushort CMD_GET_SERIAL_NUMBER = 3;

        /// <summary>
        /// localAddress is this side's address on the bus, address the module's.
        /// </summary>
        public CppiCommands_V2(iSerialCommClient client, byte localAddress, byte address)
        {
            Dispatcher = new iCppiV2Dispatcher(client, localAddress);
            Address = address;
        }

        public iCppiV2Dispatcher Dispatcher { get; private set; }

        public byte Address { get; private set; }

        /// <summary>
        /// Sets the flag's bits in value.
        /// </summary>
        protected static void SetBit(ref byte value, int flag)
        {
            value = (byte)(value | flag);
        }

        public bool GetFirmwareVersion(ref iVersion version)
        {
            string text = GetText(CMD_GET_FIRMWARE_VERSION);
            if (text == null) return false;
            version = new iVersion(text);
            return true;
        }

        public bool GetHardwareVersion(ref iVersion version)
        {
            string text = GetText(CMD_GET_HARDWARE_VERSION);
            if (text == null) return false;
            version = new iVersion(text);
            return true;
        }

        public bool GetSerialNumber(ref string sn)
        {
            string text = GetText(CMD_GET_SERIAL_NUMBER);
            if (text == null) return false;
            sn = text;
            return true;
        }

        /// <summary>
        /// The reply block of an identity command as text, or null when the module did not answer OK.
        /// </summary>
        protected string GetText(ushort command)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, command)) as iCppiV2Telegram;
            if (!iCppiV2Telegram.IsStatusOk(response)) return null;
            return Encoding.ASCII.GetString(response.Block).TrimEnd('\0');
        }
    }
}
