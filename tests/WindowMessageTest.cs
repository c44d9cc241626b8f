/*
 * Puts single event windows straight onto the subEvent stack of a quiet game, then checks what
 * closing them, or choosing a row in them, does to comics, publishers and the player. Because
 * xUnit builds a new instance for each test, each test gets a fresh game through the field
 * initializers. Pub and NewComic set up publisher 0 on the player's road and a comic with
 * createID_ 7 tied to that publisher, and Close keeps pressing SELECT until the window leaves the
 * top.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using resource;
using script;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
	public class WindowMessageTest
	{
		AppData ap_ = AppData.GetInstance();
		surface.GameView view_ = Quiet();

		EventWindow Open(EventWindow w) { ap_.subEvent.AddElement(w); return w; }

		void Close(EventWindow w)
		{
			// Up to ten presses allow for windows that take several pages. The assert fails if the
			// window is still on top after them.
			for (int i = 0; i < 10 && Top() == w; i++) Press(view_, SELECT);
			Assert.NotSame(w, Top());
		}

		Publisher Pub(int conf)
		{
			// The Publisher returned is the one stored in publishData_, so the confidence set here
			// is the value the windows read and change.
			Publisher p = ap_.publishData_[ap_.player.myRoad_][0];
			p.confidence_ = conf;
			return p;
		}

		Comic NewComic(int state, int p0)
		{
			Comic c = new Comic { comicState_ = state, createID_ = 7, publisherIndex_ = 0 };
			c.param_[0] = p0;
			ap_.comicList_.AddElement(c);
			return c;
		}

		[Theory]
		[InlineData(SELECT)]
		[InlineData(BACK)]
		public void MessageClosesOnSelectOrBack(int key)
		{
			// Two frames pass without closing the message, so only the pressed key can close it.
			EventWindow w = Open(EventWindow.CreateEventWindow(-1, 0, "a\nb", "\n", -1, -1));
			Frames(view_, 2);
			Assert.Same(w, Top());
			Press(view_, key);
			Assert.Null(Top());
		}

		[Fact]
		public void TapOnBottomButtonClosesMessage()
		{
			Open(EventWindow.CreateDialogWindow(-1, "a", 0));
			Frames(view_, 1);
			// the button's box is drawn just before its label
			var calls = view_.GetGraphics().GetCalls();
			Graphics.Call box = calls[calls.FindLastIndex(k => k.text == BririlinText.LT("閉じる")) - 1];
			view_.Tap(box.x + box.w / 2, box.y + box.h / 2);
			Frames(view_, 1);
			Assert.Null(Top());
		}

		[Fact]
		public void TalkPagesAdvanceThenClose()
		{
			// "p1" and "p2<page>p3" make three pages: two SELECTs advance through them, and the
			// third closes the window.
			EventWindow w = Open(EventWindow.CreateTalkWindow(-1, 0, 0, "n", new[] { "p1", "p2<page>p3" }, ""));
			Press(view_, SELECT);
			Press(view_, SELECT);
			Assert.Same(w, Top());
			Press(view_, SELECT);
			Assert.Null(Top());
		}

		// a high point pays and raises confidence; a low one does neither
		[Theory]
		[InlineData(5000, 4, 125)]
		[InlineData(0, 3, 0)]
		public void ReadOneResultJudgesAndPays(int point, int conf, int pay)
		{
			Publisher p = Pub(3);
			Comic c = NewComic(9, point);
			long before = ap_.player.haveMoney;
			Close(Open(EventWindow.CreateReadOneResult(-1, c)));
			// A point of 5000 in param_[0] raises confidence from 3 to 4, queues a
			// confidence-change window and pays 125 a frame after closing. A point of 0 pays
			// nothing. Either way, the state becomes 20.
			Assert.Equal(20, c.comicState_);
			Assert.Equal(conf, p.confidence_);
			Assert.Equal(conf > 3, Top() != null && Top().GetWindowType() == EventWindow.TYPE_CONFIDENCE_CHANGE);
			if (Top() != null) Close(Top());
			Frames(view_, 1);
			Assert.Equal(before + pay, ap_.player.haveMoney);
		}

		[Fact]
		public void SaleComicAddsVolumeAndRate()
		{
			Comic c = NewComic(12, 0);
			c.rankHistory.AddElement(new int[] { 3, 1 });
			// With one rank entry of {3, 1}, the sale adds one volume and sets the rate to 1800.
			Close(Open(EventWindow.CreateSaleComic(-1, c)));
			Assert.Equal(1, c.comicSaleNum_);
			Assert.Equal(1800, c.comicSaleRate_);
		}

		[Fact]
		public void SerialEventRunsMovesOnClose()
		{
			Comic c = NewComic(12, 0);
			EventWindow w = Open(EventWindow.CreateSerialEvent(-1, ap_.seEvent_[0], c, Pub(3)));
			TestGame.Frames(view_, 2);
			Assert.Same(w, Top());
			Assert.Equal(0, c.param_[0]);
			Close(w);
			// param_[0] stays at 0 while the event is open, so the event's effect is applied only
			// when it closes.
			Assert.Equal(10, c.param_[0]);
		}

		// down presses: 0 accept, 1 decline, 2 decline from now on
		[Theory]
		[InlineData(1, 0, 1)]
		[InlineData(5, 0, 2)]
		[InlineData(1, 1, 0)]
		[InlineData(1, 2, 0)]
		[InlineData(5, 2, 0)]
		public void RequestDecision(int conf, int downs, int state)
		{
			Publisher p = Pub(conf);
			Open(EventWindow.CreateRequest(-1, p));
			for (int i = 0; i < downs; i++) Press(view_, DOWN);
			Press(view_, SELECT);
			// Accepting stores 1 for a publisher at confidence 1 or 2 for one above 3, sets
			// requestIndex_ to 0 and shows a dialog. Declining stores 0 and sets requestIndex_ to
			// int.MinValue.
			Assert.Equal(state, ap_.player.requestState_[0]);
			Assert.Equal(downs == 0 ? 0 : int.MinValue, ap_.player.requestIndex_);
			// Confidence above 3 uses the serial auto-denial field, otherwise the one-shot field.
			// That field ends at 0 only after the third row and at 1 otherwise.
			Assert.Equal(downs == 2 ? 0 : 1, conf > 3 ? p.serialAutoDenial_ : p.readOneAutoDenial_);
			Assert.Equal(downs == 0 ? EventWindow.TYPE_DIALOG : -1, Top() == null ? -1 : Top().GetWindowType());
		}

		[Fact]
		public void DeliveryOfOneShotWaitsForResult()
		{
			ap_.player.requestIndex_ = 0;
			ap_.player.requestState_[0] = 1;
			Comic c = NewComic(4, 0);
			Close(Open(EventWindow.CreateDelivery(-1)));
			// With request 0 accepted as a one-shot (state 1) and a finished comic, delivery moves
			// the comic to 9 and the request to 3.
			Assert.Equal(9, c.comicState_);
			Assert.Equal(3, ap_.player.requestState_[0]);
		}

		[Fact]
		public void DeadLineWithNothingFinishedDropsRequest()
		{
			Publisher p = Pub(3);
			ap_.player.requestIndex_ = 0;
			ap_.player.requestState_[0] = 1;
			Close(Open(EventWindow.CreateDeadLine(-1, false)));
			Assert.Equal(0, ap_.player.requestState_[0]);
			// With nothing finished, the request drops to 0, confidence falls from 3 to 2, and a
			// confidence-change window follows.
			Assert.Equal(2, p.confidence_);
			Assert.Equal(EventWindow.TYPE_CONFIDENCE_CHANGE, Top().GetWindowType());
		}

		[Fact]
		public void ReceiveSerialAddsRankEntry()
		{
			Comic c = NewComic(12, 5000);
			c.serialNum_ = 3;
			Close(Open(EventWindow.CreateReceiveSerial(-1, Pub(3), c)));
			Assert.Equal(1, c.rankHistory.Size());
			int[] e = (int[])c.rankHistory.ElementAt(0);
			Assert.InRange(e[0], 1, 20);
			// The new entry holds a rank from 1 to 20, followed by serialNum_.
			Assert.Equal(3, e[1]);
		}

		// serialState 2: the last episode was drawn, so the serial ends
		[Theory]
		[InlineData(0, 12, 2)]
		[InlineData(2, 13, 0)]
		public void NextSerialEpisodeOrEnd(int serialState, int comicState, int createType)
		{
			Publisher p = Pub(3);
			Comic c = NewComic(12, 0);
			c.serialNum_ = 1;
			c.serialState_ = serialState;
			ap_.player.requestIndex_ = 0;
			ap_.player.requestState_[0] = 2;
			ap_.player.serialIndex_ = c.createID_;
			ap_.player.createType_ = 2;
			Close(Open(EventWindow.CreateNextSerial(-1)));
			// With serialState 0, the comic stays at 12, serialNum_ goes from 1 to 2, and the
			// request stays at 2. With serialState 2, the comic moves to 13 and createType_ and
			// the request reset to 0.
			Assert.Equal(comicState, c.comicState_);
			Assert.Equal(createType, ap_.player.createType_);
			Assert.Equal(serialState == 0 ? 2 : 1, c.serialNum_);
			Assert.Equal(serialState == 0 ? 2 : 0, ap_.player.requestState_[0]);
		}

		// the award key shows the standing; the nomination and the prize wait for the 15th
		[Fact]
		public void AwardKeyChangesNoConfidenceOrMoney()
		{
			Publisher p = Pub(3);
			Comic c = NewComic(12, 0);
			c.serialNum_ = 5;
			c.rankHistory.AddElement(new int[] { 1, 5 });
			ap_.player.createType_ = 2;
			ap_.player.requestIndex_ = 0;
			ap_.player.serialIndex_ = c.createID_;
			long money = ap_.player.haveMoney;
			for (int i = 0; i < 2; i++)
			{
				// This key is pressed twice, and the windows it brings are closed after each
				// press.
				Press(view_, 1073741824);
				for (int k = 0; k < 20 && Top() != null; k++) Press(view_, SELECT);
			}
			Frames(view_, 1);
			Assert.Equal(new long[] { 3, money, 1, 1 }, new long[] { p.confidence_, ap_.player.haveMoney, c.nominationFlag_, p.getTrophyFlag_[2] });
		}

		[Fact]
		public void TitleButtonTapStartsNewGame()
		{
			resource.Player old = ap_.player;
			// Setting an unusual amount of money on the old player makes it easy to show that the
			// new player starts afresh. The box must also fit within the game height.
			old.haveMoney = 99999;
			Open(EventWindow.CreateTitle(-1, 1));
			Frames(view_, 1);
			var calls = view_.GetGraphics().GetCalls();
			Graphics.Call box = calls[calls.FindLastIndex(k => k.text == BririlinText.LT("はじめから")) - 1];
			Assert.True(box.y + box.h <= view_.GetGameHeight());
			view_.Tap(box.x + box.w / 2, box.y + box.h / 2);
			Frames(view_, 1);
			Assert.NotSame(old, ap_.player);
			Assert.Equal(new resource.Player().haveMoney, ap_.player.haveMoney);
		}

		[Fact]
		public void DebugWindowTogglesFlag()
		{
			bool was = AppData.debugFlag_[1];
			EventWindow w = Open(EventWindow.CreateDebugWindow(-1));
			Press(view_, DOWN);
			Press(view_, SELECT);
			bool now = AppData.debugFlag_[1];
			// debugFlag_ is static, so it is restored before the asserts and a failure cannot
			// carry the change into other tests.
			AppData.debugFlag_[1] = was;
			Assert.Equal(!was, now);
			Assert.Same(w, Top());
			Press(view_, BACK);
			Assert.Null(Top());
		}

		[Fact]
		public void GrowUpRaisesAssistant()
		{
			AssistantData ad = ap_.assiData_[0];
			int[] before = (int[])ad.param_.Clone();
			int pay = ad.pay_, lv = ad.Lv_;
			Close(Open(EventWindow.CreateGrowUpWindow(-1, null, 0, false)));
			for (int i = 0; i < before.Length; i++) Assert.True(before[i] < ad.param_[i]);
			Assert.True(pay < ad.pay_);
			// Growing assistant 0 raises every entry of param_, raises pay_ and adds one to Lv_.
			Assert.Equal(lv + 1, ad.Lv_);
		}
	}
}
