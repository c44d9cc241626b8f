/*
 * Builds the message-style event windows and runs and draws them. Each Create method starts from
 * Message, fills the title, page texts, face, image or skill rows, and often changes game state at
 * once, such as opened stages or plans, skills, comic state, confidence or money owed. ProMessage
 * pages through text_ with winExeNum_ as the page index. The other Pro methods wrap it and, when
 * their window closes, insert follow-up windows at index 1 of ap_.subEvent. DrawMessage sizes a
 * single window from the current page's line count and the number of non-zero param_ entries.
 */
using bririlin.unity.util;
using bririlin.unity.ui;

using mySystem.ui;

using main;
using objects;
using script;

namespace resource
{
	public partial class EventWindow
	{
		/// <summary>
		/// Every page array built here has exactly one entry, so later code can overwrite text_[0]
		/// even when null was passed as text.
		/// </summary>
		private static EventWindow Message(int type, int after, int kind, string title, string text)
		{
			return new EventWindow(type, after, kind) { title_ = title, text_ = new string[] { text } };
		}

		/// <summary>
		/// Reads the theme index from setting_[1] and the stage index from setting_[2], and joins
		/// their names with " × ".
		/// </summary>
		private string ComicName(Comic c)
		{
			return ap_.comTheme_[c.setting_[1]].name + " × " + ap_.comStage_[c.setting_[2]].name;
		}

		/// <summary>
		/// Each occurrence of sep in text becomes a line break, so one string can carry several
		/// lines.
		/// </summary>
		public static EventWindow CreateEventWindow(int after, int kind, string text, string sep, int icon, int image)
		{
			EventWindow o = Message(TYPE_EVENT, after, kind, null, text.Replace(sep, "\n"));
			o.icon_ = icon;
			o.image_ = image;
			return o;
		}

		// mode 0: a notice that closes by itself; 1: waits for a key
		public static EventWindow CreatePopUpMessage(int after, int head, int body, string text, int mode, int n)
		{
			EventWindow o = Message(TYPE_POPUP, after, mode, null, text);
			o.headID_ = head;
			o.bodyID_ = body;
			return o;
		}

		// each line is a page (a line may hold more pages split by <page>); text fills their <0>, <1>...
		public static EventWindow CreateTalkWindow(int after, int head, int body, string name, string[] lines, string text)
		{
			// Each line is expanded with text before it is split. Because StringSplitOptions.None
			// is used, empty pieces stay as pages: "a<page>" gives two pages, and the second is
			// empty.
			java.util.Vector<string> pages = new java.util.Vector<string>();
			foreach (string line in lines)
			{
				foreach (string p in BririlinText.LT(line, text).Split(new string[] { "<page>" }, System.StringSplitOptions.None))
				{
					pages.AddElement(p);
				}
			}
			EventWindow o = new EventWindow(TYPE_TALK, after, 0) { title_ = name, headID_ = head, bodyID_ = body };
			o.text_ = new string[pages.Size()];
			for (int i = 0; i < o.text_.Length; i++) o.text_[i] = pages.ElementAt(i);
			return o;
		}

		public static EventWindow CreateDialogWindow(int after, string text, int n)
		{
			return Message(TYPE_DIALOG, after, n, null, text);
		}

		/// <summary>
		/// An empty text adds nothing, so the window shows only the experience line.
		/// </summary>
		public static EventWindow CreateGetExp(int after, int exp, string text)
		{
			return Message(TYPE_GET_EXP, after, 0, BririlinText.LT("経験値"), BririlinText.LT("経験値 +<0>", exp) + (text.Length == 0 ? "" : "\n" + text));
		}

		// type 1 a stage, 2 a theme: one of the listed ({id}) not yet had is picked and opened
		public static EventWindow CreateGetState(int after, int type, java.util.Vector list)
		{
			// A value in open that is not zero means the item is not yet had, and setting it to 0
			// opens it. An empty candidate list gives no pages, so ProMessage closes the window at
			// once and DrawMessage draws nothing.
			EventWindow o = Message(TYPE_GET_STATE, after, type, BririlinText.LT("獲得"), null);
			int[] open = type == 1 ? o.ap_.player.comicStage_ : o.ap_.player.comicTheme_;
			ComicData[] data = type == 1 ? o.ap_.comStage_ : o.ap_.comTheme_;
			java.util.Vector<int> c = new java.util.Vector<int>();
			for (int i = 0; i < list.Size(); i++)
			{
				int id = ((int[])list.ElementAt(i))[0];
				if (open[id] != 0) c.AddElement(id);
			}
			if (c.Size() == 0)
			{
				o.text_ = new string[0];
				return o;
			}
			int get = c.ElementAt(AppData.Random(c.Size()));
			open[get] = 0;
			o.text_[0] = BririlinText.LT("<0>を獲得", data[get].name);
			return o;
		}

