namespace form
{
	using mySystem;
	using mySystem.lib;
	using mySystem.lib.geom;
	using mySystem.ui;
	using java.util;
	using bririlin.unity.graphics;
	using bririlin.unity.surface;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;
    using script;
	using resource;
	using System;
	
	public partial class GameScene : MyFormBase
	{
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE);
			int x = g.GetOriginX();
			int y = g.GetOriginY();
			int w = (view_.GetGameWidth() - 0xf0) / 0x2;
			// The 240-pixel play area is centred, and the vertical centre is pushed down by half
			// the top info bar. DynamicRender centres without that shift.
			int h = (view_.GetGameHeight() - 0xf0 + TOP_INFOBAR_SIZE) / 0x2;
			this.DrawSky(g);
			if (this.offscreenObject_ == null)
			{
				// The offscreen is made once and then redrawn through DynamicRender.
				this.offscreenObject_ = Offscreen.CreateOffscreen(new Offscreen.RenderMethod(this.DynamicRender), null, new Offscreen.GetLayoutMethod(this.GetLayoutMethod), 0x0);
			}
			// The source rectangle shrinks as scale_ grows, so the field zooms in. For example,
			// with scale_ 200 a 480-wide view reads a 240-wide source and doubles it.
			int ow = (int)(view_.GetGameWidth() * (100f / ap_.scale_));
			int oh = (int)(view_.GetGameHeight() * (100f / ap_.scale_));
			g.DrawScaledImage(this.offscreenObject_.Image, 0.0f, 0.0f, (float)view_.GetGameWidth(), (float)view_.GetGameHeight(), 0x0, 0x0, ow, oh);
			g.SetRenderMode(0x1, 0xff, 0xff);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(116), (int)0x0, (int)0x0);
			// The render mode is reset so later images draw normally.
			g.SetRenderMode();
			bool isBgImageDark = false;
			if (0x0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0x0);
				if (ew.GetWindowType() == 0xd)
				{
					ap_.FillScreen2(g, GraphicsEx.DEFAULT_COLOR_BLACK, 0x60);
					isBgImageDark = true;
				}
			}
			int cloudIndex = ap_.player.stateList[0x5];
			if (this.moonMoveCount_ <= 0x0)
			{
				this.moonMoveCount_++;
			}
			// moonPos_ is kept at 4096 units per pixel. For example, 0x28000 puts the moon at x
			// 40.
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x2), (int)(this.moonPos_.x / 0x1000), (int)(this.moonPos_.y / 0x1000), 0xbc, 0x22, PINCH_SCALE_PADDING, TOP_INFOBAR_SIZE);
			this.DrawUpInfoBar(g);
			int newH = view_.GetGameHeight() - 0xf0;
			// The bottom info bar and the meeting and reader views draw relative to the bottom 240
			// rows.
			g.SetOrigin(x, newH);
			this.DrawDownInfoBar(g);
			if (ap_.subEvent.Size() == 0x0 && ap_.workWindow_ == null)
			{
				int plusX = 0x0;
				if (ap_.player.actionState[0x1] == 0x1)
				{
					plusX = -0x1;
				}
				// This check comes after the actionState one, so createType_ 2 or 3 wins and gives
				// +1.
				if (ap_.player.createType_ == 0x2 || ap_.player.createType_ == 0x3)
				{
					plusX = 0x1;
				}
				// A meeting takes priority over reading when both are active.
				if (this.meetingProduction_ >= 0x0)
				{
					this.DrawMeeting(g, plusX);
				}
				else if (this.readingProduction_ >= 0x0)
				{
					this.DrawReader(g, plusX);
				}
			}
			g.SetOrigin(x, y);
			if (ap_.workWindow_ == null && ap_.subEvent.Size() == 0x0)
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x6d), surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x20, (int)0x40);
				this.AddTouchListEx(0x4, surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x20, (int)0x40, (int)0x20, (int)0x1e, (int)0x10019, TouchOption.Create(0x4));
				if (ap_.player.requestIndex_ != int.MinValue)
				{
					// int.MinValue means no current request, and it is checked before
					// requestState_ is indexed.
					if (ap_.player.requestState_[ap_.player.requestIndex_] == 0x1 || ap_.player.requestState_[ap_.player.requestIndex_] == 0x2)
					{
						if (this.CheckDeliveryOK())
						{
							GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xab), surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x56, (int)0x40);
							this.AddTouchListEx(0x4, surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x56, (int)0x40, (int)0x2e, (int)0x1e, (int)0x1001d, TouchOption.Create(0x4));
						}
					}
				}
				if (this.readingProduction_ < 0x0 && this.meetingProduction_ < 0x0 && ap_.player.actionState[0x1] == 0x1)
				{
					if (ap_.player.createType_ != 0x2)
					{
						if (ap_.player.createType_ != 0x3)
						{
							GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x6f), surface.GameView.GetInstance().GetGameWidth() / 0x2 - 0x36, surface.GameView.GetInstance().GetGameHeight() + 0x1 - 0x20 - 0x1);
							g.SetColor(0xff, 0xff, 0xff);
							GraphicsEx.DrawShadowString(g, MyFormBase.LT("\u307E\u3093\u304C\u3092\u63CF\u304F"), surface.GameView.GetInstance().GetGameWidth() / 0x2 - 0x36 + 0x1c - 0x1, surface.GameView.GetInstance().GetGameHeight() + 0x1 - 0xa, Graphics.GetColorOfRGB(TOP_INFOBAR_SIZE, TOP_INFOBAR_SIZE, TOP_INFOBAR_SIZE), Graphics.GetColorOfRGB(0xa0, 0xa0, 0xa0));
							this.AddTouchListEx(0x4, surface.GameView.GetInstance().GetGameWidth() / 0x2 - 0x36, surface.GameView.GetInstance().GetGameHeight() + 0x1 - 0x20, (int)0x6c, (int)0x22, (int)0x1001a, TouchOption.Create(0x4));
						}
					}
				}
				if (ap_.player.createType_ == 0x2 || ap_.player.createType_ == 0x3)
				{
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xba), surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x20, (int)0x60);
					this.AddTouchListEx(0x4, surface.GameView.GetInstance().GetGameWidth() + 0x1 - 0x20, (int)0x60, (int)0x20, (int)0x1e, (int)0x1001e, TouchOption.Create(0x4));
				}
			}
			bool hasAssistant = false;
			for (int i = 0x0; i < ap_.room_.Length; i++)
			{
				for (int j = 0x0; j < ap_.room_[i].Length; j++)
				{
					if (ap_.room_[i][j].attribute_ == 0x4)
					{
						hasAssistant = true;
					}
				}
			}
			// The global offset is saved and zeroed so the left button column sits at the screen
			// edge. It is restored after the column.
			int[] pos = GraphicsEx.GetOffSetPos();
			GraphicsEx.SetOffsetPos(0x0, 0x0);
			g.SetOrigin(0x0, 0x0);
			int positionTop = 0x0;
			int offSetTop = 0x50;
			int btnSize = PINCH_SCALE_PADDING;
			int size = 0x5;
			if (hasAssistant)
			{
				size = 0x6;
			}
			// The column is centred in the space below the top info bar for size buttons. It is
			// one taller when an assistant exists.
			positionTop = TOP_INFOBAR_SIZE + (view_.GetGameHeight() - TOP_INFOBAR_SIZE - size * btnSize) / 0x2;
			int buttonCount = 0x0;
			for (int i = 0x0; i < 0x6; i++)
			{
				if (i == 0x3 && !hasAssistant)
				{
					continue;
				}
				// Each button is a 40-pixel row of image 0x70. Its touch id carries the button's
				// position in its low bits.
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x70), 0x0, positionTop + btnSize * buttonCount, 0x0, i * 0x28, (int)0x1e, btnSize);
				this.AddTouchListEx(0xa, 0x0, positionTop + btnSize * buttonCount, (int)0x20, btnSize, 0x20000 | buttonCount, TouchOption.Create(0x4).Margin(0x0, 0x0, 0x0, 0x0));
				buttonCount++;
			}
			if (ap_.player.stateList[0xd] > 0x0)
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xa0), 0x0, positionTop + offSetTop + 0x1a);
				AppData.DrawNumImage(g, ap_.commonImg.GetImg(0x1), "" + ap_.player.stateList[0xd], 0x11, positionTop + offSetTop + 0x1a + 0x1, 0x1, (int)0x89, (int)0x7, (int)0x9, 0x0, 0x1);
			}
			GraphicsEx.SetOffsetPos(pos[0x0], pos[0x1]);
			g.SetOrigin(x, y);
			if (ap_.player.requestIndex_ != int.MinValue)
			{
				if (ap_.player.requestState_[ap_.player.requestIndex_] == 0x1 || ap_.player.requestState_[ap_.player.requestIndex_] == 0x2)
				{
					int plusDateX = 0x0;
					if (0x0 < ap_.subEvent.Size())
					{
						EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0x0);
						if (ew.GetWindowType() == 0x4)
						{
							plusDateX = 0x0;
						}
					}
					script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][ap_.player.requestIndex_];
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xe), 0x0 + plusDateX, TOP_INFOBAR_SIZE, 0x3b, 0x72, 0x45, 0x11);
					int s_data_x = Language.English() ? 0x1e : 0x1c;
					if (ap_.player.createType_ != 0x3)
					{
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x62), 0x2 + plusDateX, TOP_INFOBAR_SIZE, 0x0, 0x0, s_data_x, 0x10);
					}
					else
					{
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x62), 0x2 + plusDateX, TOP_INFOBAR_SIZE, 0x0, 0x10, s_data_x, 0x10);
					}
					// A countdown is shown when deadLine_ is 0, or is 1 and stateList[5] has
					// passed 20. Otherwise deadLine_ itself is drawn.
					if (pub.deadLine_ == 0x1 && ap_.player.stateList[0x5] > 0x14 || pub.deadLine_ == 0x0)
					{
						if (Language.English())
						{
							plusDateX += 0xa;
						}
						// Days left are counted against 20 from stateList[5]. For example, day 15
						// gives 5, and day 20 gives 0.
						int ar = (ap_.player.stateList[0x5] <= 0x14) ? (0x14 - ap_.player.stateList[0x5]) : (TOP_INFOBAR_SIZE - ap_.player.stateList[0x5] + 0x14);
						AppData.DrawNumImage(g, ap_.commonImg.GetImg(0x1), "" + ar, 0x2d + plusDateX, 0x1a, 0x1, (int)0x6a, (int)0x8, (int)0xc, 0x0, 0x4);
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xa4), 0x2e + plusDateX, (int)0x1a);
					}
					else
					{
						if (Language.English())
						{
							plusDateX += 0x6;
						}
						AppData.DrawNumImage(g, ap_.commonImg.GetImg(0x1), "" + pub.deadLine_, 0x2d + plusDateX, 0x1a, 0x1, (int)0x6a, (int)0x8, (int)0xc, 0x0, 0x4);
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x62), 0x2a + plusDateX, (int)0x19, 0x0, 0x20, s_data_x, 0x10);
					}
				}
			}
			bool isComicSpecial = false;
			for (int k = 0x0; k < ap_.comicList_.Size(); k++)
			{
				Comic c = (Comic)ap_.comicList_.ElementAt(k);
				if (c.comicState_ == 0x2 || c.comicState_ == 0x13 || c.comicState_ == 0x9)
				{
					isComicSpecial = true;
				}
			}
			if (ap_.subEvent.Size() <= 0x0)
			{
				if (isComicSpecial)
				{
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0xe), 0x0, TOP_INFOBAR_SIZE, 0x3b, 0xb3, 0x45, 0x12);
				}
			}
			// The autosave marker stays while the count is non-negative. Setting it to n shows it
			// for n+1 frames.
			if (this.autoSaveCount_ >= 0x0)
			{
				this.autoSaveCount_--;
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(0x9f), 0x0, TOP_INFOBAR_SIZE);
			}
			g.SetOrigin(w, h);
			this._drawRescueCar(g);
			// Only the first queued popup is drawn, and only while no sub-event is waiting.
			if (0x0 < ap_.popUpMessage.Size() && ap_.subEvent.Size() <= 0x0)
			{
				EventWindow popupEvt = (EventWindow)ap_.popUpMessage.ElementAt(0x0);
				popupEvt.Draw(g);
			}
			if (ap_.workWindow_ != null && ap_.workWindow_.GetWindowType() == 0x2c)
			{
				ap_.workWindow_.Draw(g);
			}
			else if (ap_.workWindow_ != null && ap_.workWindow_.GetWindowType() == 0x1f && ap_.player.actionState[0x3] != 0x0 && ap_.subEvent.Size() <= 0x0)
			{
				ap_.workWindow_.Draw(g);
			}
			// The top sub-event is drawn last so it covers popups and the work window.
			if (0x0 < ap_.subEvent.Size())
			{
				EventWindow topEvt = (EventWindow)ap_.subEvent.ElementAt(0x0);
				topEvt.Draw(g);
			}
			g.SetOrigin(x, y);
			// Buttons only answer touches when no work window or sub-event is open. They are still
			// drawn underneath.
			if (ap_.workWindow_ == null && ap_.subEvent.Size() == 0x0)
			{
				this.AttachTouchList(g);
			}
			// The touch list is cleared every frame, even when it was not attached. This way,
			// areas added while a window is open never carry into a later frame.
			this.ResetTouchList();
		}
		
		private bool DynamicRender(Graphics g, Offscreen offscreen)
		{
			bool result = false;
			// The offscreen is cleared to fully transparent so the sky drawn first shows through.
			offscreen.Clear(Graphics.GetColorOfRGB(0xff, 0xff, 0xff, 0x0));
			int w = (view_.GetGameWidth() - 0xf0) / 0x2;
			int h = (view_.GetGameHeight() - 0xf0) / 0x2;
			g.SetOrigin(w, h);
			this._draw(g, this.draw_);
			result = true;
			g.SetOrigin(0x0, 0x0);
			return result;
		}
		
		public void _draw(Graphics g, int frameCount)
		{
			bool isDrawWorkWindow = false;
			if (0x0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0x0);
				if (ew.GetWindowType() == 0x2c)
				{
					isDrawWorkWindow = true;
				}
			}
			if (0x0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0x0);
				this.refreshFlag_ = ew.refreshBackImgFlag_;
				ew.refreshBackImgFlag_ = false;
			}
			this.refreshFlag_ = false;
			// A failure inside DrawField is logged with errLine_ and swallowed, so the frame and
			// the debug walk points still draw.
			try
			{
				this.DrawField(g);
			}
			catch (Exception ex)
			{
				Log.Info("draw field err line=" + this.errLine_, null);
				Log.Info(ex);
			}
			if (this.debugWalkPointMode)
			{
				this.DrawAdjustWalkPoint(g);
			}
		}
	}
}
