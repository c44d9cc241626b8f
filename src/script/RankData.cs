using System;
using java.util;

namespace script
{
	public class RankData
	{
		public int mode_;
		public int rank_;
		public string name_;
		// term rows {0 always | 1 a comic sold p[1] | 2 a publisher's confidence p[1]}
		public int[][] termScr_;
		// move rows {1 dataList_ effect (CreateNewFind) | 3 stage | 4 theme, index}
		public int[][] moveScr_;

		public void GetList(Vector list, int type)
		{
			foreach (int[] p in moveScr_)
			{
				if (p[0] == type)
				{
					list.AddElement(new int[] { p[1] });
				}
			}
		}
	}
}