		public static EventWindow CreateTrophy(int after, int index)
		{
			TrophyData t = AppData.GetInstance().trophyList_[index];
			EventWindow o = Message(TYPE_TROPHY, after, 0, BririlinText.LT("トロフィー獲得"), t.name_ + "\n" + BririlinText.LT("<0>年目 <1>月<2>日", t.getYear_ + "\t" + t.getMonth_ + "\t" + t.getDate_));
			o.image_ = t.imgID_;
			return o;
		}

		// each entry {effect} raises the skills of its effect rows and opens its plans
		public static EventWindow CreateNewFind(int after, java.util.Vector list)
		{
			// Skill gains are summed into param_ over all entries, in the same six-slot order as
			// player.skillState, so DrawMessage shows one row per skill that changed.
			EventWindow o = Message(TYPE_NEW_FIND, after, 0, BririlinText.LT("新発見"), BririlinText.LT("能力がアップしました"));
			o.param_ = new int[6];
			bool flag = false;
			string plans = "";
			for (int i = 0; i < list.Size(); i++)
			{
				int effect = ((int[])list.ElementAt(i))[0];
				foreach (int[] r in o.ap_.dataList_[effect])
				{
					// Rows of kind 9 open the plan in r[1]. A plan that is already open is
					// skipped, so it is listed once even when several entries name it.
					if (r[0] != 9 || o.ap_.player.openPlan_[r[1]] == 0) continue;
					o.ap_.player.openPlan_[r[1]] = 0;
					plans += "\n" + BririlinText.LT("<0>を発見", o.ap_.planData_[r[1]].name_);
				}
				// growUpParam_ is read only after GetDataList(effect) is called for the same
				// effect. A null list or a null row adds nothing.
				o.ap_.GetDataList(effect);
				if (o.ap_.growUpParam_ == null) continue;
				foreach (int[] r in o.ap_.growUpParam_)
				{
					if (r == null) continue;
					o.param_[r[0]] += r[1];
					o.ap_.player.skillState[r[0]] += r[1];
					flag |= r[1] != 0;
				}
			}
			// The "skills went up" line is kept only if some gain is non-zero. TrimStart drops the
			// leading break when only plan lines remain, and if both are empty the window has no
			// pages.
			string text = ((flag ? o.text_[0] : "") + plans).TrimStart('\n');
			o.text_ = text.Length == 0 ? new string[0] : new string[] { text };
			return o;
		}

		// the caller has already changed confidence_; 1 up, 2 down (a fall puts the publisher in no-request mode, a rise ends it)
		public static EventWindow CreateConfidenceChange(int after, Publisher pub, int change)
		{
			pub.noRequestModeFlag_ = change == 1 ? 1 : 0;
			string s = change == 1 ? "<0>との親密度が上がりました。" : "<0>との親密度が下がりました。";
			EventWindow o = Message(TYPE_CONFIDENCE_CHANGE, after, change, pub.magazineName, BririlinText.LT(s, pub.name) + "\n" + BririlinText.LT("親密度 <0>", pub.confidence_));
			o.headID_ = pub.headID_;
			o.bodyID_ = pub.bodyID_;
			return o;
		}

		// n 1: the knowledge maximum went from v[0] to v[1]
		public static EventWindow CreateGeneralReport(int after, int n, int[] v)
		{
			// The two values fill <0> and <1> from the tab-separated string. For example, {50, 60}
			// reads as a rise from 50 to 60.
			return Message(TYPE_GENERAL_REPORT, after, n, null, BririlinText.LT("知識の上限が<0>から<1>になりました。", v[0] + "\t" + v[1]));
		}

		// up: the six skill changes already applied; face: show a face (head/body -1: the author's)
		public static EventWindow CreateParamUp(int after, int[] up, string title, string text, bool face, object target, int head, int body, bool assistant)
		{
			// param_ refers to up, and DrawMessage only displays it. The caller must already have
			// applied the changes.
			EventWindow o = Message(TYPE_PARAM_UP, after, 0, title, text);
			o.param_ = up;
			if (face)
			{
				o.headID_ = head == -1 ? o.ap_.player.headID_ : head;
				o.bodyID_ = body == -1 ? o.ap_.player.bodyID_ : body;
			}
			return o;
		}

