/*
 * An editorial department: its names, trust level (confidence_), deadlines, trophy flags and
 * scripted nomination and award rows. ColComicPoint scores a comic from its parameters and the
 * levels of its theme and stage. GetPointJudgment turns that score into a grade and a fee that
 * rises with confidence_.
 */
using System;
using bririlin.unity.util;
using main;
using resource;

namespace script
{
	public class Publisher
	{
		/// <summary>
		/// Point thresholds for grades 1 to 4; FEE has one entry for each grade 0..4.
		/// </summary>
		static readonly int[] POINT_LINE = { 300, 450, 600, 800 };
		static readonly int[] FEE = { 0, 0, 10, 20, 50 };

		public int ID;
		public string name;
		public string magazineName;
		public int headID_;
		public int bodyID_;
		public int confidence_;
		public int deadLine_;
		public int deadLinePlus_;
		// [0] weekday of release
		public int[] releaseDate_;
		public int noRequestModeFlag_ = 1;
		public int serialAutoDenial_ = 1;
		public int readOneAutoDenial_ = 1;
		public int visitCount_;
		public int visitWait_ = 2;
		public int maxSerialNum_ = 20;
		public int exeSerialNum_;
		// [0] newcomer prize, [1] first serial, [2] award; 1 open, 0 won
		public int[] getTrophyFlag_ = { 1, 1, 1 };
		public int addRoomFlag_;
		public int addExpFirstFlag_ = 1;
		public int commodityRatio_ = 40;
		public int nominatFlag_ = 1;
		public int[][] nominatTerm_, nominatOKMove_, nominatNGMove_;
		public string[] nominatTermStr_, nominatOKStr_, nominatNGStr_;
		public int[][] winningTerm_, winningOKMove_, winningNGMove_;
		public string[] winningTermStr_, winningOKStr_, winningNGStr_;

		public string GetName()
		{
			return BririlinText.LT("<0>編集部", magazineName);
		}

		public int ColComicPoint(Comic comic, bool flag)
		{
			AppData ap = AppData.GetInstance();
			int sum = 0;
			for (int i = 0; i < comic.param_.Length; i++)
			{
				sum += comic.param_[i];
			}
			// Worked case: parameters summing to 200, with theme Lv 3 and stage Lv 2, give 200 *
			// 15 / 10 = 300.
			return sum * (10 + ap.comTheme_[comic.setting_[1]].Lv + ap.comStage_[comic.setting_[2]].Lv) / 10;
		}

		// rousing 0 (an original brought in) is judged on four fifths of the point
		public int[] GetPointJudgment(int rousing, int point, Comic comic)
		{
			if (rousing == 0)
			{
				point = point * 4 / 5;
			}
			int grade = 0;
			// The grade is the number of thresholds the point reaches: 299 gives 0, 450 gives 2
			// and 800 or more gives 4. An original with point 500 is judged at 400, which gives
			// grade 1.
			while (grade < POINT_LINE.Length && POINT_LINE[grade] <= point)
			{
				grade++;
			}
			if (AppData.DEBUG_INFO)
			{
				AppData.debugComicStr_ += "point=" + point + " grade=" + grade + "\n";
			}
			// Fee = FEE[grade] * (2 + confidence_) / 2; grade 3 with confidence 2 gives 20 * 4 / 2
			// = 40.
			return new int[] { grade, FEE[grade] * (2 + confidence_) / 2 };
		}
	}
}
