/*
 * Tests the game's model classes one call at a time rather than through frames: the Player clock
 * and sleep hours, Publisher grading and comic points, SerialEvent term and move scripts, Comic
 * drawing progress, AppData z-sorting, room lookup, fixed events and saving, and Human stamina.
 * Player tests build a fresh Player. Most other tests start from TestGame.Quiet and change fields
 * of the AppData singleton before calling the method under test.
 */
using System.IO;
using System.Linq;
using java.util;
using main;
using objects;
using resource;
using script;
using surface;
using Xunit;

namespace Tests
{
	public class ModelTest
	{
		static AppData Ap { get { return AppData.GetInstance(); } }

		// one clock step as GameScene runs it: the forward flags are cleared first
		static void Step(Player p)
		{
			// The flags are cleared first so each step reports only what it changed, and
			// ForwardClock must return true.
			p.forwardMinuteFlag_ = p.forwardHourFlag_ = p.forwardMinuteFlag2_ = false;
			Assert.True(p.ForwardClock());
		}

		[Fact]
		public void ClockTurnsHourThenDay()
		{
			// TimeHourWidth is static; at 10, ten steps make one hour.
			Player.TimeHourWidth = 10;
			var p = new Player();
			p.stateList[3] = 5; p.stateList[4] = 10; p.stateList[5] = 22; p.stateList[6] = 0; p.stateList[10] = 6;
			int days = p.gameAllDate_;
			// From hour 22 step 0, nine steps stay inside the hour; the tenth moves to hour 23 and
			// resets the step to 0.
			for (int i = 0; i < 9; i++) { Step(p); Assert.Equal(0, p.GetForwardHour()); }
			Step(p);
			Assert.Equal(1, p.GetForwardHour());
			Assert.Equal(new[] { 10, 23, 0 }, new[] { p.stateList[4], p.stateList[5], p.stateList[6] });
			for (int i = 0; i < 10; i++) Step(p);
			// Ten more steps pass midnight: day 10 to 11, hour 0, stateList[10] wrapping from 6 to
			// 0, and gameAllDate_ one higher, with no month turn.
			Assert.Equal(new[] { 11, 0, 0 }, new[] { p.stateList[4], p.stateList[5], p.stateList[10] });
			Assert.Equal(days + 1, p.gameAllDate_);
			Assert.False(p.forwardMonth_);
			p.forwardClockFlag = false;
			// With forwardClockFlag off, ForwardClock returns false and the step stays at 0.
			Assert.False(p.ForwardClock());
			Assert.Equal(0, p.stateList[6]);
		}

		[Theory]
		[InlineData(2, 28, 3, 1, true)]
		[InlineData(3, 30, 3, 31, false)]
		[InlineData(4, 30, 5, 1, true)]
		[InlineData(12, 31, 1, 1, true)]
		public void MonthTurnsOnlyOnItsStep(int m, int d, int m2, int d2, bool turned)
		{
			Player.TimeHourWidth = 10;
			var p = new Player();
			// Hour 23 step 9 with a width of 10 means one step crosses midnight.
			p.stateList[3] = m; p.stateList[4] = d; p.stateList[5] = 23; p.stateList[6] = 9;
			Step(p);
			// February has 28 days here, so 2/28 turns to 3/1; 3/30 only goes to 3/31; 12/31 turns
			// to 1/1.
			Assert.Equal(new[] { m2, d2 }, new[] { p.stateList[3], p.stateList[4] });
			Assert.Equal(turned, p.forwardMonth_);
			Step(p);
			// forwardMonth_ holds for one step only; the next step clears it.
			Assert.False(p.forwardMonth_);
		}

		[Theory]
		[InlineData(0, 2, false)] [InlineData(0, 3, true)] [InlineData(0, 7, false)]
		[InlineData(1, 1, true)] [InlineData(1, 8, false)]
		[InlineData(2, 23, true)] [InlineData(2, 9, true)] [InlineData(2, 10, false)] [InlineData(2, 22, false)]
		public void SleepTimeFollowsRhythm(int rhythm, int hour, bool asleep)
		{
			var p = new Player();
			p.stateList[9] = rhythm; p.stateList[5] = hour;
			// The rhythm in stateList[9] sets the sleep hours. Rhythm 0 sleeps at 3 but not at 2
			// or 7; rhythm 1 at 1 but not at 8; rhythm 2 at 23 and 9 but not at 22 or 10, so its
			// hours span midnight.
			Assert.Equal(asleep, p.CheckSleepTime());
		}

