/*
 * Drives the publisher-request cycle as a chain of event windows: an offer, acceptance with a
 * deadline, delivery or a missed deadline, each printed episode, the readers' response, and the
 * next or final episode. The state lives in the player's requestIndex_, requestState_,
 * serialIndex_ and createType_, and in the publisher's deadline fields. Each Pro method reads
 * them, and when its window closes it inserts the next window at index 1 of ap_.subEvent. serPub_
 * and serComic_ carry the publisher and comic from a window's creation to its Pro step. The file
 * also holds the end-of-game card, a debug flag list, an assistant grow-up window, and the shared
 * list drawer.
 */
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.surface;

using mySystem.ui;

using main;
using script;

namespace resource
{
	public partial class EventWindow
	{
		/// <summary>
		/// Days given per serial episode. An accepted serial request gets twice this for its first
		/// deadline, and a one-shot gets 10.
		/// </summary>
		private const int SERIAL_DEAD_LINE = 7;

		private Publisher serPub_;
		private Comic serComic_;
		/// <summary>
		/// 1 for a one-shot and 2 for a serial. ProRequest stores it in requestState_, and Deliver
		/// reads 1 there as a one-shot.
		/// </summary>
		private int serMode_;
		/// <summary>
		/// Set when a missed deadline actually lowered confidence, so ProDeadLine queues the drop
		/// notice only then.
		/// </summary>
		private bool serDown_;
		private int growUpId_;

		private static Publisher CurPub(AppData ap)
		{
			return ap.publishData_[ap.player.myRoad_][ap.player.requestIndex_];
		}

		private static EventWindow PubWindow(int type, int after, Publisher pub, string text)
		{
			EventWindow o = Message(type, after, 0, pub.magazineName, text);
			o.headID_ = pub.headID_;
			o.bodyID_ = pub.bodyID_;
			o.serPub_ = pub;
			return o;
		}

		/// <summary>
		/// Returns the last comic in comicList_ with state 4, or null if there is none.
		/// </summary>
		private Comic FinishedComic()
		{
			Comic c = null;
			for (int i = 0; i < ap_.comicList_.Size(); i++)
			{
				Comic com = (Comic)ap_.comicList_.ElementAt(i);
				if (com.comicState_ == 4) c = com;
			}
			return c;
		}

		// the finished comic goes to the current request: a one-shot waits for its result, a serial starts
		private string Deliver(Comic c, Publisher pub)
		{
			Player p = ap_.player;
			int idx = p.requestIndex_;
			c.publisherIndex_ = idx;
			if (p.requestState_[idx] == 1)
			{
				c.comicState_ = 9;
				c.readOneWait_ = 2;
				p.requestState_[idx] = 3;
				return BririlinText.LT("原稿を受け取りました。\n結果は後日お知らせします。");
			}
			c.comicState_ = 12;
			c.serialNum_ = 1;
			c.serialState_ = 0;
			p.serialIndex_ = c.createID_;
			p.createType_ = 2;
			pub.exeSerialNum_++;
			pub.deadLine_ = SERIAL_DEAD_LINE;
			pub.deadLinePlus_ = 0;
			// Sets plagiarismWait_ to 14 plus a random term bounded by 14.
			ap_.plagiarismWait_ = 14 + AppData.Random(14);
			return BririlinText.LT("第1話の原稿を受け取りました。\n連載開始です。");
		}

		public static EventWindow CreateRequest(int after, Publisher pub)
		{
			EventWindow o = PubWindow(TYPE_REQUEST, after, pub, null);
			// A confidence above 3 brings a serial offer; for example, 4 gives a serial and 3
			// gives a one-shot.
			o.serMode_ = pub.confidence_ > 3 ? 2 : 1;
			o.text_[0] = BririlinText.LT(o.serMode_ == 2 ? "連載の依頼です。\n引き受けますか？" : "読切の依頼です。\n引き受けますか？");
			return o;
		}

