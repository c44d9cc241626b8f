// Stand-in for the framework's renderer (bririlin.unity.ui.Graphics): it draws nothing and
// records each call of the frame (kind, position after origin, colour, clip, text or image
// number, the offscreen an image shows) so that the host can read what was drawn.
using System.Collections.Generic;
using bririlin.unity.graphics;

namespace bririlin.unity.ui
{
	public class Graphics
	{
		public class Call
		{
			public string kind;
			public int x, y, w, h;
			public int color;
			public int[] clip;
			public string text;
			public int image = -1;
			public Offscreen offscreen;

			public override string ToString()
			{
				return kind + " " + x + "," + y + (text != null ? " \"" + text + "\"" : "") + (image >= 0 ? " img" + image : "");
			}
		}

		private readonly List<Call> calls_ = new List<Call>();
		private int originX_;
		private int originY_;
		private int color_;
		private int fontSize_ = 12;
		private int[] clip_;

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return GetColorOfRGB(r, g, b, 255);
		}

		public static int GetColorOfRGB(int r, int g, int b, int a)
		{
			return (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
		}

		/// <summary>The calls recorded since the last Reset.</summary>
		public List<Call> GetCalls() { return calls_; }

		/// <summary>Starts a new frame: forgets the calls and the state of the last one.</summary>
		public void Reset()
		{
			calls_.Clear();
			originX_ = 0;
			originY_ = 0;
			clip_ = null;
		}

		public void SetColor(int color) { color_ = color; }
		public void SetColor(int r, int g, int b) { color_ = GetColorOfRGB(r, g, b); }
		public int GetColor() { return color_; }

		public void SetOrigin(int x, int y) { originX_ = x; originY_ = y; }
		public int GetOriginX() { return originX_; }
		public int GetOriginY() { return originY_; }

		public void SetClip(int x, int y, int w, int h) { clip_ = new int[] { x + originX_, y + originY_, w, h }; }
		public void ClearClip() { clip_ = null; }

		public void SetRenderMode() { }
		public void SetRenderMode(int mode, int alpha, int level) { }

		public void SetFontSize(int size) { fontSize_ = size; }
		public int GetFontSize() { return fontSize_; }

		/// <summary>Width of a text: half the font size for ASCII letters, the full size for others.</summary>
		public int StringWidth(string text)
		{
			int w = 0;
			foreach (char c in text)
			{
				w += c < 0x80 ? fontSize_ / 2 : fontSize_;
			}
			return w;
		}

		public void DrawString(string text, int x, int y) { Record("string", x, y, StringWidth(text), fontSize_, text, -1); }
		public void DrawImage(Image img, int x, int y, int sx, int sy, int w, int h) { Record("image", x, y, w, h, null, img.id); }
		public void FillRect(int x, int y, int w, int h) { Record("fill", x, y, w, h, null, -1); }
		public void DrawRect(int x, int y, int w, int h) { Record("rect", x, y, w, h, null, -1); }
		public void DrawLine(int x1, int y1, int x2, int y2) { Record("line", x1, y1, x2 - x1, y2 - y1, null, -1); }

		/// <summary>An offscreen's image renders itself when it is drawn.</summary>
		public void DrawScaledImage(Image img, float x, float y, float w, float h, int sx, int sy, int sw, int sh)
		{
			if (img.offscreen != null)
			{
				img.offscreen.Render();
			}
			Record("image", (int)x, (int)y, (int)w, (int)h, null, img.id);
			calls_[calls_.Count - 1].offscreen = img.offscreen;
		}

		private void Record(string kind, int x, int y, int w, int h, string text, int image)
		{
			calls_.Add(new Call
			{
				kind = kind, x = x + originX_, y = y + originY_, w = w, h = h,
				color = color_, clip = clip_, text = text, image = image
			});
		}
	}
}