		[Theory]
		[InlineData(1, 299, 0, 0)] [InlineData(1, 300, 1, 0)] [InlineData(1, 450, 2, 20)]
		[InlineData(1, 600, 3, 40)] [InlineData(1, 800, 4, 100)]
		[InlineData(0, 999, 3, 40)] [InlineData(0, 1000, 4, 100)]
		public void JudgmentGradesAndFees(int rousing, int point, int grade, int fee)
		{
			var pub = new Publisher { confidence_ = 2 };
			// At confidence 2 with rousing 1, points of 300, 450, 600 and 800 start grades 1 to 4,
			// with fees 0, 20, 40 and 100. With rousing 0, grade 4 needs 1000, and 999 stays at
			// grade 3.
			Assert.Equal(new[] { grade, fee }, pub.GetPointJudgment(rousing, point, new Comic()));
		}

		[Fact]
		public void ComicPointWeighsThemeAndStageLevels()
		{
			TestGame.Start();
			var c = new Comic { param_ = new[] { 100, 100, 100, 100 } };
			// setting_[1] picks theme 2 and setting_[2] picks stage 1, so only those levels
			// matter.
			c.setting_[1] = 2; c.setting_[2] = 1;
			Ap.comTheme_[2].Lv = 1; Ap.comStage_[1].Lv = 1;
			Assert.Equal(480, new Publisher().ColComicPoint(c, false));
			// With params of 100 each, levels 1 and 1 give 480, while theme 4 and stage 2 give
			// 640. Theme 0 at level 9 is not the comic's theme and changes nothing.
			Ap.comTheme_[2].Lv = 4; Ap.comStage_[1].Lv = 2; Ap.comTheme_[0].Lv = 9;
			Assert.Equal(640, new Publisher().ColComicPoint(c, false));
		}

		[Theory]
		[InlineData(-1, true)] [InlineData(0, false)] [InlineData(1, false)] [InlineData(2, false)]
		[InlineData(3, false)] [InlineData(4, false)] [InlineData(5, false)]
		public void SerialTermsMustAllHold(int broken, bool met)
		{
			// broken picks the one row to fail: 0 sets episode 4 against {1,5}, 1 sets confidence
			// 3 against {2,4}, 2 sets a latest rank of 4 against {3,3}, 3 sets sales of 999
			// against {4,1000}, 4 sets event flag 2 to 1 against {5,2,0}, and 5 leaves rankHistory
			// empty. -1 breaks none.
			var c = new Comic { serialNum_ = broken == 0 ? 4 : 5, comicSaleAllNum_ = broken == 3 ? 999 : 1000 };
			if (broken != 5) { c.rankHistory.AddElement(new[] { 1 }); c.rankHistory.AddElement(new[] { broken == 2 ? 4 : 3 }); }
			c.serialEventFlag_[2] = broken == 4 ? 1 : 0;
			var pub = new Publisher { confidence_ = broken == 1 ? 3 : 4 };
			int[][] term = { new[] { 1, 5 }, new[] { 2, 4 }, new[] { 3, 3 }, new[] { 4, 1000 }, new[] { 5, 2, 0 } };
			// TermAnalysis is true only when every row holds.
			Assert.Equal(met, SerialEvent.TermAnalysis(new Vector(), term, new string[0], c, pub));
		}

