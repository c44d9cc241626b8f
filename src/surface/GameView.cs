/*
 * A Unity component that starts the game and drives it each frame. Start makes a new Player, sets
 * the load flag and makes the game scene the current form. Update passes the keys gathered since
 * the last frame to the Canvas and runs one FormManager frame into a Graphics that is reset first.
 * Tap, Drag and Pinch go to the current form and store the touch kind it returns, which
 * CheckFirstTouch reports during the next Update.
 */
using bririlin.unity.form;
using bririlin.unity.ui;
using main;

namespace surface
{
	public class GameView : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Holds the GameView built most recently; the constructor sets it.
		/// </summary>
		private static GameView instance_;
		private int width_ = 240;
		private int height_ = 320;
		private int pressed_;
		private int held_;
		private int touchKind_ = -1;
		private int firstTouchKind_ = -1;
		private Graphics g_ = new Graphics();

		public GameView() { instance_ = this; }

		public static GameView GetInstance()
		{
			if (instance_ == null)
			{
				new GameView();
			}
			return instance_;
		}

		public void Start()
		{
			AppData ap = AppData.GetInstance();
			ap.player = new resource.Player();
			ap.loadFlag_ = 1;
			ap.forms_[AppData.FORMID_GAME] = new form.GameScene();
			FormManager.GetInstance().ChangeCurrentForm(ap.forms_[AppData.FORMID_GAME], false);
		}

		public void Update()
		{
			g_.Reset();
			Canvas.GetInstance().SetKeyState(pressed_, held_);
			// Pressed bits are cleared once handed over, so a press counts for one frame; held_
			// stays until HoldKey replaces it.
			pressed_ = 0;
			// With Tap returning 3, the next Update sees firstTouchKind_ 3, and the Update after
			// it sees -1 unless a new touch arrives.
			firstTouchKind_ = touchKind_;
			touchKind_ = -1;
			FormManager.GetInstance().Frame(g_);
		}

		// Unity calls this with true when the app is paused and with false on its return (once also
		// before Start): the current form is resumed.
		public void OnApplicationPause(bool pause)
		{
			FormBase form = FormManager.GetInstance().GetCurrentForm();
			// Only the return from a pause resumes the form; pausing itself does nothing here.
			if (!pause && form != null)
			{
				FormManager.GetInstance().ChangeCurrentForm(form, true);
			}
		}

		public Graphics GetGraphics() { return g_; }
		public int GetGameWidth() { return width_; }
		public int GetGameHeight() { return height_; }
		public bool CheckFirstTouch(int kind) { return firstTouchKind_ == kind; }

		/// <summary>
		/// Presses are ORed until the next Update, while HoldKey replaces the held bits.
		/// </summary>
		public void PressKey(int bits) { pressed_ |= bits; }
		public void HoldKey(int bits) { held_ = bits; }

		/// <summary>
		/// The current form must be a MyFormBase, or this cast throws.
		/// </summary>
		private form.MyFormBase Form() { return (form.MyFormBase)FormManager.GetInstance().GetCurrentForm(); }
		public void Tap(int x, int y) { touchKind_ = Form().Tap(x, y); }
		public void Drag(int dx, int dy) { touchKind_ = Form().Drag(dx, dy); }
		public void Pinch(int n) { touchKind_ = Form().Pinch(n); }
	}
}
