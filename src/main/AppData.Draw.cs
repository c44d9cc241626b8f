using System;
using bririlin.unity.ui;
using bririlin.unity.graphics;
using mySystem.ui;

namespace main
{
	public partial class AppData
	{
		private static Random random_ = new Random();

		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int ClampMin(int v, int min) { return v < min ? min : v; }
		public static int ClampMax(int v, int max) { return v > max ? max : v; }
		public static int Random(int n) { return n <= 0 ? 0 : random_.Next(n); }
		public static void IntArrayStartSetData(int[] array, int value)
		{
			for (int i = 0; i < array.Length; i++) array[i] = value;
		}

		// Digit d is cut from (sx + d * w, sy); the number is zero-padded to minDigits and placed
		// by anchor (1 left, 2 centre, 4 right) at x. Returns the drawn width.
		public static int DrawNumImage(Graphics g, Image img, string num, int x, int y, int sx, int sy, int w, int h, int minDigits, int anchor)
		{
			return DrawNumAnimeImage(g, img, num, x, y, sx, sy, w, h, minDigits, anchor, null, 0)[0];
		}

		// As DrawNumImage; digit i (from the left) is raised by jump[pass - 2 * i] while that index
		// is in range. Returns { width, pass - 2 * digits } for the next number to go on from.
		public static int[] DrawNumAnimeImage(Graphics g, Image img, string num, int x, int y, int sx, int sy, int w, int h, int minDigits, int anchor, int[] jump, int pass)
		{
			string digits = "";
			foreach (char c in num)
			{
				if (c >= '0' && c <= '9') digits += c;
			}
			digits = digits.PadLeft(minDigits, '0');
			int width = digits.Length * w;
			if ((anchor & 2) != 0) x -= width / 2;
			else if ((anchor & 4) != 0) x -= width;
			for (int i = 0; i < digits.Length; i++)
			{
				int k = pass - 2 * i;
				int dy = (jump != null && 0 <= k && k < jump.Length) ? jump[k] : 0;
				GraphicsEx.DrawImageEx(g, img, x + i * w, y - dy, sx + (digits[i] - '0') * w, sy, w, h);
			}
			return new int[] { width, pass - 2 * digits.Length };
		}

		// A window frame of w x h with its title; y -1 centres it in the 240 x 240 play area the
		// scene sets the origin to. The window's top left becomes the offset for its contents.
		public static void DrawWindow(Graphics g, int y, string title, int w, int h, int type, object icon, bool titleBar, bool closeMark)
		{
			int x = (240 - w) / 2;
			if (y == -1) y = (240 - h) / 2;
			GraphicsEx.SetOffsetPos(x, y);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_WHITE);
			GraphicsEx.FillRectEx(g, 0, 0, w, h);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
			GraphicsEx.DrawRectEx(g, 0, 0, w, h);
			if (titleBar && title != null)
			{
				g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
				GraphicsEx.DrawAnchorString(g, title, w / 2, 14, 2);
			}
		}

		public static void DrawBox(Graphics g, int x, int y, int w, int h)
		{
			g.SetColor(GraphicsEx.DEFAULT_COLOR_WHITE);
			GraphicsEx.FillRectEx(g, x, y, w, h);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
			GraphicsEx.DrawRectEx(g, x, y, w, h);
		}

		public void FillScreen2(Graphics g, int color, int alpha)
		{
			g.SetColor(color & 0xffffff | (alpha & 0xff) << 24);
			g.FillRect(-g.GetOriginX(), -g.GetOriginY(), surface.GameView.GetInstance().GetGameWidth(), surface.GameView.GetInstance().GetGameHeight());
		}
	}
}
