/*
 * One ranking row: a name and an amount of money.
 */
using System;

namespace script
{
	public class RankingData
	{
		public string name_;
		public long money_;
	}
}
