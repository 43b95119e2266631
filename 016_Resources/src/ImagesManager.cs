// The instrument's images. The art is missing: each image is a blank placeholder of the size
// its callers draw it at, in the default colour key made transparent, so it draws as nothing
// with or without the key.
using System.Collections.Generic;
using System.Drawing;

namespace Resources
{
    /// <summary>
    /// Images by group. Callers keep them in static fields, so an image is made once and never
    /// disposed.
    /// </summary>
    public class ImagesManager
    {
        /// <summary>
        /// The colour controls treat as transparent (GraphicsHelper's default colour key).
        /// </summary>
        public static readonly Color PlaceholderColor = Color.FromArgb(255, 0, 255);

        /// <summary>
        /// Keyed by the full group-qualified name, so one dictionary serves every nested group.
        /// Entries are added but never removed, so each distinct name keeps its bitmap for the life
        /// of the process.
        /// </summary>
        private static readonly Dictionary<string, Image> cache = new Dictionary<string, Image>();

        /// <summary>
        /// The placeholder for one image name, made on first use.
        /// </summary>
        protected static Image Get(string name, int width, int height)
        {
            // The lookup and the insert share one lock. Two threads asking for the same name at
            // once cannot both build a bitmap, and the Dictionary is never written concurrently.
            lock (cache)
            {
                Image image;
                // Only the name is checked, because size is not part of the key, so the first
                // request decides the size. For example, Get("Control.On", 80, 40) followed by
                // Get("Control.On", 100, 100) returns the 80 by 40 bitmap both times.
                if (!cache.TryGetValue(name, out image))
                {
                    // A width or height of zero or less makes the Bitmap constructor throw; every
                    // size requested in the groups below is positive.
                    Bitmap bitmap = new Bitmap(width, height);
                    // The Graphics is disposed right after the fill, while the bitmap itself stays
                    // alive in the cache.
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(PlaceholderColor);
                    // After Clear every pixel holds PlaceholderColor, so MakeTransparent makes
                    // every pixel of the bitmap transparent.
                    bitmap.MakeTransparent(PlaceholderColor);
                    // The cache and the caller get the same object, so every caller of one name
                    // shares one Image. Drawing onto it or disposing it affects all of them.
                    cache[name] = image = bitmap;
                }
                // A cache hit returns the stored object without looking at the width and height
                // passed in.
                return image;
            }
        }

        /// <summary>
        /// Inside ImagesManager, the nested names Control, Window, Message, Menu and Application
        /// hide same-named types from other namespaces, so code added to this class must qualify
        /// those types. Each group prefixes its keys with the group name, which keeps keys apart:
        /// ControlCenter.Battery and the Battery group's entries never collide.
        /// </summary>
        public static class Control
        {
            /// <summary>
            /// Every getter calls Get on each access, which after the first call costs one locked
            /// dictionary lookup. All the full-keyboard variants share one size, yet each name gets
            /// its own 480 by 350 bitmap.
            /// </summary>
            public static Image FullKeyboard_Lowercase { get { return Get("Control.FullKeyboard_Lowercase", 480, 350); } }
            public static Image FullKeyboard_LowercaseActive { get { return Get("Control.FullKeyboard_LowercaseActive", 480, 350); } }
            public static Image FullKeyboard_LowercaseActive_Language { get { return Get("Control.FullKeyboard_LowercaseActive_Language", 480, 350); } }
            public static Image FullKeyboard_LowercaseDisable { get { return Get("Control.FullKeyboard_LowercaseDisable", 480, 350); } }
            public static Image FullKeyboard_Lowercase_Language { get { return Get("Control.FullKeyboard_Lowercase_Language", 480, 350); } }
            public static Image FullKeyboard_Number { get { return Get("Control.FullKeyboard_Number", 480, 350); } }
            public static Image FullKeyboard_NumberActive { get { return Get("Control.FullKeyboard_NumberActive", 480, 350); } }
            public static Image FullKeyboard_NumberDisable { get { return Get("Control.FullKeyboard_NumberDisable", 480, 350); } }
            public static Image FullKeyboard_Symbol { get { return Get("Control.FullKeyboard_Symbol", 480, 350); } }
            public static Image FullKeyboard_Symbol2nd { get { return Get("Control.FullKeyboard_Symbol2nd", 480, 350); } }
            public static Image FullKeyboard_Symbol2ndActive { get { return Get("Control.FullKeyboard_Symbol2ndActive", 480, 350); } }
            public static Image FullKeyboard_Symbol2ndActive_Language { get { return Get("Control.FullKeyboard_Symbol2ndActive_Language", 480, 350); } }
            public static Image FullKeyboard_Symbol2nd_Language { get { return Get("Control.FullKeyboard_Symbol2nd_Language", 480, 350); } }
            public static Image FullKeyboard_SymbolActive { get { return Get("Control.FullKeyboard_SymbolActive", 480, 350); } }
            public static Image FullKeyboard_SymbolActive_Language { get { return Get("Control.FullKeyboard_SymbolActive_Language", 480, 350); } }
            public static Image FullKeyboard_SymbolDisable { get { return Get("Control.FullKeyboard_SymbolDisable", 480, 350); } }
            public static Image FullKeyboard_Symbol_Language { get { return Get("Control.FullKeyboard_Symbol_Language", 480, 350); } }
            public static Image FullKeyboard_Uppercase { get { return Get("Control.FullKeyboard_Uppercase", 480, 350); } }
            public static Image FullKeyboard_UppercaseActive { get { return Get("Control.FullKeyboard_UppercaseActive", 480, 350); } }
            public static Image FullKeyboard_UppercaseActive_Language { get { return Get("Control.FullKeyboard_UppercaseActive_Language", 480, 350); } }
            public static Image FullKeyboard_UppercaseDisable { get { return Get("Control.FullKeyboard_UppercaseDisable", 480, 350); } }
            public static Image FullKeyboard_Uppercase_Language { get { return Get("Control.FullKeyboard_Uppercase_Language", 480, 350); } }
            /// <summary>
            /// Checked and unchecked are separate names, so switching state swaps between two
            /// distinct cached bitmaps.
            /// </summary>
            public static Image List_Checked { get { return Get("Control.List_Checked", 32, 32); } }
            public static Image List_UnChecked { get { return Get("Control.List_UnChecked", 32, 32); } }
            public static Image Radio_Checked { get { return Get("Control.Radio_Checked", 32, 32); } }
            public static Image Radio_UnChecked { get { return Get("Control.Radio_UnChecked", 32, 32); } }
            public static Image NumericKeypadVerySmall { get { return Get("Control.NumericKeypadVerySmall", 300, 300); } }
            public static Image NumericKeypadVerySmall_Active { get { return Get("Control.NumericKeypadVerySmall_Active", 300, 300); } }
            public static Image NumericKeypadVerySmall_Disable { get { return Get("Control.NumericKeypadVerySmall_Disable", 300, 300); } }
            /// <summary>
            /// Width comes before height in every Get call, so these switch images are 80 wide and
            /// 40 high.
            /// </summary>
            public static Image On { get { return Get("Control.On", 80, 40); } }
            public static Image Off { get { return Get("Control.Off", 80, 40); } }
            public static Image On_Readonly { get { return Get("Control.On_Readonly", 80, 40); } }
            public static Image Off_Readonly { get { return Get("Control.Off_Readonly", 80, 40); } }
        }

