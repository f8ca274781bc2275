// Part of the engine stand-in (no Unity here): the player's command reader. A user's clicks, typing
// and keys come as commands, one a line: `wait SECONDS`, `click Component.method [arg]`,
// `type Component.field TEXT`, `key KEYCODE`, `drag X1 Y1 X2 Y2`, `texts`, `quit`. Debug lines and the answers go to
// standard output; a command that can't be done answers with a line starting "? ".
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerCommands
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // A drag's finger moves for this many frames (a sixth of a second).
        const int DragFrames = 10;

        // Reads commands until `quit`, the end of the input, or Application.Quit.
        public static void Run(TextReader input)
        {
            string line;
            while (!PlayerLoop.quitRequested && (line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Do(line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("? " + line.Trim() + ": " + (e.InnerException ?? e).Message);
                }
            }
        }

        static void Do(string[] words)
        {
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            string rest = words.Length > 2 ? words[2] : null;
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(words[1], rest);
                    break;
                case "type":
                    Type(words[1], rest ?? "");
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    PlayerLoop.Run(PlayerLoop.FrameTime);
                    break;
                case "drag":
                    string[] at = (words[1] + " " + rest).Split(' ');
                    Func<int, float> px = i => float.Parse(at[i], CultureInfo.InvariantCulture);
                    Input.Drag(new Vector2(px(0), px(1)), new Vector2(px(2), px(3)), DragFrames);
                    PlayerLoop.Run((DragFrames + 2) * PlayerLoop.FrameTime);
                    break;
                case "texts":
                    foreach (GameObject go in PlayerLoop.LiveObjects())
                    {
                        foreach (Text text in go.activeInHierarchy ? go.GetComponents<Text>() : new Text[0])
                        {
                            if (text.enabled && text.text != "")
                            {
                                Console.Out.WriteLine(go.name + ": " + text.text.Replace("\n", " / "));
                            }
                        }
                    }
                    break;
                default:
                    throw new ArgumentException("unknown command (wait, click, type, key, drag, texts, quit)");
            }
        }

        // What a button wired to Component.method does: the method of the active component, with the argument.
        static void Click(string target, string arg)
        {
            string[] parts = target.Split('.');
            Component c = Find(parts[0]);
            foreach (MethodInfo m in c.GetType().GetMethods(Members))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == parts[1] && ps.Length == (arg == null ? 0 : 1))
                {
                    m.Invoke(c, arg == null ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) });
                    return;
                }
            }
            throw new MissingMethodException(parts[0] + " has no method " + parts[1] + (arg == null ? "()" : "(arg)"));
        }

        // Types the text into Component.field: a Text, or a string field; Component.field.N: the Text at N of an array.
        static void Type(string target, string text)
        {
            string[] parts = target.Split('.');
            Component c = Find(parts[0]);
            for (System.Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(parts[1], Members | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    object value = f.GetValue(c);
                    Text field = (parts.Length > 2 ? ((System.Collections.IList)value)[int.Parse(parts[2])] : value) as Text;
                    if (field != null)
                    {
                        field.text = text;
                    }
                    else
                    {
                        f.SetValue(c, text);
                    }
                    return;
                }
            }
            throw new MissingFieldException(parts[0] + " has no field " + parts[1]);
        }

        static Component Find(string typeName)
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                foreach (Component c in go.activeInHierarchy ? go.GetComponents<Component>() : new Component[0])
                {
                    Behaviour b = c as Behaviour;
                    if (c.GetType().Name == typeName && !c.destroyed && (b == null || b.enabled))
                    {
                        return c;
                    }
                }
            }
            throw new ArgumentException("no active " + typeName);
        }

        static object Convert(string arg, System.Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, arg, true);
            }
            int number;
            if (type == typeof(object))
            {
                return int.TryParse(arg, out number) ? (object)number : arg;
            }
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }
    }
}
