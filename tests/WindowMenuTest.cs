/*
 * Drives the main menu, the system menu and the room-object command windows of a quiet game
 * through key presses and taps, then checks the state each choice leaves in AppData and the
 * Player. Game writes the studio layout into stateList[11] and rebuilds the current GameScene for
 * it. Menu opens the main menu with BACK, and Pick moves down a number of rows and selects. Until
 * keeps frames running and closes any window that shows up, so messages brought by the clock do
 * not stall it. All tests share the AppData and GameView singletons, and InTemp keeps file writes
 * and settings changes from reaching other tests.
 */
using System.IO;
using bririlin.unity.form;
using main;
using objects;
using resource;
using surface;
using Xunit;
using T = Tests.TestGame;
using EW = resource.EventWindow;

namespace Tests
{
	public class WindowMenuTest
	{
		static AppData Ap { get { return AppData.GetInstance(); } }
		static Player P { get { return Ap.player; } }
		/// <summary>
		/// -1 stands for no open window, so a test can compare it with a window type without first
		/// checking for null.
		/// </summary>
		static int TopType { get { return T.Top() == null ? -1 : T.Top().GetWindowType(); } }

		// a quiet game in studio layout n (2 has the assistant room)
		static GameView Game(int layout)
		{
			GameView v = T.Quiet();
			// Tests read stateList[11] back as the current layout, and MovingTheStudioNeedsTheRank
			// compares room_[0] with roomSet for that layout.
			P.stateList[11] = layout;
			((form.GameScene)FormManager.GetInstance().GetCurrentForm()).MoveInit(layout);
			return v;
		}

		/// <summary>
		/// Rows count from 0 at the top. For example, row 2 is two DOWN presses and then SELECT,
		/// and each press runs one Update.
		/// </summary>
		static void Pick(GameView v, int row)
		{
			for (int i = 0; i < row; i++) T.Press(v, T.DOWN);
			T.Press(v, T.SELECT);
		}

		static void Menu(GameView v, int row)
		{
			T.Press(v, T.BACK);
			// Checking that the main menu opened means a later Pick cannot land in some other
			// window that happens to be on top.
			Assert.Equal(EW.TYPE_MAIN_MENU, TopType);
			Pick(v, row);
		}

		// frames until done, message windows (talks the clock brings) closed as they come
		static void Until(GameView v, System.Func<bool> done)
		{
			// A key value of 0 still runs a frame, which lets the clock move on when no window is
			// open. After 3000 frames the loop gives up, and the assert then reports a condition
			// that never came true.
			for (int i = 0; i < 3000 && !done(); i++) T.Press(v, Ap.subEvent.Size() > 0 ? T.SELECT : 0);
			Assert.True(done());
		}

		static RoomObject Furniture()
		{
			// Takes the first object in room (0, 0) whose defType_ is 2. Tests that use the result
			// rely on that room having one.
			foreach (RoomObject o in Ap.GetRoom(0, 0).obj_) if (o.defType == 2) return o;
			return null;
		}

		[Theory]
		[InlineData(0, EW.TYPE_CREATE)]
		[InlineData(1, EW.TYPE_GO_OUT_HOME)]
		[InlineData(2, EW.TYPE_PROBLEM)]
		[InlineData(3, EW.TYPE_MAIN_MENU)]
		[InlineData(4, EW.TYPE_INFO)]
		[InlineData(5, EW.TYPE_SYSTEM_MENU)]
		public void MainMenuEntryOpensItsWindow(int row, int type)
		{
			GameView v = Game(2);
			Menu(v, row);
			Assert.Equal(type, TopType);
			// A size of 1 shows that the chosen window is the only one open and the main menu is
			// no longer stacked under it.
			Assert.Equal(1, Ap.subEvent.Size());
		}
		[Fact]
		public void PlayPointShowsTheTotalDuringPlay()
		{
			GameView v = Game(2);
			Menu(v, 4);
			Pick(v, 2);
			Assert.Equal(EW.TYPE_PLAY_POINT, TopType);
			T.Frames(v, 1);
			// The frame after opening draws the window, and the recorded draw calls must include
			// the total text.
			Assert.Contains(v.GetGraphics().GetCalls(), c => c.text == "合計 200,000");
		}

