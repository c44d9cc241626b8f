/*
 * Plain record of one assistant: name, pay, level, parameters and their maxima.
 */
using System;

namespace script
{
	public class AssistantData
	{
		public string name;
		public int pay_;
		public int Lv_;
		public int[] param_;
		public int[] maxParam;
	}
}
