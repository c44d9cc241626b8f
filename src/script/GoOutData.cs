using System;

namespace script
{
	public class GoOutData
	{
		public int ID;
		public string name_;
		public int cost_;
		public int costTime_;
		public int playNum;
		public int background_;
		// effect of the outing: type as EventWindow.goOutExeType_ (0 money, 1 stamina, 2 knowledge, 3 stage level, 4 theme level), theme/stage index, amount
		public int exeType_;
		public int exeTypeId_;
		public int exePoint_;
	}
}
