/*
 * Static math helpers for frame-based easing, curve sampling, digit and bit extraction, and int
 * encodings of values sent between client and server. The Fade methods take a Vector2 whose x is
 * the current value and whose y is the target. Each call moves x one step toward y, so callers
 * call them once per frame and store the result. Lerp and SmoothStep clamp their parameter, and
 * the other easing helpers build on them. PullPoint is a nested helper that turns a centre point
 * into a pull vector.
 */
using UnityEngine;

/// <summary>
/// 数学工具类，增加了插值相关方法，文本解析的方法，
/// </summary>
public class MathX
{
    /// <summary>
    /// 常用缓动曲线
    /// </summary>
    public static AnimationCurve sinCurve = new AnimationCurve();
    /// <summary>
    /// Both curves start with no keys; Sin, Sin01, SinPi and Sin01Pi sample whatever keys are added
    /// to them.
    /// </summary>
    public static AnimationCurve sin01Curve = new AnimationCurve();

    /// <summary>
    /// 线性插值
    /// </summary>
    public static float Lerp(float from, float to, float value)
    {
        // The early returns clamp value to 0..1, so values outside that range give the nearest
        // endpoint. For example, Lerp(2, 6, 0.25) is 3.
        if (value < 0.0f)
            return from;
        else if (value > 1.0f)
            return to;
        return (to - from) * value + from;
    }

    /// <summary>
    /// 平滑插值
    /// </summary>
    public static float SmoothStep(float from, float to, float value)
    {
        if (value < 0.0f)
            return from;
        else if (value > 1.0f)
            return to;
        // Uses the weight 3t²−2t³, which is flat at both ends; at t = 0.5 the weight is 0.5,
        // giving the midpoint.
        return (1f - (value * value * (3.0f - (2.0f * value)))) * from + (value * value * (3.0f - (2.0f * value))) * to;
    }

    /// <summary>
    /// 类Sin插值
    /// </summary>
    public static float Sinerp(float from, float to, float value)
    {
        return Lerp(from, to, Mathf.Sin(value * Mathf.PI * 0.5f));
    }

    /// <summary>
    /// 正负判定
    /// </summary>
    public static float Sign(float value)
    {
        return value > 0f ? 1f : (value < 0f ? -1f : 0f);
    }

    /// <summary>
    /// 类谷歌S插值
    /// </summary>
    public static float SmoothBounce(float from, float to, float value)
    {
        // Sums a quarter sine and a damped cosine. At value 0.5 the parameter is about 0.96, and
        // at value 1 it falls back to about 0.50; Lerp clamps anything above 1.
        return Lerp(from, to, Mathf.Sin(value * Mathf.PI * 0.5f) + Mathf.Cos(value * Mathf.PI * 0.666f) * value);
    }

    /// <summary>
    /// 类渐变0-1的渐变方式
    /// </summary>
    public static Vector2 FadeOne(Vector2 fadeFactor, float speed)
    {
        // Exact float equality is the stop condition: once x equals y, x is returned unchanged.
        if (fadeFactor.x != fadeFactor.y)
        {
            var add = fadeFactor.x <= fadeFactor.y ? 0.1f : -0.1f;

            /// 在No1插值的时候只修改现值不要修改目标值这样才会逐渐趋近
            fadeFactor.x = MathX.Lerp(fadeFactor.x, fadeFactor.y + add, Time.deltaTime * speed);

            // x is clamped only to 0..1, not to y, so it can move past y toward the offset target.
            fadeFactor.x = Mathf.Clamp(fadeFactor.x, 0, 1);
        }

        return fadeFactor;
    }

