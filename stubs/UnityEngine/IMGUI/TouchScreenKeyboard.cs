// Stand-in for UnityEngine.TouchScreenKeyboard (engine stand-in; no Unity here): an opened keyboard holds its text until the player submits one (TouchScreenKeyboard.Submit).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard opened;

        TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        public string text { get; set; }

        public bool done { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
        {
            opened = new TouchScreenKeyboard(text ?? "");
            return opened;
        }

        // For the player and tests: the user types TEXT on the open keyboard and presses Done.
        // False when no keyboard is open.
        public static bool Submit(string text)
        {
            if (opened == null)
            {
                return false;
            }
            opened.text = text;
            opened.done = true;
            opened = null;
            return true;
        }
    }
}
