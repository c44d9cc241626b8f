using System;
using main;
using mySystem.ui;
using bririlin.unity.ui;

namespace objects
{
	// a moving icon: part (sx, sy, w, h) of a common image that moves by (dx, dy) a step for life steps
	public class ObjectBase
	{
		private int img_, sx_, sy_, w_, h_, x_, y_, dx_, dy_, life_;

		public ObjectBase(int img, int sx, int sy, int w, int h, int x, int y, int dx, int dy, int life)
		{
			img_ = img; sx_ = sx; sy_ = sy; w_ = w; h_ = h;
			x_ = x; y_ = y; dx_ = dx; dy_ = dy; life_ = life;
		}

		public bool Process()
		{
			x_ += dx_;
			y_ += dy_;
			return --life_ <= 0;
		}

		public void Draw(Graphics g)
		{
			GraphicsEx.DrawImageEx(g, AppData.GetInstance().commonImg.GetImg(img_), x_, y_, sx_, sy_, w_, h_);
		}
	}
}
