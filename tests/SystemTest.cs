/*
 * Tests the drawing and utility layer on its own: GraphicsEx offset, camera and easing,
 * AppData.DrawNumImage, Counter, and the CanvasEx random and comma helpers. Positions are read
 * from the calls a Graphics records, and At returns the x and y of one call. GraphicsEx keeps its
 * offset and camera in static state, so tests that change them put them back in finally.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using bririlin.unity.ui;
using main;
using mySystem.lib.counter;
using mySystem.lib.geom;
using mySystem.ui;
using Xunit;

namespace Tests
{
	public class SystemTest
	{
		static int[] At(Graphics g, int i) { var c = g.GetCalls()[i]; return new[] { c.x, c.y }; }

		[Fact]
		public void OffsetAndCameraPlaceWhatGraphicsRecords()
		{
			var g = new Graphics();
			var img = AppData.GetInstance().commonImg.GetImg(1);
			try
			{
				GraphicsEx.SetOffsetPos(10, 20);
				// The offsets add up to (15, 25), and while it is in use the camera at (100, 50)
				// is taken off.
				GraphicsEx.AddOffSet(5, 5);
				GraphicsEx.SetCamera(new Vector2D(100, 50));
				GraphicsEx.UseCamera();
				GraphicsEx.DrawImageEx(g, img, 130, 80);
				GraphicsEx.DrawStringEx(g, "abcd", 100, 40, 1);
				GraphicsEx.DrawStringEx(g, "abcd", 100, 40, 2);
				GraphicsEx.DrawStringEx(g, "abcd", 100, 40, 4);
				GraphicsEx.UnuseCamera();
				GraphicsEx.DrawImageEx(g, img, 130, 80);
			}
			finally
			{
				GraphicsEx.SetOffsetPos(0, 0);
				GraphicsEx.UnuseCamera();
			}
			// The image lands at 130 - 100 + 15 = 45 and 80 - 50 + 25 = 55; the strings at (100,
			// 40) land at (15, 15).
			Assert.Equal(new[] { 45, 55 }, At(g, 0));
			Assert.Equal(new[] { 15, 15 }, At(g, 1));
			// Anchor 2 moves x left by 12 and anchor 4 by 24, half and all of the width given to
			// "abcd".
			Assert.Equal(new[] { 3, 15 }, At(g, 2));
			Assert.Equal(new[] { -9, 15 }, At(g, 3));
			// Without the camera only the offset applies: (145, 105).
			Assert.Equal(new[] { 145, 105 }, At(g, 4));
		}

		[Fact]
		public void CenterCameraEasesInsideAreaAndReportsArrival()
		{
			var cam = new Vector2D(0, 0);
			GraphicsEx.SetCameraMinMaxArea(0, 0, 1000, 1000);
			// A target of (500, 400) in 4096 units on a 240 view aims the corner at (380, 280);
			// divisor 10 moves a tenth of the way, 38 and 28.
			Assert.False(GraphicsEx.CenterCamera(cam, new Vector2D(500 * 4096, 400 * 4096), 240, 240, 1000, 10));
			Assert.Equal(38, cam.x);
			Assert.Equal(28, cam.y);
			bool there = false;
			for (int i = 0; i < 200 && !there; i++) there = GraphicsEx.CenterCamera(cam, new Vector2D(500 * 4096, 400 * 4096), 240, 240, 1000, 10);
			Assert.True(there);
			Assert.Equal(380, cam.x);
			Assert.Equal(280, cam.y);
			// With cap 200 and divisor 1, x goes from 380 to 580, while y aims at -620, is clamped
			// to 0, and moves 200 to 80.
			Assert.False(GraphicsEx.CenterCamera(cam, new Vector2D(2000 * 4096, -500 * 4096), 240, 240, 200, 1));
			Assert.Equal(580, cam.x);
			Assert.Equal(80, cam.y);
			for (int i = 0; i < 10; i++) GraphicsEx.CenterCamera(cam, new Vector2D(2000 * 4096, -500 * 4096), 240, 240, 200, 1);
			Assert.True(GraphicsEx.CenterCamera(cam, new Vector2D(2000 * 4096, -500 * 4096), 240, 240, 200, 1));
			// x stops at 760, which is 1000 less the 240 view, and true reports arrival.
			Assert.Equal(760, cam.x);
			Assert.Equal(0, cam.y);
		}

		[Theory]
		[InlineData("42", 3, 4, 30, 70)]
		[InlineData("1,234", 0, 2, 40, 80)]
		[InlineData("7", 0, 1, 10, 100)]
		public void DrawNumImagePadsAnchorsAndReturnsWidth(string num, int digits, int anchor, int width, int firstX)
		{
			var g = new Graphics();
			GraphicsEx.SetOffsetPos(0, 0);
			// Cells are 10 by 12. digits pads the cell count ("42" takes 3), and commas take no
			// cell ("1,234" takes 4). Anchor 4 ends at x 100, anchor 2 centres on it, and anchor 1
			// starts at it.
			int w = AppData.DrawNumImage(g, AppData.GetInstance().commonImg.GetImg(1), num, 100, 50, 1, 54, 10, 12, digits, anchor);
			Assert.Equal(width, w);
			Assert.Equal(width / 10, g.GetCalls().Count);
			for (int i = 0; i < width / 10; i++)
			{
				Assert.Equal(new[] { firstX + i * 10, 50 }, At(g, i));
				Assert.Equal(10, g.GetCalls()[i].w);
				Assert.Equal(12, g.GetCalls()[i].h);
			}
		}

		[Fact]
		public void CounterPassesFlagsAndLoops()
		{
			// Counter(3): two counts leave the passes at 0 with the flag true; the third passes
			// once and drops the flag.
			var c = new Counter(3);
			c.Count(); c.Count();
			Assert.Equal(0, c.GetPassCount());
			Assert.True(c.GetFlag());
			c.Count();
			Assert.Equal(1, c.GetPassCount());
			Assert.False(c.GetFlag());
			c.Reset();
			Assert.Equal(0, c.GetPassCount());

			var loop = new Counter(1);
			var once = new Counter(1);
			int[] seen = new int[4], held = new int[4];
			for (int i = 0; i < 4; i++)
			{
				// Without hold the pass count wraps after 2 (1, 2, 0, 1); with hold it stays at 2.
				loop.CountTypePassCountLoop(false, 2); seen[i] = loop.GetPassCount();
				once.CountTypePassCountLoop(true, 2); held[i] = once.GetPassCount();
			}
			Assert.Equal(new[] { 1, 2, 0, 1 }, seen);
			Assert.Equal(new[] { 1, 2, 2, 2 }, held);
		}

		[Fact]
		public void RandomRangesAndCommas()
		{
			var f = typeof(CanvasEx).GetField("rand_", BindingFlags.NonPublic | BindingFlags.Static);
			object old = f.GetValue(null);
			// Reflection swaps the private static rand_ for a seeded Random so the draws repeat,
			// and it is restored afterwards.
			f.SetValue(null, new Random(7));
			var gc = Canvas.GetInstance();
			try
			{
				var r = Enumerable.Range(0, 300).Select(i => CanvasEx.GetRandInt(gc, 3)).ToList();
				// GetRandInt with 3 gives 0 to 2, and GetRand gives 2 to 5 inclusive whichever
				// order the bounds come in.
				Assert.Equal(new[] { 0, 1, 2 }, r.Distinct().OrderBy(x => x));
				var a = Enumerable.Range(0, 300).Select(i => CanvasEx.GetRand(gc, 5, 2)).ToList();
				var b = Enumerable.Range(0, 300).Select(i => CanvasEx.GetRand(gc, 2, 5)).ToList();
				Assert.Equal(new[] { 2, 3, 4, 5 }, a.Distinct().OrderBy(x => x));
				Assert.Equal(new[] { 2, 3, 4, 5 }, b.Distinct().OrderBy(x => x));
			}
			finally { f.SetValue(null, old); }
			var culture = CultureInfo.CurrentCulture;
			try
			{
				// German culture groups digits with dots, yet CommaSeparate still uses commas.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				Assert.Equal("1,234,567", CanvasEx.CommaSeparate(1234567));
				Assert.Equal("999", CanvasEx.CommaSeparate(999));
				Assert.Equal("0", CanvasEx.CommaSeparate(0));
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}
	}
}
