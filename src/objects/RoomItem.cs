/*
 * A bobbing icon drawn above its room object. Process advances a counter whose pass count cycles 0
 * to 7, and Draw shifts the icon vertically by BOB at that index.
 */
using System;
using main;
using mySystem.ui;
using mySystem.lib.counter;
using bririlin.unity.ui;

namespace objects
{
	// an item set on a room object; effectNum_ indexes AppData.dataList_
	public class RoomItem
	{
		/// <summary>
		/// Vertical offsets in pixels, one per pass.
		/// </summary>
		private static readonly int[] BOB = { 0, -1, -2, -1, 0, 1, 2, 1 };

		public int effectNum_;
		private RoomObject obj_;
		private Counter count_ = new Counter(4);

		public RoomItem(RoomObject obj, int effectNum)
		{
			obj_ = obj;
			effectNum_ = effectNum;
		}

		/// <summary>
		/// Width 4 with max 7 moves to the next bob frame every four calls, a 32-call cycle.
		/// </summary>
		public void Process() { count_.CountTypePassCountLoop(false, BOB.Length - 1); }

		public void Draw(Graphics g) { Draw(g, 0); }

		public void Draw(Graphics g, int dy)
		{
			GraphicsEx.DrawImageEx(g, AppData.GetInstance().commonImg.GetImg(15), obj_.pos_.x + 12, obj_.pos_.y - 16 + dy + BOB[count_.GetPassCount()], effectNum_ * 16, 0, 16, 16);
		}
	}
}
