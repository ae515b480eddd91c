// Stand-in for Unity's Input: keys, one pointer (mouse button 0 and touch 0 alike) and the
// "Mouse X"/"Mouse Y" axes, all fed by the Host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int fingerId { get { return 0; } }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        static bool pointerHeld, pointerDown, pointerUp, queuedDown, queuedUp;
        static Vector2 pointer, lastPointer, queuedPointer;

        internal static void QueueKey(KeyCode key, bool pressed) { queued.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }
        internal static void QueuePointer(Vector2 position, bool? pressed)
        {
            queuedPointer = position;
            if (pressed == true) queuedDown = true;
            if (pressed == false) queuedUp = true;
        }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in queued)
            {
                if (k.Value && held.Add(k.Key)) down.Add(k.Key);
                if (!k.Value && held.Remove(k.Key)) up.Add(k.Key);
            }
            queued.Clear();
            lastPointer = pointer;
            pointer = queuedPointer;
            pointerDown = queuedDown && !pointerHeld;
            if (pointerDown) lastPointer = pointer;
            pointerUp = queuedUp && (pointerHeld || pointerDown);
            pointerHeld = (pointerHeld || queuedDown) && !queuedUp;
            queuedDown = queuedUp = false;
        }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); pointerHeld = pointerDown = pointerUp = queuedDown = queuedUp = false; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only button 0, the single pointer, is tracked here, so any other button number gives
        /// false, unlike Unity, which reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pointerHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && pointerUp; }
        public static Vector3 mousePosition { get { return pointer; } }

        public static float GetAxis(string axisName)
        {
            Vector2 d = pointer - lastPointer;
            if (axisName == "Mouse X") return d.x * 0.1f;
            if (axisName == "Mouse Y") return d.y * 0.1f;
            // An axis name other than "Mouse X" or "Mouse Y" gives 0 in this stub, unlike Unity,
            // which throws for an axis that is not set up.
            return 0f;
        }

        public static int touchCount { get { return pointerHeld || pointerUp ? 1 : 0; } }
        /// <summary>
        /// The index is ignored, and the single pointer is returned for any value, unlike Unity,
        /// which throws for an index out of range.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            Vector2 d = pointer - lastPointer;
            TouchPhase phase = pointerDown ? TouchPhase.Began : pointerUp ? TouchPhase.Ended : d.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pointer, deltaPosition = d, phase = phase };
        }
    }
}
