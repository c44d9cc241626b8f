// Stand-in for the framework's utilities: texts (BririlinText), language, log, settings,
// touch options and the sound output.
using System;
using System.Collections.Generic;

namespace bririlin.unity.util
{
	public static class BririlinText
	{
		/// <summary>The text with &lt;0&gt;, &lt;1&gt;... replaced by args: one value, or a string split on tabs.</summary>
		public static string LT(string text)
		{
			return text;
		}

		public static string LT(string text, object args)
		{
			string[] parts = args is string ? ((string)args).Split('\t') : new string[] { "" + args };
			for (int i = 0; i < parts.Length; i++)
			{
				text = text.Replace("<" + i + ">", parts[i]);
			}
			return text;
		}
	}

	public static class Language
	{
		private static bool english_;

		public static bool English() { return english_; }
		public static void SetEnglish(bool english) { english_ = english; }
	}

	public static class Log
	{
		public static void Info(string text) { Info(text, null); }
		public static void Info(string text, object tag) { Console.Error.WriteLine(text); }
		public static void Info(Exception e) { Console.Error.WriteLine(e); }
	}
}

namespace bririlin.common.cfg
{
	public static class Config
	{
		public static bool DEBUG = false;
		public static bool DEBUG_FAST = false;
	}
}

namespace bririlin.unity.surface
{
	/// <summary>How a touch area answers: its kind flag, margins, drag steps and extra flags.</summary>
	public class TouchOption
	{
		public int kind;
		public int[] margin = new int[4];
		public int dragX;
		public int dragY;
		public int flag;
		public bool drag;

		public static TouchOption Create(int kind) { return new TouchOption { kind = kind }; }
		public static TouchOption Drag(int dx, int dy) { return new TouchOption { drag = true, dragX = dx, dragY = dy }; }

		public TouchOption Margin(int left, int top, int right, int bottom)
		{
			margin = new int[] { left, top, right, bottom };
			return this;
		}

		public TouchOption Flag(int flag)
		{
			this.flag = flag;
			return this;
		}
	}
}

namespace bririlin.unity.sound
{
	/// <summary>Sound output is a device: this stand-in only remembers what plays.</summary>
	public class SoundManager
	{
		public int bgm = -1;
		public bool bgmLoop;
		public readonly List<int> playedSe = new List<int>();
		/// <summary>Each start of a BGM: a change of BGM or a replay.</summary>
		public readonly List<int> playedBgm = new List<int>();

		public void PlayBgm(int id, bool loop)
		{
			if (id != bgm) playedBgm.Add(id);
			bgm = id;
			bgmLoop = loop;
		}
		public void StopBgm() { bgm = -1; }
		public void PlaySe(int id) { playedSe.Add(id); }
		/// <summary>Plays the remembered BGM again (after the app's return from a pause).</summary>
		public void Replay(int n) { if (0 <= bgm) playedBgm.Add(bgm); }
	}
}
