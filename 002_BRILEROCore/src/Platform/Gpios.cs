/*
 * Drives and reads the board's GPIO pins through one driver handle kept in static state.
 * Initialize opens the GPIO and interrupt drivers, then assigns and configures a first group of
 * two outputs and three inputs. InitializeBoardCard assigns and configures the remaining pins on
 * the same handle, so it needs a successful Initialize first. Public setters turn a bool into a
 * pin level through SetLevel, and the status properties read input levels straight from the
 * driver. Uninitialize releases both handles and clears the flag, so Initialize can run again.
 */
using System;
using SelreFen.OS;
using SelreFen.OS.Platform;
using static BRILERO.Core.Platform.TdxAllLibraries.gpio;
using BRILERO.Core.Platform.TdxAllLibraries;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;

namespace BRILERO.Core.Platform
{
    public static class Gpios
    {
        /// <summary>
        /// Pull settings passed as the configuration string to Gpio_SetConfigString when a pin is
        /// configured.
        /// </summary>
        public const string CONFIG_PARAM_PULLUP100K = "pull=up100k";
        public const string CONFIG_PARAM_PULLNONE = "pull=none";
        /// <summary>
        /// Pin descriptors: each stays a default uIo until an initialize method sets its type and
        /// number, and the level calls pass it to the driver as it is.
        /// </summary>
        private static uIo _IO_OUT_DTM_POWER = new uIo();
        private static uIo _IO_OUT_EXT_SMARTMODULE_POWER = new uIo();
        private static uIo _IO_IN_EXTP_FLAG = new uIo();

        private static uIo _IO_OUT_EXT_PM_POWER = new uIo();
        private static uIo _IO_OUT_2P55V_ENABLE = new uIo();

        private static uIo _IO_OUT_USB_OTG = new uIo();
        private static uIo _IO_OUT_USB_HOST_POWER = new uIo();

        private static uIo _IO_OUT_Audio_ON = new uIo();
        private static uIo _IO_OUT_Led_ON = new uIo();
        private static uIo _IO_OUT_Force_On = new uIo();
        private static uIo _IO_OUT_BackLight = new uIo();
        private static uIo _IO_OUT_KILL = new uIo();   //KILL

        private static uIo _IO_OUT_BGM111_SLEEP = new uIo();//暂时无用
        private static uIo _IO_OUT_BGM111_RESET= new uIo();

        private static uIo _IO_IN_WillOFF = new uIo();
        private static uIo _IO_IN_ADAPTER_ON = new uIo();
        private static uIo _IO_IN_ON_OFF_DEC = new uIo();

        private static uIo _IO_IN_5V_Status = new uIo();
        private static uIo _IO_IN_1P2V_Status = new uIo();
        private static uIo _IO_IN_3P3V_Status = new uIo();


        /// <summary>
        /// Set only after the driver opened and the first pin group was configured; from then on
        /// Initialize returns true without touching any pin.
        /// </summary>
        private static bool _IsInitialized = false;

        /// <summary>
        /// gpio handle
        /// </summary>
        private static IntPtr _hGpio = IntPtr.Zero;
        /// <summary>
        /// int handle
        /// </summary>
        private static IntPtr _hInterrupt = IntPtr.Zero;

        internal static IntPtr GpioHandle => _hGpio;


        /// <summary>
        /// Zero is the value before Gpio_Init and after release; INVALID_HANDLE_VALUE is rejected
        /// as well, so both count as no handle.
        /// </summary>
        internal static bool IsGpioHandleValid => (_hGpio != IntPtr.Zero) && (_hGpio != Native.INVALID_HANDLE_VALUE);

        internal static IntPtr InterruptHandle => _hInterrupt;
        private static bool IsInterruptHandleValid => (_hInterrupt != IntPtr.Zero) && (_hInterrupt != Native.INVALID_HANDLE_VALUE);