		[Fact]
		public void CreatePicksThemeAndStageThenRefusesASecond()
		{
			GameView v = Game(0);
			Menu(v, 0);
			Pick(v, 0);
			Pick(v, 1);
			Pick(v, 2);
			Assert.Equal(-1, TopType);
			Assert.Equal(1, Ap.comicList_.Size());
			Comic c = (Comic)Ap.comicList_.ElementAt(0);
			// Picks 0, 1 and 2 in the nested windows end up as setting_[1] == 1 and setting_[2] ==
			// 2, with the comic in state 1. A second Create, while that comic is listed, only
			// opens a dialog and adds no comic.
			Assert.Equal(new[] { 1, 1, 2 }, new[] { c.comicState_, c.setting_[1], c.setting_[2] });
			Assert.Equal(0, P.actionState[1]);
			Menu(v, 0);
			Assert.Equal(EW.TYPE_DIALOG, TopType);
			Assert.Equal(1, Ap.comicList_.Size());
		}

		[Fact]
		public void BringingAFinishedComicSubmitsIt()
		{
			GameView v = Game(0);
			// A comic in state 4 counts as finished. Row 1 of Create opens the bringing window,
			// and row 1 there submits the comic to publisher 1, which sets its state to 2.
			Comic c = new Comic { comicState_ = 4 };
			Ap.comicList_.AddElement(c);
			Menu(v, 0);
			Pick(v, 1);
			Assert.Equal(EW.TYPE_BRINGING, TopType);
			Pick(v, 1);
			Assert.Equal(new[] { 2, 1 }, new[] { c.comicState_, c.publisherIndex_ });
			Assert.Equal(EW.TYPE_DIALOG, TopType);
		}

		// brought on weekday 3, judged on weekday 1 (the release day of 週刊A)
		[Fact]
		public void BroughtComicWaitsForItsPublishersDay()
		{
			GameView v = Game(0);
			Comic c = new Comic { comicState_ = 4 };
			Ap.comicList_.AddElement(c);
			// stateList[10] holds the weekday. Starting it at 3 means the comic must wait through
			// the clock until the weekday reads 1 again.
			P.stateList[10] = 3;
			Menu(v, 0);
			Pick(v, 1);
			Pick(v, 0);
			Until(v, () => c.comicState_ != 2);
			Assert.Equal(1, P.stateList[10]);
		}

		[Fact]
		public void ProblemsShownAreMarkedSeenWhenClosed()
		{
			GameView v = Game(0);
			// Clearing the flags first means the closed problem window is the only thing that can
			// have set them: the first three become 1 and the fourth stays 0.
			System.Array.Clear(Ap.problemFirstFlag_);
			Menu(v, 2);
			T.Press(v, T.BACK);
			Assert.Equal(new[] { 1, 1, 1, 0 }, Ap.problemFirstFlag_[0..4]);
		}

		[Theory]
		[InlineData(0, 0, 10)]
		[InlineData(1, 1, 15)]
		public void GoingOutCostsThenAddsKnowledgeAfterTheHours(int row, int cost, int gain)
		{
			GameView v = Game(0);
			long money = P.haveMoney;
			int stamina = P.physicalPoint_, hours = Ap.goOutData_[row].costTime_;
			Ap.goOutFirstFlag_[row] = 0;
			Menu(v, 1);
			Pick(v, row);
			int hour = P.stateList[5];
			Assert.Equal(EW.TYPE_GO_OUT_HOME, Ap.workWindow_.GetWindowType());
			// Row 0 costs no money and row 1 costs 1. Stamina drops by 10 for each hour in
			// costTime_, so a 3-hour outing costs 30 stamina.
			Assert.Equal(new long[] { money - cost, stamina - hours * 10, 1 }, new long[] { P.haveMoney, P.physicalPoint_, Ap.goOutFirstFlag_[row] });
			// The hour wraps at 24. For example, leaving at 22 with 4 hours waits for hour 2, and
			// it also waits for forwardClockFlag to clear.
			Until(v, () => P.stateList[5] == (hour + hours) % 24 && !P.forwardClockFlag);
			T.Press(v, T.SELECT);
			Assert.Null(Ap.workWindow_);
			// Knowledge in stateList[8] is expected to start at 30, and the closing SELECT adds
			// the row's gain.
			Assert.Equal(30 + gain, P.stateList[8]);
		}
		[Fact]
		public void TheAuthorIsAwayWhileOut()
		{
			GameView v = Game(0);
			// A comic still being drawn (state 1, late end period) is present while the author
			// goes out.
			Ap.comicList_.AddElement(new Comic { comicState_ = 1, createID_ = 1, createEndPeriod_ = 1000 });
			P.actionState[1] = 0;
			Menu(v, 1);
			Pick(v, 0);
			int stamina = P.physicalPoint_;
			Until(v, () => !P.forwardClockFlag);
			Assert.Equal(4, ((Human)Ap.human_.ElementAt(0)).actionState);
			// Human 0 shows actionState 4 while away, and stamina stays the same across the
			// forwarded hours.
			Assert.Equal(stamina, P.physicalPoint_);
		}