		[Fact]
		public void MoveAnalysisAppliesItsRows()
		{
			TestGame.Quiet();
			var c = new Comic { param_ = new[] { 10, 10, 10, 10 } };
			var pub = Ap.publishData_[0][0];
			pub.confidence_ = 3;
			Ap.eventAfterAddMoney_ = 0;
			int exp = Ap.player.stateList[13];
			var list = new Vector();
			// Rows: {0,1,5} adds 5 to param 1; {0,2,-20} takes param 2 from 10 down to 0 rather
			// than -10; {1,1} raises confidence from 3 to 4; {2,30} defers 30 money; {3,2,0} sets
			// serial event flag 2 to 0; {4,7} adds 7 to stateList[13].
			int[][] move = { new[] { 0, 1, 5 }, new[] { 0, 2, -20 }, new[] { 1, 1 }, new[] { 2, 30 }, new[] { 3, 2, 0 }, new[] { 4, 7 } };
			SerialEvent.MoveAnalysis(list, move, new[] { "x" }, c, pub, false);
			Assert.Equal(new[] { 10, 15, 0, 10 }, c.param_);
			Assert.Equal(4, pub.confidence_);
			Assert.Equal(30, Ap.eventAfterAddMoney_);
			Assert.Equal(0, c.serialEventFlag_[2]);
			Assert.Equal(exp + 7, Ap.player.stateList[13]);
			Assert.Equal(new[] { EventWindow.TYPE_TALK, EventWindow.TYPE_CONFIDENCE_CHANGE, EventWindow.TYPE_EVENT, EventWindow.TYPE_GET_EXP },
				Enumerable.Range(0, list.Size()).Select(i => ((EventWindow)list.ElementAt(i)).GetWindowType()));
		}

