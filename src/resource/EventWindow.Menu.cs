/*
 * Builds and runs the list windows reached from the main menu: creating or bringing a comic, going
 * out, problems, hiring and dismissing assistants, records, system settings, life rhythm, object
 * commands and item use. A static factory builds each window and fills menuList_ or another list.
 * Its Pro method runs each frame through Process, reads input through ListPro, and returns true to
 * close, often after inserting the next window at the front of ap_.subEvent. The matching Draw
 * method renders the same rows through DrawSerialList. winExeNum_ holds the current step, and Go
 * moves between steps while resetting focus and scroll.
 */
using bririlin.unity.util;
using bririlin.unity.ui;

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
		/// MENU_NAME is indexed by menu id, not by row, so a menu that omits entries still shows
		/// the right names.
		/// </summary>
		private static readonly string[] MENU_NAME = { "漫画を描く", "出かける", "課題", "アシスタント", "情報", "システム" };
		private static readonly string[] ASSI_MENU = { "雇う", "給料を上げる", "解雇する" };
		/// <summary>
		/// This is the comicRank_ needed for each problem in PROBLEM_TEXT; CreateProblem lists
		/// problem i only once comicRank_ reaches its value.
		/// </summary>
		private static readonly int[] PROBLEM_RANK = { 1, 1, 1, 2, 3, 4 };
		private static readonly string[] PROBLEM_TEXT = { "漫画を描こう", "完成した原稿を持ち込もう", "出かけて知識を増やそう", "依頼の原稿を納品しよう", "アシスタントを雇おう", "連載を目指そう" };
		private static readonly string[] GO_OUT_STR = { "お金を手に入れた", "体力が回復した", "知識が増えた", "舞台の経験を積んだ", "テーマの経験を積んだ" };
		// rank needed to move from layout n to n + 1
		private static readonly int[] MOVE_RANK = { 3, 6 };
		// price of the item of dataList_ effect n; the effects after them are finds, not sold
		public static readonly int[] ITEM_PRICE = { 10, 10, 10, 10, 10, 10, 30, 50 };

		// rows of the window's list (boxed ints: menu entries, theme/stage, publisher or assistant ids)
		private java.util.Vector menuList_;
		/// <summary>
		/// The theme and stage ids chosen at create steps 1 and 2, read when the new Comic is
		/// built.
		/// </summary>
		private int createTheme_;
		private int createStage_;

		/// <summary>
		/// Resets focus and scroll to 0; callers that return to an earlier row set winFocus_[0]
		/// after calling it.
		/// </summary>
		private void Go(int state)
		{
			winExeNum_ = state;
			winFocus_[0] = 0;
			scrollFocus_ = 0;
		}

		// a list of n rows, vis shown at a time: -1 back, the row on select, else -2
		private int ListPro(int n, int vis)
		{
			gc_.SetSoftLabel("", BririlinText.LT("戻る"), null, null);
			// The back key is checked before the focus moves, so it returns -1 whatever row is
			// focused.
			if (CanvasEx.GetKeyD(gc_, 4194304)) return -1;
			winFocus_[0] = FocusPro(winFocus_[0], n, 1);
			// Keeps the focused row in view: with vis 6 and focus 8, scrollFocus_ is held between
			// 3 and 8.
			scrollFocus_ = AppData.Clamp(scrollFocus_, winFocus_[0] - vis + 1, winFocus_[0]);
			return CanvasEx.GetKeyD(gc_, 1048576) ? winFocus_[0] : -2;
		}

		private void Dialog(string text)
		{
			// Set as the child dialog_, which Process runs ahead of this window until it closes.
			dialog_ = CreateDialogWindow(-1, BririlinText.LT(text), 0);
		}

		private static EventWindow ListWindow(int type, int after, int kind)
		{
			return new EventWindow(type, after, kind) { menuList_ = new java.util.Vector() };
		}

		//----- main menu
		public static EventWindow CreateMainMenu(int after, java.util.Vector list)
		{
			return new EventWindow(TYPE_MAIN_MENU, after, 0) { menuList_ = list };
		}

		// row n chosen: the entry's window goes in front; true when the menu closes
		public bool MainMenuDecide(int n)
		{
			int menu = (int)menuList_.ElementAt(n);
			// winFocus_[1] remembers the main-menu row so that backing out of the assistant
			// submenu refocuses it.
			winFocus_[1] = n;
			// The assistant entry opens its submenu inside the same window as step 1 instead of a
			// new window.
			if (menu == menuAssistant)
			{
				Go(1);
				return false;
			}
			EventWindow w = GetMenuWindow(menu);
			// GetMenuWindow returns null for id 3 and for unknown ids; the menu still closes.
			if (w != null) ap_.subEvent.InsertElementAt(w, 0);
			return true;
		}

		private bool ProMainMenu()
		{
			int r = ListPro(winExeNum_ == 0 ? menuList_.Size() : ASSI_MENU.Length, 6);
			if (r == -1 && winExeNum_ == 1)
			{
				Go(0);
				winFocus_[0] = winFocus_[1];
				return false;
			}
			if (r == -1) return true;
			if (r < 0) return false;
			if (winExeNum_ == 0) return MainMenuDecide(r);
			// Row 0 hires, row 1 opens the grow window, and row 2 dismisses with id -1, which
			// means picking from a list.
			ap_.subEvent.InsertElementAt(r == 0 ? CreateFindAssi(-1) : r == 1 ? CreateGrowAssi(-1) : CreateDismissAssistant(-1, -1), 0);
			return true;
		}

		private void DrawMainMenu(Graphics g)
		{
			string[] rows = new string[winExeNum_ == 0 ? menuList_.Size() : ASSI_MENU.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = BririlinText.LT(winExeNum_ == 0 ? MENU_NAME[(int)menuList_.ElementAt(i)] : ASSI_MENU[i]);
			}
			DrawSerialList(g, BririlinText.LT(winExeNum_ == 0 ? "メニュー" : "アシスタント"), null, rows, rows.Length);
		}

		// the window of main-menu entry menu (0 create ... 5 system)
		public static EventWindow GetMenuWindow(int menu)
		{
			AppData ap = AppData.GetInstance();
			Player p = ap.player;
			switch (menu)
			{
				case 0:
					// While actionState[1] is 0 a manuscript is in progress. For serial create
					// types, drawing only sets actionState[1] to 0 and reuses the serial comic
					// without building a new one.
					if (p.actionState[1] == 0) return CreateDialogWindow(-1, BririlinText.LT("原稿を制作中です"), 0);
					if (p.createType_ == 2 || p.createType_ == 3)
					{
						if (ap.GetComic(p.serialIndex_).createEndFlag_ == 0) return CreateDialogWindow(-1, BririlinText.LT("連載の原稿は完成しています"), 0);
						p.actionState[1] = 0;
						return CreateDialogWindow(-1, BririlinText.LT("連載の原稿を描きます"), 0);
					}
					return new EventWindow(TYPE_CREATE, -1, 0);
				case 1:
					// The going-out window gets its own list of the goOutData_ entries and a
					// counter of 4.
					EventWindow o = new EventWindow(TYPE_GO_OUT_HOME, -1, 0) { goOutList_ = new java.util.Vector(), goOutAnimCount_ = new Counter(4) };
					foreach (GoOutData d in ap.goOutData_) o.goOutList_.AddElement(d);
					return o;
				case 2: return CreateProblem(-1);
				case 4: return new EventWindow(TYPE_INFO, -1, 0);
				case 5: return CreateSystemMenuWindow(-1, 0);
			}
			return null;
		}

		//----- create: 0 new or bring, 1 theme, 2 stage, 3 plan (offered when a plan besides 0 "none" is open)
		private void CreateStep(int state)
		{
			Go(state);
			menuList_ = new java.util.Vector();
			// Step 3 reads openPlan_. A value of 0 marks an open entry, and step 0 leaves the list
			// empty.
			int[] open = state == 1 ? ap_.player.comicTheme_ : state == 2 ? ap_.player.comicStage_ : ap_.player.openPlan_;
			for (int i = 0; state != 0 && i < open.Length; i++)
			{
				if (open[i] == 0) menuList_.AddElement(i);
			}
		}

		private bool ProCreate()
		{
			// Step 0 always has two rows: new or bring.
			int r = ListPro(winExeNum_ == 0 ? 2 : menuList_.Size(), 6);
			if (r == -1)
			{
				if (winExeNum_ == 0) return true;
				// Back rebuilds the previous step's list, so the focus there starts again at row
				// 0.
				CreateStep(winExeNum_ - 1);
				return false;
			}
			if (r < 0) return false;
			if (winExeNum_ == 0)
			{
				// Row 1 (bring) needs a comic from BringComic; the publisher rows come from the
				// open entries of openCompany_.
				if (r == 0) CreateStep(1);
				else if (BringComic() == null) Dialog("持ち込める原稿がありません");
				else
				{
					EventWindow o = ListWindow(TYPE_BRINGING, -1, 0);
					for (int i = 0; i < ap_.player.openCompany_.Length; i++)
					{
						if (ap_.player.openCompany_[i] == 0) o.menuList_.AddElement(i);
					}
					ap_.subEvent.InsertElementAt(o, 0);
					return true;
				}
				return false;
			}
			int id = (int)menuList_.ElementAt(r);
			if (winExeNum_ < 3)
			{
				if (winExeNum_ == 1) createTheme_ = id;
				else createStage_ = id;
				CreateStep(winExeNum_ + 1);
				// After the stage is chosen, the plan step is shown only when more than one plan
				// is open. Otherwise id becomes 0 (no plan) and creation goes on at once; if only
				// plan 0 is open the list has size 1 and the step is skipped.
				if (winExeNum_ < 3 || 1 < menuList_.Size()) return false;
				id = 0;
			}
			Comic c = new Comic();
			c.comicState_ = 1;
			c.setting_[1] = createTheme_;
			c.setting_[2] = createStage_;
			// Plan 0 means none, so only other ids mark planHistory_, which ParamPro checks for
			// its plan points.
			if (id != 0) c.planHistory_[id] = 1;
			// The new createID_ is one more than the last comic's, or 1 for the first comic.
			c.createID_ = ap_.comicList_.Size() == 0 ? 1 : ((Comic)ap_.comicList_.LastElement()).createID_ + 1;
			// For example, a theme volume of 3 and a stage volume of 5 give 40 periods, so
			// ParamPro spends knowledge every 2 periods.
			c.createEndPeriod_ = (ap_.comTheme_[createTheme_].volume + ap_.comStage_[createStage_].volume) * 5;
			ap_.comicList_.AddElement(c);
			ap_.player.comicCombiFirstFlag_[createTheme_][createStage_] = 0;
			// Marks drawing in progress; ParamPro sets this back to 1 when the manuscript is
			// finished.
			ap_.player.actionState[1] = 0;
			return true;
		}

		private void DrawCreate(Graphics g)
		{
			if (winExeNum_ == 0)
			{
				DrawSerialList(g, BririlinText.LT("漫画を描く"), null, new string[] { BririlinText.LT("新しく描く"), BririlinText.LT("持ち込む") }, 2);
				return;
			}
			ComicData[] data = winExeNum_ == 1 ? ap_.comTheme_ : ap_.comStage_;
			string[] rows = new string[menuList_.Size()];
			for (int i = 0; i < rows.Length; i++)
			{
				int id = (int)menuList_.ElementAt(i);
				// The plan step shows plan names; the theme and stage steps add the level.
				rows[i] = winExeNum_ == 3 ? ap_.planData_[id].name_ : data[id].name + "  Lv" + data[id].Lv;
			}
			DrawSerialList(g, BririlinText.LT(winExeNum_ == 1 ? "テーマ" : winExeNum_ == 2 ? "舞台" : "プラン"), null, rows, AppData.ClampMax(rows.Length, 6));
		}

		// a finished comic while no one-shot or serial is requested
		private Comic BringComic()
		{
			Player p = ap_.player;
			// A requestIndex_ of int.MinValue means no request. A request in state 1 or 2 blocks
			// bringing, and otherwise the first comic in state 4 (finished) is taken.
			if (p.requestIndex_ != int.MinValue && (p.requestState_[p.requestIndex_] == 1 || p.requestState_[p.requestIndex_] == 2)) return null;
			for (int i = 0; i < ap_.comicList_.Size(); i++)
			{
				Comic c = (Comic)ap_.comicList_.ElementAt(i);
				if (c.comicState_ == 4) return c;
			}
			return null;
		}

		// the comic goes to the publisher's newcomer prize, judged when the weekday reaches its release day
		private bool ProBringing()
		{
			int r = ListPro(menuList_.Size(), 6);
			if (r == -1) return true;
			if (r < 0) return false;
			int idx = (int)menuList_.ElementAt(r);
			Publisher pub = ap_.publishData_[ap_.player.myRoad_][idx];
			Comic c = BringComic();
			// State 2 marks the comic as brought; the day is stored from stateList[10].
			c.comicState_ = 2;
			c.publisherIndex_ = idx;
			c.contributeJudgeDay_ = ap_.player.stateList[10];
			ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("<0>に原稿を持ち込みました。", pub.magazineName), 0), 0);
			return true;
		}

		private void DrawBringing(Graphics g)
		{
			string[] rows = new string[menuList_.Size()];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = ap_.publishData_[ap_.player.myRoad_][(int)menuList_.ElementAt(i)].magazineName;
			}
			DrawSerialList(g, BririlinText.LT("持ち込み"), ComicName(BringComic()), rows, AppData.ClampMax(rows.Length, 6));
		}

		//----- going out: 0 the places (in subEvent), then the work window: 1 going, 2 result, 3 way home

		private bool ProGoOutHome()
		{
			Player p = ap_.player;
			if (winExeNum_ == 0)
			{
				int r = ListPro(goOutList_.Size(), 3);
				if (r == -1) return true;
				if (r < 0) return false;
				GoOutData god = (GoOutData)goOutList_.ElementAt(r);
				// The checks run in this order: stamina, then full knowledge, then money, and the
				// first failure is shown. Stamina is stored times 10, so physicalPoint_ 45 with
				// costTime_ 4 gives 4 <= 4, which is refused.
				string s = p.physicalPoint_ / 10 <= god.costTime_ ? "体力が足りません" : p.stateList[19] <= p.stateList[8] ? "知識が最大です" : p.haveMoney < god.cost_ ? "お金が足りません" : null;
				if (s != null)
				{
					Dialog(s);
					return false;
				}
				int t = god.costTime_;
				java.util.Vector vr = ap_.GetRoomAllObj();
				for (int i = 0; i < vr.Size(); i++)
				{
					RoomObject ro = (RoomObject)vr.ElementAt(i);
					// A parking object in the room halves the time with integer division, so 5
					// hours become 2.
					if (ro.defType == 4 && ap_.objData_[4][ro.objType_].name.Equals(BririlinText.LT("駐車場"))) t = god.costTime_ / 2;
				}
				p.haveMoney -= god.cost_;
				p.physicalPoint_ -= t * 10;
				p.actionState[2] = 0;
				god.playNum++;
				ap_.goOutFirstFlag_[god.ID] = 1;
				goOutTime_ = t;
				goOutAllMinute_ = t * 60;
				goOutNowMinute_ = 0;
				winExeNum_ = 1;
				// From here the window lives on as ap_.workWindow_ rather than in subEvent.
				ap_.workWindow_ = this;
				return true;
			}
			gc_.SetSoftLabel("", "", null, null);
			if (winExeNum_ == 2)
			{
				goOutAnimCount_.Count();
				int pass = goOutAnimCount_.GetPassCount();
				// In anim step 1 the three positions slide one pixel per call toward 0; starting
				// from {16, 24, 32}, the step ends after 32 calls.
				for (int i = 0; goOutAnimStep_ == 1 && i < 3; i++)
				{
					goOutAnimPos_[i] = AppData.ClampMin(goOutAnimPos_[i] - 1, 0);
				}
				// Steps 0 and 2 wait 6 counter passes. Reaching step 3 applies the result once,
				// with a counter of 1.
				if ((goOutAnimStep_ != 1 && 6 <= pass && goOutAnimStep_ < 3) || (goOutAnimStep_ == 1 && goOutAnimPos_[2] == 0))
				{
					goOutAnimStep_++;
					goOutAnimCount_ = new Counter(goOutAnimStep_ == 3 ? 1 : 4);
					if (goOutAnimStep_ == 3) GoOutApply();
				}
				else if (goOutAnimStep_ == 3 && (goOutExeType_ < 3 || goOutExePoint_ + 20 <= pass))
				{
					winExeNum_ = 3;
					p.forwardClockFlag = true;
				}
				return false;
			}
			// Minutes advance by 60 / TimeHourWidth per clock step, capped at the total, and each
			// elapsed hour counts goOutTime_ down.
			if (p.forwardMinuteFlag_ && 0 < goOutTime_) goOutNowMinute_ = AppData.ClampMax(goOutNowMinute_ + 60 / Player.TimeHourWidth, goOutAllMinute_);
			if (p.GetForwardHour() == 1 && 0 < goOutTime_) goOutTime_--;
			if (winExeNum_ == 1)
			{
				// go home at once: no result
				if (CanvasEx.GetKeyD(gc_, 1048576)) return true;
				// The result comes at the halfway point: with a total of 240 minutes, it comes at
				// minute 120.
				if (goOutAllMinute_ <= goOutNowMinute_ * 2) GoOutResult();
				return false;
			}
			// The way home waits for the remaining hours, then stops the clock and closes on
			// select.
			if (0 < goOutTime_) return false;
			p.forwardClockFlag = false;
			return CanvasEx.GetKeyD(gc_, 1048576);
		}

		private ComicData GoOutComic()
		{
			// Type 4 is a theme, type 3 a stage, and other types have no comic data.
			return goOutExeType_ == 4 ? ap_.comTheme_[goOutExeTypeId_] : goOutExeType_ == 3 ? ap_.comStage_[goOutExeTypeId_] : null;
		}

		// halfway: the place's effect, cut to what fits, is shown while the clock waits
		private void GoOutResult()
		{
			Player p = ap_.player;
			GoOutData god = (GoOutData)goOutList_.ElementAt(winFocus_[0]);
			goOutExeType_ = god.exeType_;
			goOutExeTypeId_ = god.exeTypeId_;
			int pt = god.exePoint_;
			// Stamina is capped at what is missing: a total param of 10 and physicalPoint_ 65
			// leave room for 10 - 6 = 4.
			if (goOutExeType_ == 1) pt = AppData.Clamp(pt, 0, p.GetTotalParam()[0] - p.physicalPoint_ / 10);
			if (goOutExeType_ == 2) pt = AppData.Clamp(pt, 0, p.stateList[19] - p.stateList[8]);
			ComicData cm = GoOutComic();
			if (cm != null)
			{
				goOutExeDispOldPoint_ = cm.createNum;
				// Experience is capped at what is left to the next level, so one visit never
				// passes a level.
				pt = AppData.Clamp(pt, 0, ComicData.LvUpTable[cm.Lv] - cm.createNum);
			}
			goOutExePoint_ = pt;
			// This total is computed for every type, not only money.
			goOutExeAllMoney_ = p.haveMoney + pt;
			goOutExeStr_ = BririlinText.LT(GO_OUT_STR[goOutExeType_]);
			goOutAnimPos_ = new int[] { 16, 24, 32 };
			goOutAnimStep_ = 0;
			goOutAnimCount_ = new Counter(4);
			winExeNum_ = 2;
			p.forwardClockFlag = false;
		}

		private void GoOutApply()
		{
			Player p = ap_.player;
			// Runs once, when anim step 3 begins, and adds the points capped by GoOutResult.
			if (goOutExeType_ == 0) p.haveMoney += goOutExePoint_;
			if (goOutExeType_ == 1) p.physicalPoint_ = AppData.ClampMax(p.physicalPoint_ + goOutExePoint_ * 10, p.GetTotalParam()[0] * 10);
			if (goOutExeType_ == 2) p.stateList[8] += goOutExePoint_;
			ComicData cm = GoOutComic();
			if (cm == null) return;
			cm.createNum += goOutExePoint_;
			// Reaching the table value raises the level by one and restarts the count at 0.
			if (ComicData.LvUpTable[cm.Lv] <= cm.createNum)
			{
				cm.Lv++;
				cm.createNum = 0;
			}
		}

		//----- problems: new ones are marked and flagged seen when the window closes
		private static EventWindow CreateProblem(int after)
		{
			EventWindow o = ListWindow(TYPE_PROBLEM, after, 0);
			// problemNewWait_ is indexed by problem id, not by list row.
			o.problemNewWait_ = new int[PROBLEM_RANK.Length];
			for (int i = 0; i < PROBLEM_RANK.Length; i++)
			{
				if (o.ap_.player.comicRank_ < PROBLEM_RANK[i]) continue;
				o.menuList_.AddElement(i);
				if (o.ap_.problemFirstFlag_[i] == 0) o.problemNewWait_[i] = 1;
			}
			return o;
		}

		private bool ProProblem()
		{
			// Closes on back or on any selection.
			return ListPro(menuList_.Size(), 6) != -2;
		}

		private void DrawProblem(Graphics g)
		{
			string[] rows = new string[menuList_.Size()];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = BririlinText.LT(PROBLEM_TEXT[(int)menuList_.ElementAt(i)]);
			}
			DrawSerialList(g, BririlinText.LT("課題"), null, rows, rows.Length);
			for (int i = 0; i < rows.Length; i++)
			{
				// The "new" mark is drawn at the row's y, 20 pixels per row.
				if (0 < problemNewWait_[(int)menuList_.ElementAt(i)]) DrawMark(g, 180, 35 + i * 20, 3);
			}
		}

		//----- assistants
		private static EventWindow CreateFindAssi(int after)
		{
			EventWindow o = ListWindow(TYPE_FIND_ASSI, after, 2);
			AppData ap = o.ap_;
			// hired counts assistant humans (type 1), and desks counts defType 0 objects in room
			// 4. Step 0 means no one can be hired, 1 means hiring, and 2 means no free desk.
			int hired = 0, desks = 0;
			for (int i = 0; i < ap.human_.Size(); i++)
			{
				if (((Human)ap.human_.ElementAt(i)).GetDefType() == 1) hired++;
			}
			foreach (RoomObject d in ap.GetRoom(4).obj_)
			{
				if (d.defType == 0) desks++;
			}
			for (int i = 0; i < ap.assiData_.Length; i++)
			{
				if (ap.player.openAssi_[i] == 0 && !Human.Registered(i)) o.menuList_.AddElement(i);
			}
			o.winExeNum_ = o.menuList_.Size() == 0 ? 0 : hired < desks ? 1 : 2;
			return o;
		}

		// pay the first month and the assistant comes to the assistant room
		private bool ProFindAssi()
		{
			if (winExeNum_ != 1)
			{
				// Steps 0 and 2 only show a message and close.
				ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT(winExeNum_ == 0 ? "雇えるアシスタントがいません" : "席が空いていません"), 0), 0);
				return true;
			}
			// One row is shown at a time, because each assistant is a page.
			int r = ListPro(menuList_.Size(), 1);
			if (r == -1) return true;
			if (r < 0) return false;
			AssistantData ad = ap_.assiData_[(int)menuList_.ElementAt(r)];
			// Hiring needs the assistant's first pay in hand, and that pay is deducted.
			if (ap_.player.haveMoney < ad.pay_)
			{
				Dialog("お金が足りません");
				return false;
			}
			ap_.player.haveMoney -= ad.pay_;
			Human hr = new Human(1);
			hr.assistantID_ = (int)menuList_.ElementAt(r);
			ap_.human_.AddElement(hr);
			ap_.AddPopup(CreatePopUpMessage(-1, ap_.player.headID_, ap_.player.bodyID_, BririlinText.LT("<0>さんを雇いました。", ad.name), 0, 1));
			return true;
		}

		private void DrawFindAssi(Graphics g)
		{
			if (winExeNum_ == 1) DrawAssistantPage(g, 1, (int)menuList_.ElementAt(winFocus_[0]), menuList_.Size(), winFocus_[0]);
		}

		// id -1: pick from the assistants; else that one is asked about at once
		public static EventWindow CreateDismissAssistant(int after, int id)
		{
			EventWindow o = new EventWindow(TYPE_DISMISS_ASSI, after, 2) { growUpAssi_ = new java.util.Vector() };
			for (int i = 0; i < o.ap_.human_.Size(); i++)
			{
				Human h = (Human)o.ap_.human_.ElementAt(i);
				if (h.GetDefType() != 1) continue;
				if (h.assistantID_ == id)
				{
					// winFocus_[2] is the row of the assistant asked about, and winFocus_[3] 1
					// means the window opened on that one assistant, so "no" closes it instead of
					// returning to the list.
					o.winFocus_[2] = o.growUpAssi_.Size();
					o.winFocus_[3] = 1;
				}
				o.growUpAssi_.AddElement(h);
			}
			o.winExeNum_ = o.winFocus_[3] == 1 ? 2 : 0 < o.growUpAssi_.Size() ? 1 : 0;
			// The confirm step starts with row 1 ("no") focused.
			o.winFocus_[0] = o.winExeNum_ == 2 ? 1 : 0;
			return o;
		}

		private bool ProDismissAssi()
		{
			if (winExeNum_ == 0)
			{
				ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("アシスタントがいません"), 0), 0);
				return true;
			}
			if (winExeNum_ == 1)
			{
				int r = ListPro(growUpAssi_.Size(), 1);
				if (r == -1) return true;
				if (0 <= r)
				{
					winFocus_[2] = r;
					Go(2);
					winFocus_[0] = 1;
				}
				return false;
			}
			// Row 0 is yes and row 1 is no; back acts like no.
			int c = ListPro(2, 2);
			if (c == -1 || c == 1)
			{
				if (winFocus_[3] == 1) return true;
				Go(1);
				winFocus_[0] = winFocus_[2];
				return false;
			}
			if (c < 0) return false;
			Human h = (Human)growUpAssi_.ElementAt(winFocus_[2]);
			ap_.human_.RemoveElement(h);
			// After the removal the human lock and camera mode are reset.
			ap_.curLockHumanIndex_ = int.MinValue;
			ap_.cameraMode_ = 0;
			ap_.AddPopup(CreatePopUpMessage(-1, ap_.player.headID_, ap_.player.bodyID_, BririlinText.LT("<0>さんを解雇しました。", ap_.assiData_[h.assistantID_].name), 0, 1));
			return true;
		}

		private void DrawDismissAssi(Graphics g)
		{
			if (winExeNum_ == 0) return;
			if (winExeNum_ == 1)
			{
				DrawAssistantPage(g, 3, ((Human)growUpAssi_.ElementAt(winFocus_[0])).assistantID_, growUpAssi_.Size(), winFocus_[0]);
				return;
			}
			string name = ap_.assiData_[((Human)growUpAssi_.ElementAt(winFocus_[2])).assistantID_].name;
			DrawSerialList(g, BririlinText.LT("解雇"), BririlinText.LT("<0>さんを解雇しますか？", name), new string[] { BririlinText.LT("はい"), BririlinText.LT("いいえ") }, 2);
		}

		//----- records: 0 menu, 1 trophies, 2 ranking
		private bool ProInfo()
		{
			// The row count depends on the step, since InfoRows builds the menu, the trophies or
			// the ranking.
			int r = ListPro(InfoRows().Length, 8);
			if (r == -1)
			{
				if (winExeNum_ == 0) return true;
				int s = winExeNum_;
				Go(0);
				// Back restores the focus to the menu row that opened this step, row s - 1.
				winFocus_[0] = s - 1;
				return false;
			}
			if (r < 0 || winExeNum_ != 0) return false;
			// Row 2 opens a separate play-point window, and rows 0 and 1 become steps 1 and 2.
			if (r == 2) ap_.subEvent.InsertElementAt(CreatePlayPoint(-1, ap_.player.netRank_, BririlinText.LT("現在のﾌﾟﾚｲの詳細")), 0);
			else Go(r + 1);
			return false;
		}

		private string[] InfoRows()
		{
			if (winExeNum_ == 0) return new string[] { BririlinText.LT("トロフィー"), BririlinText.LT("ランキング"), BririlinText.LT("プレイポイント") };
			if (winExeNum_ == 1)
			{
				string[] t = new string[ap_.trophyList_.Length];
				for (int i = 0; i < t.Length; i++)
				{
					TrophyData td = ap_.trophyList_[i];
					// A nonzero openTrophy_ hides the trophy as "???".
					t[i] = ap_.player.openTrophy_[i] != 0 ? "???" : td.name_ + " " + BririlinText.LT("<0>年目<1>月<2>日", td.getYear_ + "\t" + td.getMonth_ + "\t" + td.getDate_);
				}
				return t;
			}
			System.Collections.Generic.List<RankingData> l = new System.Collections.Generic.List<RankingData>(ap_.ranking_);
			l.Add(new RankingData { name_ = BririlinText.LT("あなた"), money_ = ap_.player.maxHaveMoney_ });
			// Ranks the stored ranking plus the player's maximum money, largest first; List.Sort
			// is not stable, so equal sums may swap.
			l.Sort((a, b) => b.money_.CompareTo(a.money_));
			string[] rows = new string[l.Count];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = BririlinText.LT("<0>位", i + 1) + " " + l[i].name_ + " " + BririlinText.LT("<0>万円", CanvasEx.CommaSeparate(l[i].money_));
			}
			return rows;
		}

		private void DrawInfo(Graphics g)
		{
			string[] rows = InfoRows();
			DrawSerialList(g, BririlinText.LT("情報"), null, rows, AppData.ClampMax(rows.Length, 8));
		}

		//----- system: n is the row focused first (0 save)
		public static EventWindow CreateSystemMenuWindow(int after, int n)
		{
			EventWindow o = new EventWindow(TYPE_SYSTEM_MENU, after, 0);
			o.winFocus_[0] = n;
			return o;
		}

		private string[] SystemRows()
		{
			int[] s = ap_.systemSettingInfo_;
			int l = ap_.player.stateList[11];
			// The move row appears only if a next layout exists in roomSet and comicRank_ meets
			// MOVE_RANK[l]; layout 0 needs rank 3.
			bool move = l + 1 < AppData.roomSet.Length && MOVE_RANK[l] <= ap_.player.comicRank_;
			string[] rows = { BririlinText.LT("セーブ"), BririlinText.LT("速度 <0>", BririlinText.LT(s[0] == 1 ? "はやい" : "ふつう")), BririlinText.LT("表示 <0>", s[8] + 1), BririlinText.LT("引っ越し") };
			if (!move) System.Array.Resize(ref rows, 3);
			return rows;
		}

		private bool ProSystemMenu()
		{
			int r = ListPro(SystemRows().Length, 4);
			int[] s = ap_.systemSettingInfo_;
			if (r == -1) return true;
			if (r == 0)
			{
				ap_.Save(false);
				Dialog("セーブしました");
			}
			// Speed toggles between 0 and 1, and display cycles through 0, 1 and 2; both are saved
			// at once.
			if (r == 1) s[0] = 1 - s[0];
			if (r == 2) s[8] = (s[8] + 1) % 3;
			if (r == 1 || r == 2) ap_.SaveSettingData();
			// Row 3 moves: stateList[11] is raised before MoveInit receives it.
			if (r != 3) return false;
			((form.GameScene)bririlin.unity.form.FormManager.GetInstance().GetCurrentForm()).MoveInit(++ap_.player.stateList[11]);
			ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("引っ越しました"), 0), 0);
			return true;
		}

		private void DrawSystemMenu(Graphics g)
		{
			string[] rows = SystemRows();
			DrawSerialList(g, BririlinText.LT("システム"), null, rows, rows.Length);
		}

		//----- life rhythm (stateList[9])
		public static EventWindow CreateChangeRhythm(int after)
		{
			EventWindow o = new EventWindow(TYPE_CHANGE_RHYTHM, after, 0);
			o.winFocus_[0] = o.ap_.player.stateList[9];
			return o;
		}

		private bool ProChangeRhythm()
		{
			int r = ListPro(3, 3);
			if (0 <= r) ap_.player.stateList[9] = r;
			return r != -2;
		}

		private void DrawChangeRhythm(Graphics g)
		{
			DrawSerialList(g, BririlinText.LT("生活リズム"), null, new string[] { BririlinText.LT("睡眠 少なめ"), BririlinText.LT("睡眠 ふつう"), BririlinText.LT("睡眠 多め") }, 3);
		}

		//----- an object's commands: kind 1 item (use or buy, level up), 2 facility (level up); 1 the shop
		public static EventWindow CreateSelectCommand(int after, int kind, object target, RoomObject obj)
		{
			// Kind 1 shows two rows (use or buy, and level up), and kind 2 shows only level up.
			return new EventWindow(TYPE_SELECT_COMMAND, after, kind) { useItemObj_ = obj };
		}

		private bool ProSelectCommand()
		{
			Player p = ap_.player;
			if (winExeNum_ == 1)
			{
				int b = ListPro(ap_.shopList_.Length, 6);
				if (b == -1) Go(0);
				if (b < 0) return false;
				// The row becomes the item effect id from shopList_, which indexes ITEM_PRICE.
				b = ap_.shopList_[b];
				if (p.haveMoney < ITEM_PRICE[b])
				{
					Dialog("お金が足りません");
					return false;
				}
				p.haveMoney -= ITEM_PRICE[b];
				useItemObj_.item_ = new RoomItem(useItemObj_, b);
				ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("購入しました"), 0), 0);
				return true;
			}
			// Row 0 of kind 2 and row 1 of kind 1 both fall through to level up.
			int r = ListPro(kind_ == 2 ? 1 : 2, 2);
			if (r == -1) return true;
			if (r < 0) return false;
			if (kind_ == 1 && r == 0)
			{
				if (useItemObj_.item_ == null)
				{
					Go(1);
					return false;
				}
				ap_.subEvent.InsertElementAt(CreateUseItem(-1, useItemObj_, 0), 0);
				return true;
			}
			// LvUpScr_[Lv] {experience needed, cost}; the object's experience is materMaxExpCount_
			ObjectData od = ap_.objData_[useItemObj_.defType][useItemObj_.objType_];
			int[] lv = od.Lv < od.LvUpScr_.Length ? od.LvUpScr_[od.Lv] : null;
			// The checks run in this order: maximum level, then experience, then money.
			string s = lv == null ? "これ以上は上がりません" : od.materMaxExpCount_ < lv[0] ? "経験が足りません" : p.haveMoney < lv[1] ? "お金が足りません" : null;
			if (s == null)
			{
				p.haveMoney -= lv[1];
				od.Lv++;
				// The object's experience restarts at 0 after each level.
				od.materMaxExpCount_ = 0;
				s = "レベルが上がりました";
			}
			Dialog(s);
			return false;
		}

		private void DrawSelectCommand(Graphics g)
		{
			string[] rows;
			if (winExeNum_ == 1)
			{
				rows = new string[ap_.shopList_.Length];
				for (int i = 0; i < rows.Length; i++)
				{
					rows[i] = BririlinText.LT("アイテム<0>", ap_.shopList_[i] + 1) + "  " + BririlinText.LT("<0>万円", ITEM_PRICE[ap_.shopList_[i]]);
				}
				DrawSerialList(g, BririlinText.LT("買い物"), null, rows, 6);
				return;
			}
			ObjectData od = ap_.objData_[useItemObj_.defType][useItemObj_.objType_];
			string text = "Lv" + od.Lv;
			if (od.Lv < od.LvUpScr_.Length) text += "\n" + BririlinText.LT("経験 <0>/<1>  費用 <2>万円", od.materMaxExpCount_ + "\t" + od.LvUpScr_[od.Lv][0] + "\t" + od.LvUpScr_[od.Lv][1]);
			rows = kind_ == 2 ? new string[] { BririlinText.LT("レベルアップ") } : new string[] { BririlinText.LT(useItemObj_.item_ != null ? "使う" : "買う"), BririlinText.LT("レベルアップ") };
			DrawSerialList(g, od.name, text, rows, rows.Length);
		}

		//----- use item: 0 use or not, 1 discard or not (focus winFocus_[1])
		private void DrawUseItem(Graphics g)
		{
			if (useItemObj_.item_ == null) return;
			int f = winFocus_[0];
			// On step 1 the list is drawn with the discard focus from winFocus_[1], and the row
			// focus is put back afterwards.
			if (winExeNum_ == 1) winFocus_[0] = winFocus_[1];
			string[] rows = winExeNum_ == 1 ? new string[] { BririlinText.LT("はい"), BririlinText.LT("いいえ") } : new string[] { BririlinText.LT("使う"), BririlinText.LT(useItemMode_ == 0 ? "やめる" : "使わない") };
			DrawSerialList(g, BririlinText.LT("アイテム"), BririlinText.LT(winExeNum_ == 1 ? "破棄しますか？" : "アイテムを使いますか？"), rows, 2);
			winFocus_[0] = f;
		}
	}
}
