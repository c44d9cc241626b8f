// Stand-in for the framework's canvas (bririlin.unity.ui.Canvas): soft-key labels and the key
// state that the host feeds each frame.
namespace bririlin.unity.ui
{
	public class Canvas
	{
		private static Canvas instance_;
		private int pressed_;
		private int held_;
		private readonly string[] softLabel_ = new string[4];

		public static Canvas GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new Canvas();
			}
			return instance_;
		}

		/// <summary>Host: the keys pressed this frame and the keys held.</summary>
		public void SetKeyState(int pressed, int held)
		{
			pressed_ = pressed;
			held_ = held | pressed;
		}

		public bool CheckKeyState(int bit) { return (held_ & bit) != 0; }
		public bool CheckKeyPressed(int bit) { return (pressed_ & bit) != 0; }

		public void SetSoftLabel(string left, string right) { SetSoftLabel(left, right, null, null); }

		public void SetSoftLabel(string left, string right, string left2, string right2)
		{
			softLabel_[0] = left;
			softLabel_[1] = right;
			softLabel_[2] = left2;
			softLabel_[3] = right2;
		}

		public string[] GetSoftLabel() { return softLabel_; }
	}
}