		[Fact]
		public void RankListAndKnowEffectTerms()
		{
			var rd = new RankData { moveScr_ = new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 4, 5 }, new[] { 3, 6 } } };
			var v = new Vector();
			// GetList with key 3 takes the rows whose first value is 3, {3,4} and {3,6}; the
			// arrays it adds start with 4 and 6, in row order.
			rd.GetList(v, 3);
			Assert.Equal(new[] { 4, 6 }, Enumerable.Range(0, v.Size()).Select(i => ((int[])v.ElementAt(i))[0]));
			var ke = new KnowEffect { termScr_ = new[] { new[] { SerialEvent.TERM_SERIAL, 5 } } };
			// A TERM_SERIAL term of 5 holds at episode 5 and fails at 4.
			Assert.True(ke.CheckExEffect(new Comic { serialNum_ = 5 }));
			Assert.False(ke.CheckExEffect(new Comic { serialNum_ = 4 }));
		}

		[Fact]
		public void ParamProFinishesComic()
		{
			TestGame.Quiet();
			// Clearing every human's comicAddParamObj_ leaves no pending drawer icon, so ParamPro
			// can finish the comic.
			for (int i = 0; i < Ap.human_.Size(); i++) ((Human)Ap.human_.ElementAt(i)).comicAddParamObj_ = null;
			Ap.player.actionState[1] = 0;
			var one = new Comic { comicState_ = 1, createNowPeriod_ = 20, createEndPeriod_ = 20 };
			var serial = new Comic { comicState_ = 12, createNowPeriod_ = 20, createEndPeriod_ = 20 };
			// A one-shot at its end period moves to state 4, sets actionState[1] to 1 and adds one
			// popup; a second call adds no further popup.
			one.ParamPro();
			Assert.Equal(4, one.comicState_);
			Assert.Equal(1, Ap.player.actionState[1]);
			Assert.Equal(1, Ap.popUpMessage.Size());
			one.ParamPro();
			Assert.Equal(1, Ap.popUpMessage.Size());
			// A serial at the same point stays at state 12 with createEndFlag_ 0.
			serial.ParamPro();
			Assert.Equal(12, serial.comicState_);
			Assert.Equal(0, serial.createEndFlag_);
		}

		// at the end no drawer spawns a new icon, so the comic finishes and the clock moves on
		[Fact]
		public void ThreeDrawersAtTheEndLetTheClockMoveOn()
		{
			GameView v = TestGame.Quiet();
			Ap.human_.AddElement(new Human(1) { assistantID_ = 0 });
			Ap.human_.AddElement(new Human(1) { assistantID_ = 1 });
			var c = new Comic { comicState_ = 1, createID_ = 1, createNowPeriod_ = 40, createEndPeriod_ = 40 };
			Ap.comicList_.AddElement(c);
			Ap.player.actionState[1] = 0;
			for (int i = 0; i < 3; i++)
			{
				var h = (Human)Ap.human_.ElementAt(i);
				// animState_ 8 puts each of the three humans at the desk; 30 frames each must
				// leave no icon behind.
				h.animState_ = 8;
				for (int k = 0; k < 30; k++) h.FrmProcess();
				Assert.Null(h.comicAddParamObj_);
			}
			int step = Ap.player.stateList[6];
			// One Update then finishes the comic at 40 of 40, and the in-hour step moves.
			v.Update();
			Assert.Equal(4, c.comicState_);
			Assert.NotEqual(step, Ap.player.stateList[6]);
		}

		// drawing steps of a comic of 20 with the author (and who else is given) at the desk
		static Comic Draw(int knowledge, int steps, params Human[] others)
		{
			TestGame.Quiet();
			foreach (Human h in others) Ap.human_.AddElement(h);
			Ap.GetPlayerHuman().animState_ = 8;
			Ap.player.actionState[1] = 0;
			// stateList[8] takes the knowledge value each caller passes, and every step is one
			// ParamPro call.
			Ap.player.stateList[8] = knowledge;
			var c = new Comic { comicState_ = 1, createEndPeriod_ = 20 };
			for (int i = 0; i < steps; i++) c.ParamPro();
			return c;
		}

		[Fact]
		public void WithoutKnowledgeTheComicIsDrawnToItsEndAndGainsNothing()
		{
			// 21 steps, one past the end period of 20, finish the comic; with knowledge 0 every
			// param stays 0.
			var c = Draw(0, 21);
			Assert.Equal(4, c.comicState_);
			Assert.Equal(new int[4], c.param_);
		}

		[Fact]
		public void AnAssistantAtTheDeskAddsItsParams()
		{
			// Assistant 2 is at the desk and assistant 3 is not. One step at knowledge 30 adds the
			// player's total params 1 to 4 plus assistant 2's params 0 to 3, and nothing from
			// assistant 3.
			var c = Draw(30, 1, new Human(1) { assistantID_ = 2, animState_ = 8 }, new Human(1) { assistantID_ = 3 });
			int[] t = Ap.player.GetTotalParam(), a = Ap.assiData_[2].param_;
			Assert.Equal(new[] { t[1] + a[0], t[2] + a[1], t[3] + a[2], t[4] + a[3] }, c.param_);
		}

		[Fact]
		public void ZsortOrdersByY()
		{
			Ap.ZSortListClear();
			// The fourth argument is the sort key: 30, 10 and 20 put the second-argument ids in
			// the order 1, 2, 0.
			Ap.InsertGameObject(0, 0, 5, 30);
			Ap.InsertGameObject(1, 1, 9, 10);
			Ap.InsertGameObject(2, 2, 1, 20);
			Ap.Zsort();
			Assert.Equal(new[] { 1, 2, 0 }, Ap.ZSortList.Select(e => e[1]));
			Ap.ZSortListClear();
			// Sorting an emptied list leaves it empty.
			Ap.Zsort();
			Assert.Empty(Ap.ZSortList);
		}

		[Fact]
		public void RoomsPlacedAndFoundBack()
		{
			TestGame.Quiet();
			var r = new Room(2, 3, 1);
			// Room type 2 at column 3, row 1 sits at (156, 204).
			Assert.Equal(new[] { 156, 204 }, new[] { r.pos_.x, r.pos_.y });
			int[][] set = AppData.roomSet[2];
			Ap.room_ = set.Select((row, i) => row.Select((t, j) => new Room(t, j, i)).ToArray()).ToArray();
			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					var p = Ap.room_[i][j].pos_;
					// Three points inside each of the first 2 by 2 rooms map back to column j, row
					// i.
					foreach (var d in new[] { new[] { 110, 55 }, new[] { 126, 3 }, new[] { 6, 63 } })
					{
						var a = Ap.GetRoomArrayPos(p.x + d[0], p.y + d[1]);
						Assert.Equal(new[] { j, i }, new[] { a.x, a.y });
					}
				}
			}
			// Points outside every room give null.
			Assert.Null(Ap.GetRoomArrayPos(-1000, -1000));
			Assert.Null(Ap.GetRoomArrayPos(2 * 94 + 110, 2 * 47 + 55));
			// GetRoom returns the very Room objects in room_, and 9 finds none.
			Assert.Same(Ap.room_[1][0], Ap.GetRoom(4));
			Assert.Same(Ap.room_[0][1], Ap.GetRoom(2));
			Assert.Null(Ap.GetRoom(9));
		}

		[Fact]
		public void FixedEventShownOnce()
		{
			TestGame.Quiet();
			// Event 70 runs once: afterwards CheckExeEvent is false, and a second ExeFixedEvent
			// queues nothing.
			Assert.True(Ap.CheckExeEvent(70));
			Assert.True(Ap.ExeFixedEvent(70));
			Assert.False(Ap.CheckExeEvent(70));
			Assert.Equal(EventWindow.TYPE_TALK, TestGame.Top().GetWindowType());
			Assert.False(Ap.ExeFixedEvent(70));
			Assert.Equal(1, Ap.subEvent.Size());
		}

		[Fact]
		public void SaveWritesFilesInWorkingFolder()
		{
			TestGame.Quiet();
			Ap.player.haveMoney = 12345;
			Ap.player.comicRank_ = 3;
			Ap.player.skillState[1] = 9;
			Publisher pub = Ap.publishData_[0][1];
			pub.confidence_ = 4;
			pub.deadLine_ = 6;
			pub.serialAutoDenial_ = 0;
			Ap.human_.AddElement(new Human(1) { assistantID_ = 2 });
			RoomObject o = (RoomObject)Ap.GetRoomAllObj().ElementAt(2);
			o.item_ = new RoomItem(o, 5);
			Comic c = new Comic { createID_ = 4 };
			c.setting_[1] = 3;
			c.setting_[2] = 1;
			Ap.comicList_.AddElement(c);
			string cwd = Directory.GetCurrentDirectory();
			// A folder named with a new GUID keeps these files apart from any other run.
			string dir = Path.Combine(Path.GetTempPath(), "savetest" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				Directory.SetCurrentDirectory(dir);
				// Save(false) writes save.txt, Save(true) writes autosave.txt, and SaveSettingData
				// writes setting.txt.
				Ap.Save(false);
				Ap.Save(true);
				Ap.SaveSettingData();
				Assert.Contains("12345", File.ReadAllText("save.txt"));
				Assert.Contains("12345", File.ReadAllText("autosave.txt"));
				// Superset checks that these lines appear anywhere in save.txt, in any order;
				// their values come from the fields set above.
				Assert.Superset(new System.Collections.Generic.HashSet<string> { "rank=3", "skill=50,9,5,5,5,5", "publisher=1,4,6,0,0,1", "assistant=2,0,20,5,6,5,4", "object=2,1,0,5", "comic=4,0,-1,0,0,3,1,0,0,0,0" }, File.ReadAllLines("save.txt").ToHashSet());
				Assert.True(new FileInfo("setting.txt").Length > 0);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void DrawingSpendsStaminaAndZeroSendsToHospital()
		{
			TestGame.Quiet();
			var p = Ap.player;
			var h = new Human(0) { animState_ = 8 };
			p.actionState[1] = 0;
			p.physicalPoint_ = 50;
			p.forwardHourFlag_ = false;
			// Without forwardHourFlag_ nothing is spent.
			h.ForwardClockProcess();
			Assert.Equal(50, p.physicalPoint_);
			p.forwardHourFlag_ = true;
			h.ForwardClockProcess();
			// One hour at the desk costs 20: 50 becomes 30.
			Assert.Equal(30, p.physicalPoint_);
			p.physicalPoint_ = 20;
			h.ForwardClockProcess();
			// From 20 the hour's cost reaches 0: actionState[3] drops to 0 and a dialog opens.
			Assert.Equal(0, p.actionState[3]);
			Assert.Equal(EventWindow.TYPE_DIALOG, TestGame.Top().GetWindowType());
			for (int i = 0; i < 24; i++) h.ForwardClockProcess();
			Assert.Equal(1, p.actionState[3]);
			// After 24 more hours actionState[3] is back to 1, and stamina is refilled to ten
			// times total param 0.
			Assert.Equal(p.GetTotalParam()[0] * 10, p.physicalPoint_);
		}
	}
}
