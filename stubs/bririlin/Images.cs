// Stand-in for the framework's images, image sets and offscreens (bririlin.unity.graphics).
// There is no art: every image is a blank placeholder of a fixed size.
using bririlin.unity.ui;

namespace bririlin.unity.graphics
{
	public class Image
	{
		public int id;
		public int width;
		public int height;
		public Offscreen offscreen;

		public Image(int id, int width, int height)
		{
			this.id = id;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>A numbered set of images; each number hands out a blank placeholder.</summary>
	public class ImageSet
	{
		public const int PLACEHOLDER_SIZE = 32;
		private readonly System.Collections.Generic.Dictionary<int, Image> images_ = new System.Collections.Generic.Dictionary<int, Image>();

		public Image GetImg(int index)
		{
			Image img;
			if (!images_.TryGetValue(index, out img))
			{
				img = new Image(index, PLACEHOLDER_SIZE, PLACEHOLDER_SIZE);
				images_[index] = img;
			}
			return img;
		}
	}

	/// <summary>An image drawn by a render method each time it is drawn.</summary>
	public class Offscreen
	{
		public delegate bool RenderMethod(Graphics g, Offscreen offscreen);
		/// <summary>Answers the offscreen's size {width, height}.</summary>
		public delegate int[] GetLayoutMethod();

		private RenderMethod render_;
		private GetLayoutMethod layout_;
		private readonly Graphics graphics_ = new Graphics();

		public Image Image { get; private set; }

		public static Offscreen CreateOffscreen(RenderMethod render, object owner, GetLayoutMethod layout, int flags)
		{
			Offscreen o = new Offscreen { render_ = render, layout_ = layout };
			o.Image = new Image(-1, 0, 0) { offscreen = o };
			return o;
		}

		/// <summary>The recording of the last render.</summary>
		public Graphics GetGraphics() { return graphics_; }

		public void Clear(int color)
		{
			graphics_.Reset();
		}

		internal void Render()
		{
			if (layout_ != null)
			{
				int[] size = layout_();
				Image.width = size[0];
				Image.height = size[1];
			}
			render_(graphics_, this);
		}
	}
}
