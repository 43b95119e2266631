namespace BRILERO.Module.Base
{
    public enum FeatureType
    {
        Filtering = 0,  // 濾波
        Stabilize = 1,  // 穩定
        Tare = 2,       // 扣重
        Statistic = 3,  // 統計
        Scale = 4,      // 工程量
        Step = 5,       // 階梯
        Slope = 6,      // 斜波
    }
}