    /// <summary>
    /// 6 线性插值渐变0-1的渐变方式(不推荐，点太硬)
    /// </summary>
    public static Vector2 Fade01(Vector2 fadeFactor, float speed)
    {
        if (fadeFactor.x != fadeFactor.y)
        {
            var add = fadeFactor.x < fadeFactor.y ? 1 : -1;

            // Moves by a fixed step of deltaTime*speed: with x 0.2, y 1, speed 2 and deltaTime
            // 0.1, x becomes 0.4.
            fadeFactor.x = fadeFactor.x + (Time.deltaTime * speed * add);

            fadeFactor.x = Mathf.Clamp01(fadeFactor.x);
        }

        return fadeFactor;
    }

    /// <summary>
    /// 7 线性插值渐变0-1的渐变方式
    /// </summary>
    public static Vector2 Fade01(Vector2 fadeFactor, float speed, float time)
    {
        if (fadeFactor.x != fadeFactor.y)
        {
            var add = fadeFactor.x < fadeFactor.y ? 1 : -1;

            // Same as the two-argument overload, but the caller supplies the time step instead of
            // Time.deltaTime.
            fadeFactor.x = fadeFactor.x + (time * speed * add);

            fadeFactor.x = Mathf.Clamp01(fadeFactor.x);
        }

        return fadeFactor;
    }

    /// <summary>
    /// 类渐变0-1的渐变方式，平滑插值
    /// </summary>
    public static Vector2 FadeOneSmooth(Vector2 fadeFactor, float speed)
    {
        if (fadeFactor.x != fadeFactor.y)
        {
            var add = fadeFactor.x <= fadeFactor.y ? 0.1f : -0.1f;

            /// 在No1插值的时候只修改现值不要修改目标值这样才会逐渐趋近
            fadeFactor.x = MathX.SmoothStep(fadeFactor.x, fadeFactor.y + add, Time.deltaTime * speed);

            fadeFactor.x = Mathf.Clamp(fadeFactor.x, 0, 1);
        }

        return fadeFactor;
    }

    /// <summary>
    /// 1 类渐变0-1的渐变方式，线性插值
    /// 2 渐变的值在现值和目标值之间，进行插值
    /// 3 完美的插值方法
    /// </summary>
    public static Vector2 FadeBetween(Vector2 fadeFactor, float speed)
    {
        if (fadeFactor.x != fadeFactor.y)
        {
            bool addIsAdd = fadeFactor.x <= fadeFactor.y ? true : false;

            var add = addIsAdd ? 0.1f : -0.1f;

            /// 在No1插值的时候只修改现值不要修改目标值这样才会逐渐趋近
            fadeFactor.x = MathX.Lerp(fadeFactor.x, fadeFactor.y + add, Time.deltaTime * speed);

            // Clamp(x, x, y) caps x at y when rising, and Clamp(x, y, x) floors it at y when
            // falling. For example, x 0.95, y 1 and step 0.5 give Lerp(0.95, 1.1, 0.5) = 1.025,
            // which is capped to 1.
            if (addIsAdd)
                fadeFactor.x = Mathf.Clamp(fadeFactor.x, fadeFactor.x, fadeFactor.y);
            else
                fadeFactor.x = Mathf.Clamp(fadeFactor.x, fadeFactor.y, fadeFactor.x);
        }

        return fadeFactor;
    }


    /// <summary>
    /// 类渐变0-1的渐变方式，线性插值
    /// </summary>
    public static float FadeBetween(float fadeCurrent, float fadeTarget, float speed)
    {
        // Scalar form of the Vector2 FadeBetween: the same offset target and the same clamp that
        // stops at fadeTarget.
        if (fadeCurrent != fadeTarget)
        {
            bool addIsAdd = fadeCurrent <= fadeTarget ? true : false;

            var add = addIsAdd ? 0.1f : -0.1f;

            /// 在No1插值的时候只修改现值不要修改目标值这样才会逐渐趋近
            fadeCurrent = MathX.Lerp(fadeCurrent, fadeTarget + add, Time.deltaTime * speed);

            if (addIsAdd)
                fadeCurrent = Mathf.Clamp(fadeCurrent, fadeCurrent, fadeTarget);
            else
                fadeCurrent = Mathf.Clamp(fadeCurrent, fadeTarget, fadeCurrent);
        }

        return fadeCurrent;
    }

