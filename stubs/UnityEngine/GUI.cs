// Stand-in for the Unity engine's immediate-mode GUI and textures: each call made in OnGUI is recorded for the host
// to show, and a Button answers true when the host's click of this frame falls in its rect.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Drawn
	{
		public string kind, text, style, texture;
		public Rect rect;
		public float alpha;
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Matrix4x4 matrix;
		public static Color color = Color.white;

		// For the host: what this frame's OnGUI drew, and where the host clicks in the next frame.
		public static List<Drawn> drawn = new List<Drawn>();
		public static Vector2? click;

		static void Draw(string kind, Rect rect, string text, GUIStyle style, Texture texture)
		{
			drawn.Add(new Drawn { kind = kind, rect = rect, text = text, style = style == null ? null : style.name, texture = texture == null ? null : texture.name, alpha = color.a });
		}

		static bool Clicked(Rect rect)
		{
			if (click == null || !rect.Contains(click.Value)) return false;
			click = null;
			return true;
		}

		public static bool Button(Rect rect, string text) { return Button(rect, text, skin.button); }
		public static bool Button(Rect rect, string text, GUIStyle style) { Draw("button", rect, text, style, null); return Clicked(rect); }
		public static bool Button(Rect rect, Texture image) { Draw("button", rect, null, null, image); return Clicked(rect); }
		public static void Label(Rect rect, string text, GUIStyle style) { Draw("label", rect, text, style, null); }
		public static void DrawTexture(Rect rect, Texture image) { Draw("texture", rect, null, null, image); }
	}

	// The event that OnGUI is called for: the engine calls it for Layout, then for Repaint, each frame.
	public enum EventType { Repaint, Layout }

	public class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName) { return customStyles.FirstOrDefault(s => s.name == styleName); }
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
			name = "";
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

		// Samples the nearest pixel, which is all that a blank placeholder needs.
		public Color GetPixelBilinear(float u, float v)
		{
			int x = System.Math.Clamp((int)(u * width), 0, width - 1), y = System.Math.Clamp((int)(v * height), 0, height - 1);
			return pixels[y * width + x];
		}

		public void Apply() { }
	}
}
