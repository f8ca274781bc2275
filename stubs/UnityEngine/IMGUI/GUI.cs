// Stand-in for UnityEngine's immediate-mode GUI (engine stand-in; no Unity here): GUI, GUILayout, GUIContent and GUIStyle hold and return what they are given; nothing is drawn.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        public static Color contentColor { get; set; } = Color.white;

        // The window's contents run, as in Unity; the window stays where it was given.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            func(id);
            return clientRect;
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void SetNextControlName(string name)
        {
        }

        // Nothing is clicked here, so no control has the keyboard focus.
        public static string GetNameOfFocusedControl()
        {
            return "";
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Type.FixedWidth, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Type.FixedHeight, height);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Type.StretchWidth, expand);
        }

        public static GUILayoutOption ExpandHeight(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Type.StretchHeight, expand);
        }
    }

    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            FixedWidth,
            FixedHeight,
            StretchWidth,
            StretchHeight
        }

        internal readonly Type type;
        internal readonly object value;

        internal GUILayoutOption(Type type, object value)
        {
            this.type = type;
            this.value = value;
        }
    }

    [Serializable]
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent("");

        [SerializeField]
        string m_Text = "";

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    // A style is named; a string given where a style is wanted names the skin's style, as in Unity.
    [Serializable]
    public sealed class GUIStyle
    {
        public string name { get; set; } = "";

        /// <summary>
        /// No skin is looked up, so any string, even one naming no style, gives a new style
        /// carrying only that name; Unity returns the skin's style, or logs an error and returns an
        /// error style.
        /// </summary>
        public static implicit operator GUIStyle(string str)
        {
            return new GUIStyle { name = str };
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}
