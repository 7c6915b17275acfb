// Plain stand-in for the engine's other parts (the engine is a host and is not rebuilt): camera,
// light, sound, textures, particles, animation, GUI, screen, input, time and level loading.
// Sounds and animations played write a line; the GUI records what it draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.camera).FirstOrDefault(c => c != null && c.enabled);
        public float pixelWidth => Screen.width;
        public float pixelHeight => Screen.height;

        /// <summary>Perspective projection: pixels from the bottom left, z the depth in front.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = pixelHeight / 2 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / p.z;
            return new Vector3(pixelWidth / 2 + p.x * scale, pixelHeight / 2 + p.y * scale, p.z);
        }
    }

    public class Light : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Animation : Behaviour
    {
        public void Play() => Scene.Log("animation: " + gameObject.name);
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Scene.Log("sound: " + (clip != null ? clip.name : "none") + " at " + gameObject.name);
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>One control the GUI drew: its kind, place and text or texture name.</summary>
    public class GUIControl
    {
        public string kind, text;
        public Rect rect;
        public override string ToString() => kind + " " + rect + " " + text;
    }

    /// <summary>Records each control; the host's click of the frame falls to the first control
    /// that holds it.</summary>
    public static class GUI
    {
        internal static List<GUIControl> drawn = new List<GUIControl>();
        internal static Vector2? click, pending;

        /// <summary>Records the control; a control that can be clicked takes the click inside it,
        /// and clickX tells where it fell.</summary>
        static bool Draw(string kind, Rect rect, string text, out float clickX)
        {
            drawn.Add(new GUIControl { kind = kind, rect = rect, text = text });
            clickX = click?.x ?? 0;
            if (kind == "Box" || kind == "Label" || kind == "Texture" || click == null || !rect.Contains(click.Value)) return false;
            click = null;
            return true;
        }

        public static void Box(Rect position, string text) => Draw("Box", position, text, out _);
        public static void Label(Rect position, Texture image) => Draw("Label", position, image?.name, out _);
        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text, out _);
        public static void DrawTexture(Rect position, Texture image) => Draw("Texture", position, image?.name, out _);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Draw("Texture", position, image?.name, out _);
        public static bool Button(Rect position, string text) => Draw("Button", position, text, out _);
        public static bool Button(Rect position, Texture image) => Draw("Button", position, image?.name, out _);

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (!Draw("Slider", position, value.ToString("0.##"), out float x)) return value;
            return leftValue + (x - position.x) / position.width * (rightValue - leftValue);
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            if (!Draw("Toolbar", position, string.Join("|", texts) + " [" + texts[selected] + "]", out float x)) return selected;
            return Math.Min(texts.Length - 1, (int)((x - position.x) / (position.width / texts.Length)));
        }
    }

    public static class Screen
    {
        public static bool lockCursor;
        public static int width = 800, height = 600;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        internal static int? levelToLoad;
        /// <summary>At the end of the frame every object goes and the host builds the level.</summary>
        public static void LoadLevel(int index) => levelToLoad = index;
    }

    /// <summary>The buttons and axes the host holds.</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pressed = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        /// <summary>True through the whole frame in which the button went down.</summary>
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
    }

    public static class Time
    {
        internal static double now;
        internal static bool inFixedStep;
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
        public static float time => (float)now;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : 0.02f * timeScale;
    }
}
