/*
 * Declares the window kinds and shared state of an event window, runs each frame's processing and
 * drawing by type, and offers drawing and input helpers for the list windows. Process lets a child
 * dialog_ run alone until it returns true, then drops it; otherwise it calls the type's Pro
 * method, and a true result means the window is done. Draw resets the form's touch list for every
 * window except a kind-0 pop-up, draws the body by type, draws any child dialog on top at offset
 * 0,0, then attaches the touch list and restores the previous draw offset. FocusPro and
 * DrawVerticalScroll share scrollFocus_ with the list code.
 */
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.surface;

using mySystem.ui;
using mySystem.lib.counter;

using main;
using objects;
using script;

namespace resource
{
	public partial class EventWindow
	{
		/// <summary>
		/// Values of type_ that Process and Draw switch on; a value missing from a switch makes
		/// Process return false and Draw draw no body.
		/// </summary>
		public const int TYPE_EVENT = 0;
		public const int TYPE_POPUP = 1;
		public const int TYPE_DIALOG = 2;
		public const int TYPE_CREATE = 3;
		public const int TYPE_MAIN_MENU = 4;
		public const int TYPE_PROBLEM = 6;
		public const int TYPE_DISMISS_ASSI = 7;
		public const int TYPE_INFO = 8;
		public const int TYPE_SYSTEM_MENU = 9;
		public const int TYPE_CHANGE_RHYTHM = 10;
		public const int TYPE_DEBUG = 11;
		public const int TYPE_SELECT_COMMAND = 12;
		public const int TYPE_TALK = 13;
		public const int TYPE_GET_EXP = 14;
		public const int TYPE_GET_STATE = 15;
		public const int TYPE_NEW_FIND = 16;
		public const int TYPE_PARAM_UP = 17;
		public const int TYPE_PLAY_POINT = 18;
		public const int TYPE_READ_ONE_RESULT = 19;
		public const int TYPE_SERIAL_EVENT = 20;
		public const int TYPE_NEXT_SERIAL = 21;
		public const int TYPE_GROW_UP = 22;
		public const int TYPE_SALE_COMIC = 25;
		public const int TYPE_GROW_ASSI = 28;
		public const int TYPE_TROPHY = 29;
		public const int TYPE_REQUEST = 30;
		public const int TYPE_DEAD_LINE = 39;
		public const int TYPE_RECEIVE_SERIAL = 41;
		public const int TYPE_TITLE = 42;
		public const int TYPE_GO_OUT_HOME = 44;
		public const int TYPE_FIND_ASSI = 48;
		public const int TYPE_KNOW_EVENT = 50;
		public const int TYPE_BRINGING = 54;
		public const int TYPE_FANLETTER_EVENT = 56;
		public const int TYPE_USE_ITEM = 60;
		public const int TYPE_GENERAL_REPORT = 64;
		public const int TYPE_CONFIDENCE_CHANGE = 65;
		public const int TYPE_AWARD_RACE = 94;
		public const int TYPE_EVALUATION = 106;
		public const int TYPE_DELIVERY = 120;
		public const int DISP_WINDOW_WIDTH = 224;
		public const int DISP_SCROLL_BAR_X = 214;

		/// <summary>
		/// Entry ids held in a main menu's menuList_; GetMenuWindow matches the same numbers as
		/// literals.
		/// </summary>
		public static int menuCreate = 0;
		public static int menuGoingOut = 1;
		public static int menuProblem = 2;
		public static int menuAssistant = 3;
		public static int menuInfo = 4;
		public static int menuSystem = 5;

		private int type_;
		private int kind_;
		public int afterExeNum;
		private AppData ap_;
		private Canvas gc_;
		/// <summary>
		/// winExeNum_ is the step within a window. winFocus_ has eight slots: slot 0 is the focused
		/// row, and the other slots are kept by each window type for its own needs.
		/// </summary>
		private int winExeNum_;
		private int[] winFocus_;
		private int scrollFocus_;
		/// <summary>
		/// A child window that takes input and draws on top until its own Process returns true.
		/// </summary>
		private EventWindow dialog_;
		public int[] problemNewWait_;
		public bool refreshBackImgFlag_;
		public long eventPayPrice_;

