// Stand-in for UnityEngine.TouchScreenKeyboard (engine stand-in; no Unity here): an opened keyboard holds the text it was opened with; nobody types into it here.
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
        TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        public string text { get; set; }

        public bool done
        {
            get { return false; }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
        {
            return new TouchScreenKeyboard(text ?? "");
        }
    }
}
