// DeviceSimulator: the DTM temperature module (CPPI-V2, address 1) with two input channels. Each
// channel's reading comes from the sensor DeviceSimulator.config puts on it:
//   DTM.CH1.Sensor = Pt100 | Pt1000 | K | Ohm | mV | None, DTM.CH1.Value = °C (Ohm: Ω, mV: mV);
//   DTM.CJC = °C at the terminals (the cold junction); DTM.CH1.SmartSensor = 1 for a smart probe;
//   DTM.SN, DTM.Firmware, DTM.Hardware; the same for CH2.
// Frame: as SelreFen's CPPI-V2 dispatcher states it (SOF 0xA5 reply, 0xA6 burst; addresses,
// 16-bit command, 16-bit length, status + block, additive checksum).
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceSimulator
{
    public class DtmRole : SerialRole
    {
        #region Protocol
        public const byte Address = 1;
        private const byte SOF = 0xA5, SOF_BURST = 0xA6;
        private const byte STATUS_OK = 0x00, STATUS_UNKNOWN_COMMAND = 0x01, STATUS_BAD_PARAMETER = 0x02, STATUS_NO_DATA = 0x03;

        /// <summary>
        /// Commands: identity 1-3; 30 auto upload {enable, diagnosis, original, period ms (2 bytes)};
        /// 40 set measure items {item1, item2, flags}; 41 get measure items; 42 read live data {sign};
        /// 43 zero {channel, 1 apply / 0 cancel}; 45/46 read/write smart sensor record
        /// {channel, 0, 0, length (2 bytes)[, record]}; 0x47/0x48 write user/factory calibration
        /// (block starting with its item code); 0x4E/0x4F clear user/factory item; 0x51/0x52 read
        /// user/factory item; 75/76 write/read CJC calibration (float); 120 baud rate.
        /// </summary>
        private const ushort CMD_AUTO_UPLOAD = 30, CMD_SET_ITEMS = 40, CMD_GET_ITEMS = 41, CMD_READ_LIVEDATA = 42, CMD_ZERO = 43,
            CMD_READ_SENSOR = 45, CMD_WRITE_SENSOR = 46, CMD_SET_CJC_CAL = 75, CMD_GET_CJC_CAL = 76, CMD_BAUDRATE = 120;

        /// <summary>
        /// Measure items: TC 6/7, RTD 2/5 (channel 1/2), 255 none; 241/242 ask for auto detection.
        /// </summary>
        private static readonly byte[] TcItem = { 6, 7 }, RtdItem = { 2, 5 };
        private const byte ITEM_NONE = 255;

        /// <summary>
        /// Flags of command 40 and of live data byte 0 (0x01 fault block follows, 0x02 raw values,
        /// 0x08 auto detect, 0x10 inner CJC, 0x40/0x80 smart sensor on channel 1/2); sign bits of
        /// command 42 (0x01 fault block, 0x02 raw values).
        /// </summary>
        private const byte FLAG_FAULTS = 0x01, FLAG_ORIGINAL = 0x02, FLAG_AUTO_DETECT = 0x08, FLAG_CJC = 0x10;
        #endregion

        private readonly List<byte> rx = new List<byte>();
        private readonly byte[] items = { ITEM_NONE, ITEM_NONE };
        private readonly double[] zeroOffsets = new double[2];
        private readonly byte[][] sensorRecords = new byte[2][];
        private readonly Dictionary<int, byte[]> calibration = new Dictionary<int, byte[]>();
        private byte host = 31;
        private bool autoDetect = true, innerCjc = true;
        private bool burst, burstFaults, burstOriginal;
        private int burstPeriod = 330;
        private DateTime nextBurst;
        private byte[] cjcCalibration = { 0, 0, 0, 0 };

        public DtmRole(SimulatorConfig config)
            : base(config, "DTM")
        {
        }

        #region Frames
        protected override void OnReceived(byte[] data)
        {
            rx.AddRange(data);
            while (rx.Count > 0)
            {
                if (rx[0] != SOF)
                {
                    rx.RemoveAt(0);
                    continue;
                }
                if (rx.Count < 8) return;
                int n = (rx[5] << 8) | rx[6];
                if (rx.Count < 8 + n) return;
                if (rx[7 + n] != Checksum(rx, 1, 6 + n) || rx[1] != Address)
                {
                    rx.RemoveAt(0);
                    continue;
                }
                host = rx[2];
                ushort command = (ushort)((rx[3] << 8) | rx[4]);
                byte[] block = rx.GetRange(7, n).ToArray();
                rx.RemoveRange(0, 8 + n);

                byte status;
                byte[] reply = Execute(command, block, out status);
                Send(Frame(SOF, host, command, status, reply));
            }
        }

        protected override void OnTick()
        {
            if (!burst || DateTime.UtcNow < nextBurst) return;
            nextBurst = DateTime.UtcNow.AddMilliseconds(burstPeriod);
            Send(Frame(SOF_BURST, host, CMD_READ_LIVEDATA, STATUS_OK, LiveData(burstFaults, burstOriginal)));
        }

        private static byte[] Frame(byte sof, byte host, ushort command, byte status, byte[] block)
        {
            int n = block.Length + 1;
            List<byte> frame = new List<byte> { sof, host, Address, (byte)(command >> 8), (byte)command, (byte)(n >> 8), (byte)n, status };
            frame.AddRange(block);
            frame.Add(Checksum(frame, 1, frame.Count - 1));
            return frame.ToArray();
        }

        private static byte Checksum(List<byte> bytes, int start, int count)
        {
            int sum = 0;
            for (int i = start; i < start + count; i++) sum += bytes[i];
            return (byte)sum;
        }
        #endregion

        #region Commands
        private byte[] Execute(ushort command, byte[] block, out byte status)
        {
            status = STATUS_OK;
            switch (command)
            {
                case 1: return Encoding.ASCII.GetBytes(Config.Get("DTM.Firmware", "V1.2.0"));
                case 2: return Encoding.ASCII.GetBytes(Config.Get("DTM.Hardware", "V1.0.0"));
                case 3: return Encoding.ASCII.GetBytes(Config.Get("DTM.SN", "DTM24000001"));
                case CMD_BAUDRATE:
                    if (block.Length == 5 && (block[4] == 1 || block[4] == 2)) return new byte[0];
                    break;
                case CMD_AUTO_UPLOAD:
                    if (block.Length < 5) break;
                    burst = block[0] == 0x01;
                    burstFaults = block[1] == 0x01;
                    burstOriginal = block[2] == 0x01;
                    int period = (block[3] << 8) | block[4];
                    burstPeriod = period > 0 ? period : 330;
                    nextBurst = DateTime.UtcNow;
                    return new byte[0];
                case CMD_SET_ITEMS:
                    if (block.Length < 3) break;
                    bool auto = (block[2] & FLAG_AUTO_DETECT) != 0;
                    if (!auto && (!IsItem(block[0], 0) || !IsItem(block[1], 1))) break;
                    autoDetect = auto;
                    innerCjc = (block[2] & FLAG_CJC) != 0;
                    if (!auto)
                    {
                        items[0] = block[0];
                        items[1] = block[1];
                    }
                    return new byte[0];
                case CMD_GET_ITEMS:
                    return new byte[] { Item(0), Item(1) };
                case CMD_READ_LIVEDATA:
                    if (block.Length < 1) break;
                    return LiveData((block[0] & 0x01) != 0, (block[0] & 0x02) != 0);
                case CMD_ZERO:
                    if (block.Length < 2 || block[0] < 1 || block[0] > 2) break;
                    int ch = block[0] - 1;
                    zeroOffsets[ch] = block[1] == 0x01 ? Reading(ch) : 0;
                    return new byte[0];
                case CMD_READ_SENSOR:
                    if (block.Length < 5 || block[0] < 1 || block[0] > 2) break;
                    byte[] record = sensorRecords[block[0] - 1];
                    int length = (block[3] << 8) | block[4];
                    if (record == null) { status = STATUS_NO_DATA; return new byte[0]; }
                    byte[] read = new byte[length + 1];
                    read[0] = block[0];
                    Array.Copy(record, 0, read, 1, Math.Min(length, record.Length));
                    return read;
                case CMD_WRITE_SENSOR:
                    if (block.Length < 5 || block[0] < 1 || block[0] > 2) break;
                    sensorRecords[block[0] - 1] = SubArray(block, 5);
                    return new byte[0];
                case 0x47:
                case 0x48:
                    if (block.Length < 1) break;
                    calibration[(command << 8) | block[0]] = block;
                    return new byte[0];
                case 0x4E:
                case 0x4F:
                    if (block.Length < 1) break;
                    calibration.Remove(((command == 0x4E ? 0x47 : 0x48) << 8) | block[0]);
                    return new byte[0];
                case 0x51:
                case 0x52:
                    byte[] data;
                    if (block.Length >= 1 && calibration.TryGetValue(((command == 0x51 ? 0x47 : 0x48) << 8) | block[0], out data)) return data;
                    status = STATUS_NO_DATA;
                    return new byte[0];
                case CMD_SET_CJC_CAL:
                    if (block.Length < 4) break;
                    cjcCalibration = SubArray(block, 0);
                    return new byte[0];
                case CMD_GET_CJC_CAL:
                    return cjcCalibration;
                default:
                    status = STATUS_UNKNOWN_COMMAND;
                    return new byte[0];
            }
            status = STATUS_BAD_PARAMETER;
            return new byte[0];
        }

        private static bool IsItem(byte item, int ch)
        {
            return item == ITEM_NONE || item == TcItem[ch] || item == RtdItem[ch];
        }

        private static byte[] SubArray(byte[] bytes, int start)
        {
            byte[] part = new byte[bytes.Length - start];
            Array.Copy(bytes, start, part, 0, part.Length);
            return part;
        }
        #endregion

        #region Live data
        /// <summary>
        /// Byte 0 flags, then per channel: item, value (mV or Ω) and CJC (°C), with the raw value
        /// after the value and the raw CJC after the CJC when original; then 8 fault bytes (none set)
        /// when faults. Floats are big-endian.
        /// </summary>
        private byte[] LiveData(bool faults, bool original)
        {
            List<byte> data = new List<byte>();
            byte flags = (byte)((faults ? FLAG_FAULTS : 0) | (original ? FLAG_ORIGINAL : 0) | (autoDetect ? FLAG_AUTO_DETECT : 0) | (innerCjc ? FLAG_CJC : 0));
            if (Config.Get("DTM.CH1.SmartSensor", "0") == "1") flags |= 0x40;
            if (Config.Get("DTM.CH2.SmartSensor", "0") == "1") flags |= 0x80;
            data.Add(flags);
            double cjc = Config.GetDouble("DTM.CJC", 23);
            for (int ch = 0; ch < 2; ch++)
            {
                double value = Reading(ch) - zeroOffsets[ch];
                data.Add(Item(ch));
                data.AddRange(Float(value));
                if (original) data.AddRange(Float(value + zeroOffsets[ch]));
                data.AddRange(Float(cjc));
                if (original) data.AddRange(Float(cjc));
            }
            if (faults) data.AddRange(new byte[8]);
            return data.ToArray();
        }

        /// <summary>
        /// The item a channel measures: the set one, or under auto detection the one its sensor needs.
        /// </summary>
        private byte Item(int ch)
        {
            if (!autoDetect) return items[ch];
            switch (Sensor(ch))
            {
                case "PT100": case "PT1000": case "OHM": return RtdItem[ch];
                case "K": case "MV": return TcItem[ch];
                default: return ITEM_NONE;
            }
        }

        /// <summary>
        /// What the channel's input sees before zero: Ω at an RTD item, mV at a TC item (the
        /// thermocouple's EMF against the cold junction at DTM.CJC), 0 at none. An RTD input with
        /// no resistor on it reads open (1 MΩ); a TC input with none reads 0 mV.
        /// </summary>
        private double Reading(int ch)
        {
            string sensor = Sensor(ch);
            double value = Config.GetDouble("DTM.CH" + (ch + 1) + ".Value", 25);
            byte item = Item(ch);
            if (item == RtdItem[ch])
            {
                switch (sensor)
                {
                    case "PT100": return Thermometry.PlatinumResistance(value, 100);
                    case "PT1000": return Thermometry.PlatinumResistance(value, 1000);
                    case "OHM": return value;
                    default: return 1e6;
                }
            }
            if (item == TcItem[ch])
            {
                switch (sensor)
                {
                    case "K": return Thermometry.TypeKEmf(value) - Thermometry.TypeKEmf(Config.GetDouble("DTM.CJC", 23));
                    case "MV": return value;
                    default: return 0;
                }
            }
            return 0;
        }

        private string Sensor(int ch)
        {
            return Config.Get("DTM.CH" + (ch + 1) + ".Sensor", "None").ToUpperInvariant();
        }

        private static byte[] Float(double value)
        {
            byte[] bytes = BitConverter.GetBytes((float)value);
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }
        #endregion
    }
}
