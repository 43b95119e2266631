using SelreFen.OS;

namespace BRILERO.Core
{
    /// <summary>
    /// 文件路径
    /// </summary>
    public class FilePath
    {
        /// <summary>
        /// 根目录
        /// </summary>
        public static readonly string Root = "FlashDisk\\BRILERO";

        /// <summary>
        /// 系统
        /// </summary>
        public static readonly string System = string.Format("{0}\\system", Root);

        /// <summary>
        /// 用户数据
        /// </summary>
        public static readonly string UserData = string.Format("{0}\\userdata", Root);

        /// <summary>
        /// 启动分区A
        /// </summary>
        public static readonly string Boot_A = string.Format("{0}\\boot_a", Root);

        /// <summary>
        /// 启动分区B
        /// </summary>
        public static readonly string Boot_B = string.Format("{0}\\boot_b", Root);

        /// <summary>
        /// 字体
        /// </summary>
        public static readonly string Font = string.Format("{0}\\Fonts", System);

        /// <summary>
        /// 声音
        /// </summary>
        public static readonly string Waves = string.Format("{0}\\Waves", System);

        /// <summary>
        /// 驱动
        /// </summary>
        public static readonly string Drivers = string.Format("{0}\\Drivers", System);

        /// <summary>
        /// 汉字输入法
        /// </summary>
        public static readonly string IME = string.Format("{0}\\IME", System);

        /// <summary>
        /// 个人配置文件
        /// </summary>
        public static readonly string Profiles = string.Format("{0}\\Profiles", UserData);

        /// <summary>
        /// 系统配置文件
        /// </summary>
        public static readonly string Profiles_Config = string.Format("{0}\\Config", Profiles);

        /// <summary>
        /// 诊断配置文件
        /// </summary>
        public static readonly string Profiles_Diagnosis = string.Format("{0}\\Diagnosis", Profiles);

        /// <summary>
        /// 任务配置文件
        /// </summary>
        public static readonly string Profiles_Task = string.Format("{0}\\Task", Profiles);

        public static readonly string Profiles_QuickTest = string.Format("{0}\\QuickTest", Profiles);

        /// <summary>
        /// 系统日志
        /// </summary>
        public static readonly string Log = string.Format("{0}\\Log", UserData);

        public static readonly string UpdateLog = string.Format("{0}\\UpdateLog", UserData);

        /// <summary>
        /// 语言
        /// </summary>
        public static readonly string Lang = string.Format("{0}\\Lang", Utility.StartupPath);

        /// <summary>
        /// 应用程序目录
        /// </summary>
        public static readonly string Apps = string.Format("{0}\\Apps", Utility.StartupPath);



        /// <summary>
        /// SD卡
        /// </summary>
        public static readonly string SDCard="\\SD Card";

        /// <summary>
        /// 数据管理
        /// </summary>
        public static readonly string DataManagement = string.Format("{0}\\DataManagement", SDCard);

        /// <summary>
        /// 快照
        /// </summary>
        public static readonly string Snapshots = string.Format("{0}\\Snapshots", DataManagement);

        /// <summary>
        /// 数据记录
        /// </summary>
        public static readonly string DataLogger = string.Format("{0}\\DataLogger", DataManagement);

        /// <summary>
        /// 记录数据头
        /// </summary>
        public static readonly string DataLoggerHeader = string.Format("{0}\\Header", DataLogger);

        /// <summary>
        /// 记录数据体
        /// </summary>
        public static readonly string DataLoggerData = string.Format("{0}\\Data", DataLogger);

        /// <summary>
        /// 记录数据图片
        /// </summary>
        public static readonly string DataLoggerImage = string.Format("{0}\\Image", DataLogger);

        /// <summary>
        /// 记录缓存数据
        /// </summary>
        public static readonly string DataLoggerTemp = string.Format("{0}\\Temp", DataLogger);

        /// <summary>
        /// 记录记录缓存 - 数据头
        /// </summary>
        public static readonly string DataLoggerTempHeader = string.Format("{0}\\Temp.json", DataLoggerTemp);

        /// <summary>
        /// 记录记录缓存 - 数据
        /// </summary>
        public static readonly string DataLoggerTempData = string.Format("{0}\\Temp.txt", DataLoggerTemp);

        /// <summary>
        /// 计算记录缓存数据索引
        /// </summary>
        public static readonly string DataLoggerTempDataIndex = string.Format("{0}\\TempDataIndex.txt", DataLoggerTemp);

        /// <summary>
        /// 记录记录缓存 - 数据图片
        /// </summary>
        public static readonly string DataLoggerTempImage = string.Format("{0}\\Temp.png", DataLoggerTemp);

        /// <summary>
        /// 泄漏测试数据文件夹
        /// </summary>
        public static readonly string LeakTest = string.Format("{0}\\LeakTest", DataManagement);

        /// <summary>
        /// 安全阀测试数据文件夹
        /// </summary>
        public static readonly string SafetyValveTest = string.Format("{0}\\SafetyValveTest", DataManagement);
        
        /// <summary>
        /// 维护
        /// </summary>
        public static readonly string Maintenance = string.Format("{0}\\Maintenance", SDCard);

        /// <summary>
        /// 校准历史
        /// </summary>
        public static readonly string CalibrationHistory = string.Format("{0}\\CalibrationHistory", Maintenance);

       

        /// <summary>
        /// 主板成品仪器profiles
        /// </summary>
        public static readonly string MainBoardProfilePath = string.Format("{0}\\MainBoardProfilePath", Maintenance);

        /// <summary>
        /// zip压缩包
        /// </summary>
        public static readonly string AppUpdateZipPath = string.Format("{0}\\ZipPath", SDCard);

        /// <summary>
        /// Folder an update package is extracted into (UpdateHelper extracts under the same folder).
        /// </summary>
        public static readonly string AppUpdatePath = "\\Temp\\Update";

        /// <summary>
        /// Resolves to "\SD Card\Maintenance\RepairHistory", so it depends on Maintenance being
        /// initialized above. SD card paths start with a backslash while Root-based ones do not.
        /// Lang and Apps follow Utility.StartupPath rather than Root.
        /// </summary>
        public static readonly string RepairHistory = string.Format("{0}\\RepairHistory", Maintenance);
    }

}
