// DeviceSimulator: the BGM111 Bluetooth module (BGAPI binary protocol, as libBGM111.so speaks it)
// with a phone on its far side. Commands: system_reset (0x01 0x01) answered by a system_boot event,
// system_get_bt_address (0x01 0x03), le_gap_bt5_set_adv_data (0x03 0x0c), le_gap_start/stop_advertising
// (0x03 0x14/0x15), le_connection_close (0x08 0x04) and gatt_server_send_characteristic_notification
// (0x0a 0x05); another command gets result 0x020E (not implemented). While advertising, the phone
// connects (le_connection_opened), enables notifications on the data characteristic
// (gatt_server_characteristic_status, client config), answers "CODE?" with "@<phone name>" and then
// writes BGM111.PhoneCommand (gatt_server_attribute_value); what reaches the phone is in
// PhoneReceived and on the console. Values from DeviceSimulator.config: BGM111.Firmware
// (major.minor.patch.build), BGM111.Address, BGM111.PhoneCommand (empty: none).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulator
{
    public class Bgm111Role : SerialRole
    {
        #region Protocol
        private const byte EVENT = 0xA0, RESPONSE = 0x20;
        private const ushort NOT_IMPLEMENTED = 0x020E, INVALID_CONNECTION = 0x0101, LOCAL_CLOSED = 0x0216;
        private const byte Connection = 1;

        /// <summary>
        /// The GATT handle of the module's data characteristic (write and notify).
        /// </summary>
        public const ushort Characteristic = 21;
        #endregion

        private enum Phone { Away, Connecting, Subscribing, Handshaking, Writing, Linked }

        private readonly List<byte> rx = new List<byte>();
        private readonly StringBuilder phoneReceived = new StringBuilder();
        private bool advertising, connected, notifying;
        private Phone phone;
        private DateTime phoneDue;

        public Bgm111Role(SimulatorConfig config)
            : base(config, "BGM111")
        {
        }

        /// <summary>
        /// The name the module advertises (its scan response), empty before any.
        /// </summary>
        public string AdvertisedName { get; private set; }

        public bool Advertising
        {
            get { lock (this) return advertising; }
        }

        /// <summary>
        /// All that the phone got as notifications since the role started.
        /// </summary>
        public string PhoneReceived
        {
            get { lock (phoneReceived) return phoneReceived.ToString(); }
        }

        /// <summary>
        /// The phone writes text to the data characteristic; false while it is not connected.
        /// </summary>
        public bool PhoneWrite(string text)
        {
            lock (this)
            {
                if (!connected) return false;
                byte[] value = Encoding.UTF8.GetBytes(text);
                byte[] payload = new byte[7 + value.Length];
                payload[0] = Connection;
                BitConverter.GetBytes(Characteristic).CopyTo(payload, 1);
                payload[3] = 0x12;
                payload[6] = (byte)value.Length;
                value.CopyTo(payload, 7);
                Message(EVENT, 0x0a, 0x00, payload);
                return true;
            }
        }

        protected override void OnReceived(byte[] data)
        {
            rx.AddRange(data);
            while (rx.Count >= 4)
            {
                int length = ((rx[0] & 0x07) << 8) | rx[1];
                if (rx.Count < 4 + length) return;
                byte cls = rx[2], index = rx[3];
                byte[] payload = rx.Skip(4).Take(length).ToArray();
                rx.RemoveRange(0, 4 + length);
                Command(cls, index, payload);
            }
        }

        private void Command(byte cls, byte index, byte[] p)
        {
            switch ((cls << 8) | index)
            {
                case 0x0101:
                    advertising = connected = notifying = false;
                    phone = Phone.Away;
                    Boot();
                    break;
                case 0x0103:
                    byte[] address = Config.Get("BGM111.Address", "00:0B:57:1A:2B:3C").Split(':').Select(s => Convert.ToByte(s, 16)).Reverse().ToArray();
                    Message(RESPONSE, cls, index, address);
                    break;
                case 0x030c:
                    if (p.Length > 2 && p[1] == 1) AdvertisedName = AdText(p.Skip(3).Take(p[2]).ToArray(), 0x09);
                    Result(cls, index, 0);
                    break;
                case 0x0314:
                    advertising = true;
                    Result(cls, index, 0);
                    if (!connected) Schedule(Phone.Connecting, 300);
                    break;
                case 0x0315:
                    advertising = false;
                    if (phone == Phone.Connecting) phone = Phone.Away;
                    Result(cls, index, 0);
                    break;
                case 0x0804:
                    bool open = connected && p.Length > 0 && p[0] == Connection;
                    Result(cls, index, open ? (ushort)0 : INVALID_CONNECTION);
                    if (open)
                    {
                        connected = notifying = false;
                        phone = Phone.Away;
                        Message(EVENT, 0x08, 0x01, new byte[] { LOCAL_CLOSED & 0xFF, LOCAL_CLOSED >> 8, Connection });
                    }
                    break;
                case 0x0a05:
                    bool sent = notifying && p.Length >= 4 && p[0] == Connection && BitConverter.ToUInt16(p, 1) == Characteristic && p.Length >= 4 + p[3];
                    ushort result = sent ? (ushort)0 : INVALID_CONNECTION;
                    Message(RESPONSE, cls, index, new byte[] { (byte)result, (byte)(result >> 8), sent ? p[3] : (byte)0, 0 });
                    if (sent) Notified(Encoding.UTF8.GetString(p, 4, p[3]));
                    break;
                default:
                    Result(cls, index, NOT_IMPLEMENTED);
                    break;
            }
        }

        /// <summary>
        /// The phone's side: each step once its time has come.
        /// </summary>
        protected override void OnTick()
        {
            if (phone == Phone.Away || phone == Phone.Handshaking || phone == Phone.Linked || DateTime.UtcNow < phoneDue) return;
            switch (phone)
            {
                case Phone.Connecting:
                    if (!advertising) return;
                    advertising = false;
                    connected = true;
                    byte[] opened = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0, 0, Connection, 0xFF, 0 };
                    Message(EVENT, 0x08, 0x00, opened);
                    Schedule(Phone.Subscribing, 100);
                    break;
                case Phone.Subscribing:
                    notifying = true;
                    Message(EVENT, 0x0a, 0x03, new byte[] { Connection, (byte)Characteristic, Characteristic >> 8, 1, 1, 0 });
                    phone = Phone.Handshaking;
                    break;
                case Phone.Writing:
                    phone = Phone.Linked;
                    string command = Config.Get("BGM111.PhoneCommand", "");
                    if (command.Length > 0) PhoneWrite(command + "\n");
                    break;
            }
        }

        private void Notified(string text)
        {
            lock (phoneReceived) phoneReceived.Append(text);
            Console.WriteLine("BGM111: phone <- {0}", text.TrimEnd());
            if (phone == Phone.Handshaking && PhoneReceived.EndsWith("CODE?\r\n"))
            {
                PhoneWrite("@Phone\r\n");
                Schedule(Phone.Writing, 100);
            }
        }

        private void Boot()
        {
            ushort[] version = Config.Get("BGM111.Firmware", "2.7.0.154").Split('.').Select(s => ushort.Parse(s)).Concat(new ushort[4]).Take(4).ToArray();
            byte[] boot = new byte[18];
            for (int i = 0; i < 4; i++) BitConverter.GetBytes(version[i]).CopyTo(boot, 2 * i);
            BitConverter.GetBytes(1).CopyTo(boot, 8);
            BitConverter.GetBytes((ushort)1).CopyTo(boot, 12);
            Message(EVENT, 0x01, 0x00, boot);
        }

        private void Schedule(Phone step, int milliseconds)
        {
            phone = step;
            phoneDue = DateTime.UtcNow.AddMilliseconds(milliseconds);
        }

        private void Result(byte cls, byte index, ushort result)
        {
            Message(RESPONSE, cls, index, new byte[] { (byte)result, (byte)(result >> 8) });
        }

        private void Message(byte type, byte cls, byte index, byte[] payload)
        {
            byte[] message = new byte[4 + payload.Length];
            message[0] = (byte)(type | (payload.Length >> 8));
            message[1] = (byte)payload.Length;
            message[2] = cls;
            message[3] = index;
            payload.CopyTo(message, 4);
            Send(message);
        }

        /// <summary>
        /// The text of the first AD structure of the given type.
        /// </summary>
        private static string AdText(byte[] ad, byte type)
        {
            for (int i = 0; i + 1 < ad.Length && ad[i] > 0; i += ad[i] + 1)
                if (ad[i + 1] == type && i + 1 + ad[i] <= ad.Length) return Encoding.UTF8.GetString(ad, i + 2, ad[i] - 1);
            return string.Empty;
        }
    }
}
