/*
 * Keeps hit areas for taps, drags and pinches and turns a hit into a key press or a virtual
 * callback. Areas gather in a pending list while a subclass draws, and AttachTouchList copies them
 * into the live list that Tap, Drag and Pinch search. Draw empties the live list, so no area
 * answers until the next attach. A drag lasts while Drag keeps being called between Updates, and
 * the first Update without a call ends it through OnDrag(0, 0, false).
 */
using System.Collections.Generic;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using mySystem.ui;

namespace form
{
	public class MyFormBase : bririlin.unity.form.FormBase
	{
		private class TouchArea
		{
			public int kind, x, y, w, h, id;
			public TouchOption opt;
		}

		// Row of the top window's list picked by a tap on id 3 << 16 | row; the window's FocusPro takes it and sets -1.
		public static int touchRow_ = -1;

		public Canvas gc_;
		public Canvas canvas_;
		public surface.GameView view_;
		public int update_;
		public int draw_;
		private int myNum_;
		private Graphics g_;
		/// <summary>
		/// Areas gather here until ResetTouchList, and liveList_ gets a copy, so adding areas after
		/// the attach does not change what is hit-tested.
		/// </summary>
		private List<TouchArea> touchList_ = new List<TouchArea>();
		private List<TouchArea> liveList_ = new List<TouchArea>();
		private bool dragging_;
		private bool dragged_;

		public MyFormBase(int formId)
		{
			gc_ = Canvas.GetInstance();
			canvas_ = gc_;
			view_ = surface.GameView.GetInstance();
		}

		public void SetMyNum(int num) { myNum_ = num; }
		public int GetMyNum() { return myNum_; }

		public static string LT(string text) { return BririlinText.LT(text); }
		public static string LT(string text, object args) { return BririlinText.LT(text, args); }

		public override bool Update()
		{
			update_++;
			if (dragging_ && !dragged_)
			{
				dragging_ = false;
				OnDrag(0, 0, false);
			}
			dragged_ = false;
			return true;
		}

		public override void Draw(Graphics g)
		{
			draw_++;
			g_ = g;
			liveList_.Clear();
		}

		public void AddTouchList(int kind, int x, int y, int w, int h, int id)
		{
			AddTouchList(kind, x, y, w, h, id, null);
		}

		public void AddTouchList(int kind, int x, int y, int w, int h, int id, TouchOption opt)
		{
			touchList_.Add(new TouchArea { kind = kind, x = x, y = y, w = w, h = h, id = id, opt = opt });
		}

		/// <summary>
		/// Shifts the area by the window offset and by the graphics origin of the last Draw (0
		/// before any Draw), so x and y are given relative to the window.
		/// </summary>
		public void AddTouchListEx(int kind, int x, int y, int w, int h, int id, TouchOption opt)
		{
			int[] off = GraphicsEx.GetOffSetPos();
			int ox = g_ != null ? g_.GetOriginX() : 0;
			int oy = g_ != null ? g_.GetOriginY() : 0;
			AddTouchList(kind, x + off[0] + ox, y + off[1] + oy, w, h, id, opt);
		}

		public void AttachTouchList(Graphics g) { liveList_ = new List<TouchArea>(touchList_); }
		public void ResetTouchList() { touchList_.Clear(); }

		/// <summary>
		/// The search runs from the last added area, so the one drawn on top wins. A drag search
		/// ignores x and y and returns the first kind 17 area marked drag. A tap test widens the
		/// box by the margins (left, top, right, bottom), so x 10, w 20 and margins of 2 accept 8
		/// &lt;= x &lt; 32.
		/// </summary>
		private TouchArea FindTouch(int x, int y, bool drag)
		{
			for (int i = liveList_.Count - 1; i >= 0; i--)
			{
				TouchArea a = liveList_[i];
				if (drag)
				{
					if (a.kind == 17 && a.opt != null && a.opt.drag) return a;
					continue;
				}
				if (a.opt != null && a.opt.drag) continue;
				int[] m = a.opt != null ? a.opt.margin : new int[4];
				if (a.x - m[0] <= x && x < a.x + a.w + m[2] && a.y - m[1] <= y && y < a.y + a.h + m[3]) return a;
			}
			return null;
		}

		// A tap at (x, y): the topmost live area that is not drag-only answers; returns its kind, or -1.
		public int Tap(int x, int y)
		{
			TouchArea a = FindTouch(x, y, false);
			if (a == null) return -1;
			// The high 16 bits of the id pick the action and the low 16 bits its number, so id 1
			// << 16 | 5 presses key 32. Any other high value only returns the kind.
			int n = a.id & 0xffff;
			switch (a.id >> 16)
			{
				case 1: view_.PressKey(1 << n); break;
				case 2: OnTouchSelect(n); break;
				case 3: touchRow_ = n; view_.PressKey(1048576); break;
			}
			return a.kind;
		}

		public int Drag(int dx, int dy)
		{
			TouchArea a = FindTouch(0, 0, true);
			if (a == null) return -1;
			dragging_ = true;
			dragged_ = true;
			OnDrag(dx, dy, true);
			return a.kind;
		}

		public int Pinch(int n)
		{
			TouchArea a = FindTouch(0, 0, true);
			if (a == null) return -1;
			OnPinch(n);
			return a.kind;
		}

		protected virtual void OnTouchSelect(int n) { }
		protected virtual void OnDrag(int dx, int dy, bool on) { }
		protected virtual void OnPinch(int n) { }
	}
}