		private java.util.Vector goOutList_;
		private int goOutTime_;
		private int goOutNowMinute_;
		private int goOutAllMinute_;
		private int goOutAnimStep_;
		private Counter goOutAnimCount_;
		private int[] goOutAnimPos_ = new int[3];
		private int goOutExeType_;
		private int goOutExeTypeId_;
		private int goOutExePoint_;
		private string goOutExeStr_ = string.Empty;
		private long goOutExeAllMoney_;
		private int goOutExeDispOldPoint_;

		private java.util.Vector growUpAssi_;
		private int growUpAssiFlag_;
		private RoomObject useItemObj_;
		private int useItemMode_;

		private string title_;
		private string[] text_;
		private int headID_ = -1;
		private int bodyID_ = -1;
		private int image_ = -1;
		private int icon_ = -1;
		private int[] param_;
		private Comic comic_;
		private Publisher publisher_;
		private SerialEvent serialEvent_;

		/// <summary>
		/// Sets only the type, after, kind and the singletons; a window of a list type needs its
		/// list filled by its factory before Process is called.
		/// </summary>
		public EventWindow(int type, int after, int kind)
		{
			type_ = type;
			afterExeNum = after;
			kind_ = kind;
			ap_ = AppData.GetInstance();
			gc_ = Canvas.GetInstance();
			winFocus_ = new int[8];
			winExeNum_ = 0;
		}

		public int GetWindowType()
		{
			return type_;
		}

		public bool Process()
		{
			return Process(false);
		}

		// GameScene passes true on the second clock step of a fast frame; every step runs alike.
		public bool Process(bool secondStep)
		{
			if (dialog_ != null)
			{
				// The parent waits for this frame even when the child closes now, so the parent
				// gets input again only on the next call.
				if (dialog_.Process()) dialog_ = null;
				return false;
			}
			bool ret = false;
			switch (type_)
			{
				case TYPE_EVENT: case TYPE_DIALOG: case TYPE_GET_EXP: case TYPE_GET_STATE: case TYPE_TROPHY:
				case TYPE_NEW_FIND: case TYPE_CONFIDENCE_CHANGE: case TYPE_GENERAL_REPORT: case TYPE_PARAM_UP:
				case TYPE_PLAY_POINT: case TYPE_EVALUATION: case TYPE_SALE_COMIC: case TYPE_FANLETTER_EVENT:
				case TYPE_TALK: case TYPE_DELIVERY: case TYPE_RECEIVE_SERIAL: case TYPE_NEXT_SERIAL: case TYPE_AWARD_RACE: ret = ProMessage(); break;
				case TYPE_POPUP: ret = ProPopup(); break;
				case TYPE_READ_ONE_RESULT: ret = ProReadOneResult(); break;
				case TYPE_SERIAL_EVENT: ret = ProSerialEvent(); break;
				case TYPE_MAIN_MENU: ret = ProMainMenu(); break;
				case TYPE_CREATE: ret = ProCreate(); break;
				case TYPE_BRINGING: ret = ProBringing(); break;
				case TYPE_GO_OUT_HOME: ret = ProGoOutHome(); break;
				case TYPE_PROBLEM: ret = ProProblem(); break;
				case TYPE_FIND_ASSI: ret = ProFindAssi(); break;
				case TYPE_GROW_ASSI: ret = ProGrowAssi(); break;
				case TYPE_DISMISS_ASSI: ret = ProDismissAssi(); break;
				case TYPE_INFO: ret = ProInfo(); break;
				case TYPE_SYSTEM_MENU: ret = ProSystemMenu(); break;
				case TYPE_CHANGE_RHYTHM: ret = ProChangeRhythm(); break;
				case TYPE_SELECT_COMMAND: ret = ProSelectCommand(); break;
				case TYPE_USE_ITEM: ret = ProUseItem(); break;
				case TYPE_REQUEST: ret = ProRequest(); break;
				case TYPE_DEAD_LINE: ret = ProDeadLine(); break;
				case TYPE_KNOW_EVENT: ret = ProKnowEvent(); break;
				case TYPE_TITLE: ret = ProTitle(); break;
				case TYPE_DEBUG: ret = ProDebug(); break;
				case TYPE_GROW_UP: ret = ProGrowUp(); break;
			}
			return ret;
		}

