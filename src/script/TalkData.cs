/*
 * Holds a list of talk lines.
 */
using System;

namespace script
{
	public class TalkData
	{
		public string[] talkList;
	}
}
