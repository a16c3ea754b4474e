// The host's part of the engine stand-in (no Unity API): runs frames, clears the scene, makes
// prefabs, plays the simulated player (keys, axes, mouse, touches, GUI clicks, typing, sliders) and
// reads back what the scripts drew and logged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<string> log = new List<string>();

        /// <summary>
        /// Seconds a frame lasts; physics steps every Time.fixedDeltaTime (0.02 s).
        /// </summary>
        public static float frameTime = 0.02f;

        public static IReadOnlyList<string> Log => log;
        public static IReadOnlyList<Drawn> Drawn => GUI.drawn;
        public static bool Shows(string text) => GUI.drawn.Any(d => d.Text == text);

        public static void Frame() => Scene.RunFrame(frameTime);

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Run(float seconds) => Frames((int)Math.Ceiling(seconds / frameTime - 1e-3));

        /// <summary>
        /// Runs frames until the condition holds or the given game time is over, pausing a moment
        /// between frames so that network replies can arrive.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            for (float t = 0f; t < seconds; t += frameTime)
            {
                if (condition()) return true;
                Frame();
                Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>
        /// Clears the scene, prefabs included, and the engine's state; PlayerPrefs are read from
        /// their file again, as after a restart.
        /// </summary>
        public static void Reset()
        {
            Scene.Clear(true);
            Time.Reset();
            Input.Reset();
            GUI.ResetState();
            GUI.BeginPass();
            GUI.EndPass();
            Application.Reset();
            PlayerPrefs.Forget();
            Screen.SetResolution(1280, 800, false);
            AudioListener.volume = 1f;
            Random.InitState(0);
            log.Clear();
        }

        /// <summary>
        /// A prefab: its components are not woken and it is not in the scene until instantiated. Add
        /// children by parenting new GameObjects to it before adding their components.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void Mouse(Vector2 position, bool held)
        {
            Input.mouseDown = held && !Input.mouseHeld;
            Input.mouseHeld = held;
            Input.mouse = position;
        }

        /// <summary>
        /// Puts a finger down at a screen point, or moves it there.
        /// </summary>
        public static void Touch(int fingerId, Vector2 position)
        {
            int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
            if (i < 0)
            {
                Input.touchList.Add(new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began });
                return;
            }
            Touch touch = Input.touchList[i];
            touch.deltaPosition = position - touch.position;
            touch.position = position;
            if (touch.phase != TouchPhase.Began) touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            Input.touchList[i] = touch;
        }

        public static void Release(int fingerId)
        {
            int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
            if (i < 0) return;
            Touch touch = Input.touchList[i];
            touch.phase = TouchPhase.Ended;
            touch.deltaPosition = Vector2.zero;
            Input.touchList[i] = touch;
        }

        /// <summary>
        /// Clicks, in the next frame's GUI, the first enabled button with this text.
        /// </summary>
        public static void Click(string buttonText) => GUI.clicks.Add(buttonText);

        /// <summary>
        /// Types, in the next frame's GUI, into the text or password field that follows this label.
        /// </summary>
        public static void Type(string label, string text) => GUI.typed[label] = text;

        /// <summary>
        /// Sets, in the next frame's GUI, the slider that follows this label.
        /// </summary>
        public static void Slide(string label, float value) => GUI.slid[label] = value;
    }
}
