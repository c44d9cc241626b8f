using System;
using resource;

namespace script
{
	public class KnowEffect
	{
		public const int SCR_COMMAND = 0;
		public const int SCR_PARAM_1 = 1;
		public const int SCR_PARAM_2 = 2;
		public const int MOVE_SCR_COMIC = SerialEvent.MOVE_COMIC;

		public string name_;
		// 0 normal, 1 end announced, 2 wish to go on is low
		public int effectType_;
		// SerialEvent term rows (no publisher terms) and move rows
		public int[][] termScr_;
		public int[][] moveScr_;

		public bool CheckExEffect(Comic comic)
		{
			return SerialEvent.TermAnalysis(null, termScr_, null, comic, null);
		}
	}
}
