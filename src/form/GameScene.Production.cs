/*
 * Animates and draws two small crowd scenes shown during production: readers who walk in and
 * comment, and a two-person meeting where speech balloons alternate. It also holds the field's
 * zoom and its scaled touch, drag and pinch input. Each person is an int row indexed by
 * READER_KEY_* slots. Init* builds the rows, Pro* advances them one frame per call, and Draw*
 * renders them through the shared DrawProduction. The zoom is a percentage kept in ap_.scale_, and
 * touch and drag conversions multiply or divide by it.
 */
using bririlin.unity.surface;
using bririlin.unity.ui;
using main;
using mySystem.ui;
using objects;
using resource;

namespace form
{
	public partial class GameScene : MyFormBase
	{
		private const int SCALE_MIN = 100;
		private const int SCALE_MAX = 200;
		private const int COMMENT_FRAME = 90;

		/// <summary>
		/// Slots not set here (state, animation, comment timer) start at 0 in the new array, so a
		/// fresh row is walking and free to speak; comment -1 means no balloon.
		/// </summary>
		private int[] NewProductionRow(int id, int human, int posX, int frame)
		{
			int[] r = new int[READER_KEY_END];
			r[READER_KEY_ID] = id;
			r[READER_KEY_HUMAN] = human;
			r[READER_KEY_POSX] = posX;
			r[READER_KEY_FRAME] = frame;
			r[READER_KEY_COMMENT] = -1;
			return r;
		}

		// Readers walk in from the left (type 0) or the right (type 1) and stand under the field.
		public void InitReader(int type)
		{
			readerData = new java.util.Vector<int[]>();
			for (int i = 0; i < 4; i++)
			{
				readerData.AddElement(NewProductionRow(i, AppData.Random(4), type == 0 ? -40 - i * 40 : 260 + i * 40, 0));
			}
		}

		// The author (human 0) and the editor (human 1) take turns; type picks who speaks first.
		public void InitMeeting(int type)
		{
			meetingData = new java.util.Vector<int[]>();
			// ProMeeting lets id 0 speak when frame % 160 is 0 and id 1 when it is 80. Type 0
			// starts at 0, so the editor speaks first at frame 80. An odd type starts at 80, so
			// frame 160 comes first and the author speaks first.
			meetingData.AddElement(NewProductionRow(0, 0, 50, (type % 2) * 80));
			meetingData.AddElement(NewProductionRow(1, 1, 150, (type % 2) * 80));
		}

		/// <summary>
		/// Counts a shown balloon down and hides it at zero. A new comment starts only when no
		/// timer runs, so each balloon lasts COMMENT_FRAME frames and the frame that clears one
		/// never starts another.
		/// </summary>
		private void ProComment(int[] r, bool speak, int count)
		{
			if (0 < r[READER_KEY_COM_FRAME])
			{
				r[READER_KEY_COM_FRAME]--;
				if (r[READER_KEY_COM_FRAME] == 0)
				{
					r[READER_KEY_COMMENT] = -1;
				}
			}
			else if (speak)
			{
				r[READER_KEY_COMMENT] = AppData.Random(count);
				r[READER_KEY_COM_FRAME] = COMMENT_FRAME;
			}
		}

		public void ProReader()
		{
			if (readingProduction_ == 599)
			{
				InitReader(readingProductionType_);
			}
			for (int i = 0; i < readerData.Size(); i++)
			{
				int[] r = readerData.ElementAt(i);
				r[READER_KEY_FRAME]++;
				if (r[READER_KEY_STATE] == 0)
				{
					// d is the distance to the slot at x = 16 + 56*id, covered at most 2 per
					// frame. Both start sides give an even d, so the walk lands exactly on 0:
					// reader 0 from the left goes -40 to 16, d = 56, 28 frames.
					int d = 16 + r[READER_KEY_ID] * 56 - r[READER_KEY_POSX];
					r[READER_KEY_POSX] += AppData.Clamp(d, -2, 2);
					r[READER_KEY_ANIME] = r[READER_KEY_FRAME] / 8 % 2;
					if (d == 0)
					{
						r[READER_KEY_STATE] = 1;
						r[READER_KEY_ANIME] = 0;
					}
				}
				else
				{
					// A standing reader starts a comment with a 1 in 60 chance on each frame with
					// no balloon.
					ProComment(r, AppData.Random(60) == 0, commentList.Length);
				}
			}
		}

		public void ProMeeting()
		{
			for (int i = 0; i < meetingData.Size(); i++)
			{
				int[] r = meetingData.ElementAt(i);
				r[READER_KEY_FRAME]++;
				ProComment(r, r[READER_KEY_FRAME] % 160 == r[READER_KEY_ID] * 80, commentList2.Length);
			}
		}

