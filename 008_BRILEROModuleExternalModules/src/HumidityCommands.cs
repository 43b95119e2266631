/*
 * Talks to a probe through an IDispatcher by sending ASCII frames of the form
 * {F<Address><command>} followed by \r\n\n. Each public method builds one frame and passes it to
 * Dispatcher.Execute with the same '\r' char array and a policy built from 500. It casts the
 * result to iUniversalResponse, and a null cast result makes the method return false. Read methods
 * hand back reply text through an out parameter, and three of them send the same RDD request. The
 * HCA methods differ only in the fields that follow HCA. The only state kept is Address and
 * Dispatcher, so calls need no set order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Universal;

namespace BRILERO.Module.ExternalModules
{
    public class HumidityCommands
    {
        /// <summary>
        /// SetProbe sends (int)module as the wire code, so the declaration order fixes the codes at
        /// 0, 1 and 2; reordering or inserting members changes what the probe receives.
        /// </summary>
        public enum ModuleSelect
        {
            HumidityAgainstROTRONICStandard,
            HumidityAgainstReferenceInstrument,
            TemperatrueAgaintReferenceInstrument,
        }
        /// <summary>
        /// Cast to int by SetProbe, so these map to codes 0 to 3 in declaration order; the fixed
        /// frames in SubmitCalData (1), Restore (2) and DeleteCalData (3) use the same numbering.
        /// </summary>
        public enum FuctionSelect
        {
            SaveValue,
            Adjust,
            RetrunToFactoryOriginalAdjustment,
            DeleteAllSavedCalibrationPoints,
        }

        /// <summary>
        /// Formatted into every frame except ForwardCommand's, so address 99 gives frames beginning
        /// "{F99".
        /// </summary>
        public int Address { get; private set; }
        public IDispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Both values are set only here and stay fixed for the instance's lifetime.
        /// </summary>
        public HumidityCommands(int address, IDispatcher dispatcher)
        {
            Dispatcher = dispatcher;
            Address = address;
        }

        /// <summary>
        /// {F99RDD}
        ///  0;
        /// 1;
        /// CP1200;
        /// -;
        /// 027112008110170;
        /// FR 25;
        /// 7046;
        /// 09.12.2011;
        /// 07:26;
        /// 52.2V;
        /// 000-1500hPa;
        /// 20;
        /// 100%rH ;
        /// 2008V03.83;
        /// 11010591;
        /// 3.53 ;
        /// 3.22 ;
        /// OK
        /// </summary>
        public bool GetSerialNumber(out string SN)
        {
            SN = string.Empty;
            // The doubled braces become literal braces, so address 99 gives "{F99RDD}" followed by
            // \r\n\n, the same request ReadValues and GetFirmwareVersion send.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}RDD}}\r\n\n", Address));

            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                // The reply is split on ';' and field 16 is taken only when more than 16 fields
                // arrive. A shorter non-empty reply leaves SN empty but still returns true, so
                // callers must check SN as well as the result.
                if (resp.DataStr.Split(';').Length > 16)
                    SN = resp.DataStr.Split(';')[16];
                return true;
            }
            else
                return false;
        }

        public bool GetFirmwareVersion(out string value)
        {
            value = string.Empty;
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}RDD}}\r\n\n", Address));

            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                // The guard matches GetSerialNumber's, so field 15 is read only when at least 17
                // fields arrive. Otherwise value stays empty while the method still returns true.
                if (resp.DataStr.Split(';').Length > 16)
                    value = resp.DataStr.Split(';')[15];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F 99RDD}
        ///  0;+000157.56;+0000.00;CP1200;
        /// -;+000157.24;+0000.00;2.69;+0000.00;+0000 ;+000000.00;2008V03,83;
        /// 027112008110170;
        /// FR 25;
        /// 7046;09.12.2011;
        /// 12:28;
        /// OK
        /// </summary>
        public bool ReadValues(out string data)
        {
            data = string.Empty;
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}RDD}}\r\n\n", Address));

            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                // Returns the whole RDD reply unparsed, with the ';' separators intact, leaving
                // field extraction to the caller.
                data = resp.DataStr;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F50HCA 0;1;0;11.3;}
        /// OK
        /// </summary>
        public bool SavePointCalData(float refValue)
        {
            // refValue is formatted with the invariant culture, so its decimal separator
            // is always '.'. Address 50 and 11.3 give "{F50HCA 0;1;0;11.3;}".
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{{F{0}HCA 0;1;0;{1};}}\r\n\n", Address, refValue));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            // Success here needs "OK" somewhere in the reply, compared case-insensitively through
            // ToUpper. The fields 0;1;0 match SetProbe with HumidityAgainstReferenceInstrument and
            // SaveValue, plus a trailing ';'.
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr) && resp.DataStr.ToUpper().Contains("OK"))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99HCA 0;0;1;;}
        /// HCA 0;0;1;;
        /// OK
        /// </summary>
        public bool SubmitCalData()
        {
            // Sends module 0 with function 1 (Adjust) and an empty reference field. Only a
            // non-null response is required, and the reply text is never inspected.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}HCA 0;0;1;;}}\r\n\n", Address));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99HCA 0;0;3;;}
        /// HCA 0;0;3;;
        /// OK
        /// </summary>
        public bool DeleteCalData()
        {
            // Function code 3 is DeleteAllSavedCalibrationPoints. As in SubmitCalData, any
            // non-null response, even one with empty text, counts as success.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}HCA 0;0;3;;}}\r\n\n", Address));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99HCA 0;0;2;;}
        /// HCA 0;0;2;;
        /// OK
        /// </summary>
        public bool Restore()
        {
            // Function code 2 is RetrunToFactoryOriginalAdjustment, sent with module 0 and no
            // reference value. Success needs only a non-null response.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}HCA 0;0;2;;}}\r\n\n", Address));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99HCA 0;Object1;Object2;Ref_VALUE}
        /// HCA 0;Object1;Object2;Ref_VALUE
        /// OK
        /// </summary>
        /// <param name="module">‘0’,rH以ROTRONIC标准；
        /// ‘1’,rH以设定的参考标准表为基准；
        /// ‘2’,相对温度以设定的参考标准表为基准。</param>
        /// <param name="fuc">‘0’,保存
        /// ‘1’,调整
        /// ‘2’,返回出入厂条件
        /// ‘3’,清除所有存储的校准点数据</param>
        /// <param name="referenceValue">标准值(举例:11.3)</param>
        public bool SetProbe(ModuleSelect module, FuctionSelect fuc,float referenceValue, out string data)
        {
            data = string.Empty;

            // The invariant culture keeps '.' as the decimal separator. For example, address 99
            // with HumidityAgainstReferenceInstrument, Adjust and 11.3 gives "{F99HCA 0;1;1;11.3}"
            // with no trailing ';'.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{{F{0}HCA 0;{1};{2};{3}}}\r\n\n", Address, (int)module, (int)fuc, referenceValue));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                // Any non-empty reply counts as success even without "OK", so the caller must
                // inspect data to learn whether the probe accepted the setting.
                data = resp.DataStr;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99TST10}
        ///  0;+2414.00;+0000.00;01-1013hPa;
        /// +001844.87;+0000.00;2008V03,75;
        /// R23684006110174;
        /// FR 05;
        /// OK
        /// </summary>
        public bool GetModelDataStatus(out string data)
        {
            data = string.Empty;

            // Address 99 gives "{F99TST10}". The reply is passed back raw in data.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}TST10}}\r\n\n", Address));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                data = resp.DataStr;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// {F99TST20}
        ///  0;+2409.49;+0000.00;01-1013hPa;
        /// +001848.40;+0000.00;2008V03,75;
        /// R23684006110174;
        /// FR 05;
        /// OK
        /// </summary>
        public bool GetHumiditySensorStatus(out string data)
        {
            data = string.Empty;
            // Differs from GetModelDataStatus only in the TST20 code. The reply is again returned
            // unparsed.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{{F{0}TST20}}\r\n\n", Address));

            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                data = resp.DataStr;
                return true;
            }
            else
                return false;
        }

        public bool ForwardCommand(string cmd, out string data)
        {
            data = string.Empty;

            // No braces or address are added, so cmd must already be a complete frame such as
            // "{F99RDD}". Encoding.ASCII turns any non-ASCII character into '?'.
            byte[] bufferOut = Encoding.ASCII.GetBytes(string.Format("{0}\r\n\n", cmd));
            iUniversalResponse resp = Dispatcher.Execute(new iUniversalCommand(bufferOut, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (resp != null && !string.IsNullOrEmpty(resp.DataStr))
            {
                data = resp.DataStr;
                return true;
            }
            else
                return false;
        }
    }
}
