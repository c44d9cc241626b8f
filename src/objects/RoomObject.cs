/*
 * Describes one placed object: its kind, variant, angle and position, with Sprite choosing from
 * static sprite tables by kind. Process animates the kinds other than items and facilities. While
 * a human watches the object (watchPlayerFlag_ 0), Process adds to the player's watch time and the
 * kind's experience, and Human sets and clears those flags. Draw and HitCheck both use the current
 * sprite's size, so the hit box follows the animation frame.
 */
using System;
using main;
using script;
using mySystem.ui;
using mySystem.lib.geom;
using mySystem.lib.counter;
using mySystem.lib.graphics;
using bririlin.unity.ui;

namespace objects
{
	// defType: 0 desk, 1 bed, 2 item/furniture, 3 chair, 4 facility, 5 TV/recycle, 6 trash, 7 other
	public class RoomObject
	{
		// objList[def][type][frame]; def 2 and 4 draw from itemDrawInfo / roomDrawInfo
		public static MySprite[][][] objList = {
			Types(20, 60, 45, 3, 1), Types(21, 80, 50, 3, 1), Types(22, 40, 40, 1, 1), Types(23, 24, 30, 3, 1),
			Types(24, 100, 80, 1, 1), Types(25, 40, 40, 2, 2),
			new MySprite[][] { new[] { new MySprite(26, 150, 60, 24, 24) }, new[] { new MySprite(26, 170, 70, 24, 24) }, new[] { new MySprite(26, 190, 80, 24, 24) }, new[] { new MySprite(26, 60, 90, 40, 30) } },
			Types(27, 40, 20, 1, 1),
		};
		public static MySprite[][] itemDrawInfo = Types(22, 40, 40, 38, 4);
		public static MySprite[] roomDrawInfo = Types(24, 100, 80, 1, 4)[0];
		public static MySprite[][] bedAnimeList = Types(30, 80, 50, 3, 3);
		private static readonly int[][] CHAIR_OFFSET = { new int[] { 0, -6 }, new int[] { 0, 6 }, new int[] { -4, 0 }, new int[] { 4, 0 } };

		public int defType;
		public int objType_;
		public int angle_;
		public int arrayID_;
		/// <summary>
		/// Used by desks: Room sets the start value, and Human.FindDesk writes a claiming
		/// assistant's id.
		/// </summary>
		public int deskRegistNum_ = int.MinValue;
		// 0 = yes: locked by a human heading for it / watched by a human
		public int watchLockFlag_ = 1;
		public int watchPlayerFlag_ = 1;
		public Vector2D pos_;
		public Counter animCount = new Counter(8);
		public RoomItem item_;

		/// <summary>
		/// Builds types by frames sprites of one image and size, each a separate instance with
		/// source 0,0.
		/// </summary>
		private static MySprite[][] Types(int img, int w, int h, int types, int frames)
		{
			MySprite[][] r = new MySprite[types][];
			for (int i = 0; i < types; i++)
			{
				r[i] = new MySprite[frames];
				for (int k = 0; k < frames; k++) r[i][k] = new MySprite(img, 0, 0, w, h);
			}
			return r;
		}

		public RoomObject(int def, int type, int angle, int x, int y, int id)
		{
			defType = def;
			objType_ = type;
			angle_ = angle;
			pos_ = new Vector2D(x, y);
			arrayID_ = id;
		}

		internal MySprite Sprite()
		{
			if (defType == 2) return itemDrawInfo[objType_][angle_];
			if (defType == 4) return roomDrawInfo[objType_];
			// Other kinds pick the frame from the pass count, which Process keeps within the frame
			// count.
			return objList[defType][objType_][animCount.GetPassCount()];
		}

		public void Draw(Graphics g) { Draw(g, false); }

		public void Draw(Graphics g, bool select)
		{
			MySprite s = Sprite();
			GraphicsEx.DrawImageEx(g, AppData.GetInstance().getFloorSetImg().GetImg(s.imageID), s, pos_.x, pos_.y);
			if (select)
			{
				g.SetColor(255, 255, 0);
				GraphicsEx.DrawRectEx(g, pos_.x, pos_.y, s.w, s.h);
			}
		}

		public bool HitCheck(int x, int y)
		{
			MySprite s = Sprite();
			return pos_.x <= x && x < pos_.x + s.w && pos_.y <= y && y < pos_.y + s.h;
		}

		// one clock step: animation, and experience for the object's kind while a human watches it
		public void Process()
		{
			if (defType != 2 && defType != 4)
			{
				// The width-8 counter moves on one frame every 8 calls and wraps after the last
				// frame.
				animCount.CountTypePassCountLoop(false, objList[defType][objType_].Length - 1);
			}
			// 0 means watched: Human.Arrive sets it, and Leave sets it back to 1.
			if (watchPlayerFlag_ != 0) return;
			AppData ap = AppData.GetInstance();
			ap.player.watchItemAllTime[defType][objType_]++;
			ObjectData d = ap.objData_[defType][objType_];
			// Experience rises by one a call up to the first value of the current level's row, and
			// stops once Lv reaches the table length.
			if (d.Lv < d.LvUpScr_.Length && d.materMaxExpCount_ < d.LvUpScr_[d.Lv][0]) d.materMaxExpCount_++;
		}

		/// <summary>
		/// Indexed by angle_, which must be 0 to 3.
		/// </summary>
		public int[] GetChairOffset() { return CHAIR_OFFSET[angle_]; }
	}
}