		private void DrawProduction(Graphics g, java.util.Vector<int[]> data, string[] comments, int[] heads, int[] bodies, int plusX)
		{
			int y = 150 - plusX * 20;
			for (int i = 0; i < data.Size(); i++)
			{
				int[] r = data.ElementAt(i);
				int h = r[READER_KEY_HUMAN];
				int x = r[READER_KEY_POSX];
				// the face's head is anchored at its bottom: its top stays at y, under the balloon
				Human.DrawHuman(g, 2, r[READER_KEY_ANIME], heads[h], bodies[h], x, y + 16);
				if (0 <= r[READER_KEY_COMMENT])
				{
					string s = LT(comments[r[READER_KEY_COMMENT]]);
					int bw = g.StringWidth(s) + 8;
					// The balloon is the text width plus 8, centred on x + 12 and kept inside
					// 0..240. For example, x = 16 and bw = 60 gives -2, pulled to 0.
					int bx = AppData.Clamp(x + 12 - bw / 2, 0, 240 - bw);
					AppData.DrawBox(g, bx, y - 22, bw, 17);
					g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
					GraphicsEx.DrawAnchorString(g, s, bx + bw / 2, y - 8, 2);
				}
			}
		}

		public void DrawReader(Graphics g, int plusX)
		{
			int[] ids = { 0, 1, 2, 3 };
			DrawProduction(g, readerData, commentList, ids, ids, plusX);
		}

		public void DrawMeeting(Graphics g, int plusX)
		{
			Comic comic = (Comic)ap_.comicList_.ElementAt(meetingProductionType_);
			// Both people start with the player's looks; when the comic has a publisher, human 1
			// takes that publisher's head and body.
			int[] heads = { ap_.player.headID_, ap_.player.headID_ };
			int[] bodies = { ap_.player.bodyID_, ap_.player.bodyID_ };
			if (0 <= comic.publisherIndex_)
			{
				script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][comic.publisherIndex_];
				heads[1] = pub.headID_;
				bodies[1] = pub.bodyID_;
			}
			DrawProduction(g, meetingData, commentList2, heads, bodies, plusX);
		}

		/// <summary>
		/// Keeps the last threshold, in list order, crossed since the previous call and shows it
		/// for 150 counts: old 900, new 1200 and thresholds 1000 and 5000 give 1000. Storing the
		/// total afterwards stops one crossing from firing twice.
		/// </summary>
		private void CheckComicAchieve(Comic comic)
		{
			for (int i = 0; i < comicSaleAchieveList_.Length; i++)
			{
				if (oldComicSaleAllNum_ < comicSaleAchieveList_[i] && comicSaleAchieveList_[i] <= comic.comicSaleAllNum_)
				{
					comicSaleAchieveValue_ = comicSaleAchieveList_[i];
					comicSaleAchieveCount_ = 150;
				}
			}
			oldComicSaleAllNum_ = comic.comicSaleAllNum_;
		}

		public void SetScale(int scale)
		{
			ap_.scale_ = AppData.Clamp(scale, SCALE_MIN, SCALE_MAX);
			ColMapBBox();
		}

		private int[] GetLayoutMethod()
		{
			return new int[] { view_.GetGameWidth(), view_.GetGameHeight() };
		}

		// An area drawn in the zoomed field: its place on the field (offset, less the camera) times the scale.
		private void AddTouchListExScale(int kind, int x, int y, int w, int h, int id, TouchOption opt)
		{
			int[] off = GraphicsEx.GetOffSetPos();
			int s = ap_.scale_;
			AddTouchList(kind, (x + off[0] - ap_.mainCamera_.x) * s / 100, (y + off[1] - ap_.mainCamera_.y) * s / 100, w * s / 100, h * s / 100, id, opt);
		}

		protected override void OnTouchSelect(int n)
		{
			touchSelectValue_ = n;
			view_.PressKey(1048576);
		}

		protected override void OnDrag(int dx, int dy, bool on)
		{
			touchDragCamera_ = on;
			if (on)
			{
				focusCameraFlag_ = false;
				// Straight to the dragged place (no easing), kept inside the camera's min/max area as CenterCamera keeps it.
				GraphicsEx.CenterCamera(ap_.mainCamera_, new mySystem.lib.geom.Vector2D((ap_.mainCamera_.x + 120 - dx * 100 / ap_.scale_) * 4096,
					(ap_.mainCamera_.y + 120 - dy * 100 / ap_.scale_) * 4096), 240, 240, int.MaxValue, 1);
			}
		}

		protected override void OnPinch(int n)
		{
			// The pinch total may run PINCH_SCALE_PADDING past each limit while the applied scale
			// stays clamped, so after overshooting, pinching back first unwinds the padding before
			// the zoom moves.
			pinchScaleValue_ = AppData.Clamp(pinchScaleValue_ + n, SCALE_MIN - PINCH_SCALE_PADDING, SCALE_MAX + PINCH_SCALE_PADDING);
			SetScale(pinchScaleValue_);
		}
	}
}
