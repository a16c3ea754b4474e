// Stand-in for the Unity engine (not the engine itself): immediate-mode GUI. Nothing is drawn; what
// the scripts put on screen in a frame is recorded for Host.Drawn. A button returns true when the
// simulated player clicked it (by its text); a field or slider returns what the player typed or set
// into the control that follows a given label.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public readonly record struct Drawn(string Kind, string Text)
    {
        public override string ToString() => Kind + " \"" + Text + "\"";
    }

    public static class GUI
    {
        static List<Drawn> current = new List<Drawn>();
        internal static List<Drawn> drawn = new List<Drawn>();
        internal static readonly HashSet<string> clicks = new HashSet<string>();
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        internal static readonly Dictionary<string, float> slid = new Dictionary<string, float>();
        static string lastLabel = string.Empty;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static GUISkin skin { get; set; }
        public static Matrix4x4 matrix { get; set; }

        internal static void BeginPass()
        {
            current = new List<Drawn>();
            lastLabel = string.Empty;
        }

        internal static void EndPass()
        {
            drawn = current;
            clicks.Clear();
            typed.Clear();
            slid.Clear();
        }

        internal static void ResetState()
        {
            color = Color.white;
            enabled = true;
            skin = null;
            matrix = default;
        }

        static void Draw(string kind, string text) => current.Add(new Drawn(kind, text));

        public static void Label(Rect position, string text)
        {
            Draw("Label", text);
            lastLabel = text;
        }

        public static void Label(Rect position, string text, GUIStyle style) => Label(position, text);
        public static void Box(Rect position, string text) => Draw("Box", text);
        public static bool Button(Rect position, string text) => Pressed(text);
        public static bool Button(Rect position, string text, GUIStyle style) => Pressed(text);

        internal static bool Pressed(string text)
        {
            Draw(enabled ? "Button" : "Disabled button", text);
            return enabled && clicks.Remove(text);
        }

        public static string TextField(Rect position, string text) => Field("TextField", text, null);
        public static string PasswordField(Rect position, string password, char maskChar) => Field("PasswordField", password, maskChar);

        static string Field(string kind, string text, char? mask)
        {
            if (enabled && typed.Remove(lastLabel, out string entered)) text = entered;
            Draw(kind, mask.HasValue ? new string(mask.Value, text.Length) : text);
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            if (enabled && slid.Remove(lastLabel, out float set)) value = Mathf.Clamp(set, leftValue, rightValue);
            Draw("Slider", value.ToString(CultureInfo.InvariantCulture));
            return value;
        }

        public static void DrawTexture(Rect position, Texture image) => Draw("Texture", image != null ? image.name : string.Empty);
        /// <summary>
        /// No offset or clipping here; Unity shifts and clips the controls inside the group.
        /// </summary>
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        /// <summary>
        /// Returns the position unchanged, since nothing can be scrolled here; Unity returns the
        /// position after the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// Does nothing here; Unity gives the window keyboard focus.
        /// </summary>
        public static void FocusWindow(int windowID) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>
        /// The width is ignored; Unity's layout uses it to fix the control's width.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Label(default, text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle horizontalSlider = new GUIStyle();
        public GUIStyle horizontalSliderThumb = new GUIStyle();
    }
}
