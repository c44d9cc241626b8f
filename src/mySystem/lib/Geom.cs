/*
 * Simple mutable holders for integer points, rectangles, coloured line segments and sprite pieces,
 * all with public fields. Vector2D copies by value: the copy constructor and Copy take the
 * source's numbers at call time, and later changes to either vector don't reach the other.
 */
namespace mySystem.lib.geom
{
	public class Vector2D
	{
		public int x;
		public int y;

		public Vector2D() { }

		public Vector2D(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// The new vector takes v's values now and does not follow later changes to v; v must not
		/// be null.
		/// </summary>
		public Vector2D(Vector2D v) : this(v.x, v.y) { }

		public void SetPos(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void Copy(Vector2D v)
		{
			x = v.x;
			y = v.y;
		}

		public void Mul(int k)
		{
			x *= k;
			y *= k;
		}
	}

	public class Rectangle
	{
		public int x;
		public int y;
		public int w;
		public int h;

		public Rectangle(int x, int y, int w, int h)
		{
			Set(x, y, w, h);
		}

		public void Set(int x, int y, int w, int h)
		{
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}
	}

	public class Line
	{
		public int x1, y1, x2, y2;
		public int color;

		public Line(int x1, int y1, int x2, int y2, int color)
		{
			this.x1 = x1;
			this.y1 = y1;
			this.x2 = x2;
			this.y2 = y2;
			this.color = color;
		}
	}
}

namespace mySystem.lib.graphics
{
	/// <summary>A piece of an image set: the image number, its drawing offset and its size.</summary>
	public class MySprite
	{
		public int imageID;
		public int x;
		public int y;
		public int w;
		public int h;

		/// <summary>
		/// Sprite tables keep these instances in static arrays, so writing a field changes every
		/// later draw that uses that entry.
		/// </summary>
		public MySprite(int imageID, int x, int y, int w, int h)
		{
			this.imageID = imageID;
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}
	}
}
