/*
 * Room is one cell of the studio grid. Its constructor turns grid x, y into an isometric screen
 * origin and fills in type settings and fixed objects from TYPE_INFO. Draw and the wall methods
 * paint the floor tile and walls, each wall in two halves. Type 20, or a type not in the table,
 * keeps floor -1 and draws nothing.
 */
using System;
using main;
using mySystem.ui;
using mySystem.lib.geom;
using mySystem.lib.graphics;
using bririlin.unity.ui;

namespace objects
{
	public class Room
	{
		// per room type: {type, attribute, floor, name index, then objects as def, type, x, y, angle}
		private static readonly int[][] TYPE_INFO = {
			new int[] { 1, 2, 0, 1, 0, 0, 60, 20, 1, 1, 0, 110, 50, 0, 2, 1, 150, 25, 1 },
			new int[] { 2, 2, 1, 3, 1, 1, 90, 40, 0, 2, 4, 150, 25, 1 },
			new int[] { 3, 4, 2, 4, 0, 2, 40, 30, 1, 0, 2, 110, 45, 1, 2, 6, 150, 25, 1 },
			new int[] { 19, 0, 0, 2, 0, 1, 60, 20, 1, 2, 2, 150, 25, 1, 2, 36, 40, 50, 0 },
			new int[] { 20, 0, -1, 0 },
			new int[] { 21, 0, 0, 2, 0, 1, 60, 20, 1, 2, 37, 150, 25, 1, 4, 1, 100, 10, 0 },
		};
		// index 0 open, 1 wall (AppData.UpdateWall)
		public static MySprite[] wallLeftList = { new MySprite(10, 0, -63, 0, 0), new MySprite(10, 0, -63, 126, 126) };
		public static MySprite[] wallTopList = { new MySprite(11, 126, -63, 0, 0), new MySprite(11, 126, -63, 94, 110) };

		public int roomType_;
		public int attribute_;
		public int floorType_ = -1;
		public int roomNameIndex_;
		public int wallLeft_;
		public int wallTop_;
		public Vector2D pos_;
		public RoomObject[] obj_ = new RoomObject[0];

		public Room(int type, int x, int y)
		{
			roomType_ = type;
			// Isometric placement: each x step moves (94, 47) and each y step (-126, 63). Example:
			// x 1, y 1 gives (-32, 110).
			pos_ = new Vector2D(x * 94 - y * 94 - y * 32, y * 47 + x * 47 + y * 16);
			foreach (int[] t in TYPE_INFO)
			{
				if (t[0] != type) continue;
				attribute_ = t[1];
				floorType_ = t[2];
				roomNameIndex_ = t[3];
				// Each object takes five values after the four header values, so 19 values give
				// three objects.
				obj_ = new RoomObject[(t.Length - 4) / 5];
				for (int i = 0; i < obj_.Length; i++)
				{
					int k = 4 + i * 5;
					// The table order is def, type, x, y, angle, but the constructor takes the
					// angle before the position, so t[k + 4] goes third.
					obj_[i] = new RoomObject(t[k], t[k + 1], t[k + 4], pos_.x + t[k + 2], pos_.y + t[k + 3], i);
					// Desks in attribute-4 rooms start as MinValue; other desks hold MaxValue,
					// which Human.FindDesk treats as the author's desk.
					if (t[k] == 0) obj_[i].deskRegistNum_ = attribute_ == 4 ? int.MinValue : int.MaxValue;
				}
			}
			// Floored rooms start with wall sprite 1; others get 0, the zero-width open sprite.
			wallLeft_ = wallTop_ = floorType_ == -1 ? 0 : 1;
		}

		public void Draw(Graphics g, int x, int y)
		{
			if (floorType_ == -1) return;
			GraphicsEx.DrawImageEx(g, AppData.GetInstance().getFloorSetImg().GetImg(floorType_), x, y, 0, 0, 220, 110);
		}

		// under: the pass before the z-sort, which draws only the wall foot while walls are hidden (setting [8] == 2)
		public bool DrawWallTop(Graphics g, bool under) { return DrawWallTop(g, under, true) | DrawWallTop(g, under, false); }
		public bool DrawWallTop(Graphics g, bool under, bool left) { return DrawWall(g, under, wallTopList[wallTop_], !left); }
		public bool DrawWallLeft(Graphics g, bool under) { return DrawWallLeft(g, under, false) | DrawWallLeft(g, under, true); }
		public bool DrawWallLeft(Graphics g, bool under, bool right) { return DrawWall(g, under, wallLeftList[wallLeft_], right); }

		private bool DrawWall(Graphics g, bool under, MySprite s, bool second)
		{
			AppData ap = AppData.GetInstance();
			// Draws only in the pass that matches setting 8: the under pass when it is 2, the
			// normal pass otherwise. Open walls have width 0 and are skipped.
			if (floorType_ == -1 || s.w == 0 || under != (ap.systemSettingInfo_[8] == 2)) return false;
			// The second half starts at half width and takes the rest, so odd widths lose no
			// column. The under pass draws only the bottom 16 pixels.
			int o = second ? s.w / 2 : 0;
			int h = under ? 16 : s.h;
			GraphicsEx.DrawImageEx(g, ap.getFloorSetImg().GetImg(s.imageID), pos_.x + s.x + o, pos_.y + s.y + s.h - h, o, s.h - h, second ? s.w - o : s.w / 2, h);
			return true;
		}
	}
}
