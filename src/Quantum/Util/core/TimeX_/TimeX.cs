using System;

/// <summary>
/// 时间工具类，Unix 时间戳（秒）与日期文本
/// </summary>
public static class TimeX
{
    /// <summary>
    /// 当前 Unix 时间戳（秒）
    /// </summary>
    public static long GetUnixTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// 日期文本 yyyy/MM/dd
    /// </summary>
    public static string GetDateFromUnix(long timestamp)
    {
        return ToLocal(timestamp).ToString("yyyy/MM/dd");
    }

    /// <summary>
    /// 时间文本 HH:mm
    /// </summary>
    public static string GetTimeFromUnix(long timestamp)
    {
        return ToLocal(timestamp).ToString("HH:mm");
    }

    /// <summary>
    /// 月份键 yyyy/MM，用于判断是否同一个月
    /// </summary>
    public static string GetDateMonthFromUnix(long timestamp)
    {
        return ToLocal(timestamp).ToString("yyyy/MM");
    }

    static DateTime ToLocal(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
    }
}