         /// <summary>
         /// Returns false only when the driver cannot be opened; that leaves _IsInitialized false,
         /// so the next call tries again. Each pin gets its type and number before ConfigOutputIO
         /// or ConfigInputIO sees it, because those helpers hand the descriptor straight to the
         /// driver.
         /// </summary>
         public static bool Initialize()
        {
            if (!_IsInitialized)
            {
                if (!InitializeDriver())
                    return false;

                _IO_OUT_KILL.type = 32;
                _IO_OUT_KILL.number = 63;
                _IO_OUT_BackLight.type = 32;
                _IO_OUT_BackLight.number = 71;

                // The kill pin starts low, the same state Kill(false) sets, and the second output
                // starts high; each default level is driven right after the pin's direction is
                // set.
                ConfigOutputIO(_IO_OUT_KILL, CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);
                ConfigOutputIO(_IO_OUT_BackLight, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);

                _IO_IN_ADAPTER_ON.type = 32;
                _IO_IN_ADAPTER_ON.number = 65;

                _IO_IN_WillOFF.type = 32;
                _IO_IN_WillOFF.number = 69;

                _IO_IN_ON_OFF_DEC.type = 32;
                _IO_IN_ON_OFF_DEC.number = 77;

                // Inputs get only a direction and a pull setting; their level is read on demand by
                // the status properties.
                ConfigInputIO(_IO_IN_ADAPTER_ON, CONFIG_PARAM_PULLUP100K);
                ConfigInputIO(_IO_IN_WillOFF, CONFIG_PARAM_PULLUP100K);
                ConfigInputIO(_IO_IN_ON_OFF_DEC, CONFIG_PARAM_PULLUP100K);

                _IsInitialized = true;
            }


            return true;
        }
        /// <summary>
        /// gpio 初始化
        /// </summary>
        /// <returns></returns>
        public static void InitializeBoardCard()
        {

            // Unlike Initialize, nothing here checks _IsInitialized or the handle, so each call
            // reassigns and reconfigures these pins and resets every output to the level given
            // below.
            _IO_OUT_DTM_POWER.type = 32;
            _IO_OUT_DTM_POWER.number = 85;

            _IO_OUT_EXT_SMARTMODULE_POWER.type = 32;
            _IO_OUT_EXT_SMARTMODULE_POWER.number = 79;

            _IO_OUT_EXT_PM_POWER.type = 32;
            _IO_OUT_EXT_PM_POWER.number = 98;

            _IO_OUT_Audio_ON.type = 32;
            _IO_OUT_Audio_ON.number = 45;

            _IO_OUT_USB_OTG.type = 32;
            _IO_OUT_USB_OTG.number = 152;

            _IO_OUT_USB_HOST_POWER.type = 32;
            _IO_OUT_USB_HOST_POWER.number = 186;

            _IO_OUT_Led_ON.type = 32;
            _IO_OUT_Led_ON.number = 85;


            // Start levels: the host power pin starts low, which EnableUSBHostPower treats as off,
            // and the OTG pin starts high, which EnableUSBHost treats as disabled.
            ConfigOutputIO(_IO_OUT_Audio_ON, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_DTM_POWER, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_EXT_SMARTMODULE_POWER, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_EXT_PM_POWER, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_USB_HOST_POWER, CONFIG_PARAM_PULLUP100K, GPIOLevel.Low);
            ConfigOutputIO(_IO_OUT_USB_OTG, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);


            _IO_OUT_BGM111_RESET.type = 32;
            _IO_OUT_BGM111_RESET.number = 30;
            ConfigOutputIO(_IO_OUT_BGM111_RESET, CONFIG_PARAM_PULLUP100K, GPIOLevel.High);


            _IO_IN_3P3V_Status.type = 32;
            _IO_IN_3P3V_Status.number = 102;

            _IO_IN_EXTP_FLAG.type = 32;
            _IO_IN_EXTP_FLAG.number = 97;



            // These two inputs, together with the three from Initialize, are the five inputs that
            // the status properties read.
            ConfigInputIO(_IO_IN_EXTP_FLAG, CONFIG_PARAM_PULLUP100K);
            ConfigInputIO(_IO_IN_3P3V_Status, CONFIG_PARAM_PULLUP100K);
        }

        /// <summary>
        /// gpio 去除初始化
        /// </summary>
        /// <returns></returns>
        public static bool Uninitialize()
        {
            // The flag is cleared before the handles are released; UnInitializeDriver always
            // returns true, so this method does too.
            _IsInitialized = false;
            return UnInitializeDriver();
        }


        public static void EnableUSBHost(bool enable)
        {
            // Inverted mapping: enabling drives the OTG pin low, and disabling drives it high,
            // back to its level from InitializeBoardCard.
            SetLevel(_IO_OUT_USB_OTG, enable ? tIoLevel.ioLow : tIoLevel.ioHigh);
        }
        public static void EnableUSBHostPower(bool enable)
        {
            SetLevel(_IO_OUT_USB_HOST_POWER, enable ? tIoLevel.ioHigh : tIoLevel.ioLow);
        }
        public static void Enable2p55V(bool enable)
        {
            SetLevel(_IO_OUT_2P55V_ENABLE, enable ? tIoLevel.ioHigh : tIoLevel.ioLow);
        }
        /// <summary>
        /// Kill
        /// </summary>
        /// <param name="isKill">true是关机，false是开机</param>
        public static void Kill(bool isKill)
        {
            // true drives the pin high; false restores the low level that Initialize set.
            SetLevel(_IO_OUT_KILL, isKill ? tIoLevel.ioHigh : tIoLevel.ioLow);
        }