		public static EventWindow CreatePlayPoint(int after, NetRank nr, string title)
		{
			string s = BririlinText.LT("最高資産 <0>万円", CanvasEx.CommaSeparate(nr.maxMoney_))
				+ "\n" + BririlinText.LT("最高売上 <0>冊", CanvasEx.CommaSeparate(nr.maxSaleNum_))
				+ "\n" + BririlinText.LT("ランク <0>", nr.comicRank_)
				+ "\n" + BririlinText.LT("プラン <0>", nr.openPlanNum_)
				+ "\n" + BririlinText.LT("作品数 <0>", nr.createComicNum_)
				+ "\n" + BririlinText.LT("受賞 <0>", nr.winningBonus_)
				+ "\n" + BririlinText.LT("クリア <0>", CanvasEx.CommaSeparate(nr.clearBonus_))
				+ "\n" + BririlinText.LT("合計 <0>", CanvasEx.CommaSeparate(nr.ColHighScore()));
			return Message(TYPE_PLAY_POINT, after, 0, title, s);
		}

		// grade 0-4 of a judged comic (the caller has set its state)
		public static EventWindow CreateEvaluation(int after, Comic comic, Publisher pub, int grade)
		{
			EventWindow o = Message(TYPE_EVALUATION, after, grade, pub.magazineName, null);
			// kind_ holds the 0-4 grade, and it is shown as grade + 1 out of 5: grade 3 reads 4/5.
			o.text_[0] = o.ComicName(comic) + "\n" + BririlinText.LT("評価 <0>/5", grade + 1);
			o.headID_ = pub.headID_;
			o.bodyID_ = pub.bodyID_;
			return o;
		}

		// the one-shot waiting for its result is judged: 2-4 is paid once the window queue is empty, 3-4 raise confidence
		public static EventWindow CreateReadOneResult(int after, Comic comic)
		{
			AppData ap = AppData.GetInstance();
			Publisher pub = ap.publishData_[ap.player.myRoad_][comic.publisherIndex_];
			// ret[0] is the grade and ret[1] is the fee. The fee is only recorded in
			// eventPayPrice_ and added to ap.eventAfterAddMoney_; no money is paid here.
			int[] ret = pub.GetPointJudgment(1, pub.ColComicPoint(comic, false), comic);
			EventWindow o = CreateEvaluation(after, comic, pub, ret[0]);
			// The type is switched after CreateEvaluation, so the grade stays in kind_, where
			// ProReadOneResult reads it.
			o.type_ = TYPE_READ_ONE_RESULT;
			o.publisher_ = pub;
			comic.comicState_ = 20;
			if (2 <= ret[0])
			{
				o.text_[0] += "\n" + BririlinText.LT("原稿料<0>万円を入手", ret[1]);
				o.eventPayPrice_ = ret[1];
				ap.eventAfterAddMoney_ += ret[1];
			}
			else
			{
				o.text_[0] += "\n" + BririlinText.LT("不採用となりました。");
			}
			if (3 <= ret[0])
			{
				// Confidence is raised here, before the window closes. This fits
				// CreateConfidenceChange, which expects the caller to have changed confidence_
				// already.
				pub.confidence_++;
			}
			return o;
		}

		public static EventWindow CreateSaleComic(int after, Comic comic)
		{
			EventWindow o = Message(TYPE_SALE_COMIC, after, 0, BririlinText.LT("コミックス"), null);
			// A comic with no rank history counts as rank 20. The rate first resets to 0 if it is
			// negative, then gains (21 - rank) * 100: rank 1 adds 2000 and rank 20 adds 100.
			int rank = 0 < comic.rankHistory.Size() ? ((int[])comic.rankHistory.LastElement())[0] : 20;
			comic.comicSaleNum_++;
			comic.comicSaleRate_ = AppData.ClampMin(comic.comicSaleRate_, 0) + (21 - rank) * 100;
			o.text_[0] = o.ComicName(comic) + "\n" + BririlinText.LT("コミックス<0>巻が発売されました。", comic.comicSaleNum_);
			return o;
		}

		// the event's lines (scrWindow_) as the publisher's talk, filled from repParam_
		public static EventWindow CreateSerialEvent(int after, SerialEvent se, Comic comic, Publisher pub)
		{
			string[] lines = new string[se.scrWindow_.Size()];
			for (int i = 0; i < lines.Length; i++) lines[i] = (string)se.scrWindow_.ElementAt(i);
			// The repParam_ values are joined with tabs to fill <0>, <1> and so on in every line.
			EventWindow o = CreateTalkWindow(after, pub.headID_, pub.bodyID_, pub.GetName(), lines, string.Join("\t", se.repParam_));
			o.type_ = TYPE_SERIAL_EVENT;
			o.serialEvent_ = se;
			o.comic_ = comic;
			o.publisher_ = pub;
			return o;
		}