		[Theory]
		[InlineData(20, 30, 100)]
		[InlineData(500, 50, 100)]
		[InlineData(500, 30, 0)]
		public void GoingOutRefusedWhenStaminaShortKnowledgeFullOrMoneyShort(int stamina, int knowledge, int money)
		{
			GameView v = Game(0);
			P.physicalPoint_ = stamina;
			P.stateList[8] = knowledge;
			P.haveMoney = money;
			Ap.goOutFirstFlag_[1] = 0;
			Menu(v, 1);
			Pick(v, 1);
			Assert.Null(Ap.workWindow_);
			Assert.Equal(EW.TYPE_GO_OUT_HOME, TopType);
			Assert.Equal(new long[] { stamina, money, 0 }, new long[] { P.physicalPoint_, P.haveMoney, Ap.goOutFirstFlag_[1] });
		}
		static int Assistants()
		{
			int n = 0;
			// Counts humans of defType 1, which are the hired assistants.
			for (int i = 0; i < Ap.human_.Size(); i++) if (((Human)Ap.human_.ElementAt(i)).GetDefType() == 1) n++;
			return n;
		}

		[Fact]
		public void HiringPaysAndAddsAnAssistantDismissingRemovesIt()
		{
			GameView v = Game(2);
			Menu(v, 3);
			Pick(v, 0);
			Assert.Equal(EW.TYPE_FIND_ASSI, TopType);
			Pick(v, 0);
			Assert.Equal(1, Assistants());
			// The player is expected to start with 100 money, so hiring assistant 0 leaves 100
			// minus that assistant's pay_.
			Assert.Equal(100 - Ap.assiData_[0].pay_, P.haveMoney);
			Until(v, () => P.stateList[5] == 20);
			Menu(v, 3);
			Pick(v, 2);
			Assert.Equal(EW.TYPE_DISMISS_ASSI, TopType);
			Pick(v, 0);
			// After the dismiss window's row 0, UP and then SELECT confirm the dismissal in the
			// window that follows.
			T.Press(v, T.UP);
			T.Press(v, T.SELECT);
			Assert.Equal(0, Assistants());
		}

		[Theory]
		[InlineData(false, EW.TYPE_DIALOG)]
		[InlineData(true, EW.TYPE_GROW_UP)]
		public void RaisingPayNeedsAnAssistant(bool hired, int type)
		{
			GameView v = Game(2);
			if (hired) Ap.human_.AddElement(new Human(1) { assistantID_ = 0 });
			int pay = Ap.assiData_[0].pay_;
			Menu(v, 3);
			Pick(v, 1);
			Assert.Equal(EW.TYPE_GROW_ASSI, TopType);
			// Without an assistant, the dialog appears after one plain frame. With one, SELECT
			// opens the grow-up window, which raises pay_.
			T.Press(v, hired ? T.SELECT : 0);
			Assert.Equal(type, TopType);
			Assert.Equal(hired, pay < Ap.assiData_[0].pay_);
		}
		// system menu work in a temp folder; the settings and the folder are put back after
		static void InTemp(System.Action<string> act)
		{
			string cwd = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
			// The settings array is cloned because the menus change it in place. The finally block
			// restores it and the working folder even when an assert fails.
			int[] set = (int[])Ap.systemSettingInfo_.Clone();
			try { Directory.SetCurrentDirectory(dir); act(dir); }
			finally { Directory.SetCurrentDirectory(cwd); Ap.systemSettingInfo_ = set; Directory.Delete(dir, true); }
		}

