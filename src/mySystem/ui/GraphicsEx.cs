/*
 * Wraps Graphics calls with one static placement state: every drawing helper passes its positions
 * through X and Y, which add the offset and, while UseCamera is in effect, subtract the camera's
 * pixel position. The state is static, so a SetOffsetPos or UseCamera call affects every later
 * draw until it is set again, and callers must set and undo it around their drawing. CenterCamera
 * eases a camera vector toward a target and clamps it to the area from SetCameraMinMaxArea. Widths
 * and heights pass through unchanged; only positions move.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.graphics;
using mySystem.lib.geom;
using mySystem.lib.graphics;

namespace mySystem.ui
{
	// Placement layer over Graphics: an offset added to every position, and a camera subtracted
	// while in use. Anchors: 1 left, 2 centre, 4 right.
	public class GraphicsEx
	{
		/// <summary>
		/// Anchor bit for the rectangle overload of DrawAnchorString: it centres the text within
		/// the given width instead of using the 1/2/4 bits.
		/// </summary>
		public const int ANCHOR_WIDTH_CENTER = 0x100;
		public const int DEFAULT_FONT_SIZE = 12;
		public static readonly int DEFAULT_COLOR_BLACK = Graphics.GetColorOfRGB(0, 0, 0);
		public static readonly int DEFAULT_COLOR_WHITE = Graphics.GetColorOfRGB(255, 255, 255);
		public static readonly int DEFAULT_COLOR_GRAY = Graphics.GetColorOfRGB(128, 128, 128);
		public static readonly int DEFAULT_COLOR_RED = Graphics.GetColorOfRGB(255, 0, 0);
		public static readonly int DEFAULT_COLOR_BLUE = Graphics.GetColorOfRGB(0, 0, 255);

		private static int offX_, offY_;
		/// <summary>
		/// SetCamera stores the caller's vector itself, so moving that vector (for instance through
		/// CenterCamera) moves later drawing without another SetCamera call.
		/// </summary>
		private static Vector2D camera_ = new Vector2D();
		private static bool useCamera_;
		/// <summary>
		/// Null until SetCameraMinMaxArea is called; after that x1, y1, x2, y2 bound the camera
		/// view in CenterCamera.
		/// </summary>
		private static int[] area_;

		public static void SetOffsetPos(int x, int y) { offX_ = x; offY_ = y; }
		public static void AddOffSet(int x, int y) { offX_ += x; offY_ += y; }
		public static int[] GetOffSetPos() { return new int[] { offX_, offY_ }; }
		public static int GetOffSetPosX() { return offX_; }
		public static int GetOffSetPosY() { return offY_; }

		public static void SetCamera(Vector2D camera) { camera_ = camera; }
		public static void UseCamera() { useCamera_ = true; }
		public static void UnuseCamera() { useCamera_ = false; }
		public static void SetCameraMinMaxArea(int x1, int y1, int x2, int y2) { area_ = new int[] { x1, y1, x2, y2 }; }

		// Eases the camera (pixels, top left) toward the view centred on target (x4096): each call
		// moves by gap / divisor, at most maxStep, kept inside the area. True once it is there.
		public static bool CenterCamera(Vector2D camera, Vector2D target, int w, int h, int maxStep, int divisor)
		{
			// The target is in fixed point x4096, so dividing gives pixels, and subtracting half
			// the view puts the target at the view centre. Example: target.x 819200 is 200 px, and
			// with w 240 the wanted left edge is 80.
			int tx = target.x / 4096 - w / 2;
			int ty = target.y / 4096 - h / 2;
			if (area_ != null)
			{
				// Clamps the left edge to [x1, x2 - w]. The inner Max keeps the upper bound at
				// least x1 when the area is narrower than the view, so the view then sticks to x1.
				tx = Math.Max(area_[0], Math.Min(tx, Math.Max(area_[0], area_[2] - w)));
				ty = Math.Max(area_[1], Math.Min(ty, Math.Max(area_[1], area_[3] - h)));
			}
			camera.x += Step(tx - camera.x, maxStep, divisor);
			camera.y += Step(ty - camera.y, maxStep, divisor);
			// True only when both axes sit exactly on the clamped target; Step's minimum move of
			// one pixel lets small gaps close.
			return camera.x == tx && camera.y == ty;
		}

		private static int Step(int gap, int maxStep, int divisor)
		{
			// A divisor below 1 counts as 1. Example: gap 45, divisor 8 and maxStep 4 give 5,
			// capped to 4. Gap 3 gives 0, which is raised to 1 so a small gap still closes.
			int s = gap / Math.Max(1, divisor);
			if (s == 0) s = Math.Sign(gap);
			return Math.Max(-maxStep, Math.Min(maxStep, s));
		}

		/// <summary>
		/// Screen x from a world x: the offset is added, and the camera x is subtracted only while
		/// UseCamera is in effect.
		/// </summary>
		private static int X(int x) { return x + offX_ - (useCamera_ ? camera_.x : 0); }
		private static int Y(int y) { return y + offY_ - (useCamera_ ? camera_.y : 0); }

		/// <summary>
		/// Only the clip origin is placed; the width and height pass unchanged.
		/// </summary>
		public static void SetClipEx(Graphics g, int x, int y, int w, int h) { g.SetClip(X(x), Y(y), w, h); }
		public static void ClearClipEx(Graphics g) { g.ClearClip(); }
		public static void SetFontSize(Graphics g, int size) { g.SetFontSize(size); }

		public static void DrawImageEx(Graphics g, Image img, int x, int y) { DrawImageEx(g, img, x, y, 0, 0, img.width, img.height); }
		public static void DrawImageEx(Graphics g, Image img, int x, int y, int sx, int sy, int w, int h)
		{
			// Images with an offscreen buffer go through the scaled call at 1:1, with source and
			// destination both w by h; other images use the plain region draw.
			if (img.offscreen != null) { g.DrawScaledImage(img, X(x), Y(y), w, h, sx, sy, w, h); return; }
			g.DrawImage(img, X(x), Y(y), sx, sy, w, h);
		}
		public static void DrawImageEx(Graphics g, Image img, MySprite sp, int x, int y) { DrawImageEx(g, img, x, y, sp.x, sp.y, sp.w, sp.h); }

		public static void DrawStringEx(Graphics g, string s, int x, int y, int anchor)
		{
			// Each line steps down by the font size plus two pixels and is anchored on its own, so
			// centred lines centre separately.
			string[] lines = s.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				DrawAnchorString(g, lines[i], x, y + i * (g.GetFontSize() + 2), anchor);
			}
		}
		public static void DrawAnchorString(Graphics g, string s, int x, int y, int anchor)
		{
			int w = g.StringWidth(s);
			// Bit 2 centres on x and bit 4 right-aligns; bit 2 wins when both are set, and any
			// other value draws left from x. Example: a 60-pixel string with anchor 2 at x 100
			// starts at 70.
			if ((anchor & 2) != 0) x -= w / 2;
			else if ((anchor & 4) != 0) x -= w;
			g.DrawString(s, X(x), Y(y));
		}
		public static void DrawAnchorString(Graphics g, string s, int x, int y, int w, int h, int anchor)
		{
			// With ANCHOR_WIDTH_CENTER set, the text centres on x + w/2 and the other bits are
			// ignored; h is not used.
			if ((anchor & ANCHOR_WIDTH_CENTER) != 0) { DrawAnchorString(g, s, x + w / 2, y, 2); return; }
			DrawAnchorString(g, s, x, y, anchor);
		}
		public static void DrawShadowString(Graphics g, string s, int x, int y) { DrawShadowString(g, s, x, y, DEFAULT_COLOR_WHITE, DEFAULT_COLOR_BLACK); }
		public static void DrawShadowString(Graphics g, string s, int x, int y, int color, int shadow)
		{
			// The shadow is drawn first, one pixel down and right, so the main colour covers it; g
			// keeps color set afterwards.
			g.SetColor(shadow);
			DrawStringEx(g, s, x + 1, y + 1, 1);
			g.SetColor(color);
			DrawStringEx(g, s, x, y, 1);
		}
		public static void FillString(Graphics g, string s, int x, int y, int color, bool fill, int back)
		{
			// The backing box starts one font size above y, spans the string's width and is the
			// font size plus two tall; only its position is offset.
			if (fill) { g.SetColor(back); FillRectEx(g, x, y - g.GetFontSize(), g.StringWidth(s), g.GetFontSize() + 2); }
			g.SetColor(color);
			DrawStringEx(g, s, x, y, 1);
		}

		public static void FillRectEx(Graphics g, int x, int y, int w, int h) { g.FillRect(X(x), Y(y), w, h); }
		/// <summary>
		/// Sets the colour on g first, and the colour stays in effect for later draws.
		/// </summary>
		public static void FillRectEx(Graphics g, int x, int y, int w, int h, int r, int gr, int b) { g.SetColor(r, gr, b); FillRectEx(g, x, y, w, h); }
		public static void DrawRectEx(Graphics g, int x, int y, int w, int h) { g.DrawRect(X(x), Y(y), w, h); }
		public static void DrawLineEx(Graphics g, int x1, int y1, int x2, int y2) { g.DrawLine(X(x1), Y(y1), X(x2), Y(y2)); }
		/// <summary>
		/// Sets the line's colour on g, which stays set afterwards.
		/// </summary>
		public static void DrawLineEx(Graphics g, Line line) { g.SetColor(line.color); DrawLineEx(g, line.x1, line.y1, line.x2, line.y2); }
	}
}
