/*
 * Gates repeated actions by time, using a stored lastTime and interval to decide whether enough
 * time has passed. Check passes only when more than the interval has elapsed since lastTime, and
 * it then stamps lastTime. CheckWithoutUpdate only peeks, and checkTime reports how much time
 * remains. The caller supplies every time value, so all calls on one instance must use the same
 * clock.
 */
using UnityEngine;

/// <summary>
/// 间隔工具类，用于判定时间间隔是否符合要求
/// </summary>
public class IntervalX
{
    public float lastTime;
    public float interval;

    public IntervalX()
    {
        lastTime = 0;
        interval = 0;
    }

    public IntervalX(float newInterval)
    {
        lastTime = 0;
        interval = newInterval;
    }

    /// <summary>
    /// 判定是否满足需求，并更新lastTime
    /// </summary>
    /// <param name="currentTime"></param>
    /// <returns></returns>
    public bool Check(float currentTime)
    {
        bool IsCooldown = false;
        // The comparison is strict. With interval 0.5 and lastTime 1.0, Check(1.4) and Check(1.5)
        // fail, while Check(1.6) passes and sets lastTime to 1.6.
        if (currentTime - lastTime > interval)
        {
            lastTime = currentTime;
            IsCooldown = true;
        }

        return IsCooldown;
    }

    /// <summary>
    /// 判定是否满足需求，并更新lastTime，增加设置间隔
    /// </summary>
    /// <param name="currentTime"></param>
    /// <param name="newInterval"></param>
    /// <returns></returns>
    public bool Check(float currentTime, float newInterval)
    {
        bool IsCooldown = false;
        // newInterval applies to this call only; the stored interval field is left unchanged.
        if (currentTime - lastTime > newInterval)
        {
            lastTime = currentTime;
            IsCooldown = true;
        }

        return IsCooldown;
    }

    /// <summary>
    /// 判定是否满足需求，不更新lastTime
    /// </summary>
    /// <param name="currentTime"></param>
    /// <returns></returns>
    public bool CheckWithoutUpdate(float currentTime)
    {
        bool IsCooldown = false;
        if (currentTime - lastTime > interval)
        {
            IsCooldown = true;
        }

        return IsCooldown;
    }

    /// <summary>
    /// 判定是否满足需求，不更新lastTime，增加设置间隔
    /// </summary>
    /// <param name="currentTime"></param>
    /// <param name="newInterval"></param>
    /// <returns></returns>
    public bool CheckWithoutUpdate(float currentTime, float newInterval)
    {
        bool IsCooldown = false;
        if (currentTime - lastTime > newInterval)
        {
            IsCooldown = true;
        }

        return IsCooldown;
    }

    /// <summary>
    /// 获得剩余时间
    /// </summary>
    /// <param name="currentTime"></param>
    /// <returns></returns>
    public float checkTime(float currentTime, float newInterval)
    {
        // Remaining time, floored at 0: with newInterval 0.5, lastTime 1.0 and currentTime 1.2 the
        // result is 0.3.
        return Mathf.Max(0, newInterval - (currentTime - lastTime));
    }

    public float checkTime(float currentTime)
    {
        return Mathf.Max(0, interval - (currentTime - lastTime));
    }

    /// <summary>
    /// 直接重置
    /// 0可以永远通过CD
    /// </summary>
    public void Reset()
    {
        // After a reset, the next Check passes once currentTime is greater than the interval.
        lastTime = 0;
    }

    public void SetLastTime(float newLastTime)
    {
        lastTime = newLastTime;
    }
}