		[Fact]
		public void SystemMenuSavesAndChangesSettings()
		{
			InTemp(dir =>
			{
				GameView v = Game(0);
				// s is the same array that AppData holds, so the menu's changes show up in it.
				// Speed flips between 0 and 1, and the sky setting cycles through three values: 2
				// becomes 0.
				int[] s = Ap.systemSettingInfo_;
				int speed = s[0], sky = s[8];
				T.Press(v, T.SOFT1);
				Assert.Equal(EW.TYPE_SYSTEM_MENU, TopType);
				Pick(v, 0);
				// Row 0 of the system menu writes save.txt into the current folder, which is the
				// temp folder here. The next SELECT closes the window that follows.
				Assert.True(File.Exists(Path.Combine(dir, "save.txt")));
				T.Press(v, T.SELECT);
				Pick(v, 1);
				Pick(v, 1);
				Assert.Equal(new[] { 1 - speed, (sky + 1) % 3 }, new[] { s[0], s[8] });
				Assert.True(File.Exists(Path.Combine(dir, "setting.txt")));
			});
		}

		[Theory]
		[InlineData(3, 1, EW.TYPE_DIALOG)]
		[InlineData(2, 0, EW.TYPE_SYSTEM_MENU)]
		public void MovingTheStudioNeedsTheRank(int rank, int layout, int top)
		{
			InTemp(dir =>
			{
				GameView v = Game(0);
				P.comicRank_ = rank;
				T.Press(v, T.SOFT1);
				T.Press(v, T.UP);
				T.Press(v, T.SELECT);
				Assert.Equal(layout, P.stateList[11]);
				Assert.Equal(AppData.roomSet[layout][0].Length, Ap.room_[0].Length);
				Assert.Equal(top, TopType);
				T.Press(v, T.BACK);
				Until(v, () => P.stateList[5] == 20);
			});
		}
		[Fact]
		public void ChangeRhythmSetsIt()
		{
			GameView v = Game(0);
			// This key value opens the rhythm window directly. Row 1 stores 2 in stateList[9] and
			// closes the window.
			T.Press(v, 33554432);
			Assert.Equal(EW.TYPE_CHANGE_RHYTHM, TopType);
			Pick(v, 1);
			Assert.Equal(2, P.stateList[9]);
			Assert.Equal(-1, TopType);
		}

		[Theory]
		[InlineData(100, 70)]
		[InlineData(20, 20)]
		public void BuyingAnItemNeedsTheMoney(int money, int left)
		{
			GameView v = Game(0);
			RoomObject o = Furniture();
			P.haveMoney = money;
			// The shop offers the items in shopList_, and row 1 is item 6. Buying it takes 100
			// down to 70, and with only 20 nothing is bought, so item_ stays null.
			Ap.shopList_ = new[] { 0, 6 };
			Ap.subEvent.AddElement(EW.CreateSelectCommand(-1, 1, null, o));
			Pick(v, 0);
			Pick(v, 1);
			Assert.Equal(left, P.haveMoney);
			Assert.Equal(money == left ? -1 : 6, o.item_ == null ? -1 : o.item_.effectNum_);
		}

		[Theory]
		[InlineData(0, 100, 0, 100)]
		[InlineData(60, 5, 0, 5)]
		[InlineData(60, 100, 1, 90)]
		public void LevelUpNeedsExperienceAndMoney(int exp, int money, int lv, int left)
		{
			GameView v = Game(0);
			RoomObject o = Furniture();
			script.ObjectData od = Ap.objData_[o.defType][o.objType_];
			// With materMaxExpCount_ at 0 there is no level up even with money. At 60 with only 5
			// money there is none either. At 60 with 100 money, Lv becomes 1 and 10 money is
			// spent.
			od.materMaxExpCount_ = exp;
			P.haveMoney = money;
			Ap.subEvent.AddElement(EW.CreateSelectCommand(-1, 1, null, o));
			Pick(v, 1);
			Assert.Equal(new long[] { lv, left }, new long[] { od.Lv, P.haveMoney });
		}

