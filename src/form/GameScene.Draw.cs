/*
 * Draws one frame of the game scene: sky, a field layer drawn offscreen and scaled to the view,
 * the moon, the info bars, overlay and side buttons, a deadline counter, status icons, then popups
 * and event windows on top. The field layer comes from an Offscreen built once with DynamicRender
 * as its callback, which goes through _draw into DrawField. The origin moves several times during
 * Draw and is put back to the entry origin (x, y) between stages. Touch regions are added next to
 * the images they match; they are attached only when no work window or sub event is open, and
 * ResetTouchList runs at the end of every call.
 */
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
			// w and h centre a 240x240 area in the view; h also adds half of TOP_INFOBAR_SIZE so
			// the area sits below the top bar. For example, a game width of 480 gives w = 120.
			int w = (view_.GetGameWidth() - 240) / 2;
			int h = (view_.GetGameHeight() - 240 + TOP_INFOBAR_SIZE) / 2;
			this.DrawSky(g);
			if (this.offscreenObject_ == null)
			{
				// Created only on the first Draw and reused after that.
				this.offscreenObject_ = Offscreen.CreateOffscreen(this.DynamicRender, null, this.GetLayoutMethod, 0);
			}
			// ap_.scale_ works as a percentage: the source rectangle (0, 0, ow, oh) is stretched
			// over the whole view. For example, width 480 at scale 200 gives ow = 240, so the left
			// half of the offscreen image fills the screen.
			int ow = (int)(view_.GetGameWidth() * (100f / ap_.scale_));
			int oh = (int)(view_.GetGameHeight() * (100f / ap_.scale_));
			g.DrawScaledImage(this.offscreenObject_.Image, 0.0f, 0.0f, view_.GetGameWidth(), view_.GetGameHeight(), 0, 0, ow, oh);
			// SetRenderMode() is called straight after this single overlay image, so the changed
			// mode reaches nothing else.
			g.SetRenderMode(1, 255, 255);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(116), 0, 0);
			g.SetRenderMode();
			if (0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0);
				if (ew.GetWindowType() == EventWindow.TYPE_TALK)
				{
					ap_.FillScreen2(g, GraphicsEx.DEFAULT_COLOR_BLACK, 96);
				}
			}
			if (this.moonMoveCount_ <= 0)
			{
				this.moonMoveCount_++;
			}
			// moonPos_ is kept at 4096 units per pixel. For example, 163840 puts the moon at x
			// 40.
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), this.moonPos_.x / 4096, this.moonPos_.y / 4096, 188, 34, 40, 24);
			this.DrawUpInfoBar(g);
			int newH = view_.GetGameHeight() - 240;
			// Moves the origin 240 pixels up from the bottom, so DrawDownInfoBar and the meeting
			// or reader overlays draw relative to the bottom band.
			g.SetOrigin(x, newH);
			this.DrawDownInfoBar(g);
			if (ap_.subEvent.Size() == 0 && ap_.workWindow_ == null)
			{
				// plusX becomes -1 when actionState[1] is 1, but a createType_ of 2 or 3 overrides
				// it to 1. A running meeting takes precedence over reading.
				int plusX = 0;
				if (ap_.player.actionState[1] == 1)
				{
					plusX = -1;
				}
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
				{
					plusX = 1;
				}
				if (this.meetingProduction_ >= 0)
				{
					this.DrawMeeting(g, plusX);
				}
				else if (this.readingProduction_ >= 0)
				{
					this.DrawReader(g, plusX);
				}
			}
			g.SetOrigin(x, y);
			// Buttons appear only when no work window and no sub event is open. Each touch box
			// uses the same x and y as its image. For example, at width 480 the first button sits
			// at x 449.
			if (ap_.workWindow_ == null && ap_.subEvent.Size() == 0)
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(109), surface.GameView.GetInstance().GetGameWidth() + 1 - 32, 64);
				this.AddTouchListEx(4, surface.GameView.GetInstance().GetGameWidth() + 1 - 32, 64, 32, 30, 0x10019, TouchOption.Create(4));
				// int.MinValue in requestIndex_ means no current request, so it must be checked
				// before requestState_ is indexed.
				if (ap_.player.requestIndex_ != int.MinValue)
				{
					if (ap_.player.requestState_[ap_.player.requestIndex_] == 1 || ap_.player.requestState_[ap_.player.requestIndex_] == 2)
					{
						if (this.CheckDeliveryOK())
						{
							GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(171), surface.GameView.GetInstance().GetGameWidth() + 1 - 86, 64);
							this.AddTouchListEx(4, surface.GameView.GetInstance().GetGameWidth() + 1 - 86, 64, 46, 30, 0x1001d, TouchOption.Create(4));
						}
					}
				}
				// This button needs no production running, actionState[1] equal to 1, and a
				// createType_ other than 2 or 3. That is the opposite createType_ case from the
				// button below.
				if (this.readingProduction_ < 0 && this.meetingProduction_ < 0 && ap_.player.actionState[1] == 1)
				{
					if (ap_.player.createType_ != 2)
					{
						if (ap_.player.createType_ != 3)
						{
							GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(111), surface.GameView.GetInstance().GetGameWidth() / 2 - 54, surface.GameView.GetInstance().GetGameHeight() + 1 - 32 - 1);
							g.SetColor(255, 255, 255);
							GraphicsEx.DrawShadowString(g, MyFormBase.LT("\u307E\u3093\u304C\u3092\u63CF\u304F"), surface.GameView.GetInstance().GetGameWidth() / 2 - 54 + 28 - 1, surface.GameView.GetInstance().GetGameHeight() + 1 - 10, Graphics.GetColorOfRGB(24, 24, 24), Graphics.GetColorOfRGB(160, 160, 160));
							this.AddTouchListEx(4, surface.GameView.GetInstance().GetGameWidth() / 2 - 54, surface.GameView.GetInstance().GetGameHeight() + 1 - 32, 108, 34, 0x1001a, TouchOption.Create(4));
						}
					}
				}
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
				{
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(186), surface.GameView.GetInstance().GetGameWidth() + 1 - 32, 96);
					this.AddTouchListEx(4, surface.GameView.GetInstance().GetGameWidth() + 1 - 32, 96, 32, 30, 0x1001e, TouchOption.Create(4));
				}
			}
			// Set if any cell of the room_ grid has attribute_ 4; this adds a sixth button to the
			// left column.
			bool hasAssistant = false;
			for (int i = 0; i < ap_.room_.Length; i++)
			{
				for (int j = 0; j < ap_.room_[i].Length; j++)
				{
					if (ap_.room_[i][j].attribute_ == 4)
					{
						hasAssistant = true;
					}
				}
			}
			// The offset and origin are zeroed so the left column uses screen coordinates. The
			// saved offset is restored once the column is drawn.
			int[] pos = GraphicsEx.GetOffSetPos();
			GraphicsEx.SetOffsetPos(0, 0);
			g.SetOrigin(0, 0);
			int positionTop = 0;
			int offSetTop = 80;
			int btnSize = 40;
			int size = 5;
			if (hasAssistant)
			{
				size = 6;
			}
			// Centres the column below the top bar. For example, if the height minus
			// TOP_INFOBAR_SIZE is 300, five 40-pixel buttons leave 100 spare, so positionTop is
			// TOP_INFOBAR_SIZE + 50.
			positionTop = TOP_INFOBAR_SIZE + (view_.GetGameHeight() - TOP_INFOBAR_SIZE - size * btnSize) / 2;
			int buttonCount = 0;
			// i chooses the source row of image 112, while buttonCount chooses the screen slot and
			// the touch id. When row 3 is skipped, slots stay contiguous and later rows shift up:
			// i = 4 is drawn in slot 3 with id 0x20003.
			for (int i = 0; i < 6; i++)
			{
				if (i == 3 && !hasAssistant)
				{
					continue;
				}
				// Each button is a 40-pixel row of image 112. Its touch id carries the button's
				// position in its low bits.
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(112), 0, positionTop + btnSize * buttonCount, 0, i * 40, 30, btnSize);
				this.AddTouchListEx(10, 0, positionTop + btnSize * buttonCount, 32, btnSize, 0x20000 | buttonCount, TouchOption.Create(4).Margin(0, 0, 0, 0));
				buttonCount++;
			}
			// A positive stateList[13] shows a numbered badge at a fixed 106 pixels below the top
			// of the column.
			if (ap_.player.stateList[13] > 0)
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(160), 0, positionTop + offSetTop + 26);
				AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + ap_.player.stateList[13], 17, positionTop + offSetTop + 26 + 1, 1, 137, 7, 9, 0, 1);
			}
			GraphicsEx.SetOffsetPos(pos[0], pos[1]);
			g.SetOrigin(x, y);
			if (ap_.player.requestIndex_ != int.MinValue)
			{
				if (ap_.player.requestState_[ap_.player.requestIndex_] == 1 || ap_.player.requestState_[ap_.player.requestIndex_] == 2)
				{
					int plusDateX = 0;
					if (0 < ap_.subEvent.Size())
					{
						EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0);
						if (ew.GetWindowType() == EventWindow.TYPE_MAIN_MENU)
						{
							plusDateX = 0;
						}
					}
					script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][ap_.player.requestIndex_];
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), 0 + plusDateX, TOP_INFOBAR_SIZE, 59, 114, 69, 17);
					// The English layout takes a slice 30 pixels wide instead of 28.
					int s_data_x = Language.English() ? 30 : 28;
					if (ap_.player.createType_ != 3)
					{
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(98), 2 + plusDateX, TOP_INFOBAR_SIZE, 0, 0, s_data_x, 16);
					}
					else
					{
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(98), 2 + plusDateX, TOP_INFOBAR_SIZE, 0, 16, s_data_x, 16);
					}
					// This parses as (deadLine_ == 1 && stateList[5] > 20) || deadLine_ == 0.
					if (pub.deadLine_ == 1 && ap_.player.stateList[5] > 20 || pub.deadLine_ == 0)
					{
						if (Language.English())
						{
							plusDateX += 10;
						}
						// ar is 20 - stateList[5] wrapped by 24. For example, 15 gives 5, and 22
						// gives 24 - 22 + 20 = 22.
						int ar = (ap_.player.stateList[5] <= 20) ? (20 - ap_.player.stateList[5]) : (24 - ap_.player.stateList[5] + 20);
						AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + ar, 45 + plusDateX, 26, 1, 106, 8, 12, 0, 4);
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(164), 46 + plusDateX, 26);
					}
					else
					{
						if (Language.English())
						{
							plusDateX += 6;
						}
						// In the other case the raw deadLine_ value is drawn instead of a computed
						// count.
						AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + pub.deadLine_, 45 + plusDateX, 26, 1, 106, 8, 12, 0, 4);
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(98), 42 + plusDateX, 25, 0, 32, s_data_x, 16);
					}
				}
			}
			// Set when any comic is in state 2, 9 or 19. The marker is drawn only while no sub
			// event is open.
			bool isComicSpecial = false;
			for (int k = 0; k < ap_.comicList_.Size(); k++)
			{
				Comic c = (Comic)ap_.comicList_.ElementAt(k);
				if (c.comicState_ == 2 || c.comicState_ == 19 || c.comicState_ == 9)
				{
					isComicSpecial = true;
				}
			}
			if (ap_.subEvent.Size() <= 0)
			{
				if (isComicSpecial)
				{
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), 0, TOP_INFOBAR_SIZE, 59, 179, 69, 18);
				}
			}
			// The counter drops each frame while it is not negative, so a value of 30 shows the
			// icon for 31 frames before it stops at -1.
			if (this.autoSaveCount_ >= 0)
			{
				this.autoSaveCount_--;
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(159), 0, TOP_INFOBAR_SIZE);
			}
			// The centred area, shifted for the top bar, is used for the rescue car and every
			// window drawn below. The first sub event is drawn last so it lies on top.
			g.SetOrigin(w, h);
			this._drawRescueCar(g);
			if (0 < ap_.popUpMessage.Size() && ap_.subEvent.Size() <= 0)
			{
				EventWindow popupEvt = (EventWindow)ap_.popUpMessage.ElementAt(0);
				popupEvt.Draw(g);
			}
			// A work window of type TYPE_GO_OUT_HOME is always drawn. Type 31 is drawn only when
			// actionState[3] is nonzero and no sub event is open.
			if (ap_.workWindow_ != null && ap_.workWindow_.GetWindowType() == EventWindow.TYPE_GO_OUT_HOME)
			{
				ap_.workWindow_.Draw(g);
			}
			else if (ap_.workWindow_ != null && ap_.workWindow_.GetWindowType() == 31 && ap_.player.actionState[3] != 0 && ap_.subEvent.Size() <= 0)
			{
				ap_.workWindow_.Draw(g);
			}
			if (0 < ap_.subEvent.Size())
			{
				EventWindow topEvt = (EventWindow)ap_.subEvent.ElementAt(0);
				topEvt.Draw(g);
			}
			g.SetOrigin(x, y);
			if (ap_.workWindow_ == null && ap_.subEvent.Size() == 0)
			{
				this.AttachTouchList(g);
			}
			this.ResetTouchList();
		}
		
		/// <summary>
		/// Clears the offscreen to fully transparent and draws the field centred without the
		/// top-bar shift used in Draw. It returns true each time.
		/// </summary>
		private bool DynamicRender(Graphics g, Offscreen offscreen)
		{
			offscreen.Clear(Graphics.GetColorOfRGB(255, 255, 255, 0));
			int w = (view_.GetGameWidth() - 240) / 2;
			int h = (view_.GetGameHeight() - 240) / 2;
			g.SetOrigin(w, h);
			this._draw(g, this.draw_);
			g.SetOrigin(0, 0);
			return true;
		}
		
		public void _draw(Graphics g, int frameCount)
		{
			bool isDrawWorkWindow = false;
			if (0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0);
				if (ew.GetWindowType() == EventWindow.TYPE_GO_OUT_HOME)
				{
					isDrawWorkWindow = true;
				}
			}
			if (0 < ap_.subEvent.Size())
			{
				EventWindow ew = (EventWindow)ap_.subEvent.ElementAt(0);
				this.refreshFlag_ = ew.refreshBackImgFlag_;
				ew.refreshBackImgFlag_ = false;
			}
			this.refreshFlag_ = false;
			// An exception from DrawField is logged together with errLine_ and then swallowed, so
			// the rest of the frame still draws and the debug walk points are still shown.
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
