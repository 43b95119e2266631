// DeviceSimulator: the DTM temperature module (CPPI-V2, address 1) with two input channels. Each
// channel's reading comes from the sensor DeviceSimulator.config puts on it:
//   DTM.CH1.Sensor = Pt100 | Pt1000 | K | Ohm | mV | None, DTM.CH1.Value = °C (Ohm: Ω, mV: mV);
//   DTM.CJC = °C at the terminals (the cold junction); DTM.SN, DTM.Firmware, DTM.Hardware; the same
//   for CH2.
// A smart reference probe: DTM.CH1.SmartSensor = 1 plugs one (the live-data flag); with
// DTM.CH1.Probe.Kind = CVD | SPRT it is the probe DTM.CH1.Probe.* describes, in place of
// DTM.CH1.Sensor: Name, SN, R0 (Rtp of an SPRT), A, B, C, D, A4, B4, W660 (W(660.323 °C)), TMin,
// TMax (°C), Date (yyyy-MM-dd), Days (valid days), Note; Checksum, when given, is stored in place of
// the record's own sum (a damaged record). Its resistance at Value is that of its own coefficients;
// command 45 reads its record.
// The module's fault block: DTM.Faults = the fault bits set, comma-separated, named as the
// instrument's LivedataDiagnosis names them (Stm32_TMP_ERR, AD1_SPI_CRC_ERR, TMP117_1_ERR, D_3V_ERR,
// ...); its readings DTM.STM32_TMP (board °C), DTM.AD_PWR, DTM.AD_REF, DTM.D_3V (V).
// Frame: as SelreFen's CPPI-V2 dispatcher states it (SOF 0xA5 reply, 0xA6 burst; addresses,
// 16-bit command, 16-bit length, status + block, additive checksum).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;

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

        /// <summary>
        /// The fault bits by the names LivedataDiagnosis gives them: byte index (high) and mask (low).
        /// The AD1 and AD2 names, and TMP117_1 and TMP117_2, share their bits there.
        /// </summary>
        private static readonly Dictionary<string, int> FaultBits = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "AD1_SPI_CRC_ERR", 0x210 }, { "AD1_REF_DET_ERR", 0x208 }, { "AD1_DLDO_PSM_ERR", 0x204 }, { "AD1_ALDO_PSM_ERR", 0x202 }, { "AD1_TMP_ERR", 0x201 },
            { "AD2_SPI_CRC_ERR", 0x210 }, { "AD2_REF_DET_ERR", 0x208 }, { "AD2_DLDO_PSM_ERR", 0x204 }, { "AD2_ALDO_PSM_ERR", 0x202 }, { "AD2_TMP_ERR", 0x201 },
            { "TMP117_1_ERR", 0x680 }, { "TMP117_2_ERR", 0x680 },
            { "Stm32_TMP_ERR", 0x740 }, { "D_3V_ERR", 0x704 }, { "AD_REF_ERR", 0x702 }, { "AD_PWR_ERR", 0x701 },
        };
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
                    byte[] record = sensorRecords[block[0] - 1] ?? ProbeRecord(block[0] - 1);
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
        /// after the value and the raw CJC after the CJC when original; then the fault block when
        /// faults. Floats are big-endian.
        /// </summary>
        private byte[] LiveData(bool faults, bool original)
        {
            List<byte> data = new List<byte>();
            byte flags = (byte)((faults ? FLAG_FAULTS : 0) | (original ? FLAG_ORIGINAL : 0) | (autoDetect ? FLAG_AUTO_DETECT : 0) | (innerCjc ? FLAG_CJC : 0));
            if (IsSmart(0)) flags |= 0x40;
            if (IsSmart(1)) flags |= 0x80;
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
            if (faults) data.AddRange(FaultBlock());
            return data.ToArray();
        }

        /// <summary>
        /// Eight fault bytes with the bits DTM.Faults names, then the board temperature (°C), the AD
        /// supply, the AD reference and the 3 V supply (V) as floats.
        /// </summary>
        private byte[] FaultBlock()
        {
            byte[] bits = new byte[8];
            foreach (string name in Config.Get("DTM.Faults", "").Split(','))
            {
                int bit;
                if (FaultBits.TryGetValue(name.Trim(), out bit)) bits[bit >> 8] |= (byte)bit;
            }
            List<byte> block = new List<byte>(bits);
            block.AddRange(Float(Config.GetDouble("DTM.STM32_TMP", 25)));
            block.AddRange(Float(Config.GetDouble("DTM.AD_PWR", 3.0)));
            block.AddRange(Float(Config.GetDouble("DTM.AD_REF", 2.5)));
            block.AddRange(Float(Config.GetDouble("DTM.D_3V", 3.3)));
            return block.ToArray();
        }

        /// <summary>
        /// The item a channel measures: the set one, or under auto detection the one its sensor needs.
        /// </summary>
        private byte Item(int ch)
        {
            if (!autoDetect) return items[ch];
            switch (Sensor(ch))
            {
                case "PT100": case "PT1000": case "OHM": case "PROBE": return RtdItem[ch];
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
                    case "PROBE": return Probe(ch).ConvertToElectrical(value);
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
            return ProbeKind(ch) != null ? "PROBE" : Config.Get("DTM.CH" + (ch + 1) + ".Sensor", "None").ToUpperInvariant();
        }

        private static byte[] Float(double value)
        {
            return BigEndian(BitConverter.GetBytes((float)value));
        }

        private static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }
        #endregion

        #region Smart probe
        /// <summary>
        /// A smart probe is plugged in on the channel.
        /// </summary>
        private bool IsSmart(int ch)
        {
            return Config.Get("DTM.CH" + (ch + 1) + ".SmartSensor", "0") == "1";
        }

        /// <summary>
        /// CVD or SPRT: the kind of the plugged probe; null without one or without a known kind (no
        /// record, and the channel keeps its Sensor).
        /// </summary>
        private string ProbeKind(int ch)
        {
            string kind = Config.Get("DTM.CH" + (ch + 1) + ".Probe.Kind", "").ToUpperInvariant();
            return IsSmart(ch) && (kind == "CVD" || kind == "SPRT") ? kind : null;
        }

        private double ProbeValue(int ch, string key)
        {
            return Config.GetDouble("DTM.CH" + (ch + 1) + ".Probe." + key, 0);
        }

        /// <summary>
        /// The probe as a sensor of its own coefficients (Callendar–Van Dusen, or ITS-90 with its
        /// deviation function).
        /// </summary>
        private TemperatureSensor Probe(int ch)
        {
            Func<string, double> k = key => ProbeValue(ch, key);
            if (ProbeKind(ch) == "SPRT")
                return new SPRT("", k("R0"), k("W660"), k("A"), k("B"), k("C"), k("D"), k("A4"), k("B4"), k("TMin"), k("TMax"));
            return new RTD("", "", k("R0"), k("A"), k("B"), k("C"), k("TMin"), k("TMax"));
        }

        /// <summary>
        /// The record a plugged probe carries (null: none, or no kind), in the instrument's
        /// version-1 layout: version (2 bytes) in a 16-byte head, the additive checksum (4 bytes) of
        /// the body, the body, zeros to 227 bytes. Body: kind (1 CVD, 2 SPRT), name, SN (16 bytes
        /// UTF-8 each), year (2), month, day, valid days (2), note (16), TMin, TMax (floats), R0/Rtp,
        /// A, B, C, D, A4, B4, W660 (doubles), LRType, HRType (0); all big-endian.
        /// </summary>
        private byte[] ProbeRecord(int ch)
        {
            string kind = ProbeKind(ch);
            if (kind == null) return null;
            string key = "DTM.CH" + (ch + 1) + ".Probe.";
            List<byte> body = new List<byte> { (byte)(kind == "CVD" ? 1 : 2) };
            body.AddRange(Text(Config.Get(key + "Name", "")));
            body.AddRange(Text(Config.Get(key + "SN", "")));
            DateTime date;
            DateTime.TryParseExact(Config.Get(key + "Date", ""), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            body.AddRange(BigEndian(BitConverter.GetBytes((short)date.Year)));
            body.Add((byte)date.Month);
            body.Add((byte)date.Day);
            body.AddRange(BigEndian(BitConverter.GetBytes((ushort)Config.GetDouble(key + "Days", 365))));
            body.AddRange(Text(Config.Get(key + "Note", "")));
            body.AddRange(Float(ProbeValue(ch, "TMin")));
            body.AddRange(Float(ProbeValue(ch, "TMax")));
            foreach (string c in new[] { "R0", "A", "B", "C", "D", "A4", "B4", "W660" })
                body.AddRange(BigEndian(BitConverter.GetBytes(ProbeValue(ch, c))));
            body.AddRange(new byte[2]);
            uint sum = 0;
            foreach (byte b in body) sum += b;
            List<byte> record = new List<byte>(new byte[16]);
            record[1] = 1;
            record.AddRange(BigEndian(BitConverter.GetBytes((uint)Config.GetDouble(key + "Checksum", sum))));
            record.AddRange(body);
            record.AddRange(new byte[227 - record.Count]);
            return record.ToArray();
        }

        /// <summary>
        /// Text in a 16-byte slot, UTF-8, zero-padded.
        /// </summary>
        private static byte[] Text(string text)
        {
            byte[] slot = new byte[16];
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, slot, Math.Min(16, bytes.Length));
            return slot;
        }
        #endregion
    }
}