		public void Draw(Graphics g)
		{
			form.MyFormBase fm = (form.MyFormBase)bririlin.unity.form.FormManager.GetInstance().GetCurrentForm();
			// a window takes the touch list over; a timed pop-up leaves the studio's touches alone
			bool modal = type_ != TYPE_POPUP || kind_ != 0;
			// The offset is saved here because drawing a dialog moves it to 0,0, and it is put
			// back at the end.
			int[] pos = GraphicsEx.GetOffSetPos();
			if (modal) fm.ResetTouchList();
			switch (type_)
			{
				case TYPE_EVENT: case TYPE_DIALOG: case TYPE_GET_EXP: case TYPE_GET_STATE: case TYPE_TROPHY:
				case TYPE_NEW_FIND: case TYPE_CONFIDENCE_CHANGE: case TYPE_GENERAL_REPORT: case TYPE_PARAM_UP:
				case TYPE_PLAY_POINT: case TYPE_EVALUATION: case TYPE_SALE_COMIC: case TYPE_FANLETTER_EVENT:
				case TYPE_TALK: case TYPE_POPUP: case TYPE_READ_ONE_RESULT: case TYPE_SERIAL_EVENT:
				case TYPE_DELIVERY: case TYPE_DEAD_LINE: case TYPE_RECEIVE_SERIAL: case TYPE_KNOW_EVENT: case TYPE_NEXT_SERIAL: case TYPE_AWARD_RACE: DrawMessage(g); break;
				case TYPE_MAIN_MENU: DrawMainMenu(g); break;
				case TYPE_CREATE: DrawCreate(g); break;
				case TYPE_BRINGING: DrawBringing(g); break;
				case TYPE_GO_OUT_HOME: DrawGoOutHome(g); break;
				case TYPE_PROBLEM: DrawProblem(g); break;
				case TYPE_FIND_ASSI: DrawFindAssi(g); break;
				case TYPE_GROW_ASSI: DrawGrowAssi(g); break;
				case TYPE_DISMISS_ASSI: DrawDismissAssi(g); break;
				case TYPE_INFO: DrawInfo(g); break;
				case TYPE_SYSTEM_MENU: DrawSystemMenu(g); break;
				case TYPE_CHANGE_RHYTHM: DrawChangeRhythm(g); break;
				case TYPE_SELECT_COMMAND: DrawSelectCommand(g); break;
				case TYPE_USE_ITEM: DrawUseItem(g); break;
				case TYPE_REQUEST: DrawRequest(g); break;
				case TYPE_TITLE: DrawTitle(g); break;
				case TYPE_DEBUG: DrawDebug(g); break;
				case TYPE_GROW_UP: DrawGrowUp(g); break;
			}
			// the go-out window draws its dialog itself
			if (dialog_ != null && type_ != TYPE_GO_OUT_HOME)
			{
				GraphicsEx.SetOffsetPos(0, 0);
				dialog_.Draw(g);
			}
			if (modal) fm.AttachTouchList(g);
			GraphicsEx.SetOffsetPos(pos[0], pos[1]);
		}

		private void AddTouchListEx(int kind, int x, int y, int w, int h, int id, TouchOption opt)
		{
			((form.MyFormBase)bririlin.unity.form.FormManager.GetInstance().GetCurrentForm()).AddTouchListEx(kind, x, y, w, h, id, opt);
		}

		// up/down move the focus by step and wrap; a tapped row (3 << 16 | row) takes the focus, its tap pressed select
		private int FocusPro(int focus, int count, int step)
		{
			// A tapped row wins over keys and is reset to -1, so one tap moves the focus only
			// once.
			if (0 <= form.MyFormBase.touchRow_)
			{
				focus = form.MyFormBase.touchRow_;
				form.MyFormBase.touchRow_ = -1;
				return focus;
			}
			// An empty list gives 0, which also keeps the modulo below from dividing by zero.
			if (count <= 0) return 0;
			if (CanvasEx.GetKeyD(gc_, 131072)) focus -= step;
			if (CanvasEx.GetKeyD(gc_, 524288)) focus += step;
			// Wraps in both directions: focus -1 with count 5 gives (-1 + 5) % 5 = 4, and focus 5
			// gives 0.
			return (focus % count + count) % count;
		}