        public static class Window
        {
            public static Image ListOptionsItem_Left { get { return Get("Window.ListOptionsItem_Left", 90, 50); } }
            public static Image ListOptionsItem_LeftActive { get { return Get("Window.ListOptionsItem_LeftActive", 90, 50); } }
            public static Image ListOptionsItem_Middle { get { return Get("Window.ListOptionsItem_Middle", 90, 50); } }
            public static Image ListOptionsItem_MiddleActive { get { return Get("Window.ListOptionsItem_MiddleActive", 90, 50); } }
            public static Image ListOptionsItem_Right { get { return Get("Window.ListOptionsItem_Right", 90, 50); } }
            public static Image ListOptionsItem_RightActive { get { return Get("Window.ListOptionsItem_RightActive", 90, 50); } }
            public static Image RoundButton { get { return Get("Window.RoundButton", 100, 100); } }
            public static Image RoundButton_Active { get { return Get("Window.RoundButton_Active", 100, 100); } }
        }

        public static class Message
        {
            /// <summary>
            /// The four message icons share 48 by 48 and differ only in their keys.
            /// </summary>
            public static Image Error { get { return Get("Message.Error", 48, 48); } }
            public static Image Info { get { return Get("Message.Info", 48, 48); } }
            public static Image Question { get { return Get("Message.Question", 48, 48); } }
            public static Image Warning { get { return Get("Message.Warning", 48, 48); } }
            /// <summary>
            /// The key string is used exactly as written. Renaming the property alone keeps the old
            /// key, and changing the string alone creates a new cache entry.
            /// </summary>
            public static Image PopBbackground { get { return Get("Message.PopBbackground", 480, 301); } }
            /// <summary>
            /// The 240 and 480 wide button images share a 60 pixel height. Two 240 wide buttons
            /// span the same width as one 480 wide button, which also matches the 480 wide
            /// background.
            /// </summary>
            public static Image PopBtn_240w { get { return Get("Message.PopBtn_240w", 240, 60); } }
            public static Image PopBtn_240w_Active { get { return Get("Message.PopBtn_240w_Active", 240, 60); } }
            public static Image PopBtn_480w { get { return Get("Message.PopBtn_480w", 480, 60); } }
            public static Image PopBtn_480w_Active { get { return Get("Message.PopBtn_480w_Active", 480, 60); } }
        }