		public static EventWindow CreateFanLetterEvent(int after, FanLetterEvent f)
		{
			EventWindow o = Message(TYPE_FANLETTER_EVENT, after, f.type_, BririlinText.LT("ファンレター"), null);
			o.text_[0] = o.ComicName(f.comic_) + "\n" + f.text_;
			return o;
		}

		// select turns the page and closes after the last, back closes
		private bool ProMessage()
		{
			// When there are no pages, or the last page has been passed, the window is done
			// without reading keys.
			if (text_.Length <= winExeNum_) return true;
			gc_.SetSoftLabel("", BririlinText.LT("閉じる"), null, null);
			// One key closes from any page. The other advances one page and closes only after the
			// last page.
			if (CanvasEx.GetKeyD(gc_, 4194304)) return true;
			if (CanvasEx.GetKeyD(gc_, 1048576)) winExeNum_++;
			return text_.Length <= winExeNum_;
		}

		private bool ProPopup()
		{
			// When kind_ is 0, no keys are read. winFocus_[0] counts calls, and the window closes
			// once the count passes 150.
			if (kind_ == 0) return 150 < ++winFocus_[0];
			return ProMessage();
		}

		private bool ProReadOneResult()
		{
			if (!ProMessage()) return false;
			if (3 <= kind_)
			{
				// kind_ is the grade, and this mirrors the confidence increase that
				// CreateReadOneResult applies for grades 3-4.
				ap_.subEvent.InsertElementAt(CreateConfidenceChange(-1, publisher_, 1), 1);
			}
			return true;
		}

		// the event's moves run when it closes and queue what they bring
		private bool ProSerialEvent()
		{
			if (!ProMessage()) return false;
			SerialEvent.MoveAnalysis(ap_.subEvent, serialEvent_.moveScr_, null, comic_, publisher_, false);
			return true;
		}

		// title, face or image on the left, the page's lines, skill rows, and the button
		private void DrawMessage(Graphics g)
		{
			if (text_.Length == 0) return;
			// The page index is clamped, so drawing is still valid on the frame where winExeNum_
			// has moved past the last page.
			string page = text_[AppData.Clamp(winExeNum_, 0, text_.Length - 1)];
			int lines = page.Split('\n').Length, rows = 0;
			if (param_ != null)
			{
				foreach (int p in param_) if (p != 0) rows++;
			}
			bool toast = type_ == TYPE_POPUP && kind_ == 0;
			// A face or an image takes 44 pixels on the left, and the text box is then at least 32
			// pixels tall so that it fits.
			int left = (0 <= headID_ || 0 <= image_) ? 44 : 0;
			int w = 216, top = title_ != null ? 34 : 20;
			// For example, 2 lines, 1 skill row, a face and a title give max(28 + 16, 32) + 34 +
			// 24 = 102. A self-closing popup adds no 24 for the button.
			int h = AppData.ClampMin(lines * 14 + rows * 16, left == 0 ? 0 : 32) + top + (toast ? 0 : 24);
			AppData.DrawWindow(g, toast ? 8 : -1, title_, w, h, kind_, null, title_ != null, false);
			if (0 <= headID_)
			{
				GraphicsEx.SetClipEx(g, 10, top - 12, 27, 25);
				Human.DrawHuman(g, 2, 0, headID_, bodyID_, 14, top + 5);
				GraphicsEx.ClearClipEx(g);
			}
			if (0 <= image_) GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(image_), 10, top - 12);
			if (0 <= icon_) DrawMark(g, w - 26, top - 12, icon_);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
			GraphicsEx.DrawStringEx(g, page, 12 + left, top, 1);
			int y = top + lines * 14;
			for (int i = 0; rows != 0 && i < param_.Length; i++)
			{
				if (param_[i] == 0) continue;
				// Skill slot i uses mark 5 + i, and gains are shown with a leading "+".
				DrawMark(g, 12 + left, y - 10, 5 + i);
				GraphicsEx.DrawStringEx(g, (0 < param_[i] ? "+" : "") + param_[i], 32 + left, y + 2, 1);
				y += 16;
			}
			if (!toast) DrawWindowBottom(g, w, h - 14, BririlinText.LT(winExeNum_ + 1 < text_.Length ? "次へ" : "閉じる"), true, -1, -1, -1);
		}
	}
}
