using System;

namespace script
{
	public class TrophyData
	{
		public string name_;
		// dataList_ effect whose skills rise when the trophy is won (CreateNewFind)
		public int effectScr_;
		public int imgID_;
		public int getYear_;
		public int getMonth_;
		public int getDate_;
		public int getCompany_ = -1;
	}
}