        public static class General
        {
            /// <summary>
            /// One of the few entries that is not square: 16 wide and 24 high.
            /// </summary>
            public static Image DetailArrow { get { return Get("General.DetailArrow", 16, 24); } }
            public static Image Reset { get { return Get("General.Reset", 48, 48); } }
            public static Image Zero { get { return Get("General.Zero", 48, 48); } }
            public static Image ZeroActive { get { return Get("General.ZeroActive", 48, 48); } }
            /// <summary>
            /// SpinUp and SpinDown match the 80 by 40 size of Control.On and Control.Off, but they
            /// use separate keys, so they are separate bitmaps.
            /// </summary>
            public static Image SpinUp { get { return Get("General.SpinUp", 80, 40); } }
            public static Image SpinDown { get { return Get("General.SpinDown", 80, 40); } }
        }

        public static class Menu
        {
            public static Image More { get { return Get("Menu.More", 48, 48); } }
            public static Image More_Active { get { return Get("Menu.More_Active", 48, 48); } }
        }

        /// <summary>
        /// All sixteen control center icons are 48 by 48, so changing that size means editing each
        /// Get call.
        /// </summary>
        public static class ControlCenter
        {
            public static Image ATM { get { return Get("ControlCenter.ATM", 48, 48); } }
            public static Image Battery { get { return Get("ControlCenter.Battery", 48, 48); } }
            public static Image BatteryAbnormal { get { return Get("ControlCenter.BatteryAbnormal", 48, 48); } }
            public static Image BlueToothConnected { get { return Get("ControlCenter.BlueToothConnected", 48, 48); } }
            public static Image BlueToothOff { get { return Get("ControlCenter.BlueToothOff", 48, 48); } }
            public static Image BlueToothOn { get { return Get("ControlCenter.BlueToothOn", 48, 48); } }
            public static Image Collapse { get { return Get("ControlCenter.Collapse", 48, 48); } }
            public static Image DateTime { get { return Get("ControlCenter.DateTime", 48, 48); } }
            public static Image Lock { get { return Get("ControlCenter.Lock", 48, 48); } }
            public static Image LockDisabled { get { return Get("ControlCenter.LockDisabled", 48, 48); } }
            public static Image Notify { get { return Get("ControlCenter.Notify", 48, 48); } }
            public static Image NotifyAlarm { get { return Get("ControlCenter.NotifyAlarm", 48, 48); } }
            public static Image SnapShot { get { return Get("ControlCenter.SnapShot", 48, 48); } }
            public static Image Temp { get { return Get("ControlCenter.Temp", 48, 48); } }
            public static Image Unlock { get { return Get("ControlCenter.Unlock", 48, 48); } }
            public static Image UnlockDisabled { get { return Get("ControlCenter.UnlockDisabled", 48, 48); } }
        }

        public static class Battery
        {
            public static Image Adapter { get { return Get("Battery.Adapter", 16, 16); } }
            /// <summary>
            /// Background and Background_Red are both 60 by 32 but use two keys, so they are two
            /// bitmaps.
            /// </summary>
            public static Image Background { get { return Get("Battery.Background", 60, 32); } }
            public static Image Background_Red { get { return Get("Battery.Background_Red", 60, 32); } }
        }

        public static class ChannelIndicators
        {
            public static Image InvalidSensorLock { get { return Get("ChannelIndicators.InvalidSensorLock", 32, 32); } }
        }

        /// <summary>
        /// Each channel icon has an _Active counterpart of the same 48 by 48 size under its own
        /// key.
        /// </summary>
        public static class Channel
        {
            public static Image Barotemer { get { return Get("Channel.Barotemer", 48, 48); } }
            public static Image Barotemer_Active { get { return Get("Channel.Barotemer_Active", 48, 48); } }
            public static Image Ch_RTDIn { get { return Get("Channel.Ch_RTDIn", 48, 48); } }
            public static Image Ch_RTDIn_Active { get { return Get("Channel.Ch_RTDIn_Active", 48, 48); } }
            public static Image Ch_TCIn { get { return Get("Channel.Ch_TCIn", 48, 48); } }
            public static Image Ch_TCIn_Active { get { return Get("Channel.Ch_TCIn_Active", 48, 48); } }
            public static Image TMDiff { get { return Get("Channel.TMDiff", 48, 48); } }
            public static Image TMDiff_Active { get { return Get("Channel.TMDiff_Active", 48, 48); } }
        }

        public static class Application
        {
            /// <summary>
            /// Application tiles are 96 by 96, twice the 48 by 48 used by the channel and control
            /// center icons.
            /// </summary>
            public static Image LeakTest { get { return Get("Application.LeakTest", 96, 96); } }
            public static Image LeakTest_Active { get { return Get("Application.LeakTest_Active", 96, 96); } }
            public static Image SensorLibrary { get { return Get("Application.SensorLibrary", 96, 96); } }
            public static Image SensorLibrary_Active { get { return Get("Application.SensorLibrary_Active", 96, 96); } }
            public static Image Thermal { get { return Get("Application.Thermal", 96, 96); } }
            public static Image Thermal_Active { get { return Get("Application.Thermal_Active", 96, 96); } }
        }
    }
}