    /// <summary>
    /// 类渐变0-1的渐变方式，平滑插值
    /// </summary>
    public static Vector2 FadeBetweenSmooth(Vector2 fadeFactor, float speed)
    {
        if (fadeFactor.x != fadeFactor.y)
        {
            bool addIsAdd = fadeFactor.x <= fadeFactor.y ? true : false;

            var add = addIsAdd ? 0.1f : -0.1f;

            /// 在No1插值的时候只修改现值不要修改目标值这样才会逐渐趋近
            fadeFactor.x = MathX.SmoothStep(fadeFactor.x, fadeFactor.y + add, Time.deltaTime * speed);

            if (addIsAdd)
                fadeFactor.x = Mathf.Clamp(fadeFactor.x, fadeFactor.x, fadeFactor.y);
            else
                fadeFactor.x = Mathf.Clamp(fadeFactor.x, fadeFactor.y, fadeFactor.x);
        }

        return fadeFactor;
    }

    /// <summary>
    /// CatmullRomSpline方法,根据四个点帮姿势一个圆滑曲线的坐标点.前后若无点可以给两点一样的值.
    /// </summary>
    public static Vector3 CatmullRomSpline(Vector3 previousPos, Vector3 startPos, Vector3 endPos, Vector3 nextPos, float elapsed)
    {
        float sqredElapsed = elapsed * elapsed;
        float cubedElapsed = sqredElapsed * elapsed;
        // Each tangent is half the span between the neighbouring points, so m0 equals (endPos −
        // previousPos)/2. Passing startPos as previousPos halves the start tangent.
        Vector3 m0 = ((startPos - previousPos) * 0.5f) + ((endPos - startPos) * 0.5f);
        Vector3 m1 = ((endPos - startPos) * 0.5f) + ((nextPos - endPos) * 0.5f);
        // These are cubic Hermite basis weights: at elapsed 0 only a is 1, returning startPos, and
        // at elapsed 1 only d is 1, returning endPos.
        float a = (2 * cubedElapsed) - (3 * sqredElapsed) + 1;
        float b = cubedElapsed - (2 * sqredElapsed) + elapsed;
        float c = cubedElapsed - sqredElapsed;
        float d = (-2 * cubedElapsed) + (3 * sqredElapsed);
        return a * startPos + b * m0 + c * m1 + d * endPos;
    }

    /// <summary>
    /// 提取整数数位
    /// </summary>
    public static int numberSplit(int index, int number)
    {
        // Gives the decimal digit at index, where 0 is the ones digit. For 4567 at index 1: 4567 %
        // 100 = 67, minus 4567 % 10 = 7 gives 60, and 60 / 10 gives 6. C# % keeps the sign, so
        // negative numbers give negative digits.
        int valueMod = (int)Mathf.Pow(10, index + 1);
        int value = number % valueMod;

        if (index > 0)
        {
            valueMod = (int)Mathf.Pow(10, index);

            int other = number % valueMod;
            value -= other;
        }

        return value / (int)Mathf.Pow(10, index);
    }

    /// <summary>
    /// 客户端传向服务端时的坐标、时间；服务端送向客户端时的时间
    /// </summary>
    public static int convertToPosServer(float x)
    {
        // Fixed point with four decimals, rounded: 1.23456 encodes to 12346 and decodes back as
        // 1.2346. Values above about 214748 in size do not fit an int.
        return Mathf.RoundToInt(x * 10000f);
    }

    /// <summary>
    /// 服务端送向客户端时的坐标、时间
    /// </summary>
    public static float convertToPosClient(int x)
    {
        return x * 0.0001f;
    }

