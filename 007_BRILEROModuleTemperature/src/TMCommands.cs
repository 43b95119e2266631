/*
 * Exposes the temperature module's CPPI V2 commands as blocking methods over a serial client. Most
 * methods pack their arguments into a byte block, send one telegram to the inherited Address
 * through the inherited Dispatcher, and turn the reply into a bool with
 * iCppiV2Telegram.IsStatusOk. Read commands return data through out parameters, which hold a
 * fallback value when the status is not OK. Where this file packs multi-byte integers itself, it
 * sends the high byte first. The smart-RTD-info and calibration-clearing methods are built on the
 * lower-level send methods rather than sending telegrams directly.
 */
using BRILERO.Core.Module;
using BRILERO.Module.Base;
using BRILERO.Module.Common;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Cppi;

namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// Stateless beyond what the base class holds, so every call is an independent request/response
    /// exchange with the device at Address.
    /// </summary>
    public class TMCommands : CppiCommands_V2
    {
        /// <summary>
        /// The constant 31 is passed to the base constructor together with the serial client and
        /// the device address.
        /// </summary>
        public TMCommands(iSerialCommClient serialCommClient, byte address)
            : base(serialCommClient, 31, address)
        {
        }

        /// <summary>
        /// Sends five bytes: enable, diagnosis, original, then the period as two bytes, high byte
        /// first; only the low 16 bits of milliseconds are carried.
        /// </summary>
        public bool SetAutoUpload(bool enable, bool original, bool diagnosis, int milliseconds)
        {
            byte[] periodbytes = BitConverter.GetBytes(milliseconds);

            List<byte> block = new List<byte>();
            block.Add((byte)(enable ? 0x01 : 0x00));
            block.Add((byte)(diagnosis ? 0x01 : 0x00));
            block.Add((byte)(original ? 0x01 : 0x00));
            // On a little-endian host, 1000 ms gives periodbytes {0xE8, 0x03, 0, 0}, so the block
            // ends 0x03, 0xE8, putting the high byte first.
            block.Add(periodbytes[1]);
            block.Add(periodbytes[0]);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 30, block.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        /// <summary>
        /// Builds a three-byte block of item1, item2 and a flag byte; this is the only send in the
        /// file that passes iCppiV2Policy(500).
        /// </summary>
        public bool SetMeasureItem(byte item1, byte item2, bool innerColdEnable, bool autoDetect)
        {
            List<byte> block = new List<byte>();

            byte enableBit = 0x00;
            // In auto-detect mode the caller's item1 and item2 are ignored, and the default
            // markers are sent in their place.
            if (autoDetect)
            {
                block.Add(CommandTable.MEASURE_ITEM_DEFAULT_1);
                block.Add(CommandTable.MEASURE_ITEM_DEFAULT_2);
                if (innerColdEnable) SetBit(ref enableBit, CommandTable.CHANNEL_INIT_CJC_FLAG);
                SetBit(ref enableBit, CommandTable.MEASURE_ITEM_AUTO_DETECT_FLAG);
            }
            else
            {
                // In manual mode, a caller passing the default markers gets them replaced by the
                // primary and temperature items, so the markers only ever go out in auto-detect
                // mode.
                if (item1 == CommandTable.MEASURE_ITEM_DEFAULT_1) block.Add(CommandTable.MEASURE_ITEM_PRIMARY);
                else block.Add(item1);

                if (item2 == CommandTable.MEASURE_ITEM_DEFAULT_2) block.Add(CommandTable.MEASURE_ITEM_TEMP);
                else block.Add(item2);

                if (innerColdEnable) SetBit(ref enableBit, CommandTable.CHANNEL_INIT_CJC_FLAG);
            }

            // The flag byte is always last, even when no bit is set.
            block.Add(enableBit);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, CommandTable.CMD_SET_CHANNEL_INIT, block.ToArray()), new iCppiV2Policy(500)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        /// <summary>
        /// Sends the same block as SetMeasureItem(_, _, true, true), but with the dispatcher's
        /// default policy instead of an explicit one.
        /// </summary>
        public bool EnableAutoDetect()
        {
            List<byte> block = new List<byte>();

            byte enableBit = 0x00;

            block.Add(CommandTable.MEASURE_ITEM_DEFAULT_1);
            block.Add(CommandTable.MEASURE_ITEM_DEFAULT_2);
            SetBit(ref enableBit, CommandTable.CHANNEL_INIT_CJC_FLAG);
            SetBit(ref enableBit, CommandTable.MEASURE_ITEM_AUTO_DETECT_FLAG);
            block.Add(enableBit);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, CommandTable.CMD_SET_CHANNEL_INIT, block.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        /// <summary>
        /// Both outputs stay 0x00 unless the status is OK and the block holds at least two bytes.
        /// </summary>
        public bool GetMeasureItem(out byte item1, out byte item2)
        {
            item1 = item2 = 0x00;

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 41)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response) && response.Block.Length > 1)
            {
                item1 = response.Block[0];
                item2 = response.Block[1];

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The two flags become bits in a single request byte; whether the call succeeds on an OK
        /// reply then depends on LiveData.Parse.
        /// </summary>
        public bool GetLiveData(bool diagnosis, bool original, out LiveData liveData)
        {
            byte sign = 0x00;
            if (diagnosis) SetBit(ref sign, CommandTable.READ_LIVEDATA_SIGN_DIAGNOSIS);
            if (original) SetBit(ref sign, CommandTable.READ_LIVEDATA_SIGN_ORIGINAL);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, CommandTable.CMD_READ_LIVEDATA, new byte[] { sign })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return LiveData.Parse(response.Block, out liveData);

            // A default LiveData is handed out on failure, so callers never receive an unassigned
            // value.
            liveData = new LiveData();
            return false;
        }
        /// <summary>
        /// The second byte is inverted: cancel=true sends 0x00 and cancel=false sends 0x01.
        /// </summary>
        public bool Zero(byte chNum, bool cancel)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 43, new byte[] { chNum, (byte)(cancel ? 0x00 : 0x01) })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The request byte is inverted: open=true sends 0x00.
        /// </summary>
        public bool OpenDiagnosis(bool open)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 60, new byte[] { (byte)(open ? 0x00 : 0x01) })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Splits the delay high byte first, so 500 (0x01F4) is sent as 0x01, 0xF4.
        /// </summary>
        public bool RChangeOrientDelay(ushort delay)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 48, new byte[] { (byte)(delay >> 8), (byte)delay })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
       
        /// <summary>
        /// Overwrites data.DataType on the caller's object before serialising it, so the passed
        /// instance carries the role's type byte after the call.
        /// </summary>
        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {
            data.DataType = (byte)(role == CalibrationRole.Factory ? 0x55 : 0x46);
            ushort cmdHeader = (ushort)(role == CalibrationRole.Factory ? 0x48 : 0x47);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, cmdHeader, CalibrationData.ConvertToTelegram(data)), new iCppiV2Policy(3000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        /// <summary>
        /// Sends the four bytes IBitConverter produces for the float with its flag set to false;
        /// GetCJCCalibrationData reads them back with the same flag.
        /// </summary>
        public bool SetCJCCalibrationData(float cjcValue)
        {
            List<byte> block = new List<byte>();
            block.AddRange(IBitConverter.GetBytes(cjcValue, false));

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 75,
                block.ToArray()), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        public bool GetCJCCalibrationData(out float cjcValue)
        {
            // NaN is the failure value, which lets callers tell it apart from any real reading.
            cjcValue = float.NaN;

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address,
                76), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                cjcValue = IBitConverter.ToSingle(response.Block, 0, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The role picks one of two command headers; the payload is just the item ID.
        /// </summary>
        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            ushort cmdHeader = (ushort)(role == CalibrationRole.Factory ? 0x4F : 0x4E);
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address,
                cmdHeader, new byte[] { itemID }), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response)) return true;
            return false;
        }
        /// <summary>
        /// data stays null unless the reply is OK, and it is then whatever
        /// CalibrationData.ConvertToData builds from the block.
        /// </summary>
        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;

            ushort cmdHeader = (ushort)(role == CalibrationRole.Factory ? 0x52 : 0x51);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address,
                cmdHeader, new byte[] { itemID }), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                data = CalibrationData.ConvertToData(response.Block);
                return true;
            }
            return false;
        }
        /// <summary>
        /// For the factory role this is one restore. For any other role it restores that role first
        /// and then the factory data, and the second step runs only if the first one succeeds.
        /// </summary>
        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            if (role == CalibrationRole.Factory)
            {
                return RestoreCalibrationData(role, itemID);
            }
            else
            {
                if (RestoreCalibrationData(role, itemID))
                {
                    return RestoreCalibrationData(CalibrationRole.Factory, itemID);
                }
                return false;
            }
        }

        /// <summary>
        /// Only channels 1 and 2 are accepted; other values return false without sending anything.
        /// </summary>
        public bool GetSmartRTDInfo(byte chNum, out byte[] infos)
        {
            infos = null;
            if (chNum != 1 && chNum != 2) return false;

            List<byte> datagram = new List<byte>();
            // The number of bytes requested comes from the TotalLength of the current sensor-info
            // version.
            int readLength = SmartReferenceSensorInfo.VersionsInfo[SmartReferenceSensorInfo.CurrentVersion].TotalLength;

            // Request layout: channel, two zero bytes, then the length high byte first; for
            // example, 300 (0x012C) is sent as 0x01, 0x2C.
            datagram.Add(chNum);
            datagram.Add(0x00);
            datagram.Add(0x00);
            datagram.Add((byte)(readLength >> 8));
            datagram.Add((byte)readLength);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, CommandTable.READ_SENSOR_INFO, datagram.ToArray()), new iCppiV2Policy(1200)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(response))
            {
                infos = new byte[readLength];
                // The first reply byte is skipped. The block must therefore hold at least
                // readLength + 1 bytes, otherwise Array.Copy throws.
                Array.Copy(response.Block, 1, infos, 0, readLength);

                return true;
            }

            return false;
        }
        public bool GetSmartRTDInfo(byte chNum, out SmartReferenceSensorInfo sensorInfo)
        {
            // Callers get null on any failure.
            sensorInfo = new SmartReferenceSensorInfo();

            byte[] recordInfo = null;
            if (GetSmartRTDInfo(chNum, out recordInfo))
            {
                // Parsing starts at offset 0 of the raw record that the byte overload returned.
                if (SmartReferenceSensorInfo.TryParse(recordInfo, 0, out sensorInfo)) return true;
            }

            sensorInfo = null;
            return false;
        }

        /// <summary>
        /// Uses the same five-byte header as the read. A null infos sends a length field of 226
        /// with no payload bytes after it.
        /// </summary>
        public bool SetSmartRTDInfo(byte chNum, byte[] infos)
        {

            if (chNum != 1 && chNum != 2) return false;

            List<byte> datagram = null;
            // With a non-null infos, the length field equals its actual byte count.
            int writeLength = infos == null ? 226 : infos.Length;
            datagram = new List<byte>();

            datagram.Add(chNum);
            datagram.Add(0x00);
            datagram.Add(0x00);
            datagram.Add((byte)(writeLength >> 8));
            datagram.Add((byte)writeLength);

            if (infos != null)
            {
                datagram.AddRange(infos);
            }

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 46, datagram.ToArray()), new iCppiV2Policy(3000)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Builds a head that is HeadLength bytes long for the sensor's version. The version goes
        /// into its first two bytes, high byte first, and the rest stays zero. The head is followed
        /// by sensorInfo.Datagram, and the byte overload then adds the channel header.
        /// </summary>
        public bool SetSmartRTDInfo(byte chNum, SmartReferenceSensorInfo sensorInfo)
        {
            if (sensorInfo == null) return false;

            List<byte> datagram = new List<byte>();

            // HeadLength must be at least 2 for the version bytes to fit, otherwise the indexing
            // throws.
            byte[] data = new byte[SmartReferenceSensorInfo.VersionsInfo[sensorInfo.Version].HeadLength];
            data[0] = (byte)(sensorInfo.Version >> 8);
            data[1] = (byte)(sensorInfo.Version);

            datagram.AddRange(data);
            datagram.AddRange(sensorInfo.Datagram);

            if (SetSmartRTDInfo(chNum, datagram.ToArray()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The period and count are sent as two raw bytes with no scaling.
        /// </summary>
        public bool SetDataRefreshRate(byte period, byte count)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 100, new byte[] { period, count })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Both outputs stay 0 on failure; on success they are the first two reply bytes.
        /// </summary>
        public bool GetDataRefreshRate(out byte period, out byte count)
        {
            period = count = 0;

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 101)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                period = response.Block[0];
                count = response.Block[1];

                return true;
            }

            return false;
        }

        public bool SetMCUSleep(bool enable)
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 102, new byte[] { (byte)(enable ? 0x01 : 0x00) })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Only a first reply byte of exactly 0x01 counts as enabled; any other value reads as
        /// false.
        /// </summary>
        public bool GetMCUSleep(out bool enable)
        {
            enable = false;

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 103)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                enable = response.Block[0] == 0x01;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a telegram with no payload and reports only whether the status was OK.
        /// </summary>
        public bool Update()
        {
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 200)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Only one or two stop bits can be encoded, so None and OnePointFive return false before
        /// anything is sent.
        /// </summary>
        public bool SetBaudrate(uint baudrate, StopBits stopBits)
        {
            if (stopBits == StopBits.None || stopBits == StopBits.OnePointFive) return false;

            List<byte> datagram = new List<byte>();
            // The baud rate is serialised by IBitConverter with its flag set to false, and one
            // stop-bit byte follows it: 0x01 for One, 0x02 for Two.
            datagram.AddRange(IBitConverter.GetBytes(baudrate, false));
            datagram.Add(stopBits == StopBits.One ? (byte)0x01 : (byte)0x02);

            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, 120, datagram.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }

            return false;
        }
    }
}
