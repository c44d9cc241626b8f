/*
 * Named entry with level (from 1), count and volume; LvUpTable holds eleven rising thresholds
 * ending at 99999.
 */
using System;

namespace script
{
	public class ComicData
	{
		public static int[] LvUpTable = { 10, 20, 40, 70, 110, 160, 220, 300, 400, 520, 99999 };

		public string name;
		public int Lv = 1;
		public int createNum;
		public int volume;

		public ComicData(string name, int volume)
		{
			this.name = name;
			this.volume = volume;
		}
	}
}
