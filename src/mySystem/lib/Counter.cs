namespace mySystem.lib.counter
{
	/// <summary>
	/// Counts frames: every time the count reaches the width given at construction, the pass
	/// count goes up by one and the count starts again.
	/// </summary>
	public class Counter
	{
		private readonly int width_;
		private int count_;
		private int pass_;

		public Counter(int width)
		{
			width_ = width;
		}

		public void Count()
		{
			count_++;
			if (width_ <= count_)
			{
				count_ = 0;
				pass_++;
			}
		}

		public void Reset()
		{
			count_ = 0;
			pass_ = 0;
		}

		public int GetPassCount() { return pass_; }

		/// <summary>On during even passes, off during odd ones.</summary>
		public bool GetFlag() { return pass_ % 2 == 0; }

		/// <summary>Counts one frame and answers the blink state.</summary>
		public bool BlinkCount()
		{
			Count();
			return GetFlag();
		}

		/// <summary>Counts one frame; the pass count runs 0..max and then starts again, or stays at max when once is set.</summary>
		public void CountTypePassCountLoop(bool once, int max)
		{
			Count();
			if (max < pass_)
			{
				pass_ = once ? max : 0;
			}
		}
	}
}
