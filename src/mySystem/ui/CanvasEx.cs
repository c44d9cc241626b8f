/*
 * Static helpers that pass key queries to the given Canvas, draw numbers from one shared Random,
 * format numbers with thousands separators and log dialog text instead of showing it. The random
 * helpers ignore their canvas argument.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace mySystem.ui
{
	public class CanvasEx
	{
		private static Random rand_ = new Random();

		public static bool GetKeyD(Canvas canvas, int bit) { return canvas.CheckKeyPressed(bit); }
		public static bool GetKeyA(Canvas canvas, int bit) { return canvas.CheckKeyState(bit); }

		// 0 .. n-1
		public static int GetRandInt(Canvas canvas, int n) { return n <= 0 ? 0 : rand_.Next(n); }

		// a .. b inclusive, either order
		public static int GetRand(Canvas canvas, int a, int b) { return rand_.Next(Math.Min(a, b), Math.Max(a, b) + 1); }

		/// <summary>
		/// The invariant culture fixes the separator as a comma whatever the machine settings are,
		/// so 1234567 becomes 1,234,567.
		/// </summary>
		public static string CommaSeparate(long value) { return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture); }

		public static void ShowDialog(string title, string text) { Log.Info(title + " " + text); }
	}
}
