/// <summary>
/// 摄像机剔除掩码的整体取值
/// </summary>
public enum Layers
{
    // 不渲染任何层
    NONE = 0,
    // 渲染所有层
    ALL = -1
}
