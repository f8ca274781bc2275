// Stand-in for UnityEngine.Event and EventType (engine stand-in; no Unity here): the GUI event holds its type and key; Event.current is a blank event unless set.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    public sealed class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type { get; set; } = EventType.Ignore;

        public KeyCode keyCode { get; set; } = KeyCode.None;
    }
}
