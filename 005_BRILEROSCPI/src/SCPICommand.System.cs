/*
 * Handles SCPI commands for the two external pressure modules and for system settings such as the
 * error queue, screen lock, version text and the clock. The pressure handlers share one pattern.
 * The first parameter picks ExtPA ("EMPA") or ExtPB ("EMPB"), and the channel must report
 * IsOnline. Queries write their reply through ScpiListener.Entity.WriteToOutBuffer. Setters take
 * the channel's CurrentConfig as a PressureConfig, change it and pass it back to SetConfig. Every
 * handler returns true on success; on failure it queues an execution error through
 * AddMessageToErrorQueue and returns false. Two sensor lookup helpers and a measurement formatter
 * sit alongside the command handlers.
 */
namespace BRILERO.SCPI
{
	using System;
	using System.IO.Ports;

	public partial class SCPICommand
	{
		#region Pressure Interface
		/// <summary>
		/// Replies with the pressure type of the selected module as a PressureType member name. A
		/// name that matches neither module, compared exactly and case-sensitively, ends at the
		/// final HardwareAbsent report.
		/// </summary>
		private static bool GetMeasureExtPType(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			// This catch takes a missing parameter (index out of range) and a failed cast of
			// CurrentConfig alike, and reports both as ParameterDataTypeError.
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						// PType is cast to PressureType before ToString, so the reply is the enum
						// member name rather than its number.
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(((SelreFen.Application.Core.PressureType)((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).PType).ToString());
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(((SelreFen.Application.Core.PressureType)((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).PType).ToString());
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			// Reached only when the first parameter is neither "EMPA" nor "EMPB", so an unknown
			// module is reported as absent hardware.
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Maps the second parameter to a pressure type: "A" gives ABS, "D" gives DIFFERENTIAL, and
		/// any other text, including lower case "a", gives GAUGE. For example "EMPB,D" stores
		/// DIFFERENTIAL on ExtPB. The type is worked out before the online check, so an offline
		/// module still gets HardwareAbsent.
		/// </summary>
		private static bool SetMeasureExtPType(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				SelreFen.Application.Core.PressureType type;
				BRILERO.Module.ChannelConfigs.PressureConfig pc;

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					type = SelreFen.Application.Core.PressureType.GAUGE;
					if (commandInfo.ParamInfo[1].Value.Equals("A"))
						type = SelreFen.Application.Core.PressureType.ABS;
					else if (commandInfo.ParamInfo[1].Value.Equals("D"))
						type = SelreFen.Application.Core.PressureType.DIFFERENTIAL;
					if (ch.IsOnline)
					{
						// The config object from CurrentConfig is changed and handed back to
						// SetConfig, and SetConfig's result becomes this command's return value.
						pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
						pc.PType = type;
						return ch.SetConfig(pc);
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					type = SelreFen.Application.Core.PressureType.GAUGE;
					if (commandInfo.ParamInfo[1].Value.Equals("A"))
						type = SelreFen.Application.Core.PressureType.ABS;
					else if (commandInfo.ParamInfo[1].Value.Equals("D"))
						type = SelreFen.Application.Core.PressureType.DIFFERENTIAL;
					if (ch.IsOnline)
					{
						pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
						pc.PType = type;
						return ch.SetConfig(pc);
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Zeroes the selected module by calling Zero, but only while it is online and ZeroEnable
		/// is set. An online module with ZeroEnable false leaves the if without returning and ends
		/// at the closing HardwareAbsent report.
		/// </summary>
		private static bool SetExtModuleZero(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						if (ch.ZeroEnable)
							return ch.Zero();
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						if (ch.ZeroEnable)
							return ch.Zero();
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			// Also reached when the module is online but zeroing is not enabled.
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Replies "1" or "0" from the Stabled flag of the channel cast to PressureChannel; if that
		/// cast fails, the catch reports ParameterDataTypeError.
		/// </summary>
		private static bool QueryPressureStabled(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(((BRILERO.Module.BaseChannels.PressureChannel)ch).Stabled ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(((BRILERO.Module.BaseChannels.PressureChannel)ch).Stabled ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Reports StableConfig.Enable from the stored configuration, as "1" or "0", not the live
		/// Stabled state that QueryPressureStabled reads.
		/// </summary>
		private static bool QueryPressureStabledEnable(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				bool isEnable;

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						isEnable = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).StableConfig.Enable;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(isEnable ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						isEnable = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).StableConfig.Enable;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(isEnable ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Only the exact text "1" enables stability checking; "0", "ON" or anything else disables
		/// it. SetConfig is called only when the stored flag differs from the request. The method
		/// returns true in both branches without checking SetConfig's result.
		/// </summary>
		private static bool SetPressureStabledEnable(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch = null;
				// The second parameter is read before the module name, so a command with one
				// parameter throws here and is reported as ParameterDataTypeError.
				bool isEnable = commandInfo.ParamInfo[1].Value.Equals("1");

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
				}

				// An unknown module name leaves ch null, which sends it down the same
				// HardwareAbsent path as an offline module.
				if (ch != null && ch.IsOnline)
				{
					BRILERO.Module.ChannelConfigs.PressureConfig pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;

					if (pc.StableConfig.Enable != isEnable)
					{
						pc.StableConfig.Enable = isEnable;
						ch.SetConfig(pc);
						return true;
					}
					else
						return true;
				}

				else
				{
					SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
					return false;
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
		}

		/// <summary>
		/// Replies with "time,tolerance" from StableConfig; for example 10 seconds and 0.05 give
		/// "10,0.05". string.Format uses the current culture, so the decimal separator of the
		/// tolerance follows it.
		/// </summary>
		private static bool QueryPressureStabledConfig(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch = null;

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
				}

				if (ch != null && ch.IsOnline)
				{
					BRILERO.Module.Functions.StableConfig config = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).StableConfig;
					String str = string.Format("{0},{1}", config.StableTimeSeconds, config.StableTolerance);
					SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(str);
					return true;
				}

				else
				{
					SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
					return false;
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
		}

		/// <summary>
		/// Parses the time as int and the tolerance as double before it looks at the module. A
		/// parse failure therefore reaches the outer catch as ParameterDataTypeError. The module
		/// name is upper-cased first, so "empa" is accepted here.
		/// </summary>
		private static bool SetPressureStabledConfig(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				int time = 0;
				double tol = 0.0f;
				time = int.Parse(commandInfo.ParamInfo[1].Value);
				tol = double.Parse(commandInfo.ParamInfo[2].Value);

				BRILERO.Module.BaseChannels.BaseChannel ch = null;

				if (commandInfo.ParamInfo[0].Value.ToUpper().Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
				}

				else if (commandInfo.ParamInfo[0].Value.ToUpper().Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
				}

				try
				{
					// Accepted ranges are 1 to 60 seconds and 0.005 to 1.0 tolerance, inclusive.
					// "EMPA,30,0.01" passes, while "EMPA,0,0.01" or "EMPA,30,0.001" is rejected as
					// SettingConflict before the channel is touched.
					if (time < 1 || time > 60 || tol < 0.005 || tol > 1.0)
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.SettingConflict, commandInfo);
						return false;
					}
				}
				catch
				{
					SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.SettingConflict, commandInfo);
					return false;
				}

				// With an unknown module name ch is still null here, so this access throws and the
				// outer catch reports ParameterDataTypeError rather than HardwareAbsent.
				if (ch.IsOnline)
				{
					BRILERO.Module.ChannelConfigs.PressureConfig pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
					// Both fields are written on the existing StableConfig, and only then is the
					// whole config passed to SetConfig.
					pc.StableConfig.StableTimeSeconds = time;
					pc.StableConfig.StableTolerance = tol;

					ch.SetConfig(pc);
					return true;
				}

				else
				{
					SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
					return false;
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
		}

		/// <summary>
		/// Replies "1" or "0" from TareConfig.Enable. Both module names are compared after ToUpper,
		/// so lower-case names are accepted.
		/// </summary>
		private static bool QueryMeasurePressureTareEnable(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				bool isEnable;

				if (commandInfo.ParamInfo[0].Value.ToUpper().Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						isEnable = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.Enable;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(isEnable ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.ToUpper().Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						isEnable = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.Enable;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(isEnable ? "1" : "0");
						return true;
					}

					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Only the exact text "1" enables tare. "EMPA" is compared after ToUpper, but "EMPB" is
		/// compared as given, so "empb" falls through to HardwareAbsent.
		/// </summary>
		private static bool SetMeasurePressureTareEnable(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				bool isEnable = commandInfo.ParamInfo[1].Value.Equals("1");
				BRILERO.Module.BaseChannels.BaseChannel ch;
				BRILERO.Module.ChannelConfigs.PressureConfig pc;

				BRILERO.Module.Functions.TareConfig config;

				if (commandInfo.ParamInfo[0].Value.ToUpper().Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
						// A new TareConfig is built from the current one, given the new Enable
						// value and assigned back. SetConfig then receives a config whose
						// TareConfig reference has been replaced.
						config = new BRILERO.Module.Functions.TareConfig(pc.TareConfig);
						config.Enable = isEnable;
						pc.TareConfig = config;
						return ch.SetConfig(pc);
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
						config = new BRILERO.Module.Functions.TareConfig(pc.TareConfig);
						config.Enable = isEnable;
						pc.TareConfig = config;
						return ch.SetConfig(pc);
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Replies "tareValue,unitId" using the numeric unit ID rather than a unit name; for
		/// example a tare of 1.5 in a unit with ID 3 gives "1.5,3".
		/// </summary>
		private static bool QueryMeasurePressureTareConfig(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch;
				double tare;
				int unitId;

				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
					if (ch.IsOnline)
					{
						tare = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.TareValue;
						unitId = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.UnitID;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", tare.ToString(), unitId.ToString()));
						return true;
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
					if (ch.IsOnline)
					{
						tare = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.TareValue;
						unitId = ((BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig).TareConfig.UnitID;
						SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", tare.ToString(), unitId.ToString()));
						return true;
					}
					else
					{
						SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
						return false;
					}
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
			SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
			return false;
		}

		/// <summary>
		/// Sets the tare value and, optionally, its unit. The tare is parsed as float first. A unit
		/// is looked up only when there are exactly three parameters and the third is not empty.
		/// Without one, the stored UnitID is kept: "EMPA,1.5" changes only the value.
		/// </summary>
		private static bool SetMeasurePressureTareConfig(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			try
			{
				BRILERO.Module.BaseChannels.BaseChannel ch = null;
				float tareValue = float.Parse(commandInfo.ParamInfo[1].Value);
				SelreFen.Application.Core.PressureUnit unit = null;

				if (commandInfo.ParamInfo.Length == 3)
				{
					if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
					{
						int id = int.Parse(commandInfo.ParamInfo[2].Value);
						// The result of GetUnitById is cast to PressureUnit. A unit of another
						// type makes the cast throw and ends as ParameterDataTypeError; a null
						// result leaves unit null, so UnitID stays as it was.
						unit = (SelreFen.Application.Core.PressureUnit)SelreFen.Application.Core.Units.GetUnitById(id);
					}
				}


				if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
				}

				else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
				{
					ch = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
				}

				if (ch != null && ch.IsOnline)
				{
					BRILERO.Module.ChannelConfigs.PressureConfig pc = (BRILERO.Module.ChannelConfigs.PressureConfig)ch.CurrentConfig;
					// TareValue and UnitID are written on the existing TareConfig, unlike
					// SetMeasurePressureTareEnable, which replaces it.
					pc.TareConfig.TareValue = tareValue;
					if (unit != null)
						pc.TareConfig.UnitID = unit.Id;

					return ch.SetConfig(pc);
				}

				else
				{
					SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.HardwareAbsent, commandInfo);
					return false;
				}
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.ParameterDataTypeError, commandInfo);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Returns the thermocouple sensor found by name, or TC.K when GetTCByName yields null, so
		/// callers always get a sensor.
		/// </summary>
		public static SelreFen.Formulae.Temperature.TemperatureSensor GetTCSensorBySensorName(string name)
		{
			SelreFen.Formulae.Temperature.TemperatureSensor Sensor = SelreFen.Formulae.Temperature.TCS.TC.GetTCByName(name);
			if (Sensor == null)
				Sensor = SelreFen.Formulae.Temperature.TCS.TC.K;

			return Sensor;
		}

		/// <summary>
		/// Tries GetRTDByName first, then GetRTDByOfficalName, and falls back to Pt100_385 when
		/// both yield null. The order matters when a name could match in both lookups.
		/// </summary>
		public static SelreFen.Formulae.Temperature.TemperatureSensor GetRTDSensorBySensorName(string name)
		{
			SelreFen.Formulae.Temperature.TemperatureSensor Sensor = SelreFen.Formulae.Temperature.RTDS.RTD.GetRTDByName(name, true);
			if (Sensor == null)
				Sensor = SelreFen.Formulae.Temperature.RTDS.RTD.GetRTDByOfficalName(name, false);
			if (Sensor == null)
				Sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;

			return Sensor;
		}

		/// <summary>
		/// Builds a comma-separated reading that starts with the FunctionType name, then PVText and
		/// the PV unit ID. Temperature types with a convertible sensor append the sensor-trimmed
		/// value and its unit ID. A thermocouple also appends the CJC value and unit, giving seven
		/// fields in all: type, PV, unit, trimmed value, unit, CJC value, unit.
		/// </summary>
		private static string GetMeasureValueStr(BRILERO.Module.BaseChannels.BaseChannel ch)
		{
			string valueStr = string.Empty;
			switch (ch.FunctionType)
			{
				case BRILERO.Module.Base.FunctionType.TC_M:
				case BRILERO.Module.Base.FunctionType.TC_S:
					if (((BRILERO.Module.ChannelConfigs.TCConfig)ch.CurrentConfig).Sensor.IsTemperatureConvertible)
					{
						// Both TC_M and TC_S channels are cast to TC_MChannel to reach CjcChannel;
						// a channel of another class would make this cast throw.
						BRILERO.Module.Temperature.Channels.TC_MChannel tc = (BRILERO.Module.Temperature.Channels.TC_MChannel)ch;
						// This string carries two fields of its own and fills the last placeholder
						// of the format below.
						string cjtValStr = string.Format("{0},{1}", tc.CjcChannel.CurrentCjc.ValueText, tc.CjcChannel.CurrentCjc.Unit.Id);
						valueStr = string.Format("{0},{1},{2},{3},{4},{5}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id, ch.SensorTrimmedVar.ValueText, ch.SensorTrimmedVar.Unit.Id, cjtValStr);
					}
					else
					{
						valueStr = string.Format("{0},{1},{2}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id);
					}
					break;

				case BRILERO.Module.Base.FunctionType.RTD_2:
				case BRILERO.Module.Base.FunctionType.RTD_4:
					if (((BRILERO.Module.ChannelConfigs.RTDConfig)ch.CurrentConfig).Sensor.IsTemperatureConvertible)
					{ valueStr = string.Format("{0},{1},{2},{3},{4}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id, ch.SensorTrimmedVar.ValueText, ch.SensorTrimmedVar.Unit.Id); }
					else
					{
						valueStr = string.Format("{0},{1},{2}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id);
					}
					break;

				case BRILERO.Module.Base.FunctionType.PRESSURE_GAUGE:
				case BRILERO.Module.Base.FunctionType.PRESSURE_ABS:
				case BRILERO.Module.Base.FunctionType.PRESSURE_DIFFERENTIAL:
					// Pressure and both contact types share the three-field form, for example
					// "PRESSURE_GAUGE,<PVText>,<unit ID>".
					valueStr = string.Format("{0},{1},{2}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id);
					break;

				case BRILERO.Module.Base.FunctionType.CONTACT:
					valueStr = string.Format("{0},{1},{2}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id);
					break;

				case BRILERO.Module.Base.FunctionType.CONTACT_FASTINT:
					valueStr = string.Format("{0},{1},{2}", ch.FunctionType.ToString(), ch.PVText, ch.PV.Unit.Id);
					break;

				// Any other function type yields an empty string.
				default:
					break;
			}
			return valueStr;
		}

		/// <summary>
		/// Writes whatever GetItemFromErrorQueue returns and always reports success, so this query
		/// never adds to the error queue itself.
		/// </summary>
		private static bool QueryErrorMessage(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			string errinfoStr = SelreFen.Protocols.SCPI.ScpiListener.Entity.GetItemFromErrorQueue();
			SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(errinfoStr);
			return true;
		}

		private static bool QueryScreenLockState(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(BRILERO.Windows.ScreenLocker.Entity.Locked ? "1" : "0");
			return true;
		}

		/// <summary>
		/// Only the exact text "1" or "ON" locks the screen. Any other value, including "on" or
		/// "0", unlocks it, and the method always returns true.
		/// </summary>
		private static bool SetScreenLockState(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			bool isLock = false;
			string param = commandInfo.ParamInfo[0].Value;

			switch (param)
			{
				case "1":
				case "ON":
					isLock = true;
					break;
				default:
					break;
			}

			BRILERO.Windows.ScreenLocker.Entity.Locked = isLock;
			return true;
		}

		/// <summary>
		/// Chooses a version string by the first parameter, matched exactly and case-sensitively
		/// including its surrounding quote characters. A null, empty or unknown parameter gives the
		/// host application version prefixed with "BRILERO-HOST ".
		/// </summary>
		private static bool GetVersion(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			string verStr = string.Empty;
			string param = commandInfo.ParamInfo[0].Value;

			if ((param != null) && (param != string.Empty))
			{
				switch (param)
				{
					// The case labels include the quote characters, so the parameter must arrive
					// with its quotes still present to match.
					case "\"APPLication\"":
						verStr = "BRILERO-HOST " + Core.Settings.BRILEROHost.AppVersion.ToString();
						break;

					case "\"BT:FIRMware\"":
						verStr = BRILERO.BGM111.BLEService.Instance.FirmwareVersion;

						// An empty firmware string means no version is known. In that case an
						// Execution_Error is queued and nothing is written to the output.
						if (verStr == string.Empty)
						{
							SCPICommand.AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
							return false;
						}
						break;

					case "\"DTM:FIRMware\"":
						verStr = BRILERO.Module.Temperature.Temperature.Entity.SWVersion.Text;
						if (verStr == string.Empty)
						{
							SCPICommand.AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
							return false;
						}
						break;

					case "\"DTM:HARDware\"":
						verStr = BRILERO.Module.Temperature.Temperature.Entity.HWVersion.Text;
						if (verStr == string.Empty)
						{
							SCPICommand.AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
							return false;
						}
						break;

					default:
						verStr = "BRILERO-HOST " + Core.Settings.BRILEROHost.AppVersion.ToString();
						break;
				}
			}
			else
				verStr = "BRILERO-HOST " + Core.Settings.BRILEROHost.AppVersion.ToString();

			SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(verStr);
			return true;
		}

		/// <summary>
		/// Replies with year, month and day as zero-padded comma-separated fields, following the
		/// "yyyy,MM,dd" format.
		/// </summary>
		private static bool GetSystemDate(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("yyyy,MM,dd"));
			return true;
		}

		/// <summary>
		/// Sets the date and keeps the current time of day. Each field is parsed as float and
		/// converted with DecimalRound, and the year must lie from 2000 to 2099. Parse exceptions
		/// in this method occur outside any try block, so they are not turned into queued errors
		/// here.
		/// </summary>
		private static bool SetSystemDate(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			int year = 0;
			int month = 0;
			int day = 0;

			year = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
			if (year < 2000 || year > 2099)
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.InvalidDate, commandInfo);
				return false;
			}
			month = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
			day = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));

			// The trial DateTime.Parse of this string, with the current time appended and the
			// current culture used, checks that the year, month and day form a real date. An
			// impossible day makes it throw, which is reported as InvalidDate.
			string datetimeStr = string.Format("{0}-{1}-{2} {3}", year, month, day, System.DateTime.Now.ToLongTimeString());
			System.DateTime datetime = new System.DateTime();
			try
			{
				datetime = System.DateTime.Parse(datetimeStr);
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.InvalidDate, commandInfo);
				return false;
			}

			SelreFen.Application.Core.DateTimeEx dt = SelreFen.Application.Core.DateTimeEx.Now;
			// The clock is set from the checked fields plus the hour, minute and second read just
			// above. A false result from SetSystemTime becomes Execution_Error.
			if (SelreFen.Application.Core.SystemClock.SetSystemTime(new SelreFen.Application.Core.DateTimeEx(year, month, day, dt.Hour, dt.Minute, dt.Second)) == false)
			{
				SCPICommand.AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Replies with the current time in 24-hour "HH,mm,ss" form.
		/// </summary>
		private static bool GetSystemTime(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("HH,mm,ss"));
			return true;
		}

		/// <summary>
		/// Sets the time of day and keeps the current date. Parse failures of the three fields give
		/// SettingConflict, while out-of-range values are caught later by the trial parse as
		/// InvalidDate.
		/// </summary>
		private static bool SetSystemTime(SelreFen.Protocols.SCPI.CommandInfo commandInfo)
		{
			int hour = 0;
			int minute = 0;
			int second = 0;
			try
			{
				hour = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
				minute = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
				second = SelreFen.Protocols.SCPI.ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.SettingConflict, commandInfo);
				return false;
			}

			// The time is checked by a trial parse against today's short date in the current
			// culture. An hour of 25 or a minute of 60 makes Parse throw, which is reported as
			// InvalidDate.
			string datetimeStr = string.Format("{0} {1}:{2}:{3}", System.DateTime.Now.ToShortDateString(), hour, minute, second);
			System.DateTime datetime = new System.DateTime();
			try
			{
				datetime = System.DateTime.Parse(datetimeStr);
			}
			catch
			{
				SCPICommand.AddMessageToErrorQueue(SelreFen.Protocols.SCPI.ExecutionError.InvalidDate, commandInfo);
				return false;
			}

			SelreFen.Application.Core.DateTimeEx dt = SelreFen.Application.Core.DateTimeEx.Now;
			// Year, month and day come from DateTimeEx.Now, so only the time of day changes; a
			// false result from SetSystemTime becomes Execution_Error.
			if (SelreFen.Application.Core.SystemClock.SetSystemTime(new SelreFen.Application.Core.DateTimeEx(dt.Year, dt.Month, dt.Day, hour, minute, second)) == false)
			{
				SCPICommand.AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
				return false;
			}
			return true;
		}
	}
}
