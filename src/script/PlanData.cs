/*
 * Plain record of a plan: its name and attribute number.
 */
using System;

namespace script
{
	public class PlanData
	{
		public string name_;
		public int attribute_;
	}
}
