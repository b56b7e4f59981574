// Stand-in for Unity's UnityEngine.Input (engine not available here): mouse, touch and key state that the host sets.
// Presses the host makes are seen from the next frame (Time.frameCount) on: "Down" answers hold for that one frame,
// also for a press released again before that frame (a tap).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly object gate = new object();
        static int lastFrame = int.MinValue;

        // Host-side state, changed at any time by the Press/Release calls.
        static readonly bool[] mouseHeld = new bool[3];
        static readonly bool[] mousePressed = new bool[3];
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly List<Touch> touchesNext = new List<Touch>();
        static readonly HashSet<int> endAfterBegan = new HashSet<int>();
        static Vector3 mousePos;

        // State as the current frame sees it.
        static readonly bool[] mouseNow = new bool[3];
        static readonly bool[] mouseDown = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] touchesNow = new Touch[0];

        // ---- host side ----

        public static void PressMouse(int button, Vector2 position) { lock (gate) { mousePos = position; mouseHeld[button] = true; mousePressed[button] = true; } }
        public static void ReleaseMouse(int button, Vector2 position) { lock (gate) { mousePos = position; mouseHeld[button] = false; } }
        public static void MoveMouse(Vector2 position) { lock (gate) mousePos = position; }
        // A key stroke: GetKeyDown answers true for it in the next frame.
        public static void PressKey(KeyCode key) { lock (gate) keysPressed.Add(key); }

        // A finger touches down at a position; it shows as Began in the next frame, then Stationary or Moved.
        public static void BeginTouch(int fingerId, Vector2 position)
        {
            lock (gate)
            {
                touchesNext.RemoveAll(t => t.fingerId == fingerId);
                endAfterBegan.Remove(fingerId);
                touchesNext.Add(new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began });
            }
        }

        public static void MoveTouch(int fingerId, Vector2 position)
        {
            lock (gate)
            {
                int i = touchesNext.FindIndex(t => t.fingerId == fingerId);
                if (i < 0) return;
                Touch t = touchesNext[i];
                t.position = position;
                if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
                touchesNext[i] = t;
            }
        }

        // The finger lifts; it shows as Ended for one frame.
        public static void EndTouch(int fingerId)
        {
            lock (gate)
            {
                int i = touchesNext.FindIndex(t => t.fingerId == fingerId);
                if (i < 0) return;
                Touch t = touchesNext[i];
                // A touch not yet seen as Began is shown as Began first, then Ended in the frame after.
                if (t.phase == TouchPhase.Began) { endAfterBegan.Add(fingerId); return; }
                t.phase = TouchPhase.Ended;
                touchesNext[i] = t;
            }
        }

        // ---- frame bookkeeping: the first query in a new frame takes over the host's state ----

        static void Sync()
        {
            int frame = Time.frameCount;
            if (frame == lastFrame) return;
            lastFrame = frame;
            for (int b = 0; b < mouseHeld.Length; b++)
            {
                mouseDown[b] = mousePressed[b];
                mousePressed[b] = false;
                mouseNow[b] = mouseHeld[b];
            }
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();

            touchesNow = touchesNext.ToArray();
            // What the following frame will see: ended touches go, the rest hold still until moved.
            touchesNext.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchesNext.Count; i++)
            {
                Touch t = touchesNext[i];
                t.phase = endAfterBegan.Remove(t.fingerId) ? TouchPhase.Ended : TouchPhase.Stationary;
                touchesNext[i] = t;
            }
        }

        // ---- game side ----

        public static Vector3 mousePosition { get { lock (gate) return mousePos; } }

        public static bool GetMouseButton(int button) { lock (gate) { Sync(); return mouseNow[button]; } }
        public static bool GetMouseButtonDown(int button) { lock (gate) { Sync(); return mouseDown[button]; } }
        public static bool GetKeyDown(KeyCode key) { lock (gate) { Sync(); return keysDown.Contains(key); } }

        public static int touchCount { get { lock (gate) { Sync(); return touchesNow.Length; } } }
        public static Touch GetTouch(int index) { lock (gate) { Sync(); return touchesNow[index]; } }
    }
}
