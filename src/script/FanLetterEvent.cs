/*
 * A queued fan letter that, when run, gives back stamina by its type, capped at the maximum, and
 * posts itself as a sub event.
 */
using System;
using bririlin.unity.util;
using main;
using resource;

namespace script
{
	public class FanLetterEvent
	{
		// stamina points a letter of each type gives back
		private static readonly int[] ADD_STAMINA = { 3, 5 };

		public int wait_;
		public int type_;
		public Comic comic_;
		public Publisher publisher_;
		public string text_;

		public void Execute()
		{
			AppData ap = AppData.GetInstance();
			Player p = ap.player;
			int add = ADD_STAMINA[type_];
			// Stamina is held at ten times the shown value, so type 1 adds 50, capped at total
			// skill 0 times 10.
			p.physicalPoint_ = Math.Min(p.physicalPoint_ + add * 10, p.GetTotalParam()[0] * 10);
			text_ += "\n" + BririlinText.LT("体力が<0>回復しました。", add);
			ap.subEvent.AddElement(EventWindow.CreateFanLetterEvent(-1, this));
		}
	}
}