        /// <summary>
        /// 是否将关机
        /// </summary>
        public static bool IsPowerWillOFF
        {
            // Active-low: true when the pin reads low. Unlike SetLevel, these getters call the
            // driver without checking the handle, so they rely on Initialize having opened it.
            get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_WillOFF) == tIoLevel.ioLow; }
        }

        /// <summary>
        /// 是否开机
        /// </summary>
        public static bool IsPowerOn
        {
            // Active-high, unlike the checks before and after it.
            get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ON_OFF_DEC) == tIoLevel.ioHigh; }
        }

        /// <summary>
        /// 检测电源适配器是否在线（仅对备电池点有效）
        /// </summary>
        public static bool IsAdapterOnline
        {
            // Active-low, like IsPowerWillOFF.
            get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ADAPTER_ON) == tIoLevel.ioLow; }
        }

        /// <summary>
        /// 检测3P3V是否正常
        /// </summary>
        public static bool Is3P3VGood
        {
            // Reads a pin configured in InitializeBoardCard, not in Initialize, so that method
            // must have run.
            get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_3P3V_Status) == tIoLevel.ioHigh; }
        }

        /// <summary>
        /// 检测EXTP_FLAG是否正常
        /// </summary>
        public static bool IsEXTPFLAGGood
        {
            get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_EXTP_FLAG) == tIoLevel.ioHigh; }
        }

        /// <summary>
        /// 设置DTM使能
        /// </summary>
        /// <param name="enable"></param>
        public static void SetDTMEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_DTM_POWER, tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_DTM_POWER, tIoLevel.ioLow);
            }
        }

        /// <summary>
        /// 设置SMARTMODULE,PM扩展使能
        /// </summary>
        /// <param name="enable"></param>
        public static void SetExtABEnable(bool enable)
        {
            // Both pins are switched in the same order for enable and disable; each SetLevel is a
            // separate driver call.
            if (enable)
            {
                SetLevel(_IO_OUT_EXT_SMARTMODULE_POWER, tIoLevel.ioHigh);
                SetLevel(_IO_OUT_EXT_PM_POWER, tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_EXT_SMARTMODULE_POWER, tIoLevel.ioLow);
                SetLevel(_IO_OUT_EXT_PM_POWER, tIoLevel.ioLow);
            }
        }
        /// <summary>
        /// 初始化及打开GPIO
        /// </summary>
        /// <returns></returns>
        private static bool InitializeDriver()
        {
            // Returns true at once when a handle already exists, without reopening it or touching
            // the interrupt handle. Otherwise the result comes only from Gpio_Open: the interrupt
            // handle is created whether or not the GPIO driver opened, and its outcome does not
            // change the result.
            bool ret = false;

            if (IsGpioHandleValid)
                return true;

            _hGpio = gpio.Gpio_Init(null);
            if (IsGpioHandleValid)
            {
                ret = gpio.Gpio_Open(_hGpio);
            }

            if (!IsInterruptHandleValid)
            {
                _hInterrupt = Int.Int_Init();
            }

            return ret;
        }

        private static bool UnInitializeDriver()
        {
            // Close comes before Deinit; resetting the field to Zero makes IsGpioHandleValid
            // false, so SetLevel stops calling the driver and a later InitializeDriver starts
            // fresh.
            if (IsGpioHandleValid)
            {
                gpio.Gpio_Close(_hGpio);
                gpio.Gpio_Deinit(_hGpio);
                _hGpio = IntPtr.Zero;
            }

            if (IsInterruptHandleValid)
            {
                Int.Int_Deinit(_hInterrupt);
                _hInterrupt = IntPtr.Zero;
            }

            return true;
        }

        /// <summary>
        /// General form of the two helpers below: GPIOLevel.Unknown skips driving a level, which
        /// leaves an input's level untouched.
        /// </summary>
        private static void Config(uIo gpio, GPIOMode ioMode, string configParam, GPIOLevel level)
        {
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, ioMode == GPIOMode.Output ? tIoDirection.ioOutput : tIoDirection.ioInput);
            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);
            if (level != GPIOLevel.Unknown)
                TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, level == GPIOLevel.Low ? tIoLevel.ioLow : tIoLevel.ioHigh);
        }

        /// <summary>
        /// The level is set last, after the pin is in GPIO mode with output direction. Any
        /// GPIOLevel other than Low drives high, Unknown included.
        /// </summary>
        private static void ConfigOutputIO(uIo gpio, string configParam, GPIOLevel defaultLevel)
        {
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, tIoDirection.ioOutput);
            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);
            TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, defaultLevel == GPIOLevel.Low ? tIoLevel.ioLow : tIoLevel.ioHigh);
        }

        /// <summary>
        /// Same first three steps as ConfigOutputIO, with input direction and no level.
        /// </summary>
        private static void ConfigInputIO(uIo gpio, string configParam)
        {
            TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, tIoDirection.ioInput);
            TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);
        }

        private static void SetLevel(uIo gpio, tIoLevel level)
        {
            // Does nothing without a valid handle, so the public setters have no effect before
            // Initialize or after Uninitialize.
            if (IsGpioHandleValid)
                TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, level);
        }

        private static bool IsLevelHigh(uIo gpio)
        {
            // Also returns false when there is no handle, so false does not prove that the pin is
            // low.
            if (IsGpioHandleValid)
                return TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, gpio) == tIoLevel.ioHigh;
            return false;
        }
    }
}