    /// <summary>
    /// 客户端传向服务端时的bool
    /// </summary>
    public static int convertToBoolServer(bool x)
    {
        return x ? 1 : 0;
    }

    /// <summary>
    /// 服务端送向客户端时的bool
    /// </summary>
    public static bool convertToBoolClient(int x)
    {
        // Only exactly 1 decodes to true; any other int is false.
        return x == 1;
    }

    /// <summary>
    /// 客户端传向服务端时的ScrollWheel
    /// </summary>
    public static int convertToScrollServer(float x)
    {
        // Positive input encodes to 1, and zero or negative to 0; the client side decodes 0 as −1,
        // so a zero input comes back as −1.
        return x > 0 ? 1 : 0;
    }

    /// <summary>
    /// 服务端送向客户端时的ScrollWheel
    /// </summary>
    public static float convertToScrollClient(int x)
    {
        return x <= 0 ? -1f : 1f;
    }

    /// <summary>
    /// 三角函数关系
    /// </summary>
    public static float TrigonalOpposite(float adjacent, float hypotenuse)
    {
        // Pythagorean relation; if the leg is longer than the hypotenuse, Sqrt of the negative
        // gives NaN.
        return Mathf.Sqrt(hypotenuse * hypotenuse - adjacent * adjacent);
    }

    public static float TrigonalAdjacent(float opposite, float hypotenuse)
    {
        return Mathf.Sqrt(hypotenuse * hypotenuse - opposite * opposite);
    }

    public static float TrigonalHypotenuse(float opposite, float adjacent)
    {
        return Mathf.Sqrt(opposite * opposite + adjacent * adjacent);
    }

    /// <summary>
    /// 获得数位
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int getDigit1(int value)
    {
        // Each getDigitN scales by 10^-(N−1) in float, floors, and takes % 10. For example,
        // getDigit3(4567) is floor(45.67) % 10 = 5.
        return value % 10;
    }

    public static int getDigit2(int value)
    {
        return Mathf.FloorToInt(value * 0.1f) % 10;
    }

    public static int getDigit3(int value)
    {
        return Mathf.FloorToInt(value * 0.01f) % 10;
    }

    public static int getDigit4(int value)
    {
        return Mathf.FloorToInt(value * 0.001f) % 10;
    }

    public static int getDigit5(int value)
    {
        return Mathf.FloorToInt(value * 0.0001f) % 10;
    }

    public static int getDigit6(int value)
    {
        return Mathf.FloorToInt(value * 0.00001f) % 10;
    }

    public static int getDigit7(int value)
    {
        return Mathf.FloorToInt(value * 0.000001f) % 10;
    }

    public static int getDigit8(int value)
    {
        return Mathf.FloorToInt(value * 0.0000001f) % 10;
    }

    public static int getDigit9(int value)
    {
        return Mathf.FloorToInt(value * 0.00000001f) % 10;
    }

    /// <summary>
    /// 检验数位
    /// </summary>
    public static bool checkIntBit(int num, int index)
    {
        // Tests bit index: num 5 (binary 101) gives true at index 0 and false at index 1.
        return (num & (1 << index) ) == (1 << index);
    }

    /// <summary>
    /// 改变数位
    /// </summary>
    public static int changeIntBit(int num, int index, bool value)
    {
        // Sets or clears one bit: changeIntBit(5, 1, true) is 7, and changeIntBit(5, 0, false) is
        // 4.
        if (value)
            return num | (1 << index);
        else
            return num & (~(1 << index));
    }

    /// <summary>
    /// 采用缓动曲线的Sin函数，时间加权值建议使用较大数值
    /// </summary>
    public static float Sin(float time)
    {
        // Repeat wraps time into [0, 31.4159), ten times the 3.14159 used by SinPi, before
        // sampling the curve.
        return sinCurve.Evaluate(Mathf.Repeat(time, 31.4159f));
    }

    public static float Sin01(float time)
    {
        return sin01Curve.Evaluate(Mathf.Repeat(time, 31.4159f));
    }

