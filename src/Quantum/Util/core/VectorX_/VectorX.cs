/*
 * Gives vector helpers: most forward to Unity calls or to Vector3 extension methods. The two
 * projectile functions share one model, in which horizontal speed is constant and gravity adds
 * 0.5·g·time² to the height, so a downward pull is a negative value.
 */
using UnityEngine;

/// <summary>
/// 向量工具类，插值、方向、范围与抛物线计算
/// </summary>
public static class VectorX
{
    /// <summary>
    /// 三维线性插值
    /// </summary>
    public static Vector3 LerpV3(Vector3 from, Vector3 to, float value)
    {
        return Vector3.Lerp(from, to, value);
    }

    /// <summary>
    /// 二维线性插值
    /// </summary>
    public static Vector2 LerpV2(Vector2 from, Vector2 to, float value)
    {
        return Vector2.Lerp(from, to, value);
    }

    /// <summary>
    /// Y归零
    /// </summary>
    public static Vector3 ClampYtoZero(Vector3 vec)
    {
        return vec.Yto0();
    }

    /// <summary>
    /// 方向（单位向量）
    /// </summary>
    public static Vector3 Direction(Vector3 from, Vector3 to)
    {
        return from.Direction(to);
    }

    /// <summary>
    /// 水平方向（Y归零后的单位向量）
    /// </summary>
    public static Vector3 DirectionYtoZero(this Vector3 from, Vector3 to)
    {
        return from.DirectionYto0(to);
    }

    /// <summary>
    /// 是否在范围内
    /// </summary>
    public static bool stayInRange(Vector3 a, Vector3 b, float range)
    {
        return a.InRange(b, range);
    }

    /// <summary>
    /// 按(俯仰, 偏航)角度旋转向量
    /// </summary>
    public static Vector3 Rotate(this Vector3 vec, Vector2 angle)
    {
        return Quaternion.Euler(angle.x, angle.y, 0f) * vec;
    }

    /// <summary>
    /// 抛物线：t 从 0 到 1，返回相对起点的位置，t = 1 时到达目标
    /// </summary>
    public static Vector3 Projectile(Vector3 start, Vector3 target, float range, float angle, float velocity, float t, float gravity)
    {
        float rad = angle * Mathf.Deg2Rad;
        float speedH = velocity * Mathf.Cos(rad);
        if (speedH <= 0.0001f || range <= 0.0001f)
        {
            // Near-zero horizontal speed or range would divide by speedH, so the point just moves
            // along the straight line to the target.
            return Vector3.Lerp(Vector3.zero, target - start, t);
        }
        // t is scaled to flight time, so t = 1 covers the range. With velocity 10 at 45 degrees,
        // gravity -10 and range 10, time reaches about 1.414 and the height is back to 0.
        float time = t * range / speedH;
        Vector3 dir = start.DirectionYto0(target);
        return dir * (speedH * time) + Vector3.up * (velocity * Mathf.Sin(rad) * time + 0.5f * gravity * time * time);
    }

    /// <summary>
    /// 抛物线初速度：calAngle 为能到达目标的最小角度，角度不足时以它计算
    /// </summary>
    public static float ProjectileInitialVelocity(Vector3 start, Vector3 target, float range, float angle, out float calAngle, float gravity)
    {
        float height = target.y - start.y;
        // The extra degree keeps drop above 0, because at exactly the angle of the line to the
        // target, range·tan minus height is 0 and the division below fails. calAngle is set before
        // the range check, so it is filled even when 0 is returned.
        calAngle = Mathf.Atan2(height, range) * Mathf.Rad2Deg + 1f;
        if (range <= 0.0001f)
        {
            return 0f;
        }
        float rad = Mathf.Max(angle, calAngle) * Mathf.Deg2Rad;
        float cos = Mathf.Cos(rad);
        float drop = range * Mathf.Tan(rad) - height;
        return Mathf.Sqrt(-gravity * range * range / (2f * cos * cos * drop));
    }
}
