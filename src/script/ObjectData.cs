using System;

namespace script
{
	public class ObjectData
	{
		public string name;
		public int Lv;
		public int materMaxExpCount_;
		// rows per level: {experience needed, cost}
		public int[][] LvUpScr_;

		public ObjectData(string name, int[][] lvUpScr)
		{
			this.name = name;
			LvUpScr_ = lvUpScr;
		}
	}
}