		// 0 accept, 1 decline, 2 decline this kind of offer from now on
		private bool ProRequest()
		{
			gc_.SetSoftLabel("", "", null, null);
			winFocus_[0] = FocusPro(winFocus_[0], 3, 1);
			if (!CanvasEx.GetKeyD(gc_, 1048576)) return false;
			// visitWait_ is set for every choice, including declining.
			serPub_.visitWait_ = 2;
			if (winFocus_[0] == 0)
			{
				// The publisher is found by reference within the current road's list, so serPub_
				// must come from that same array.
				int idx = System.Array.IndexOf(ap_.publishData_[ap_.player.myRoad_], serPub_);
				ap_.player.requestIndex_ = idx;
				ap_.player.requestState_[idx] = serMode_;
				// For example, a serial offer gets 14 days and a one-shot gets 10.
				serPub_.deadLine_ = serMode_ == 2 ? SERIAL_DEAD_LINE * 2 : 10;
				serPub_.deadLinePlus_ = 0;
				ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("〆切は<0>日後です。", serPub_.deadLine_), 0), 1);
			}
			else if (winFocus_[0] == 2)
			{
				// Only the flag for the offered kind is set to 0.
				if (serMode_ == 2) serPub_.serialAutoDenial_ = 0;
				else serPub_.readOneAutoDenial_ = 0;
			}
			return true;
		}

		private void DrawRequest(Graphics g)
		{
			// Three rows are shown at once, which matches the three focus positions in ProRequest.
			DrawSerialList(g, title_, text_[0], new string[] { BririlinText.LT("引き受ける"), BririlinText.LT("断る"), BririlinText.LT("今後は断る") }, 3);
		}

		public static EventWindow CreateDelivery(int after)
		{
			AppData ap = AppData.GetInstance();
			EventWindow o = PubWindow(TYPE_DELIVERY, after, CurPub(ap), null);
			o.text_[0] = o.Deliver(o.FinishedComic(), o.serPub_);
			return o;
		}

		// delivery: handed over by the author, not fetched on the day
		public static EventWindow CreateDeadLine(int after, bool delivery)
		{
			AppData ap = AppData.GetInstance();
			Publisher pub = CurPub(ap);
			EventWindow o = PubWindow(TYPE_DEAD_LINE, after, pub, null);
			string head = delivery ? "" : BririlinText.LT("今日が〆切です。") + "\n";
			// A comic that is finished by the deadline is delivered as usual, and only the "today
			// is the deadline" line is added.
			Comic c = o.FinishedComic();
			if (c != null)
			{
				o.text_[0] = head + o.Deliver(c, pub);
				return o;
			}
			ap.player.requestState_[ap.player.requestIndex_] = 0;
			ap.player.serialIndex_ = int.MinValue;
			pub.visitWait_ = 2;
			// Confidence is lowered by one but never below 1. At confidence 1 it stays 1 and
			// serDown_ is false, so no change window follows.
			o.serDown_ = 1 < pub.confidence_;
			pub.confidence_ = AppData.ClampMin(pub.confidence_ - 1, 1);
			o.text_[0] = head + BririlinText.LT("原稿が間に合いませんでした。\n今回の依頼はなかったことになります。");
			return o;
		}

		private bool ProDeadLine()
		{
			if (!ProMessage()) return false;
			if (serDown_) ap_.subEvent.InsertElementAt(CreateConfidenceChange(-1, serPub_, 2), 1);
			return true;
		}

		// the episode is printed: its reader rank joins the history and its fee is paid once the window queue is empty
		public static EventWindow CreateReceiveSerial(int after, Publisher pub, Comic comic)
		{
			AppData ap = AppData.GetInstance();
			EventWindow o = PubWindow(TYPE_RECEIVE_SERIAL, after, pub, null);
			// The rank falls 4 places per grade step and by a random term, and is clamped to 1-20.
			// For example, grade 4 with a random term of 3 gives 20 - 16 - 3 = 1.
			int[] ret = pub.GetPointJudgment(1, pub.ColComicPoint(comic, false), comic);
			int rank = AppData.Clamp(20 - ret[0] * 4 - AppData.Random(4), 1, 20);
			comic.rankHistory.AddElement(new int[] { rank, comic.serialNum_ });
			// Only a comic that already has volumes gains sale rate here: (21 - rank) * 10, so
			// rank 1 adds 200.
			if (0 < comic.comicSaleNum_) comic.comicSaleRate_ += (21 - rank) * 10;
			o.eventPayPrice_ = ret[1];
			ap.eventAfterAddMoney_ += ret[1];
			o.text_[0] = BririlinText.LT("第<0>話が掲載されました。", comic.serialNum_) + "\n" + BririlinText.LT("読者アンケート <0>位", rank)
				+ "\n" + BririlinText.LT("原稿料<0>万円を入手", ret[1]);
			return o;
		}

		// the readers' response: the effect joins the history and works on the next episode
		public static EventWindow CreateKnowEvent(int after, Comic comic)
		{
			AppData ap = AppData.GetInstance();
			// int.MinValue stands for no reaction, and then no effect name is shown.
			int k = comic.GetKnowEffect();
			// The pushed value becomes the last history entry, which ProKnowEvent and NextSerial
			// read later.
			PushKnow(comic, k);
			EventWindow o = PubWindow(TYPE_KNOW_EVENT, after, CurPub(ap), BririlinText.LT("読者の反響がありました。") + (k == int.MinValue ? "" : "\n" + ap.knowEffect_[k].name_));
			o.serComic_ = comic;
			return o;
		}

		private static void PushKnow(Comic c, int k)
		{
			int[] h = c.knowEffectHistory_;
			// Shifts the history one place toward the start, drops the oldest entry and puts k at
			// the end: [a, b, c] with k becomes [b, c, k].
			System.Array.Copy(h, 1, h, 0, h.Length - 1);
			h[h.Length - 1] = k;
		}

		private bool ProKnowEvent()
		{
			if (!ProMessage()) return false;
			// The next episode's window is created here, after PushKnow in CreateKnowEvent, so
			// NextSerial sees this reaction when it decides whether the next episode is the final
			// one.
			ap_.subEvent.InsertElementAt(NextSerial(-1), 1);
			int k = serComic_.knowEffectHistory_[serComic_.knowEffectHistory_.Length - 1];
			if (k != int.MinValue) SerialEvent.MoveAnalysis(ap_.subEvent, ap_.knowEffect_[k].moveScr_, null, serComic_, serPub_, false);
			return true;
		}

		public static EventWindow CreateNextSerial(int after)
		{
			AppData ap = AppData.GetInstance();
			// Records "no reaction" for this episode, so an earlier reaction cannot end the serial
			// by mistake.
			PushKnow(ap.GetComic(ap.player.serialIndex_), int.MinValue);
			return NextSerial(after);
		}

		// after a final episode the serial ends; otherwise (also back from a break) the next episode starts
		private static EventWindow NextSerial(int after)
		{
			AppData ap = AppData.GetInstance();
			Player p = ap.player;
			Publisher pub = CurPub(ap);
			Comic c = ap.GetComic(p.serialIndex_);
			EventWindow o = PubWindow(TYPE_NEXT_SERIAL, after, pub, null);
			pub.deadLinePlus_ = 0;
			// The end is taken only when the episode just finished was marked final and the player
			// is still in serial mode (createType_ 2).
			if (c.serialState_ == 2 && p.createType_ == 2)
			{
				c.comicState_ = 13;
				p.createType_ = 0;
				p.requestState_[p.requestIndex_] = 0;
				p.serialIndex_ = int.MinValue;
				p.actionState[1] = 1;
				pub.deadLine_ = 0;
				pub.visitWait_ = 2;
				o.text_[0] = BririlinText.LT("全<0>話で連載が完結しました。\nお疲れさまでした。", c.serialNum_);
				return o;
			}
			int k = c.knowEffectHistory_[c.knowEffectHistory_.Length - 1];
			p.createType_ = 2;
			c.serialNum_++;
			// The episode becomes final when it reaches maxSerialNum_, when serialState_ is 1, or
			// when the last reaction's effect type is 1. For example, with a maximum of 10, going
			// from episode 9 to 10 marks it final.
			if (pub.maxSerialNum_ <= c.serialNum_ || c.serialState_ == 1 || (k != int.MinValue && ap.knowEffect_[k].effectType_ == 1)) c.serialState_ = 2;
			AppData.IntArrayStartSetData(c.param_, 0);
			AppData.IntArrayStartSetData(c.planExeHistory_, 1);
			c.createNowPeriod_ = 0;
			c.createEndFlag_ = 1;
			pub.deadLine_ = SERIAL_DEAD_LINE;
			p.actionState[1] = 0;
			o.text_[0] = c.serialState_ == 2 ? BririlinText.LT("次は最終話です。\n〆切は<0>日後です。", SERIAL_DEAD_LINE)
				: BririlinText.LT("第<0>話の執筆です。\n〆切は<1>日後です。", c.serialNum_ + "\t" + SERIAL_DEAD_LINE);
			return o;
		}

		// the standing in the award race (nominated or not, the terms still to meet); GameScene judges on the 15th
		public static EventWindow CreateAwardRace(int after, Publisher pub, Comic comic)
		{
			// nominationFlag_ equal to 0 counts as nominated, and then the winning terms are
			// checked instead of the nomination terms.
			bool nominated = comic.nominationFlag_ == 0;
			int[][] term = nominated ? pub.winningTerm_ : pub.nominatTerm_;
			string[] str = nominated ? pub.winningTermStr_ : pub.nominatTermStr_;
			string text = BririlinText.LT(pub.getTrophyFlag_[2] != 1 ? "<0>の漫画賞は受賞済みです。" : nominated ? "<0>の漫画賞の候補です。" : "<0>の漫画賞の候補ではありません。", pub.magazineName);
			// Terms are listed only while getTrophyFlag_[2] is 1. Each term is checked on its own,
			// and the text of each one not yet met is added.
			for (int i = 0; pub.getTrophyFlag_[2] == 1 && i < term.Length; i++)
			{
				if (!SerialEvent.TermAnalysis(null, new int[][] { term[i] }, null, comic, pub)) text += "\n" + str[i];
			}
			return PubWindow(TYPE_AWARD_RACE, after, pub, text);
		}

		// the card after the game is cleared; select starts a new game
		public static EventWindow CreateTitle(int after, int n)
		{
			return new EventWindow(TYPE_TITLE, after, n);
		}

		private bool ProTitle()
		{
			gc_.SetSoftLabel("", "", null, null);
			if (!CanvasEx.GetKeyD(gc_, 1048576)) return false;
			// Reloads data and replaces the player, comic list, popups and move icons, then sets
			// loadFlag_ and re-initialises the current form. This Pro method always returns true
			// once select is pressed.
			ap_.LoadData();
			ap_.player = new Player();
			ap_.comicList_ = new java.util.Vector();
			ap_.popUpMessage = new java.util.Vector();
			ap_.moveIcon_ = new java.util.Vector();
			ap_.workWindow_ = null;
			ap_.loadFlag_ = 1;
			bririlin.unity.form.FormManager.GetInstance().GetCurrentForm().Init();
			return true;
		}

		private void DrawTitle(Graphics g)
		{
			// laid out in the 240 x 240 play area, as AppData.DrawWindow does
			int w = 240, h = 240;
			GraphicsEx.SetOffsetPos(0, 0);
			ap_.FillScreen2(g, GraphicsEx.DEFAULT_COLOR_BLACK, 255);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_WHITE);
			GraphicsEx.DrawAnchorString(g, BririlinText.LT("おしまい"), w / 2, h / 2, 2);
			DrawWindowBottom(g, w, h - 40, BririlinText.LT("はじめから"), true, -1, -1, -1);
		}

		public static EventWindow CreateDebugWindow(int after)
		{
			return new EventWindow(TYPE_DEBUG, after, 0);
		}

		private bool ProDebug()
		{
			// A row index toggles that flag and leaves the window open. Only -1 closes it.
			int r = ListPro(AppData.debugFlag_.Length, 8);
			if (0 <= r) AppData.debugFlag_[r] = !AppData.debugFlag_[r];
			return r == -1;
		}

		private void DrawDebug(Graphics g)
		{
			string[] rows = new string[AppData.debugFlag_.Length];
			for (int i = 0; i < rows.Length; i++) rows[i] = "flag " + i + " : " + (AppData.debugFlag_[i] ? "ON" : "OFF");
			DrawSerialList(g, "DEBUG", null, rows, 8);
		}

		// the assistant grows a step toward the maximum; the level and the pay go up with it
		public static EventWindow CreateGrowUpWindow(int after, object target, int assistantId, bool flag)
		{
			EventWindow o = new EventWindow(TYPE_GROW_UP, after, 2) { growUpId_ = assistantId };
			AssistantData ad = o.ap_.assiData_[assistantId];
			for (int i = 0; i < ad.param_.Length; i++)
			{
				// Each parameter gains a fifth of its maximum, at least 1, and never goes past the
				// maximum. With a maximum of 12 and a value of 10, the step is 2 and the value
				// becomes 12.
				ad.param_[i] = System.Math.Min(ad.maxParam[i], ad.param_[i] + AppData.ClampMin(ad.maxParam[i] / 5, 1));
			}
			ad.Lv_++;
			// Pay rises by a fifth, at least 1: 7 becomes 8, and 50 becomes 60.
			ad.pay_ += AppData.ClampMin(ad.pay_ / 5, 1);
			return o;
		}

		private bool ProGrowUp()
		{
			gc_.SetSoftLabel("", BririlinText.LT("閉じる"), null, null);
			return CanvasEx.GetKeyD(gc_, 1048576) || CanvasEx.GetKeyD(gc_, 4194304);
		}

		private void DrawGrowUp(Graphics g)
		{
			DrawAssistantPage(g, 2, growUpId_, 1, 0);
		}

		// text over rows from scrollFocus_, visible at a time; the focused row is marked, a tap picks a row
		private void DrawSerialList(Graphics g, string title, string text, string[] rows, int visible)
		{
			int w = 216, top = title != null ? 34 : 20;
			// For example, a title and 2 text lines with 3 visible rows give y0 = 34 + 28 = 62 and
			// h = 62 + 60 + 10 = 132.
			int y0 = top + (text == null ? 0 : text.Split('\n').Length * 14), h = y0 + visible * 20 + 10;
			AppData.DrawWindow(g, -1, title, w, h, 1, null, title != null, false);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
			if (text != null) GraphicsEx.DrawStringEx(g, text, 12, top, 1);
			// The scroll bar is drawn only when there are more rows than fit.
			if (visible < rows.Length) DrawVerticalScroll(g, w - 10, y0, 4, visible * 20, 3 << 16, rows.Length, visible);
			for (int i = 0; i < visible && scrollFocus_ + i < rows.Length; i++)
			{
				int r = scrollFocus_ + i, y = y0 + i * 20;
				if (r == winFocus_[0])
				{
					g.SetColor(Graphics.GetColorOfRGB(182, 255, 182));
					GraphicsEx.FillRectEx(g, 8, y, w - 20, 18);
				}
				g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
				GraphicsEx.DrawStringEx(g, rows[r], 16, y + 14, 1);
				// Each visible row registers a touch area whose id carries the row index in its
				// low bits.
				AddTouchListEx(11, 8, y, w - 20, 18, 3 << 16 | r, TouchOption.Create(4).Margin(0, 0, 0, 0));
			}
		}
	}
}