    /// <summary>
    /// 采用缓动曲线的Sin函数，ωt的t等于原值，时间加权值建议使用较大数值，
    /// </summary>
    public static float SinPi(float time)
    {
        // Wraps first, then scales by 3.14159, so the curve is sampled over [0, about 98.7).
        return sinCurve.Evaluate(Mathf.Repeat(time, 31.4159f) * 3.14159f);
    }

    public static float Sin01Pi(float time)
    {
        return sin01Curve.Evaluate(Mathf.Repeat(time, 31.4159f) * 3.14159f);
    }

    /// <summary>
    /// 产生打乱的数组
    /// </summary>
    public static int[] ShuffleIndex(int length)
    {
        int[] ret = new int[length];

        for (int i = 0; i < length; ++i)
            ret[i] = i;

        // Swaps each slot with a random slot at or after it; Unity's int Random.Range excludes the
        // upper bound. A length of 0 gives an empty array, and a negative length throws when the
        // array is created.
        for (int i = 0; i < ret.Length; ++i)
        {
            int j = ret[i];
            int randomIndex = UnityEngine.Random.Range(i, ret.Length);
            ret[i] = ret[randomIndex];
            ret[randomIndex] = j;
        }

        return ret;
    }

    /// <summary>
    /// 实现在10000000范围内获取集合中没有的值
    /// 在list里内容为空时,可以理解从无到有.
    /// 此方法的调用效率有点低,内部循环三千多万次,建议约等100
    /// </summary>
    public static int GetUniqueId(System.Collections.Generic.List<int> existId)
    {
        // Returns the smallest id from 100 up to 9,999,999 that is not in the list, or −1 if all
        // are taken. An empty list gives 100, and each candidate runs a linear Contains.
        for (int i = 100; i < 10000000; i++)
        {
            if (!existId.Contains(i))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Pull target: Force holds the last computed magnitude, ForceMax is its ceiling, and Range
    /// sets the distance at which the full force applies.
    /// </summary>
    public class PullPoint
    {
        public Vector3 Center;
        public float ForceMax;
        public float Force;
        public float Range;
        public float EndTime;
        private Vector3 LookUpDir;

        public PullPoint(Vector3 nCenter, float nForce, float nRange, float nEndTime)
        {
            Center = Vector3.zero;
            Center = nCenter;
            ForceMax = nForce;
            Force = nForce;
            Range = nRange;
            EndTime = nEndTime;
        }

        public PullPoint()
        {
            Center = Vector3.zero;
            Center = Vector3.zero;
            ForceMax = 10.0f;
            Force = 10.0f;
            Range = 2.0f;
            EndTime = 0.0f;
        }

        /// <summary>
        /// Moves the centre and end time and keeps the force settings.
        /// </summary>
        public void changeCenter(Vector3 nCenter, float nEndTime)
        {
            Center = nCenter;
            EndTime = nEndTime;
        }


        public Vector3 calPullForce(Vector3 currentPos)
        {
            LookUpDir = Center - currentPos;
            // Past Range the full ForceMax applies; closer than 0.03 units (0.03² = 0.0009) the
            // pull is zero. Between those, force scales with the squared-distance ratio times a
            // random multiplier, with a minimum of 0.2. For example, Range 2, distance 1 and
            // ForceMax 10 give 2.5 times the multiplier.
            if (LookUpDir.sqrMagnitude > Range * Range)
                Force = ForceMax;
            else if (LookUpDir.sqrMagnitude < 0.0009f)
                Force = 0f;
            else
                Force = Mathf.Max(LookUpDir.sqrMagnitude / (Range * Range) * ForceMax * UnityEngine.Random.Range(1f, 0.7f), 0.2f);

            // The direction points from currentPos toward Center, scaled by the chosen Force.
            return LookUpDir.normalized * Force;
        }
    }
}
