/*
 * Drives the running game scene through TestGame and a GameView, one Update per frame, and checks
 * what the scene does to the shared AppData singleton and to the recorded draw calls. Run and
 * TurnTo pin or move the in-game clock kept in player.stateList, so hourly events fire only when a
 * test asks for them. NewComic puts comics into the shared comic list. Most tests start from
 * TestGame.Quiet or TestGame.Start and read results back from AppData fields, the window stack
 * (TestGame.Top and subEvent), or Graphics.GetCalls. Tests that write files switch the working
 * folder to a temporary one and restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using bririlin.unity.form;
using form;
using main;
using objects;
using resource;
using script;
using surface;
using Xunit;

namespace Tests
{
	public class GameSceneTest
	{
		private static AppData Ap { get { return AppData.GetInstance(); } }
		/// <summary>
		/// Casts whatever form is current, so it fails unless TestGame has a GameScene in place.
		/// </summary>
		private static GameScene Scene { get { return (GameScene)FormManager.GetInstance().GetCurrentForm(); } }
		/// <summary>
		/// First publisher on the player's current road; NewComic's publisherIndex_ 0 points at
		/// this same slot.
		/// </summary>
		private static Publisher Pub0 { get { return Ap.publishData_[Ap.player.myRoad_][0]; } }

		// Frames with the clock kept inside the hour.
		private static void Run(GameView v, int n)
		{
			// stateList[6] is zeroed before each Update, so no frame can reach the end of the hour
			// and hourly events stay out of the test.
			for (int i = 0; i < n; i++) { Ap.player.stateList[6] = 0; v.Update(); }
		}

		// Frames until the clock turns to hour h (the author may hold it while walking).
		private static void TurnTo(GameView v, int h)
		{
			// Starts one hour earlier, wrapping at midnight: h 0 starts from 23, h 14 from 13.
			Ap.player.stateList[5] = (h + 23) % 24;
			// Unlike Run, this leaves stateList[6] free to advance from 100.
			Ap.player.stateList[6] = 100;
			// At most 300 frames: the cap stops a stalled clock from hanging the test, and the
			// assertion below turns that case into a failure.
			for (int i = 0; i < 300 && Ap.player.stateList[5] != h; i++) v.Update();
			Assert.Equal(h, Ap.player.stateList[5]);
		}

		private static Comic NewComic(int id, int state)
		{
			// The comic goes into the shared list, so it stays for the rest of the test.
			Comic c = new Comic { createID_ = id, comicState_ = state, publisherIndex_ = 0 };
			Ap.comicList_.AddElement(c);
			return c;
		}

		[Theory, InlineData(0), InlineData(1), InlineData(2)]
		public void InitBuildsLayoutAndPlacesAuthor(int layout)
		{
			TestGame.Start();
			// stateList[11] picks the row of AppData.roomSet that Init builds from.
			Ap.player.stateList[11] = layout;
			Scene.Init();
			int[][] set = AppData.roomSet[layout];
			// Room rows must match the layout row for row, with their roomType_ values in the same
			// order.
			Assert.Equal(set.Length, Ap.room_.Length);
			for (int i = 0; i < set.Length; i++)
				Assert.Equal(set[i], Ap.room_[i].Select(r => r.roomType_).ToArray());
			// The author's room is the last room, in row order, whose type is 1, 19 or 21.
			Room work = Ap.room_.SelectMany(r => r).Last(r => r.roomType_ == 1 || r.roomType_ == 19 || r.roomType_ == 21);
			Human author = (Human)Ap.human_.ElementAt(0);
			Assert.Equal(1, Ap.human_.Size());
			Assert.Equal(0, author.GetDefType());
			// Expected spot: walk point [1][0] plus the room's position, less 9 for x and 24 for
			// y, scaled by 4096.
			Assert.Equal((AppData.roomWalkPos[1][0].x + work.pos_.x - 9) * 4096, author.pos_.x);
			Assert.Equal((AppData.roomWalkPos[1][0].y + work.pos_.y - 24) * 4096, author.pos_.y);
		}

		// Init sets up the meeting with the meeting's type (comic 1: the author speaks first), not the readers' type.
		[Fact]
		public void InitGivesTheMeetingItsOwnType()
		{
			GameView v = TestGame.Quiet();
			NewComic(1, 13);
			// A second comic in state 2 is added so another type is on hand for Init to pick by
			// mistake.
			NewComic(2, 2);
			Run(v, 1);
			// Init runs after one frame, so the meeting is set up from a scene that is already
			// running.
			Scene.Init();
			Run(v, 80);
			string[] talk = { "悩むなぁ…", "なるほど", "たしかに", "一理ある", "ためしに…", "厳しいな", "いけるぞ", "いいかも" };
			var said = v.GetGraphics().GetCalls().Where(c => talk.Contains(c.text)).ToList();
			Assert.NotEmpty(said);
			// Every matching talk line must be drawn left of x 120.
			Assert.All(said, c => Assert.True(c.x < 120));
		}

		[Fact]
		public void QueuedWindowTakesTheFrameThenDeferredMoneyIsCredited()
		{
			GameView v = TestGame.Quiet();
			Ap.player.stateList[6] = 0;
			// A dialog waits in subEvent and 30 is held back in eventAfterAddMoney_.
			Ap.subEvent.AddElement(EventWindow.CreateDialogWindow(-1, "x", 0));
			Ap.eventAfterAddMoney_ = 30;
			long money = Ap.player.haveMoney;
			TestGame.Frames(v, 3);
			// Three frames with the window open leave the in-hour step at 0 and the money
			// untouched, so the window takes each frame.
			Assert.Equal(0, Ap.player.stateList[6]);
			Assert.Equal(money, Ap.player.haveMoney);
			TestGame.Press(v, TestGame.SELECT);
			Assert.Null(TestGame.Top());
			// Closing the window is not enough: on that press the balance is still unchanged.
			Assert.Equal(money, Ap.player.haveMoney);
			TestGame.Frames(v, 1);
			// Only the next frame credits the 30, and the deferred field goes back to 0.
			Assert.Equal(money + 30, Ap.player.haveMoney);
			Assert.Equal(0, Ap.eventAfterAddMoney_);
		}

		[Fact]
		public void MidnightOfMonthTurnPaysAssistantsAndLowersDeadlines()
		{
			GameView v = TestGame.Quiet();
			// An assistant with id 1 is hired so that its pay_ is taken at the month turn.
			Ap.human_.AddElement(new Human(1) { assistantID_ = 1 });
			Ap.player.stateList[9] = 0;
			// From day 30, midnight must roll to month 5 day 1, as checked below.
			Ap.player.stateList[4] = 30;
			// Every publisher's deadline starts at 3, so each should lose exactly one day.
			foreach (Publisher p in Ap.publishData_[Ap.player.myRoad_]) p.deadLine_ = 3;
			long money = Ap.player.haveMoney;
			TurnTo(v, 0);
			Assert.Equal(new[] { 5, 1 }, new[] { Ap.player.stateList[3], Ap.player.stateList[4] });
			// Exactly one payment of assistant 1's pay_ leaves the balance.
			Assert.Equal(money - Ap.assiData_[1].pay_, Ap.player.haveMoney);
			Assert.All(Ap.publishData_[Ap.player.myRoad_], p => Assert.Equal(2, p.deadLine_));
		}

		[Fact]
		public void FanLetterCountsDownEachHourAndArrivesAtZero()
		{
			GameView v = TestGame.Quiet();
			// Queues one fan letter for comic 1 on Pub0; it sits in fanLetterStack_ until its
			// wait_ runs out.
			Ap.player.PublishFanLetter(1, NewComic(1, 13), Pub0);
			FanLetterEvent f = (FanLetterEvent)Ap.player.fanLetterStack_.ElementAt(0);
			// wait_ 2 means two hour turns: after the first it reads 1 and no window shows; after
			// the second the letter leaves the stack and its window is on top.
			f.wait_ = 2;
			TurnTo(v, 14);
			Assert.Equal(1, f.wait_);
			Assert.Null(TestGame.Top());
			TurnTo(v, 15);
			Assert.Equal(0, Ap.player.fanLetterStack_.Size());
			Assert.Equal(EventWindow.TYPE_FANLETTER_EVENT, TestGame.Top().GetWindowType());
		}

		[Fact]
		public void AutosaveAtSixWritesFile()
		{
			string old = Directory.GetCurrentDirectory();
			// The autosave lands in the working folder, so a fresh temp folder keeps the check
			// from seeing an older file.
			string dir = Directory.CreateTempSubdirectory("gs").FullName;
			try
			{
				Directory.SetCurrentDirectory(dir);
				GameView v = TestGame.Quiet();
				TurnTo(v, 6);
				Assert.True(File.Exists("autosave.txt"));
			}
			finally
			{
				// The working folder is restored first, then the temp folder and what was written
				// into it are removed.
				Directory.SetCurrentDirectory(old);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void MenuKeyOpensMainMenu()
		{
			GameView v = TestGame.Quiet();
			TestGame.Press(v, TestGame.BACK);
			Assert.Equal(EventWindow.TYPE_MAIN_MENU, TestGame.Top().GetWindowType());
		}

		// A tap on button n of the left column makes the main menu and decides entry n at once.
		[Fact]
		public void LeftColumnTapOpensTheEntryWindow()
		{
			GameView v = TestGame.Quiet();
			Run(v, 1);
			// The first draw of image 112 is the top button of the left column.
			var b = v.GetGraphics().GetCalls().First(c => c.image == 112);
			// Taps one pixel inside the button's top-left corner.
			v.Tap(b.x + 1, b.y + 1);
			Run(v, 1);
			Assert.Equal(EventWindow.TYPE_CREATE, TestGame.Top().GetWindowType());
			// Only the entry window is queued; the main menu does not stay under it.
			Assert.Equal(1, Ap.subEvent.Size());
			// with the assistant room the column holds all six entries; the fourth is the assistant menu
			Ap.subEvent.RemoveElementAt(0);
			// MoveInit rebuilds the scene for layout 2.
			Ap.player.stateList[11] = 2;
			Scene.MoveInit(2);
			Run(v, 1);
			var col = v.GetGraphics().GetCalls().Where(c => c.image == 112).ToList();
			// The column now draws six buttons.
			Assert.Equal(6, col.Count);
			v.Tap(col[3].x + 1, col[3].y + 1);
			Run(v, 2);
			// Two frames later the assistant menu's label is among the drawn texts.
			Assert.Contains(v.GetGraphics().GetCalls(), c => c.text == "雇う");
		}

		[Fact]
		public void CursorKeysMoveCursorUntilTheMapEdge()
		{
			GameView v = TestGame.Quiet();
			int x0 = Ap.mainCurPos_.x;
			TestGame.Press(v, TestGame.RIGHT);
			// A single press moves the cursor 3 steps of 4096 to the right.
			Assert.Equal(x0 + 3 * 4096, Ap.mainCurPos_.x);
			v.HoldKey(TestGame.RIGHT);
			// Forty held frames are expected to reach the map edge; five more must not move the
			// cursor.
			Run(v, 40);
			int edge = Ap.mainCurPos_.x;
			Run(v, 5);
			// Releases the key so later frames see no input.
			v.HoldKey(0);
			Assert.True(x0 + 3 * 4096 < edge);
			Assert.Equal(edge, Ap.mainCurPos_.x);
		}

		[Fact]
		public void MoveInitRebuildsRoomsForAnotherLayout()
		{
			TestGame.Quiet();
			// cameraMode_ is set to 1 first, so MoveInit's reset to 0 can be seen, along with
			// curLockHumanIndex_ going to int.MinValue.
			Ap.cameraMode_ = 1;
			Scene.MoveInit(2);
			Assert.Equal(AppData.roomSet[2].Length, Ap.room_.Length);
			Assert.Equal(AppData.roomSet[2][1], Ap.room_[1].Select(r => r.roomType_).ToArray());
			// The second room of the top row gets wallTop_ 1.
			Assert.Equal(1, Ap.room_[0][1].wallTop_);
			Assert.Equal(0, Ap.cameraMode_);
			Assert.Equal(int.MinValue, Ap.curLockHumanIndex_);
		}

		[Fact]
		public void DrawRecordsInfoBarTexts()
		{
			GameView v = TestGame.Quiet();
			// A seven-digit balance checks that the info bar groups digits with commas.
			Ap.player.haveMoney = 1234567;
			Run(v, 1);
			var texts = v.GetGraphics().GetCalls().Select(c => c.text).ToList();
			Assert.Contains("1,234,567", texts);
			Assert.Contains("まんがを描く", texts);
		}

		[Theory, InlineData(4, EventWindow.TYPE_DELIVERY), InlineData(1, -1)]
		public void DeliveryKeyOpensDeliveryOnlyWhenAManuscriptWaits(int comicState, int type)
		{
			GameView v = TestGame.Quiet();
			// Request 0 is made active with state 1 in both cases; only the comic state differs.
			Ap.player.requestIndex_ = 0;
			Ap.player.requestState_[0] = 1;
			NewComic(1, comicState);
			Ap.player.stateList[6] = 0;
			TestGame.Press(v, 536870912);
			// -1 stands for an empty window stack: comic state 4 opens the delivery window, and
			// state 1 opens nothing.
			Assert.Equal(type, TestGame.Top() == null ? -1 : TestGame.Top().GetWindowType());
		}

		[Fact]
		public void DeadlineHourOpensDeadlineWindow()
		{
			GameView v = TestGame.Quiet();
			Ap.player.requestIndex_ = 0;
			Ap.player.requestState_[0] = 1;
			// With no days left, reaching hour 20 queues a deadline window. All of subEvent is
			// searched, because other windows can come with it.
			Pub0.deadLine_ = 0;
			TurnTo(v, 20);
			Assert.Contains(Enumerable.Range(0, Ap.subEvent.Size()), i => ((EventWindow)Ap.subEvent.ElementAt(i)).GetWindowType() == EventWindow.TYPE_DEAD_LINE);
		}

		// the missed deadline lowers confidence; the advice comes on the 121st pass of hour 21
		[Fact]
		public void NoRequestAdviceAfterAFallInConfidence()
		{
			GameView v = TestGame.Quiet();
			Pub0.confidence_ = 3;
			Ap.player.requestIndex_ = 0;
			Ap.player.requestState_[0] = 1;
			Pub0.deadLine_ = 0;
			TurnTo(v, 20);
			for (int i = 0; i < 121; i++)
			{
				// Each pass closes up to 20 open windows before turning the clock to 21 again, so
				// queued windows never hold the clock.
				for (int k = 0; k < 20 && 0 < Ap.subEvent.Size(); k++) TestGame.Press(v, TestGame.SELECT);
				TurnTo(v, 21);
			}
			// One more frame so that the advice text is drawn.
			TestGame.Frames(v, 1);
			Assert.Contains(v.GetGraphics().GetCalls(), c => c.text != null && c.text.Contains("依頼が来ない"));
		}

		// the end notice waits for the planned 20 episodes: a serial going well has an 11th episode that is not the
		// last; one with poor ranks is cut
		[Theory, InlineData(250, 0), InlineData(0, 2)]
		public void SerialGoesOnPastEpisodeElevenUnlessItsRanksArePoor(int param, int serialState)
		{
			GameView v = TestGame.Quiet();
			Ap.player.requestIndex_ = 0;
			// Request 0 in state 2, with createType_ 2 and serialIndex_ 5, makes comic 5 the
			// running serial.
			Ap.player.requestState_[0] = 2;
			Ap.player.createType_ = 2;
			Ap.player.serialIndex_ = 5;
			Comic c = NewComic(5, 12);
			c.serialNum_ = 10;
			// Params of 250 give the case that goes on (serialState_ 0); params of 0 give the one
			// that is cut (serialState_ 2).
			c.param_ = new[] { param, param, param, param };
			c.createEndFlag_ = 0;
			Array.Fill(c.serialEventCount_, 99);
			Pub0.deadLine_ = 0;
			TurnTo(v, 20);
			// Up to 30 presses clear the windows that the deadline queues.
			for (int k = 0; k < 30 && 0 < Ap.subEvent.Size(); k++) TestGame.Press(v, TestGame.SELECT);
			Assert.Equal(new[] { 11, serialState }, new[] { c.serialNum_, c.serialState_ });
		}

		[Fact]
		public void DeadLineExeGivesSerialOneDayExtension()
		{
			TestGame.Quiet();
			Ap.player.requestIndex_ = 0;
			Ap.player.requestState_[0] = 2;
			Ap.player.createType_ = 2;
			Ap.player.serialIndex_ = 5;
			// Comic 5 runs as the serial at episode 3.
			NewComic(5, 12).serialNum_ = 3;
			// DeadLineExe returns false here, sets deadLine_ and deadLinePlus_ to 1, and queues a
			// talk window.
			Assert.False(Scene.DeadLineExe(false));
			Assert.Equal(new[] { 1, 1 }, new[] { Pub0.deadLine_, Pub0.deadLinePlus_ });
			Assert.Equal(EventWindow.TYPE_TALK, TestGame.Top().GetWindowType());
		}

		[Theory, InlineData(0, 0, 18, 0), InlineData(0, 250, 17, 50), InlineData(1, 250, 20, 75)]
		public void Pro15HourJudgesSubmission(int confidence, int param, int state, long pay)
		{
			TestGame.Quiet();
			Pub0.confidence_ = confidence;
			Comic c = NewComic(1, 2);
			// The judge day is set to Pub0's first release date, so Pro15Hour treats the comic as
			// due.
			c.contributeJudgeDay_ = Pub0.releaseDate_[0];
			c.param_ = new[] { param, param, param, param };
			// Confidence 0 with params 0 gives state 18 and no pay; params 250 give state 17 and
			// 50; confidence 1 with 250 gives state 20 and 75. The pay is only held in
			// eventAfterAddMoney_, not credited.
			Assert.True(Scene.Pro15Hour(c));
			Assert.Equal(state, c.comicState_);
			Assert.Equal(pay, Ap.eventAfterAddMoney_);
		}

		[Fact]
		public void PrizeMoneyArrivesAfterTheLastWindowCloses()
		{
			GameView v = TestGame.Quiet();
			Pub0.confidence_ = 0;
			Comic c = NewComic(1, 2);
			c.param_ = new[] { 250, 250, 250, 250 };
			// stateList[10] and the judge day get the same release date, so the turn to hour 15
			// judges this comic.
			c.contributeJudgeDay_ = Ap.player.stateList[10] = Pub0.releaseDate_[0];
			long money = Ap.player.haveMoney;
			TurnTo(v, 15);
			// While more than one window is open, each close leaves the balance unchanged.
			for (int i = 0; i < 50 && 1 < Ap.subEvent.Size(); i++)
			{
				TestGame.Press(v, TestGame.SELECT);
				Assert.Equal(money, Ap.player.haveMoney);
			}
			// Closing the last window and running one more frame pays the prize: 50, as in the
			// params-250 case of Pro15Hour.
			TestGame.Press(v, TestGame.SELECT);
			TestGame.Frames(v, 1);
			Assert.Equal(new[] { 0, 17 }, new[] { Ap.subEvent.Size(), c.comicState_ });
			Assert.Equal(money + 50, Ap.player.haveMoney);
		}

		[Theory, InlineData(9, true), InlineData(20, false)]
		public void ProReadOneResultShowsWaitingOneShot(int state, bool shown)
		{
			TestGame.Quiet();
			// A comic in state 9 queues two windows and returns true; state 20 returns false and
			// queues none.
			Assert.Equal(shown, Scene.ProReadOneResult(NewComic(1, state)));
			Assert.Equal(shown ? 2 : 0, Ap.subEvent.Size());
		}

		[Fact]
		public void SalesMilestoneShowsAfterTheHour()
		{
			GameView v = TestGame.Quiet();
			// Comic 7 is the running serial, with 150000 sold.
			NewComic(7, 12).comicSaleAllNum_ = 150000;
			Ap.player.createType_ = 2;
			Ap.player.requestIndex_ = 0;
			Ap.player.requestState_[0] = 2;
			Ap.player.serialIndex_ = 7;
			Pub0.deadLine_ = 5;
			Run(v, 1);
			// Image 167 must not show on the first frame; it appears only after the hour turns to
			// 22.
			Assert.DoesNotContain(v.GetGraphics().GetCalls(), c => c.image == 167);
			TurnTo(v, 22);
			Assert.Contains(v.GetGraphics().GetCalls(), c => c.image == 167);
		}

		// From the eve of the 25th birthday, hours (windows closed as they come) until the title card.
		private static bool ClearAt25(GameView v)
		{
			// A new Vector drops any windows left over, so the loop below starts from an empty
			// stack.
			Ap.subEvent = new java.util.Vector();
			Ap.player.stateList[15] = 24;
			Ap.player.stateList[3] = Ap.player.stateList[16];
			Ap.player.stateList[4] = Ap.player.stateList[17];
			TurnTo(v, 8);
			// Up to 300 steps, until hour 10 or the title card. When a window is open SELECT
			// closes it; otherwise key 0 just runs a frame.
			for (int i = 0; i < 300 && Ap.player.stateList[5] < 10 && TestGame.Top()?.GetWindowType() != EventWindow.TYPE_TITLE; i++)
				TestGame.Press(v, TestGame.Top() != null ? TestGame.SELECT : 0);
			// The null-conditional read makes an empty stack count as not yet at the title.
			return TestGame.Top()?.GetWindowType() == EventWindow.TYPE_TITLE;
		}

		// A clear writes setting.txt and the carry-over: both are put away after.
		private static void AfterClear(Action<GameView> act)
		{
			string old = Directory.GetCurrentDirectory();
			string dir = Directory.CreateTempSubdirectory("gs").FullName;
			try { Directory.SetCurrentDirectory(dir); act(TestGame.Quiet()); }
			finally
			{
				Directory.SetCurrentDirectory(old);
				Directory.Delete(dir, true);
				// AppData is a static singleton, so the carry-over levels written by the clear are
				// zeroed here; otherwise they would reach later tests.
				Array.Clear(Ap.nextGameObjeLv_);
				Array.Clear(Ap.nextGameAssiLv);
				foreach (byte[] a in Ap.nextGameAssiParam) Array.Clear(a);
			}
		}

		[Fact]
		public void NextGameClearsAgainAtItsBirthday()
		{
			AfterClear(v =>
			{
				Assert.True(ClearAt25(v));
				// SELECT on the title starts the next game, which begins with stateList[15] at 20.
				TestGame.Press(v, TestGame.SELECT);
				Assert.Equal(20, Ap.player.stateList[15]);
				Assert.True(ClearAt25(v));
			});
		}

		[Fact]
		public void ClearCarriesFurnitureAndAssistantLevelsIntoTheNextGame()
		{
			AfterClear(v =>
			{
				// Levels are raised before the clear, so their survival into the next game can be
				// told apart from default values.
				Ap.objData_[2][1].Lv = 2;
				Ap.assiData_[0].Lv_ = 1;
				Ap.assiData_[0].param_[0] = 5;
				Assert.True(ClearAt25(v));
				TestGame.Press(v, TestGame.SELECT);
				Assert.Equal(new[] { 2, 1, 5 }, new[] { Ap.objData_[2][1].Lv, Ap.assiData_[0].Lv_, Ap.assiData_[0].param_[0] });
			});
		}

		[Fact]
		public void DragAndPinchWorkOnLayoutWithField()
		{
			GameView v = TestGame.Quiet();
			try
			{
				int x0 = Ap.mainCamera_.x;
				// In the default layout a drag leaves the camera where it was.
				v.Drag(10, 0);
				Assert.Equal(x0, Ap.mainCamera_.x);
				Ap.player.stateList[11] = 1;
				Scene.Init();
				Run(v, 1);
				x0 = Ap.mainCamera_.x;
				int y0 = Ap.mainCamera_.y;
				v.Drag(10, 4);
				// In layout 1 the camera moves against the drag: 10 and 4 are subtracted.
				Assert.Equal(new[] { x0 - 10, y0 - 4 }, new[] { Ap.mainCamera_.x, Ap.mainCamera_.y });
				v.Pinch(30);
				// Pinch adds to scale_ from 100: 30 gives 130, a further 500 is capped at 200, and
				// -1000 stops at 100.
				Assert.Equal(130, Ap.scale_);
				v.Pinch(500);
				Assert.Equal(200, Ap.scale_);
				v.Pinch(-1000);
				Assert.Equal(100, Ap.scale_);
			}
			finally
			{
				// scale_ lives on the shared singleton, so it is put back to 100 even if an
				// assertion fails.
				Ap.scale_ = 100;
			}
		}

		// In layout 1 the whole-field drag area lies over the desk icon; a tap passes over it.
		[Fact]
		public void TapOnDeskIconLocksTheDesk()
		{
			GameView v = TestGame.Quiet();
			Ap.player.stateList[11] = 1;
			Scene.Init();
			// The desk is the room object whose deskRegistNum_ is int.MaxValue; the cursor is then
			// moved onto it, scaled by 4096.
			RoomObject desk = (RoomObject)Enumerable.Range(0, Ap.GetRoomAllObj().Size()).Select(i => Ap.GetRoomAllObj().ElementAt(i)).First(o => ((RoomObject)o).deskRegistNum_ == int.MaxValue);
			Ap.mainCurPos_.SetPos(desk.pos_.x * 4096, desk.pos_.y * 4096);
			Run(v, 1);
			// The icon, image 114, is drawn into the offscreen Graphics of the first offscreen
			// call, so its position is read from there.
			var icon = v.GetGraphics().GetCalls().First(c => c.offscreen != null).offscreen.GetGraphics().GetCalls().First(c => c.image == 114);
			v.Tap(icon.x + 1, icon.y + 1);
			Run(v, 1);
			// The tap locks the camera (mode 1) on human 0, the author.
			Assert.Equal(new[] { 1, 0 }, new[] { Ap.cameraMode_, Ap.curLockHumanIndex_ });
		}

		[Fact]
		public void LongDragLeavesTheCameraInsideItsArea()
		{
			GameView v = TestGame.Quiet();
			Ap.player.stateList[11] = 1;
			Scene.Init();
			Run(v, 1);
			// Two drags of 500 each push well past the area's top-left.
			v.Drag(500, 500);
			v.Drag(500, 500);
			mySystem.lib.geom.Vector2D corner = new mySystem.lib.geom.Vector2D();
			// Reference corner: CenterCamera with no step limit and divisor 1 aims far to the
			// top-left, so it lands on the clamped corner of the area that Init set.
			mySystem.ui.GraphicsEx.CenterCamera(corner, new mySystem.lib.geom.Vector2D(-1 << 30, -1 << 30), 240, 240, int.MaxValue, 1);
			Assert.Equal(new[] { corner.x, corner.y }, new[] { Ap.mainCamera_.x, Ap.mainCamera_.y });
		}

		// The going-out window's author and face: each head lies inside the clip its window sets.
		[Fact]
		public void WindowPortraitLiesInsideItsClip()
		{
			GameView v = TestGame.Quiet();
			Run(v, 1);
			v.Tap(10, 130);
			Run(v, 1);
			TestGame.Press(v, TestGame.SELECT);
			// Head images have ids 300 to 399; only draws made with a clip count.
			var heads = v.GetGraphics().GetCalls().Where(c => 300 <= c.image && c.image < 400 && c.clip != null).ToList();
			Assert.Equal(2, heads.Count);
			// Only the vertical extent is checked: clip[1] is the top and clip[3] the height.
			Assert.All(heads, c => Assert.True(c.clip[1] <= c.y && c.y + c.h <= c.clip[1] + c.clip[3]));
		}

		// After a new day the date digits hop up, as the weekday icon does.
		[Fact]
		public void DateDigitsJumpUp()
		{
			GameView v = TestGame.Quiet();
			Run(v, 30);
			// Date digits are image 2 drawn 8 by 12 at x 21 or more; Single requires exactly one
			// such draw per frame.
			Func<int[]> ys = () => v.GetGraphics().GetCalls().Where(c => c.image == 2 && c.w == 8 && c.h == 12 && 21 <= c.x).Select(c => c.y).ToArray();
			int y0 = ys().Single();
			TurnTo(v, 0);
			int[] seen = Enumerable.Range(0, 20).SelectMany(i => { Run(v, 1); return ys(); }).ToArray();
			// Over the 20 frames after midnight some y is above y0 and none is below it, so the
			// digits hop up and come back.
			Assert.True(seen.Min() < y0 && seen.Max() == y0);
		}

		[Fact]
		public void ResumeReplaysTheBgm()
		{
			GameView v = TestGame.Quiet();
			Run(v, 1);
			int n = Ap.sndMana_.playedBgm.Count;
			v.OnApplicationPause(true);
			v.OnApplicationPause(false);
			// Pausing and resuming adds one playback, and that playback is the current bgm.
			Assert.Equal(n + 1, Ap.sndMana_.playedBgm.Count);
			Assert.Equal(Ap.sndMana_.bgm, Ap.sndMana_.playedBgm.Last());
		}
	}
}
