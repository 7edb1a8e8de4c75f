// Stand-in for the UnityEngine engine API (Unity 4.x): the part the engine itself does around the
// game's code, offered to the host program. The host advances the clock, feeds the mouse and keys
// (into Input, and as GUI events), sends the Unity messages (Start, Update, OnGUI, ...) by name, runs
// one OnGUI pass per GUI event, advances coroutines, and reads whether the program asked to quit.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<Event> pending = new List<Event>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every URL given to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Starts a frame: advances Time and forgets last frame's key presses.</summary>
        public static void BeginFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.pressed.Clear();
        }

        /// <summary>Moves the mouse to x, y in GUI coordinates (from the top-left corner).</summary>
        public static void MouseMove(float x, float y) { Input.guiMouse = new Vector2(x, y); }

        /// <summary>Presses or releases mouse button 0 (left), 1 (right) or 2 (middle) where the mouse is.</summary>
        public static void MouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
            Queue(down ? EventType.MouseDown : EventType.MouseUp, e => { e.button = button; e.clickCount = 1; });
        }

        /// <summary>Presses or releases a key.</summary>
        public static void Key(KeyCode key, bool down)
        {
            SetKey(key, down);
            Queue(down ? EventType.KeyDown : EventType.KeyUp, e => e.keyCode = key);
        }

        /// <summary>Types one character (a key event that carries the character, as the engine sends for text).</summary>
        public static void TypeCharacter(char c) { Queue(EventType.KeyDown, e => e.character = c); }

        /// <summary>Turns the mouse wheel: positive scrolls down, in wheel steps.</summary>
        public static void Scroll(float steps) { Queue(EventType.ScrollWheel, e => e.delta = new Vector2(0f, steps)); }

        /// <summary>Calls the named Unity message (public or not, no arguments) on target if it has one; an exception is logged, as the engine does.</summary>
        public static void Send(Component target, string message)
        {
            MethodInfo m = null;
            for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Application.LogException(e.InnerException ?? e); }
        }

        /// <summary>Sends OnGUI once per GUI event: Layout, then each input event since the last call, then Repaint.</summary>
        public static void RunGUI(Component target)
        {
            List<Event> events = new List<Event> { NewEvent(EventType.Layout) };
            events.AddRange(pending);
            pending.Clear();
            events.Add(NewEvent(EventType.Repaint));
            foreach (Event e in events)
            {
                Event.current = e;
                GUI.BeginPass();
                Send(target, "OnGUI");
                if (e.rawType == EventType.MouseUp) GUIUtility.hotControl = 0;
            }
            Event.current = null;
        }

        /// <summary>Continues every started coroutine whose wait is over (a frame, a finished WWW or coroutine).</summary>
        public static void RunCoroutines()
        {
            foreach (Coroutine co in MonoBehaviour.running.ToArray())
                if (MonoBehaviour.Step(co)) MonoBehaviour.running.Remove(co);
        }

        private static void SetKey(KeyCode key, bool down)
        {
            if (!down) Input.held.Remove(key);
            else if (Input.held.Add(key)) Input.pressed.Add(key);
        }

        private static void Queue(EventType type, Action<Event> fill)
        {
            Event e = NewEvent(type);
            fill(e);
            pending.Add(e);
        }

        private static Event NewEvent(EventType type)
        {
            EventModifiers mods = EventModifiers.None;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) mods |= EventModifiers.Shift;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) mods |= EventModifiers.Control;
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) mods |= EventModifiers.Alt;
            return new Event(type) { mousePosition = Input.guiMouse, modifiers = mods };
        }
    }
}
