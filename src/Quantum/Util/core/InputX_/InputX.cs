/*
 * Reads the arrow keys: the hold checks read Input directly, while a persistent object made by
 * initialize runs updateTapCount every frame to keep the right and left tap counts used for double
 * taps. Calling initialize again resets the counts and tap times but keeps the one listener.
 */
using UnityEngine;

/// <summary>
/// 输入工具类，方向键的按住判定与双击计数
/// </summary>
public static class InputX
{
    /// <summary>
    /// 按键：方向键为0~3，动作键从4开始（ChaDirector.actionKeyData[(int)key - 4]，共15个）
    /// </summary>
    public enum keys
    {
        None = -1,
        Right = 0,
        Left = 1,
        Up = 2,
        Down = 3,
        Prepare = 4,
        Charge,
        Launch,
        Skill0,
        Skill1,
        Skill2,
        Skill3,
        Skill4,
        Skill5,
        Item,
        Supply0,
        Supply1,
        Supply2,
        Supply3,
        /// <summary>
        /// Prepare is 4 and the rest follow in order, so the action keys run from 4 to 18.
        /// </summary>
        Supply4
    }

    // 双击判定间隔（秒）
    private const float doubleTapInterval = 0.25f;

    // 同一方向在间隔内的连续点击次数，大于1即为双击冲刺
    public static int keyRight_HT = 0;
    public static int keyLeft_HT = 0;

    private static float keyRight_LastTapTime = -1f;
    private static float keyLeft_LastTapTime = -1f;

    private static Listener listener;

    /// <summary>
    /// 初始化，创建每帧更新双击计数的常驻物件
    /// </summary>
    public static void initialize()
    {
        keyRight_HT = 0;
        keyLeft_HT = 0;
        keyRight_LastTapTime = -1f;
        keyLeft_LastTapTime = -1f;

        if (listener == null)
        {
            GameObject listenerObj = new GameObject("_InputX");
            // The listener survives scene loads, so tap counting keeps running, and the null check
            // keeps a second call from making another one.
            Object.DontDestroyOnLoad(listenerObj);
            listener = listenerObj.AddComponent<Listener>();
        }
    }

    public static bool GetCmdRight_KeyHold()
    {
        return Input.GetKey(KeyCode.RightArrow);
    }

    public static bool GetCmdLeft_KeyHold()
    {
        return Input.GetKey(KeyCode.LeftArrow);
    }

    public static bool GetCmdUp_KeyHold()
    {
        return Input.GetKey(KeyCode.UpArrow);
    }

    public static bool GetCmdDown_KeyHold()
    {
        return Input.GetKey(KeyCode.DownArrow);
    }

    /// <summary>
    /// 更新双击计数：按下时在间隔内则累加，否则重新计为1，并清除反方向的计数；
    /// 松开且超过间隔后归零
    /// </summary>
    private static void updateTapCount()
    {
        float time = Time.time;

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Each tap is timed from the previous tap, not the first. Taps at 1.00, 1.20 and 1.40
            // give counts 1, 2 and 3, while a tap at 1.50 after one at 1.20 (0.30 apart) starts
            // over at 1.
            keyRight_HT = (time - keyRight_LastTapTime <= doubleTapInterval) ? keyRight_HT + 1 : 1;
            keyRight_LastTapTime = time;
            keyLeft_HT = 0;
        }
        else if (!GetCmdRight_KeyHold() && time - keyRight_LastTapTime > doubleTapInterval)
        {
            // A held key keeps its count, which falls to 0 only after release, once the interval
            // since the last press has passed.
            keyRight_HT = 0;
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            keyLeft_HT = (time - keyLeft_LastTapTime <= doubleTapInterval) ? keyLeft_HT + 1 : 1;
            keyLeft_LastTapTime = time;
            keyRight_HT = 0;
        }
        else if (!GetCmdLeft_KeyHold() && time - keyLeft_LastTapTime > doubleTapInterval)
        {
            keyLeft_HT = 0;
        }
    }

    /// <summary>
    /// 每帧调用双击计数更新
    /// </summary>
    private class Listener : MonoBehaviour
    {
        void Update()
        {
            updateTapCount();
        }
    }
}
