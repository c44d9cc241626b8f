using System;
using bririlin.unity.ui;

namespace mySystem.ui
{
	public class TextLayout
	{
		// Wraps text to the width and draws the lines that fit the height at absolute x, y.
		public static void Draw(Graphics g, string text, int x, int y, float w, float h, int color, int lineSpace, int anchor)
		{
			g.SetColor(color);
			int lineH = g.GetFontSize() + lineSpace;
			string line = "";
			int cy = y;
			foreach (char c in text + "\n")
			{
				if (c != '\n' && g.StringWidth(line + c) <= w) { line += c; continue; }
				if (cy + lineH > y + h && cy != y) return;
				g.DrawString(line, x, cy);
				cy += lineH;
				line = c == '\n' ? "" : c.ToString();
			}
		}
	}
}
