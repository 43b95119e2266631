/*
 * Builds the instrument's SCPI interface in one static pass over the shared ScpiListener.Entity. A
 * table of SCommand entries pairs each command pattern with the handler that serves it. Voltage
 * units are then added, each with its factor to the base unit "v" (for example "mv" with 0.001).
 * The error queue is capped at 50 entries, and the status byte, standard event, questionable data
 * and operation enable masks are set. Patterns use SCPI notation: the upper-case part of a keyword
 * is its short form, "|" separates accepted alternatives, brackets mark optional parts and a
 * trailing "?" marks a query. Last, the listener gets its logging, command hook, error beep and
 * identification callbacks.
 */
using System;
using System.Drawing.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using BRILERO.Module.ExternalModules;
using BRILERO.Core;
using BRILERO.SCPI;
using BRILERO.UI;
using BRILERO.UI.Components;
using Microsoft.Win32;
using SelreFen.Comm;
using SelreFen.Formulae;
using SelreFen.Protocols.SCPI;
using SelreFen.IO.Profile;
using SelreFen.Comm.Core;

namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        #region 1. 初始化程序命令
        /// <summary>
        /// 初始化程序命令集合
        /// </summary>
        public static void InitialApplicationCommands()
        {
            //初始化指令集合,需要monitor的指令包含在其中，以与通用调试工具进行区别
            #region 1.1.添加执行命令
            ScpiListener.Entity.AddCommands(new SCommand[]
                {
                    new SCommand("MEASure:VALUE?", GetMeasureValue),
                    new SCommand("MEASure:FUNCtion?", GetMeasureFunction),
                    new SCommand("MEASure:FUNCtion CH1|CH2,TC|RTD", SetMeasureFunction),
                    new SCommand("MEASure:TCCOnfig? CH1|CH2", GetMeasureTCConfig),
                    new SCommand("MEASure:TCCOnfig CH1|CH2,<UnquoStr>,<Numeric>,<Numeric>[,<Numeric>[,<Numeric>]]", SetMeasureTCConfig),
                    new SCommand("MEASure:RTDConfig? CH1|CH2", GetMeasureRTDConfig),
		            new SCommand("MEASure:RANGe? CH1|CH2|EMPA|EMPB|EMHA|EMHB", QueryCurrentChannelRange),
                    new SCommand("MEASure:RTDConfig CH1|CH2,<UnquoStr>,<Numeric>,<Numeric>", SetMeasureRTDConfig),

                    new SCommand("MEASure:PRESsure:UNIT? EMPA|EMPB", GetMeasureExtUnit),
                    new SCommand("MEASure:PRESsure:UNIT EMPA|EMPB,<Numeric>", SetMeasureExtUnit),
                    new SCommand("MEASure:PRESsure:RESolution? EMPA|EMPB", GetMeasureExtDecimal),
                    new SCommand("MEASure:PRESsure:RESolution EMPA|EMPB,<Numeric>", SetMeasureExtDecimal),
                    new SCommand("MEASure:PRESsure:PTYPe? EMPA|EMPB", GetMeasureExtPType),
                    new SCommand("MEASure:PRESsure:PTYPe EMPA|EMPB,G|A|D", SetMeasureExtPType),
                    new SCommand("MEASure:PRESsure:ZERO EMPA|EMPB", SetExtModuleZero),
                    new SCommand("MEASure:PRESsure:STABle? EMPA|EMPB", QueryPressureStabled),
                    new SCommand("MEASure:PRESsure:STABle:ENABle? EMPA|EMPB", QueryPressureStabledEnable),
                    new SCommand("MEASure:PRESsure:STABle:ENABle EMPA|EMPB,0|1", SetPressureStabledEnable),
                    new SCommand("MEASure:PRESsure:STABle:CONFigure? EMPA|EMPB", QueryPressureStabledConfig),
                    new SCommand("MEASure:PRESsure:STABle:CONFigure EMPA|EMPB,<Numeric>,<Numeric>", SetPressureStabledConfig),
                    new SCommand("MEASure:PRESsure:TARE:ENABle? EMPA|EMPB", QueryMeasurePressureTareEnable),
                    new SCommand("MEASure:PRESsure:TARE:ENABle EMPA|EMPB,0|1", SetMeasurePressureTareEnable),
                    new SCommand("MEASure:PRESsure:TARE:CONFigure? EMPA|EMPB", QueryMeasurePressureTareConfig),
                    new SCommand("MEASure:PRESsure:TARE:CONFigure EMPA|EMPB,<Numeric>[,<Numeric>]", SetMeasurePressureTareConfig),

                    new SCommand("MEASure:ZERO CH1|CH2|EMPA|EMPB|EMHA|EMHB", CalibratorFunctionZero),
                    new SCommand("MEASure:CZERo CH1|CH2|EMPA|EMPB|EMHA|EMHB", CalibratorFunctionCancelZero),
                    new SCommand("MEASure:FILTer:ENABle? CH1|CH2|EMPA|EMPB|EMHA|EMHB", GetCalibratorFilterEnable),
                    new SCommand("MEASure:FILTer:ENABle CH1|CH2|EMPA|EMPB|EMHA|EMHB,0|1", SetCalibratorFilterEnable),
                    new SCommand("MEASure:FILTer? CH1|CH2|EMPA|EMPB|EMHA|EMHB", GetCalibratorFilterConfig),
                    new SCommand("MEASure:FILTer CH1|CH2|EMPA|EMPB|EMHA|EMHB,0|1,<Numeric>[,<Numeric>]", SetCalibratorFilterConfig),
                    new SCommand("MEASure:MINMax:ENABle? CH1|CH2|EMPA|EMPB|EMHA|EMHB", GetCalibratorStatisticEnable),
                    new SCommand("MEASure:MINMax:ENABle CH1|CH2|EMPA|EMPB|EMHA|EMHB,0|1", SetCalibratorStatisticEnable),

                    new SCommand("SYSTem:ERRor[:NEXT]?", QueryErrorMessage),
                    new SCommand("SYSTem:LOCK?", QueryScreenLockState),
                    new SCommand("SYSTem:LOCK 0|1|ON|OFF", SetScreenLockState),
                    new SCommand("SYSTem:VERSion? [\"APPLication\"|\"BT:FIRMware\"|\"DTM:FIRMware\"|\"DTM:HARDware\"]", GetVersion),
                    new SCommand("SYSTem:BATTery:Backlight?", QueryBatteryBacklight),
                    new SCommand("SYSTem:BATTery:Backlight 0|1", SetBatterryBacklightState),
                    new SCommand("SYSTem:BATTery:BLOFf?", QueryBatteryBacklightTime),
                    new SCommand("SYSTem:BATTery:BLOFf 0|1|2|3|4|5", SetBatteryBacklightTime),
                    new SCommand("SYSTem:BATTery:ASLeep?", QueryBatterySleepTime),
                    new SCommand("SYSTem:BATTery:ASLeep 0|1|2|3|4", SetBatterySleepTime),
                    new SCommand("SYSTem:BATTery:POTime?", QueryBatteryPowerOffTime),
                    new SCommand("SYSTem:BATTery:POTime 0|1|2|3|4|5", SetBatteryPowerOffTime),
                    new SCommand("SYSTem:DATE?", GetSystemDate),
                    new SCommand("SYSTem:DATE <Numeric>,<Numeric>,<Numeric>", SetSystemDate),
                    new SCommand("SYSTem:TIME?", GetSystemTime),
                    new SCommand("SYSTem:TIME <Numeric>,<Numeric>,<Numeric>", SetSystemTime),
                    new SCommand("SYSTem:TIME:FORMat?", GetSystemTimeFormat),
                    new SCommand("SYSTem:TIME:FORMat <Boolean>,<Numeric>", SetSystemTimeFormat),
                    new SCommand("SYSTem:TBEEp?", QueryTouchBeepState),
                    new SCommand("SYSTem:TBEEp <Boolean>|ON|OFF", SetTouchBeepState),
                    new SCommand("SYSTem:PBEEp?", QueryPromptBeepState),
                    new SCommand("SYSTem:PBEEp <Boolean>|ON|OFF", SetPromptBeepState),
                    new SCommand("SYSTem:STBEep?", QueryStableBeepState),
                    new SCommand("SYSTem:STBEep <Boolean>|ON|OFF", SetStableBeepState),
                    new SCommand("SYSTem:ORBEep?", QueryOverRangeBeepState),
                    new SCommand("SYSTem:ORBEep <Boolean>|ON|OFF", SetOverRangeBeepState),
                    new SCommand("SYSTem:SHBEep?", QuerySnapshotBeepState),
                    new SCommand("SYSTem:SHBEep <Boolean>|ON|OFF", SetSnapshotBeepState),
                    new SCommand("SYSTem:VOLume?", GetSoundVolume),
                    new SCommand("SYSTem:VOLume <Numeric>", SetSoundVolume),
                    new SCommand("SYSTem:LANGuage?", QueryLanguage),
                    new SCommand("SYSTem:LANGuage <UnquoStr>[,<Boolean>]", SetLanguage),
		            new SCommand("SYSTem:LANGuage:CONFig?" ,QueryLanguageStr),
		            new SCommand("SYSTem:LANGuage:CONFig <QuoteStr>",SetLanguageStr),
                    new SCommand("SYSTem:BRIGhtness? Percentage|Value", QueryDisplayBrightness),
                    new SCommand("SYSTem:BRIGhtness Percentage|Value,<Numeric>", SetDisplayBrightness),
                    new SCommand("SYSTem:BATTery:ONLIne?", QueryBatteryOnline),
                    new SCommand("SYSTem:BATTery:STATus?", QueryBatteryStatus),
                    new SCommand("SYSTem:BATTery:CAPacity?", QueryBatteryCapacity),
                    new SCommand("SYSTem:BLUEtooth:STATe?",QueryBlueToothState),
                    new SCommand("SYSTem:BLUEtooth:STATe <Boolean>|ON|OFF", SetBlueToothState),
                    new SCommand("SYSTem:BLUEtooth:NAMe?", QueryBlueToothName),
                    new SCommand("SYSTem:BLUEtooth:NAMe <UnquoStr>", SetBlueToothName),

                    new SCommand("DATamanager:COUNt? SNAPshot|DATAlogger", GetResultCount),
                    new SCommand("DATamanager:INFo? SNAPshot|DATAlogger,<Numeric>,<Numeric>", GetResultInfos),
                    new SCommand("DATamanager:DEL SNAPshot|DATAlogger,<UnquoStr>", DeleteResult),
                    new SCommand("DATamanager:LENGth? SNAPshot|DATAlogger,DATA|IMAGe,<UnquoStr>", GetResultFileLength),
                    new SCommand("DATamanager:DATa? SNAPshot|DATAlogger,DATA|IMAGe,<UnquoStr>,<Numeric>,<Numeric>", GetResultFileData),

                    new SCommand("CALibration:DTM:DATA? 123456|3721,<Numeric>", GetDTMCalibrateData),
                    new SCommand("CALibration:DTM:DATA 123456|3721,<Numeric>,<Numeric>,<QuoteStr>,<QuoteStr>,<Numeric>,<Numeric>,<Numeric>", SetDTMCalibrateData),
                    new SCommand("CALibration:DTM:DATA:RESTore? <Numeric>", RestoreDTMCalibrateData),

                    new SCommand("CALibration:BARosensor:DATA? 123456|3721,<Numeric>", QueryBarometerCalibration),
                    new SCommand("CALibration:BARosensor:DATA 123456|3721,<Numeric>,<QuoteStr>,<QuoteStr>,<Numeric>,<Numeric>,<Numeric>", SetBarometerCalibration),
                    new SCommand("CALibration:BARosensor:PRESet 123456|3721,<Numeric>", ResetBarometerCalibration),

                    new SCommand("DIAGnostic:ATM:RAW?", QueryBaRosensorRawValue),

                    new SCommand("DIAGnostic:IDN?", GetSerialNumber),
                    new SCommand("DIAGnostic:IDN <UnquoStr>", SetSerialNumber),
                    new SCommand("DIAGnostic:MODel?", GetModel),
                    new SCommand("DIAGnostic:MODel <UnquoStr>", SetModel),
                    new SCommand("DIAGnostic:TAG?", GetTag),
                    new SCommand("DIAGnostic:TAG <UnquoStr>", SetTag),
                    new SCommand("DIAGnostic:NAME?", GetName),
                    new SCommand("DIAGnostic:NAME <UnquoStr>", SetName),
                    new SCommand("DIAGnostic:GUID?", GetGuid),
                    new SCommand("DIAGnostic:GUID <UnquoStr>",SetGuid),
                    new SCommand("DIAGnostic:PROFile? <QuoteStr>,<UnquoStr>,<UnquoStr>", QueryProfileFieldValue),
                    new SCommand("DIAGnostic:PROFile <QuoteStr>,<UnquoStr>,<UnquoStr>,<QuoteStr>", SetProfileFieldValue),
                    new SCommand("DIAGnostic:VERSion[:PRODuct]? [ALL|<QuoteStr>]", QureyAppVersion),
                    new SCommand("DIAGnostic:FEATures:ENABle? [0|1|2|3|4|5|ALL|HUMIdity|ATM|Pressure|BLE|AGING]", QueryFunctionEnable),
                    new SCommand("DIAGnostic:FEATures:ENABle [0|1|2|3|4|5|ALL|HUMIdity|ATM|Pressure|BLE|AGING,]<Boolean>", SetFunctionEnable),
                    new SCommand("DIAGnostic:LOGO?", GetExistLogoImagesName),
                    new SCommand("DIAGnostic:LOGO <UnquoStr>", SetLogo),
                    new SCommand("DIAGnostic:LOGO:DELete <UnquoStr>", DeleteLogo),
                    new SCommand("DIAGnostic:MFRDate?", GetManufactureDate),
                    new SCommand("DIAGnostic:MFRDate <UnquoStr>", SetManufactureDate),
                    new SCommand("DIAGnostic:LFRDate?", GetProductionDate),
                    new SCommand("DIAGnostic:LFRDate <UnquoStr>", SetProductionDate),
                    new SCommand("DIAGnostic:SYSTem:UPDAte <QuoteStr>", GotoUpdate),
                    new SCommand("DIAGnostic:SYSTem:VPID?", GetSystemVidPid),
                    new SCommand("DIAGnostic:SYSTem:VPID MICRosoft|TelveRia", SetSystemVidPid),
                    new SCommand("DIAGnostic:SYSTem:RESTore <UnquoStr>", RestoreSystem),
                    new SCommand("DIAGnostic:SYSTem:INFOs:SCREen?", GetScreenPixels),
                    new SCommand("DIAGnostic:SYSTem:REBoot", SystemReboot),
                    new SCommand("DIAGnostic:MEMory?", GetSystemMemory),
                    new SCommand("DIAGnostic:CPU?", QueryCpuPercent),
                    new SCommand("DIAGnostic:WRITe? <Numeric>", WriteOutBuffers),
                    new SCommand("DIAGnostic:WRITe:CLEar",OutBufferClear),
                    new SCommand("DIAGnostic:BLOGo <QuoteStr>",SetBootLogo),
                    new SCommand("DIAGnostic:COMMunication:QUALity? <QuoteStr>", CommunicationQualityTest),
                    new SCommand("DIAGnostic:BARosensor?", QueryBarometerValue),
                    new SCommand("DIAGnostic:BARosensor:TEMPerature?", QueryBarometerTemperature),
                    new SCommand("DIAGnostic:UPPEr:VALUe? CH1|CH2", GetCalibratorUpperMeasureValue),
                    new SCommand("DIAGnostic:MODule:COMMand <UnquoStr>", SendPressureModuleCommand),
                    new SCommand("MODE:CALIbrator 0|1", OpenOrCloseCalibrator), // 打开或者关闭校准
                    new SCommand("DIAGnostic:EXCeption?", QueryException),
                    new SCommand("PRESsure:MODule#(0:5):ONLine?", QueryPressureModuleOnline), //压力模块在线状态
                    new SCommand("DIAGnostic:SCREen:CHECker <Numeric>[,<Numeric>][,<Numeric>]", xScreenAndAudioCheckCommand), //屏幕和音量显示
                    new SCommand("DIAGnostic:SDCard?",QuerySDCardState),
                    new SCommand("PRESure? 1|2|3",GetTargetPressureModuleValue), // 获取压力模块值

                    new SCommand("MMEMory:FREE[:ALL]?", QueryMMemoryFreeSize),
                    new SCommand("MMEMory:DISK:FREE? <QuoteStr>",QueryDiskFreeSize),
                    new SCommand("MMEMory:CATalog? [<QuoteStr>]", QueryMMemoryCatalog),
                    new SCommand("MMEMory:EXISt:FILE? <QuoteStr>", QueryFileIsExist),
                    new SCommand("MMEMory:EXISt:DIREctory? <QuoteStr>", QueryDirectoryIsExist),
                    new SCommand("MMEMory:DATA <QuoteStr>,<UnquoStr>,APPend|TRUNcate", WriteFile),
                    new SCommand("MMEMory:DATA? <QuoteStr>", ReadFile),
                    new SCommand("MMEMory:UNPAck <QuoteStr>,<QuoteStr>[,<QuoteStr>]", UnpackFile),
                    new SCommand("MMEMory:DELete <QuoteStr>", DeleteFile),
                    new SCommand("MMEMory:DELete:DIRectory <QuoteStr>[,<Boolean>]", DeleteDirectory),
                    new SCommand("MMEMory:VALue <QuoteStr>,<QuoteStr>", WriteToConfigFile),
                    new SCommand("MMEMory:VALue? <QuoteStr>,<QuoteStr>", ReadFromConfigFile),
                    new SCommand("MMEMory:FILE <QuoteStr>,<UnquoStr>,<Numeric>", WriteFileWiCheck),
                    new SCommand("MMEMory:CHECk? <QuoteStr>,MD5|CRC16", QueryFileMD5),
                    new SCommand("MMEMory:USBDirectory?", QueryUsbDirectory),

                    new SCommand("PROGram:RUN <QuoteStr>[,<QuoteStr>]", RunProgram),
                    new SCommand("PROGram:EXIT [<QuoteStr>]", StopProgram),
                    new SCommand("PROGram:STATe? [<QuoteStr>]", QueryProgramState),

                    new SCommand("TRACe:CATalog?", QueryTraceCatalog),
                    new SCommand("TRACe#(-1)[:DATA]?", QueryTraceData),
                    new SCommand("TRACe:STARt", StartTrace),
                    new SCommand("TRACe:STOP", StopTrace),
                    new SCommand("TRACe:STATe?", QueryTraceState),

                    new SCommand("UPDate:INIt",DeleteHistoryUpdateFile),
                    new SCommand("UPDate:STARt [<QuoteStr>, <Boolean>,<Boolean>]", GotoUpdate),
                    new SCommand("UPDate:STARt:PATH <QuoteStr>, <Boolean>,<Boolean>", GotoUpdateByPath),
                    new SCommand("UPDate:INFo? [<QuoteStr>]", GetUpdateInfo),
                    new SCommand("UPDate:SYSTEm <QuoteStr>,<QuoteStr>", GotoUpdateSystem),
                    new SCommand("UPDate:EXTRACt <QuoteStr>,<QuoteStr>", GotoExtract),

                    new SCommand("DATA:LIVe?", GetLiveData),
                    new SCommand("DATA:LIVe:UPLoad <Boolean>[,<Numeric>]", SetUpLoadLiveData),
                    new SCommand("DATA:DEViceinfo?", GetDeviceInfo),

                    new SCommand("TEST:MBoard:ADAPter?", QueryPowerLine),
                    new SCommand("DIAGnostic:TEST:MBoard:POWer?", QueryMBoardPower),
                    new SCommand("DIAGnostic:BAttery:CurrentVolt?",QueryBatteryCurrent),
                    new SCommand("Test:SmartSensor:Info? CH1|CH2",QuerySmartSensorInfo),
                });
            #endregion
            #region 1.2.添加单位定义
            //添加单位定义
            ScpiListener.Entity.AddUnits(new UnitInfo[]
                {
                    new UnitInfo(UnitType.Voltage, "nv", "v", 0.000000001),
                    new UnitInfo(UnitType.Voltage, "uv", "v", 0.000001),
                    new UnitInfo(UnitType.Voltage, "mv", "v", 0.001),
                    new UnitInfo(UnitType.Voltage, "v", "v", 1),
                    new UnitInfo(UnitType.Voltage, "kv", "v", 1000),
                    new UnitInfo(UnitType.Voltage, "mav", "v", 1000000),
                });
            #endregion
            #region 1.2.定义错误表
            //定义错误表
            ScpiListener.Entity.MaxCountOfErrorQueue = 50;
            #endregion
            #region 1.3.定义标准事件寄存器‘
            //定义标准事件寄存器
            ScpiListener.Entity.StatusByteEnable = StatusByteEnableRegister.EAV_Enable | StatusByteEnableRegister.QS_Enable |
                                                   StatusByteEnableRegister.ESB_Enable | StatusByteEnableRegister.MSS_Enable |
                                                   StatusByteEnableRegister.OPER_Enable;
            // The standard event enable mask admits five events: power-on, execution error,
            // device-dependent error, command error and operation complete. Query error and the
            // remaining IEEE 488.2 event bits stay masked. Under IEEE 488.2 summary rules, an
            // enabled event that occurs sets the ESB summary bit of the status byte, and
            // ESB_Enable in the status byte mask just above lets that summary take part in the
            // service request. For example, a malformed command raises a command error, CME_Enable
            // passes it into ESB, and because ESB is enabled it shows up in the status byte.
            ScpiListener.Entity.StandardEventStatusEnable = StandardEventStatusEnableRegister.PON_Enable | StandardEventStatusEnableRegister.EXE_Enable |
                                                            StandardEventStatusEnableRegister.DDE_Enable | StandardEventStatusEnableRegister.CME_Enable |
                                                            StandardEventStatusEnableRegister.OPC_Enable;
            // The compound OR keeps any event bits already recorded and adds only PowerOn, so
            // after this setup the register holds the power-on event alongside whatever it held
            // before. Because PON_Enable is part of the mask assigned above, this bit also feeds
            // the ESB summary rather than sitting in the register unseen. Using plain assignment
            // here instead would wipe every other event bit already present.
            ScpiListener.Entity.StandardEventStatus |= StandardEventStatusRegister.PowerOn;
            // Only the three questionable-data conditions named BTC, LOW and OVL are enabled, and
            // the mask is assigned, not ORed, so any earlier enable bits are replaced. In the SCPI
            // status model, an enabled questionable event is summarized into the QS bit of the
            // status byte. QS_Enable was set in the status byte mask above, so these three
            // conditions can reach the status byte, while every other questionable condition is
            // kept out of that summary.
            ScpiListener.Entity.QuestionableDataStatusEnable = QuestionableDataStatusEnableRegister.BTC_Enable | QuestionableDataStatusEnableRegister.LOW_Enable
                | QuestionableDataStatusEnableRegister.OVL_Enable;
            // Operation status enable is assigned rather than ORed, so SENSE is the sole enabled
            // operation condition and any earlier mask is discarded. OPER_Enable in the status
            // byte mask then lets this one condition appear in the status byte's operation
            // summary. Adding another operation condition later means ORing its enable flag into
            // this assignment; otherwise it stays masked no matter how often it occurs.
            ScpiListener.Entity.OperationStatusEnable = OperationStatusEnableRegister.SENSE_Enable;

            #endregion
            #region 1.4.初始化日志输出函数；初始化报警函数
            // Listener messages are routed into the application log. Informational text goes to
            // LogHelper.WriteInfo here and error text to LogHelper.WriteError on the next line.
            // Both are static method groups converted to the listener's delegate properties, so
            // their parameter lists must keep matching the delegate types of LogInfo and LogError.
            // Changing either log method's signature breaks this assignment at compile time rather
            // than at run time.
            ScpiListener.Entity.LogInfo = SelreFen.IO.Log.LogHelper.WriteInfo;
            // Errors get their own sink, so failures the listener reports can be kept apart from
            // ordinary information in the log.
            ScpiListener.Entity.LogError = SelreFen.IO.Log.LogHelper.WriteError;
            // ProcessForwardModuleCommand is handed to the listener as ProcessCommandHandle. This
            // is a single hook set on the listener itself, unlike the table above, where every
            // pattern names its own handler. The method group has to match the hook's delegate
            // type, and reassigning the property elsewhere would replace this handler rather than
            // add to it.
            ScpiListener.Entity.ProcessCommandHandle = ProcessForwardModuleCommand;
            // BeepError becomes the listener's BeepAction, a callback the listener itself can
            // invoke. Handlers in the table therefore do not have to carry any beep logic of their
            // own. As with the other callbacks here, assigning BeepAction again elsewhere replaces
            // this one instead of adding a second action.
            ScpiListener.Entity.BeepAction = BeepError;
            // The lambda is evaluated each time the listener asks for the identification, so it
            // reads Core.Settings.BRILEROHost.AppVersion at that moment rather than once at
            // registration. If AppVersion returns V, the text is "BRILERO-HOST V", with exactly
            // one space between prefix and version. A string built once here would go stale if
            // AppVersion changed after setup.
            ScpiListener.Entity.Identification = () => "BRILERO-HOST " + Core.Settings.BRILEROHost.AppVersion;
            #endregion
        }
        #endregion
    }
}