		// bar of a list of count rows showing visible of them from scrollFocus_
		private void DrawVerticalScroll(Graphics g, int x, int y, int w, int h, int id, int count, int visible)
		{
			g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
			GraphicsEx.DrawRectEx(g, x, y, w, h);
			// The thumb appears only when rows overflow, which also keeps count - visible above
			// zero.
			if (visible < count)
			{
				// With h 100, visible 6 and count 12, the thumb is 50 high; scrollFocus_ 6 puts it
				// at offset 50 * 6 / 6 = 50, the bottom.
				int bh = h * visible / count;
				GraphicsEx.FillRectEx(g, x, y + (h - bh) * scrollFocus_ / (count - visible), w, bh);
			}
		}

		// the button at the foot of a window w wide, centred on y; x and bw -1 centre it at the default width
		private void DrawWindowBottom(Graphics g, int w, int y, string label, bool touch, int x, int color, int bw)
		{
			if (bw == -1) bw = 100;
			// A window 224 wide with the default width of 100 centres the button at x 62.
			if (x == -1) x = (w - bw) / 2;
			AppData.DrawBox(g, x, y - 9, bw, 18);
			g.SetColor(color == -1 ? GraphicsEx.DEFAULT_COLOR_BLACK : color);
			GraphicsEx.DrawAnchorString(g, label, x + bw / 2, y + 5, 2);
			if (touch)
			{
				// The button registers touch id 1 << 16 | 20.
				AddTouchListEx(4, x, y - 9, bw, 18, 1 << 16 | 20, TouchOption.Create(4));
			}
		}

		// mark n of the 16 x 16 mark strip (0 level, 3 notice, 4 trophy, 5.. skills)
		private void DrawMark(Graphics g, int x, int y, int n)
		{
			// The source x of the mark is n * 16, so n 3 starts at 48.
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(165), x, y, n * 16, 0, 16, 16);
		}

		// one assistant a page: name, level, pay and the params against their maximum
		private void DrawAssistantPage(Graphics g, int mode, int assistantId, int count, int focus)
		{
			AssistantData ad = ap_.assiData_[assistantId];
			// The window grows 18 pixels per param: four params give a height of 152.
			int w = 216, h = 80 + ad.param_.Length * 18;
			AppData.DrawWindow(g, -1, BririlinText.LT("アシスタント"), w, h, mode, null, true, false);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
			GraphicsEx.DrawAnchorString(g, ad.name, w / 2, 34, 2);
			GraphicsEx.DrawAnchorString(g, "Lv" + ad.Lv_, 12, 50, 1);
			GraphicsEx.DrawAnchorString(g, BririlinText.LT("給料 <0>万円", ad.pay_), w - 12, 50, 4);
			for (int i = 0; i < ad.param_.Length; i++)
			{
				int y = 56 + i * 18;
				DrawMark(g, 12, y, 5 + i);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
				GraphicsEx.DrawRectEx(g, 32, y + 4, 100, 8);
				g.SetColor(Graphics.GetColorOfRGB(182, 255, 182));
				// The bar is 99 * param / max wide, with max clamped to at least 1 so a zero
				// maximum does not divide by zero; param 30 of max 60 gives 49.
				GraphicsEx.FillRectEx(g, 33, y + 5, 99 * ad.param_[i] / AppData.ClampMin(ad.maxParam[i], 1), 7);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
				GraphicsEx.DrawAnchorString(g, ad.param_[i] + "/" + ad.maxParam[i], w - 12, y + 13, 4);
			}
			// The page arrows, touch ids 17 and 19, appear only when there is more than one
			// assistant.
			if (1 < count)
			{
				GraphicsEx.DrawAnchorString(g, "< " + (focus + 1) + "/" + count + " >", w / 2, h - 30, 2);
				AddTouchListEx(4, 8, h - 42, 60, 18, 1 << 16 | 17, TouchOption.Create(4));
				AddTouchListEx(4, w - 68, h - 42, 60, 18, 1 << 16 | 19, TouchOption.Create(4));
			}
			DrawWindowBottom(g, w, h - 14, BririlinText.LT("決定"), true, -1, -1, -1);
		}
	}
}
