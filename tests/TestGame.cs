using java.util;
using main;
using surface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Starts a new game as the host does and runs frames with keys fed to the Canvas.
	public static class TestGame
	{
		public static GameView Start()
		{
			AppData ap = AppData.GetInstance();
			ap.LoadData();
			ap.subEvent = new Vector();
			ap.popUpMessage = new Vector();
			ap.comicList_ = new Vector();
			ap.moveIcon_ = new Vector();
			ap.workWindow_ = null;
			GameView view = GameView.GetInstance();
			view.Start();
			return view;
		}

		// A started game with the opening windows run out of the way.
		public static GameView Quiet()
		{
			GameView view = Start();
			view.Update();
			AppData.GetInstance().subEvent = new Vector();
			AppData.GetInstance().popUpMessage = new Vector();
			return view;
		}

		public static void Press(GameView view, int keys)
		{
			view.PressKey(keys);
			view.Update();
		}

		public static void Frames(GameView view, int n)
		{
			for (int i = 0; i < n; i++) view.Update();
		}

		public static resource.EventWindow Top()
		{
			Vector v = AppData.GetInstance().subEvent;
			return v.Size() > 0 ? (resource.EventWindow)v.ElementAt(0) : null;
		}

		public const int SELECT = 1048576, BACK = 4194304, SOFT1 = 2097152, UP = 131072, DOWN = 524288, LEFT = 65536, RIGHT = 262144;
	}
}
