// Stand-in for the UnityEngine engine API (Unity 4.x): the immediate-mode GUI (GUI, GUIStyle,
// GUIContent, GUISkin, GUIUtility, TextEditor, Event). It draws nothing but answers each GUI event
// by the engine's rules: controls get ids in call order within a pass; a button answers true on a
// mouse-up that follows a mouse-down inside it; text fields take keyboard focus on a click and edit
// their string from key events; scroll views and windows move the mouse into their own coordinates
// and clip clicks to their area. EngineHost runs one pass per event with Event.current set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's immediate-mode GUI without drawing anything: each call handles only
    /// the current event, and controls get ids in call order, while EngineHost runs one pass per
    /// event.
    /// </summary>
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1
    }

    [Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4 }

    public enum ScaleMode { ScaleAndCrop = 1 }

    public class Event
    {
        public Event() { type = rawType = EventType.Ignore; }
        public Event(Event other)
        {
            type = other.type; rawType = other.rawType; mousePosition = other.mousePosition; delta = other.delta; button = other.button;
            clickCount = other.clickCount; keyCode = other.keyCode; character = other.character; modifiers = other.modifiers;
        }
        internal Event(EventType type) { this.type = rawType = type; }

        public static Event current { get; set; }
        public EventType type { get; set; }
        /// <summary>The type the event came with, kept after it has been used.</summary>
        public EventType rawType { get; private set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }
        /// <summary>
        /// Unity's isMouse is also true for mouse moves and drags, which this stub has no event
        /// types for.
        /// </summary>
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp; } }
        /// <summary>
        /// This is internal here, while Unity lets game code call Use.
        /// </summary>
        internal void Use() { type = EventType.Used; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();

        /// <summary>Size of the content: 7 pixels a character on the longest line, 16 a line, plus the image.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            // Fixed widths stand in for text measuring. Unity measures with the style's font and
            // adds its padding, so sizes here differ from the engine's.
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            Vector2 size = new Vector2(longest * 7f, lines.Length * 16f);
            if (content.image != null) size = new Vector2(size.x + content.image.width, Math.Max(size.y, content.image.height));
            return size;
        }

        /// <summary>Height of the content wrapped to width: 16 pixels a line, 7 a character.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            int perLine = Math.Max(1, (int)(width / 7f)), lines = 0;
            foreach (string l in (content.text ?? "").Split('\n')) lines += Math.Max(1, (l.Length + perLine - 1) / perLine);
            return Math.Max(lines * 16f, content.image != null ? content.image.height : 0f);
        }
    }

    public class GUIContent
    {
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { text = ""; this.image = image; }
        public static GUIContent none { get { return new GUIContent(); } }
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    public class TextEditor
    {
        internal string text = "";
        internal int pos;
        internal bool focused;
        public void MoveTextEnd() { pos = text.Length; }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();
        internal static int hotControl;
        public static int keyboardControl { get; set; }

        /// <summary>Scales the GUI matrix by scale around pivot (screen coordinates).</summary>
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
        {
            Matrix4x4 around = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f));
            around = Matrix4x4.Multiply(around, Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one));
            GUI.matrix = Matrix4x4.Multiply(around, GUI.matrix);
        }

        public static object GetStateObject(Type t, int controlID)
        {
            if (!states.TryGetValue((t, controlID), out object o)) states[(t, controlID)] = o = Activator.CreateInstance(t);
            return o;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin skinValue;
        private static Color colorValue = Color.white;
        /// <summary>Transform applied to what the GUI draws (nothing is drawn; the mouse stays in screen coordinates).</summary>
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static GUISkin skin { get { return skinValue ?? (skinValue = new GUISkin()); } set { skinValue = value; } }
        public static Color color { get { return colorValue; } set { colorValue = value; } }
        public static int depth { get; set; }

        // State of one pass: control ids and names, and the offset and clip area of open scroll views and windows.
        private static int lastId;
        private static string nextName, pendingFocus;
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static readonly Stack<(Vector2, Rect)> groups = new Stack<(Vector2, Rect)>();
        private static Vector2 offset, screenMouse;
        private static Rect clip;

        internal static void BeginPass()
        {
            lastId = 0; nextName = null; names.Clear(); groups.Clear();
            offset = Vector2.zero; clip = new Rect(0f, 0f, Screen.width, Screen.height);
            screenMouse = Event.current.mousePosition;
        }

        private static int NewControl()
        {
            int id = ++lastId;
            if (nextName != null)
            {
                names[id] = nextName;
                if (nextName == pendingFocus) { GUIUtility.keyboardControl = id; pendingFocus = null; }
                nextName = null;
            }
            return id;
        }
        private static bool Hit(Rect r) { return r.Contains(Event.current.mousePosition) && clip.Contains(screenMouse); }

        private static void PushGroup(Rect r, Vector2 scroll)
        {
            groups.Push((offset, clip));
            Rect onScreen = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            float x = Math.Max(clip.xMin, onScreen.xMin), y = Math.Max(clip.yMin, onScreen.yMin);
            clip = new Rect(x, y, Math.Max(0f, Math.Min(clip.xMax, onScreen.xMax) - x), Math.Max(0f, Math.Min(clip.yMax, onScreen.yMax) - y));
            offset = new Vector2(onScreen.x - scroll.x, onScreen.y - scroll.y);
            if (Event.current != null) Event.current.mousePosition = screenMouse - offset;
        }
        private static void PopGroup()
        {
            if (groups.Count == 0) return;
            (offset, clip) = groups.Pop();
            if (Event.current != null) Event.current.mousePosition = screenMouse - offset;
        }

        // Press inside, release: true on the release while still inside (repeat: also on each repaint while held inside).
        private static bool DoButton(Rect position, bool repeat)
        {
            int id = NewControl();
            Event e = Event.current;
            if (e == null) return false;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (Hit(position)) { GUIUtility.hotControl = id; e.Use(); }
                    return false;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl != id) return false;
                    GUIUtility.hotControl = 0;
                    e.Use();
                    return Hit(position);
                case EventType.Repaint:
                    return repeat && GUIUtility.hotControl == id && Hit(position);
            }
            return false;
        }

        private static string DoTextField(Rect position, string text, bool multiline)
        {
            int id = NewControl();
            text = text ?? "";
            Event e = Event.current;
            if (e == null) return text;
            TextEditor ed = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
            ed.text = text;
            if (e.type == EventType.MouseDown && Hit(position))
            {
                GUIUtility.keyboardControl = id;
                e.Use();
            }
            if (GUIUtility.keyboardControl == id && !ed.focused) ed.pos = text.Length; // the cursor starts at the end
            ed.focused = GUIUtility.keyboardControl == id;
            ed.pos = Math.Max(0, Math.Min(ed.pos, text.Length));
            if (e.type != EventType.KeyDown || GUIUtility.keyboardControl != id) return text;
            // Only these keys and plain characters act here. Unity's fields also select with
            // Shift, move by word or line, and copy, cut and paste, none of which this stub does.
            switch (e.keyCode)
            {
                case KeyCode.Backspace: if (ed.pos > 0) text = text.Remove(--ed.pos, 1); break;
                case KeyCode.Delete: if (ed.pos < text.Length) text = text.Remove(ed.pos, 1); break;
                case KeyCode.LeftArrow: ed.pos = Math.Max(0, ed.pos - 1); break;
                case KeyCode.RightArrow: ed.pos = Math.Min(text.Length, ed.pos + 1); break;
                case KeyCode.Home: ed.pos = 0; break;
                case KeyCode.End: ed.pos = text.Length; break;
                default:
                    char c = e.character;
                    if (c == '\0' || (c == '\n' ? !multiline : char.IsControl(c))) return text;
                    text = text.Insert(ed.pos++, c.ToString());
                    break;
            }
            ed.text = text;
            e.Use();
            return text;
        }

        public static bool Button(Rect position, string text) { return DoButton(position, false); }
        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, false); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return DoButton(position, true); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return DoButton(position, false) ? !value : value; }
        public static string TextField(Rect position, string text) { return DoTextField(position, text, false); }
        public static string PasswordField(Rect position, string password, char maskChar) { return DoTextField(position, password, false); }
        public static string TextArea(Rect position, string text) { return DoTextField(position, text, true); }

        // Drawing only: nothing to draw here.
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, false, false);
        }
        /// <summary>The wheel scrolls 20 pixels a step within the view; the content then sees the mouse in view coordinates.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            // alwaysShowHorizontal and alwaysShowVertical are ignored, and there are no scrollbars
            // to drag, where Unity draws scrollbars that take the mouse.
            Event e = Event.current;
            if (e != null && e.type == EventType.ScrollWheel && Hit(position))
            {
                scrollPosition.x = Math.Max(0f, Math.Min(scrollPosition.x + e.delta.x * 20f, viewRect.width - position.width));
                scrollPosition.y = Math.Max(0f, Math.Min(scrollPosition.y + e.delta.y * 20f, viewRect.height - position.height));
                e.Use();
            }
            PushGroup(position, scrollPosition);
            return scrollPosition;
        }
        public static void EndScrollView() { PopGroup(); }

        /// <summary>Runs the window's function with the mouse in window coordinates, clipped to the window.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            // clientRect comes back unchanged, where Unity returns the rect moved by any dragging
            // of the window.
            PushGroup(clientRect, Vector2.zero);
            try { func(id); }
            finally { PopGroup(); }
            return clientRect;
        }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, text); }
        // Windows are run in call order and nothing is drawn, so the stacking order has no effect here.
        public static void BringWindowToFront(int windowID) { }
        public static void BringWindowToBack(int windowID) { }

        public static void SetNextControlName(string name) { nextName = name; }
        public static string GetNameOfFocusedControl() { return names.TryGetValue(GUIUtility.keyboardControl, out string n) ? n : ""; }
        public static void FocusControl(string name)
        {
            foreach (KeyValuePair<int, string> kv in names)
                if (kv.Value == name) { GUIUtility.keyboardControl = kv.Key; return; }
            pendingFocus = name;
        }
    }
}
