/*
 * Holds the player's ranking figures and weighs them into one score.
 */
using System;

namespace resource
{
	public class NetRank
	{
		public long maxMoney_;
		public long maxSaleNum_;
		public int comicRank_;
		public int openPlanNum_;
		public int createComicNum_;
		public int winningBonus_;
		public long clearBonus_;
		public long highScore;
		public long movieGuest_;
		public int moneyRank_;

		public long ColHighScore()
		{
			// With maxMoney_ 3 and comicRank_ 2 alone the score is 3000 + 200000 = 203000;
			// highScore is not part of the sum.
			return maxMoney_ * 1000 + maxSaleNum_ + comicRank_ * 100000L + openPlanNum_ * 50000L
				+ createComicNum_ * 10000L + winningBonus_ * 100000L + movieGuest_ + clearBonus_;
		}
	}
}
