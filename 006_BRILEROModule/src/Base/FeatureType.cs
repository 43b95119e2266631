/*
 * Numbers the per-channel processing features; several names share one value, so they compare
 * equal and cannot be told apart.
 */
namespace BRILERO.Module.Base
{
    public enum FeatureType
    {
        Filtering = 0,  // 濾波
        Filter = 0,
        Filter_t = 0,
        Stabilize = 1,  // 穩定
        Stable = 1,
        Tare = 2,       // 扣重
        Statistic = 3,  // 統計
        Statistics = 3,
        DataProfile = 3,
        Scale = 4,      // 工程量
        Scale_t = 4,
        Step = 5,       // 階梯
        Slope = 6,      // 斜波
        DataStatistics = 7,
    }
}
