/*
 * Handles SCPI commands for hardware checks (boot logo, barometer, power, SD card, battery, an
 * external screen and audio check tool) and for reading and changing the temperature measurement
 * channels. Each handler reads its arguments by position from commandInfo.ParamInfo and writes any
 * reply text to ScpiListener.Entity's out buffer. It returns true on success; on failure most
 * handlers also push an error through AddMessageToErrorQueue. Channel handlers pick channel 1 only
 * when the first argument is exactly "CH1" and any other value means channel 2. Setters never edit
 * the live config: they build a new TCConfig or RTDConfig and hand it to
 * Temperature.Entity.LoadMChannel.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;
using BRILERO.Core;
using BRILERO.Core.Module;
using BRILERO.Core.Platform;
using BRILERO.Core.Power;
using BRILERO.Diagnosis;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Temperature;
using BRILERO.Module.Temperature.Channels;
using BRILERO.Module.ExternalModules;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Protocols.SCPI;
using SelreFen.Formulae.Temperature;
using SelreFen.OS.IPC;


namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
		private static bool SetBootLogo(CommandInfo commandInfo)
        {
			// The logo must already sit in the BootLogo folder under the startup path; if that
			// folder is missing, the method fails without queuing an error.
			string path = string.Format("{0}\\BootLogo\\", Utility.StartupPath);
			if (!Directory.Exists(path))
            {
				return false;
			}

            // The argument arrives with one wrapping character on each side, which Substring
            // strips: a 10-character "\"logo.bmp\"" becomes "logo.bmp". A value of two characters
            // or fewer has nothing left inside and is rejected.
            string fileName = commandInfo.ParamInfo[0].Value;
            if (fileName.Length > 2)
            {
				fileName = fileName.Substring(1, fileName.Length - 2);
			}
            else
            {
				AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
				return false;
			}

			// The name is checked before it is joined to the folder path, so a rooted name or a
			// ".." segment cannot point outside the BootLogo folder.
			if (!IsNameInsideFolder(fileName))
            {
				AddMessageToErrorQueue(ExecutionError.InvalidFilename, commandInfo);
				return false;
			}

			string bootImgName = path + fileName;
			if (!File.Exists(bootImgName))
            {
				AddMessageToErrorQueue(ExecutionError.InvalidFilename, commandInfo);
				return false;
			}

			if (!PlatformHelper.SetBootLogo(bootImgName))
            {
				AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Accepts only relative names with no ".." segment. "logos/a.bmp" passes, while
		/// "a\\..\\..\\b.bmp" and "C:\\x.bmp" fail.
		/// </summary>
		private static bool IsNameInsideFolder(string name)
        {
			try
            {
				if (Path.IsPathRooted(name))
                {
					return false;
				}
			}
            catch (ArgumentException)
            {
				return false;
			}

			// Both separators are split on, and each segment is trimmed first, so " .. " is caught
			// as well.
			foreach (string part in name.Split('\\', '/'))
            {
				if (part.Trim() == "..")
                {
					return false;
				}
			}

			return true;
		}

		private static bool QueryBarometerValue(CommandInfo commandInfo)
        {
			// The reply is the current value and its unit joined by one space, read from the BMP
			// entity through its BaseChannel view.
			ScpiListener.Entity.WriteToOutBuffer(string.Format("{0} {1}", ((BaseChannel)BMP.Entity).PVText, ((BaseChannel)BMP.Entity).UnitName));
			return true;
		}

		private static bool QueryBarometerTemperature(CommandInfo commandInfo)
        {
			// The same BMP entity is read through its PressureModule view to get its separate
			// temperature variable, in the same "value unit" form.
			ScpiListener.Entity.WriteToOutBuffer(string.Format("{0} {1}", ((PressureModule)BMP.Entity).TemperatureVar.ValueText, ((PressureModule)BMP.Entity).TemperatureVar.UnitName));
			return true;
		}

		/// <summary>
		/// The first argument selects the action on the external tool: "0" stops it, "1" starts it
		/// and opens a page, "2" switches the page of a running instance, and "3" reads its
		/// results. Any other value does nothing and still returns true. Parse errors and missing
		/// arguments throw inside the try block and come back as Execution_Error.
		/// </summary>
		private static bool xScreenAndAudioCheckCommand(CommandInfo commandInfo)
        {
			string exename = string.Format("{0}\\Tools.ScreenCheck.exe", Utility.StartupPath);
			if (!File.Exists(exename))
            {
				AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo, "Program name not found.");
				return false;
			}

			try
            {
				if (commandInfo.ParamInfo[0].Value == "0")
                {
					// Stopping fails only when the process is running and Kill reports failure. A
					// tool that is not running counts as already stopped.
					if (CEProcess.IsRunning(exename) 
                        && !CEProcess.Kill(exename))
                    {
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
				}
                else if (commandInfo.ParamInfo[0].Value == "1")
                {
					// If the tool is already running, mode "1" does nothing and returns true. Mode
					// "2" must then be used to change the page.
					if (!CEProcess.IsRunning(exename))
                    {
						Process.Start(exename, "");
						// Waits two seconds so the new process can start before the page message
						// is sent to it.
						Thread.Sleep(2000);

						if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                        {
							if (commandInfo.ParamInfo[1].Value == "0")
                            {
								SendNativeMessage("MainForm");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "1")
                            {
								SendNativeMessage("DEAD_PIXEL_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "2")
                            {
								SendNativeMessage("DRAWER_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "3")
                            {
								SendNativeMessage("AUDIO_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "4")
                            {
								SendNativeMessage("LIGHT_TEST");
								// A negative or non-numeric percentage makes uint.Parse throw,
								// which the outer catch reports as Execution_Error. A value above
								// 100 is caught by the range check. The LIGHT_TEST page has
								// already been sent at that point, and only the backlight step is
								// skipped.
								uint val = 0u;
								val = uint.Parse(commandInfo.ParamInfo[2].Value);

                                if (val < 0 || val > 100)
                                {
									AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
									return false;
								}

								BackLight.SetBackLightPercent(val);
							}
                            else if (commandInfo.ParamInfo[1].Value == "5")
                            {
								SendNativeMessage("BLE_TEST");
							}
                            else
                            {
								AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
								return false;
							}
						}
                        else
                        {
							AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
							return false;
						}
					}
				}
                else if (commandInfo.ParamInfo[0].Value == "2")
                {
					// Mode "2" sends the same page messages as mode "1", but its "4" case sets no
					// backlight. If the tool is not running, the command fails with
					// InvalidIndentifier.
					if (CEProcess.IsRunning(exename))
                    {
						if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                        {
							if (commandInfo.ParamInfo[1].Value == "0")
                            {
								SendNativeMessage("MainForm");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "1")
                            {
								SendNativeMessage("DEAD_PIXEL_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "2")
                            {
								SendNativeMessage("DRAWER_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "3")
                            {
								SendNativeMessage("AUDIO_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "4")
                            {
								SendNativeMessage("LIGHT_TEST");
                            }
                            else if (commandInfo.ParamInfo[1].Value == "5")
                            {
								SendNativeMessage("BLE_TEST");
							}
                            else
                            {
								AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
								return false;
							}
						}
                        else
                        {
							AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
							return false;
						}
					}
                    else
                    {
						AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
						return false;
					}
				}
                else if (commandInfo.ParamInfo[0].Value == "3")
                {
					if (!CEProcess.IsRunning(exename))
                    {
						AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
						return false;
					}

					// The 9 bytes in the named shared memory block are returned as comma-separated
					// decimal values, for example bytes 1,0,2,… give "1,0,2,…".
					MemoryMappedFile mmf = new MemoryMappedFile("BRILERO_Screen_Audio_Check_Memory", 9);
					MemoryMappedReader mmfR = new MemoryMappedReader(mmf, 0, 9);
				    byte[] buffer = mmfR.Read();
				    string resStr = Convert.ToString(buffer[0]);
                    for (int i = 1; i < buffer.Length; i++)
                    {
				        resStr += ",";
				        resStr += Convert.ToString(buffer[i]);
				    }

				    ScpiListener.Entity.WriteToOutBuffer(resStr);
				}
			}
            catch
            {
				AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
				return false;
			}

			return true;
		}

		private static bool QueryPowerLine(CommandInfo commandinfo)
        {
			// With no battery present the AC state is not reported at all. Otherwise the reply is
			// "1" on AC power and "0" without it.
			if (!PowerManager.BatteryInfo.IsBatteryOnline)
            {
				AddMessageToErrorQueue(ExecutionError.InGeneral, commandinfo);
				return false;
			}

            if (PowerManager.BatteryInfo.IsACOnline)
            {
				ScpiListener.Entity.WriteToOutBuffer("1");
			}
            else
            {
				ScpiListener.Entity.WriteToOutBuffer("0");
			}

			return true;
		}

		private static bool QueryMBoardPower(CommandInfo commandinfo)
        {
			return false;
		}

		private static bool QuerySDCardState(CommandInfo commandinfo)
        {
			// The reply is "1" only when the power-on diagnosis found the SD card both present and
			// normal. Otherwise it is "0".
			if (MainBoardPowerOnDiagnosis.Livedata.SdCardExist && MainBoardPowerOnDiagnosis.Livedata.SdCardNormal)
            {
				ScpiListener.Entity.WriteToOutBuffer("1");
			}
            else
            {
				ScpiListener.Entity.WriteToOutBuffer("0");
			}

			return true;
		}

		private static bool QueryBatteryCurrent(CommandInfo commandInfo)
        {
			// The reply is "current,voltage" in the units PowerManager.BatteryInfo provides, with
			// no error case.
			ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", PowerManager.BatteryInfo.Current, PowerManager.BatteryInfo.Voltage));
			return true;
		}

		private static bool QuerySmartSensorInfo(CommandInfo commandInfo)
        {
			// Any argument other than exactly "CH1" selects channel 2.
			byte index = commandInfo.ParamInfo[0].Value.Equals("CH1") ? ((byte)1) : ((byte)2);
			SmartReferenceSensorInfo sensorInfo = new SmartReferenceSensorInfo();
			TemperatureMChannel currentMChannel = ((index == 1) ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2);
			if (currentMChannel.SmartRtdOnline)
            {
				ScpiListener.Entity.WriteToOutBuffer("1");
			}
            else
            {
				// When the smart RTD is offline, "0" is still written as the reply even though the
				// command returns false.
				ScpiListener.Entity.WriteToOutBuffer("0");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds one reply from every available source in a fixed order: channel 1, channel 2,
		/// ExtPA, ExtHA, ExtPB, ExtHB. Each entry ends with ";", so two sources give "x;y;" and no
		/// sources give an empty reply.
		/// </summary>
		private static bool GetMeasureValue(CommandInfo commandInfo)
        {
            StringBuilder readStr = new StringBuilder();
            if (Temperature.Entity.CurrentMChannel1 != null)
            {
                readStr.Append(GetMeasureValueStr(Temperature.Entity.CurrentMChannel1));
                readStr.Append(";");
            }

            if (Temperature.Entity.CurrentMChannel2 != null)
            {
                readStr.Append(GetMeasureValueStr(Temperature.Entity.CurrentMChannel2));
                readStr.Append(";");
            }

            // External modules must be both present and online. The two internal channels only
            // need to be non-null.
            if (ExternalModules.Entity.ExtPA != null && ExternalModules.Entity.ExtPA.IsOnline)
            {
                readStr.Append(GetMeasureValueStr(ExternalModules.Entity.ExtPA));
                readStr.Append(";");
            }

            if (ExternalModules.Entity.ExtHA != null && ExternalModules.Entity.ExtHA.IsOnline)
            {
                readStr.Append(GetMeasureValueStr(ExternalModules.Entity.ExtHA));
                readStr.Append(";");
            }

            if (ExternalModules.Entity.ExtPB != null && ExternalModules.Entity.ExtPB.IsOnline)
            {
                readStr.Append(GetMeasureValueStr(ExternalModules.Entity.ExtPB));
                readStr.Append(";");
            }

            if (ExternalModules.Entity.ExtHB != null && ExternalModules.Entity.ExtHB.IsOnline)
            {
                readStr.Append(GetMeasureValueStr(ExternalModules.Entity.ExtHB));
                readStr.Append(";");
            }

            ScpiListener.Entity.WriteToOutBuffer(readStr.ToString());

			return true;
		}

		/// <summary>
		/// The FunctionType enum is appended by name, so a reply looks like
		/// "DTM_CHA,TC;DTM_CHB,RTD_DUAL;". A missing channel simply leaves its entry out.
		/// </summary>
		private static bool GetMeasureFunction(CommandInfo commandInfo)
        {
			StringBuilder resultStr = new StringBuilder();
			if (Temperature.Entity.CurrentMChannel1 != null)
            {
				resultStr.Append("DTM_CHA,");
				resultStr.Append(Temperature.Entity.CurrentMChannel1.FunctionType);
				resultStr.Append(";");
			}

			if (Temperature.Entity.CurrentMChannel2 != null)
            {
				resultStr.Append("DTM_CHB,");
				resultStr.Append(Temperature.Entity.CurrentMChannel2.FunctionType);
				resultStr.Append(";");
			}

			ScpiListener.Entity.WriteToOutBuffer(resultStr.ToString());
			return true;
		}

		private static bool SetMeasureFunction(CommandInfo commandInfo)
        {
			FunctionType functionType = (FunctionType)(-1);
			try
            {
				// "CH1" maps to TC or RTD, and any other channel maps to the _DUAL variants. Any
				// second argument other than exactly "TC" selects RTD.
				bool isChannelA = commandInfo.ParamInfo[0].Value.Equals("CH1") ? true : false;
				bool isTC = commandInfo.ParamInfo[1].Value.Equals("TC") ? true : false;
				if (isChannelA)
                {
                    functionType = isTC ? FunctionType.TC : FunctionType.RTD;
                }
                else
                {
                    functionType = isTC ? FunctionType.TC_DUAL : FunctionType.RTD_DUAL;
				}

				// The result of LoadMChannel is not checked here. Only an exception, for example
				// from a missing argument, turns into the InvalidIndentifier error.
				Temperature.Entity.LoadMChannel(functionType);
				return true;
			}
            catch
            {
				AddMessageToErrorQueue(ExecutionError.InvalidIndentifier, commandInfo);
				return false;
			}
		}

		/// <summary>
		/// The reply is "sensor,unitId,decimals,CJC", and fixed CJC adds its Celsius value, for
		/// example "K,&lt;id&gt;,2,Fixed,25". A sensor that cannot be converted to temperature
		/// reports the mV unit id instead of TUnit. A channel not in TC mode fails with InGeneral.
		/// </summary>
		private static bool GetMeasureTCConfig(CommandInfo commandInfo)
        {
			BaseChannel currentMChannel = (commandInfo.ParamInfo[0].Value.Equals("CH1") ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2);
			if (currentMChannel.FunctionType == FunctionType.TC || currentMChannel.FunctionType == FunctionType.TC_DUAL)
            {
				TCConfig tcC = (TCConfig)currentMChannel.CurrentConfig;
				StringBuilder resStr = new StringBuilder();
				resStr.Append(tcC.Sensor.OfficalName);
				resStr.Append(",");
				resStr.Append(tcC.Sensor.IsTemperatureConvertible ? tcC.TUnit.Id : ElectricUnit.mV.Id);
				resStr.Append(",");
				resStr.Append(tcC.DecimalsForSensor);
				resStr.Append(",");
				switch (tcC.CjcType)
                {
                    case BRILERO.Module.Common.CJCType.Auto:
                        resStr.Append("Auto");
                        break;
                    case BRILERO.Module.Common.CJCType.Fixed:
                        resStr.Append("Fixed");
                        resStr.Append(",");
                        resStr.Append(tcC.FixedCJCValue_Celsius);
                        break;
                    case BRILERO.Module.Common.CJCType.Ext:
                        resStr.Append("Ext");
                        break;
                }
                ScpiListener.Entity.WriteToOutBuffer(resStr.ToString());
				return true;
			}

			AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
			return false;
		}

		/// <summary>
		/// Arguments are sensor name, unit id, decimals, then an optional CJC type as an integer
		/// and, for Fixed, a Celsius value. CJC settings, TUnit and the external CJC sensor not
		/// given in the command keep their current values.
		/// </summary>
		private static bool SetMeasureTCConfig(CommandInfo commandInfo)
        {
			BaseChannel currentMChannel = (commandInfo.ParamInfo[0].Value.Equals("CH1") ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2);
			if (currentMChannel.FunctionType == FunctionType.TC || currentMChannel.FunctionType == FunctionType.TC_DUAL)
            {
				try
                {
					TCConfig tcCOld = (TCConfig)currentMChannel.CurrentConfig;
					string sensorName = commandInfo.ParamInfo[1].Value;
					int unitId = int.Parse((commandInfo.ParamInfo[2]).Value);
					int decimals = int.Parse((commandInfo.ParamInfo[3]).Value);
					TC sensor = (TC)GetTCSensorBySensorName(sensorName);
					Unit unit = null;
                    if (sensor.IsTemperatureConvertible)
                    {
                        // The unit id must resolve to a temperature unit. Any other unit makes the
                        // cast throw, and the catch reports InGeneral.
                        unit = (TemperatureUnit)Units.GetUnitById(unitId);
                    }
                    else
                    {
                        // A sensor that cannot be converted to temperature accepts only the mV
                        // unit id. Any other id leaves unit null and is rejected below.
                        if(unitId == ElectricUnit.mV.Id)
                            unit = ElectricUnit.mV;
                    }


					if (unit == null)
                    {
						AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
						return false;
					}

					BRILERO.Module.Common.CJCType cjcType = tcCOld.CjcType;
					double fixedCjcValue = tcCOld.FixedCJCValue_Celsius;
					if (sensor.IsTemperatureConvertible)
                    {
						// CJC arguments are read only for sensors that can be converted to
						// temperature. Fixed also needs a sixth argument: if it is absent the
						// indexer throws and the catch reports InGeneral, while an empty one keeps
						// the previous fixed value.
						if (commandInfo.ParamInfo.Length > 4 && !string.IsNullOrEmpty(commandInfo.ParamInfo[4].Value))
                        {
							cjcType = (BRILERO.Module.Common.CJCType)int.Parse(commandInfo.ParamInfo[4].Value);
							if (cjcType == BRILERO.Module.Common.CJCType.Fixed && !string.IsNullOrEmpty(commandInfo.ParamInfo[5].Value))
                            {
								fixedCjcValue = double.Parse(commandInfo.ParamInfo[5].Value);
							}
						}
					}

					TCConfig tcC = new TCConfig
					{
						Sensor = sensor,
						TUnit = (sensor.IsTemperatureConvertible ? (unit as TemperatureUnit) : tcCOld.TUnit),
						DecimalsForSensor = decimals,
						CjcType = cjcType,
						FixedCJCValue_Celsius = fixedCjcValue,
						ExtCJCSensor = tcCOld.ExtCJCSensor
					};
					// Passing false with the new config reloads the channel in its current TC or
					// TC_DUAL mode. The command's result is whatever LoadMChannel reports.
					bool res = Temperature.Entity.LoadMChannel(currentMChannel.FunctionType, false, tcC);
					return res;
				}
                catch (Exception ex)
                {
					LogHelper.WriteInfo(typeof(SCPICommand), "SetTCConfig Error " + ex.ToString());
					AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
					return false;
				}
			}

			AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
			return false;
		}

		/// <summary>
		/// The reply is "sensorName,unitId,decimals", and a sensor that cannot be converted to
		/// temperature reports the ohm unit id. Unlike the TC query, this uses Sensor.Name, and a
		/// channel not in RTD mode fails with InvalidWhileInLocal.
		/// </summary>
		private static bool GetMeasureRTDConfig(CommandInfo commandInfo)
        {
			try
            {
				BaseChannel currentMChannel = (commandInfo.ParamInfo[0].Value.Equals("CH1") ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2);
				if (currentMChannel.FunctionType == FunctionType.RTD || currentMChannel.FunctionType == FunctionType.RTD_DUAL)
                {
					RTDConfig rtdC = (RTDConfig)currentMChannel.CurrentConfig;
					StringBuilder resStr = new StringBuilder();
					resStr.Append(rtdC.Sensor.Name);
					resStr.Append(",");
					resStr.Append(rtdC.Sensor.IsTemperatureConvertible ? rtdC.TUnit.Id : ElectricUnit.ohm.Id);
					resStr.Append(",");
					resStr.Append(rtdC.DecimalsForSensor);
					ScpiListener.Entity.WriteToOutBuffer(resStr.ToString());
					return true;
				}

				AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal, commandInfo);
				return false;
			}
            catch (Exception ex)
            {
				LogHelper.WriteInfo(typeof(SCPICommand), "Get RTDConfig Error " + ex.ToString());
				AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
				return false;
			}
		}

		/// <summary>
		/// Arguments are sensor name, unit id and decimals, with the same unit rules as the TC
		/// setter but using ohm. A rejected unit is reported as ProgramError. Parse and cast
		/// failures are caught and reported as InGeneral.
		/// </summary>
		private static bool SetMeasureRTDConfig(CommandInfo commandInfo)
        {
			try
            {
				BaseChannel currentMChannel = (commandInfo.ParamInfo[0].Value.Equals("CH1") ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2);
				if (currentMChannel.FunctionType == FunctionType.RTD || currentMChannel.FunctionType == FunctionType.RTD_DUAL)
                {
					RTDConfig rtdCOld = (RTDConfig)currentMChannel.CurrentConfig;
					string sensorName = commandInfo.ParamInfo[1].Value;
					int unitId = int.Parse((commandInfo.ParamInfo[2]).Value);
					int decimals = int.Parse((commandInfo.ParamInfo[3]).Value);
					RTD sensor = (RTD)GetRTDSensorBySensorName(sensorName);
					Unit unit = null;
					if (sensor.IsTemperatureConvertible)
                    {
						unit = (TemperatureUnit)Units.GetUnitById(unitId);
					}
                    else
                    {
						if (unitId == ElectricUnit.ohm.Id)
                        {
							unit = ElectricUnit.ohm;
						}
					}

					if (unit == null)
                    {
						AddMessageToErrorQueue(ExecutionError.ProgramError, commandInfo);
						return false;
					}

					// An RTD config has no CJC settings, so only the sensor, decimals and unit are
					// carried into the new config.
					RTDConfig rtdC = new RTDConfig()
					{
                        Sensor = sensor,
                        DecimalsForSensor = decimals,
                        TUnit = sensor.IsTemperatureConvertible ? (unit as TemperatureUnit) : rtdCOld.TUnit
					};
					bool res = Temperature.Entity.LoadMChannel(currentMChannel.FunctionType, false, rtdC);
					return res;
				}
			}
            catch (Exception ex)
            {
				LogHelper.WriteInfo(typeof(SCPICommand), "Set RTDConfig Error " + ex.ToString());
				AddMessageToErrorQueue(ExecutionError.InGeneral, commandInfo);
				return false;
			}

			// Reached only when the selected channel is not in RTD or RTD_DUAL mode.
			AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal, commandInfo);
			return false;
		}

    }
}