		[Fact]
		public void UsingAnItemRaisesTheSkillAndUsesItUp()
		{
			GameView v = Game(0);
			RoomObject o = Furniture();
			// Item 0 is used through row 0 of the command window and then row 0 of the use-item
			// window. It adds one to skillState[0] and is used up.
			o.item_ = new RoomItem(o, 0);
			int skill = P.skillState[0];
			Ap.subEvent.AddElement(EW.CreateSelectCommand(-1, 1, null, o));
			Pick(v, 0);
			Assert.Equal(EW.TYPE_USE_ITEM, TopType);
			Pick(v, 0);
			Assert.Equal(skill + 1, P.skillState[0]);
			Assert.Null(o.item_);
		}

		[Fact]
		public void TotalsFollowTheItemsPlacedNowAfterUseAndDiscard()
		{
			GameView v = Game(0);
			RoomObject o = Furniture();
			int[] skill = (int[])P.skillState.Clone();
			o.item_ = new RoomItem(o, 0);
			// A placed item already counts in GetTotalParam, and using it keeps the total the same
			// because the bonus moves into skillState.
			Assert.Equal(skill[0] + 1, P.GetTotalParam()[0]);
			Ap.subEvent.AddElement(EW.CreateUseItem(-1, o, 0));
			Pick(v, 0);
			Assert.Equal(skill[0] + 1, P.GetTotalParam()[0]);
			T.Press(v, T.SELECT);
			o.item_ = new RoomItem(o, 1);
			Ap.subEvent.AddElement(EW.CreateUseItem(-1, o, 0));
			T.Press(v, T.SOFT1);
			// SOFT1 and then row 1 remove item 1 without using it, so its bonus leaves the total
			// and skill 1 is back to its saved value.
			Pick(v, 1);
			Assert.Null(o.item_);
			Assert.Equal(skill[1], P.GetTotalParam()[1]);
		}

		[Fact]
		public void TheKnowledgeItemGivesKnowledge()
		{
			GameView v = Game(0);
			RoomObject o = Furniture();
			// Item 7, used through CreateUseItem with index 2, raises knowledge in stateList[8]
			// from 0 to 1.
			o.item_ = new RoomItem(o, 7);
			P.stateList[8] = 0;
			Ap.subEvent.AddElement(EW.CreateUseItem(-1, o, 2));
			Pick(v, 0);
			Assert.Null(o.item_);
			Assert.Equal(1, P.stateList[8]);
		}

		[Fact]
		public void APlanFoundAtRankThreeIsOfferedAtCreation()
		{
			GameView v = Game(0);
			java.util.Vector find = new java.util.Vector();
			Ap.rankData_[3].GetList(find, 1);
			// The new-find window is fed rank 3's list. Once it is closed, the creation window
			// offers the plan, and picking it records planHistory_[1] on the new comic.
			Ap.subEvent.AddElement(EW.CreateNewFind(-1, find));
			Assert.Equal(0, P.openPlan_[1]);
			T.Press(v, T.SELECT);
			Menu(v, 0);
			Pick(v, 0);
			Pick(v, 1);
			Pick(v, 2);
			Assert.Equal(EW.TYPE_CREATE, TopType);
			Pick(v, 1);
			Assert.Equal(1, ((Comic)Ap.comicList_.ElementAt(0)).planHistory_[1]);
		}

		[Fact]
		public void TapsPickAMenuRow()
		{
			GameView v = Game(0);
			// left[1] is the second draw of image 112. A tap just inside it opens the same window
			// as row 1 of the main menu.
			var left = v.GetGraphics().GetCalls().FindAll(c => c.kind == "image" && c.image == 112);
			v.Tap(left[1].x + 2, left[1].y + 2);
			v.Update();
			Assert.Equal(EW.TYPE_GO_OUT_HOME, TopType);
			Assert.Equal(1, Ap.subEvent.Size());
			Ap.subEvent.RemoveElementAt(0);
			T.Press(v, T.BACK);
			var row = v.GetGraphics().GetCalls().Find(c => c.text == "情報");
			// A tap slightly above the drawn point of the info label still selects its row.
			v.Tap(row.x + 2, row.y - 4);
			v.Update();
			Assert.Equal(EW.TYPE_INFO, TopType);
		}
	}
}
