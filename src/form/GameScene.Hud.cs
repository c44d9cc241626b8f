/*
 * Draws the game screen's HUD and handles the cursor on the isometric room map. The top bar shows
 * two gauges with blinking low warnings, the date with a digit-jump animation, the hour and money.
 * The bottom bar shows the current comic's creation gauge, parameters and, in serial mode, its
 * rank and sales. DrawSky fills the background by time of day. CursorPro calls ColMapBBox on every
 * call, so the clamp box and camera limits are rebuilt before the cursor is clamped.
 * ProAdjustWalkPoint is a debug-only walk-point editor built on CursorPro.
 */
using bririlin;
using bririlin.unity;
using bririlin.unity.ui;
using main;
using mySystem;
using mySystem.lib.counter;
using mySystem.lib.geom;
using mySystem.ui;
using UnityEngine;

namespace form
{
	public partial class GameScene : MyFormBase
	{
		private void DrawUpInfoBar(bririlin.unity.ui.Graphics g)
		{
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 0, 0, 0, 215, 240, 24);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 161, 24, 25, 163, 79, 39);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 163, 26, 194, 163, 36, 16);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 163, 45, 194, 179, 37, 16);
			// The shown value is physicalPoint_ divided by 10, so 95 displays as 9.
			AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + ap_.player.physicalPoint_ / 10, 236, 28, 1, 54, 10, 12, 0, 4);
			// The warning icon blinks only while actionState[1] is 0 and no sub event is open. The
			// displayed value must also be below 10, which means physicalPoint_ is under 100.
			if (ap_.player.actionState[1] == 0 && ap_.player.physicalPoint_ / 10 < 10 && ap_.subEvent.Size() == 0 && blink.BlinkCount())
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(113), 145, 26);
			}
			AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + ap_.player.stateList[8], 236, 47, 1, 54, 10, 12, 0, 4);
			// The threshold is 15% of stateList[19]. For example, 200 gives 30, so stateList[8]
			// values of 29 or less blink.
			if (ap_.player.actionState[1] == 1 && ap_.player.stateList[8] < (float)ap_.player.stateList[19] * 0.15f && ap_.subEvent.Size() == 0 && blink.BlinkCount())
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(113), 145, 45);
			}
			if (ap_.player.stateList[19] <= ap_.player.stateList[8])
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(174), 203, 45);
			}
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 23, 7, 186, 179, 8, 9);
			// The first number animates from the clock counter only while monthMoveFlag_ is set;
			// otherwise it is drawn with a pass count of 0.
			int clockPass = 0;
			if (monthMoveFlag_)
			{
				clockPass = clockMoveCount_.GetPassCount();
			}
			int[] animResult = AppData.DrawNumAnimeImage(g, ap_.commonImg.GetImg(2), "" + ap_.player.stateList[3], 21, 3, 106, 177, 8, 12, 0, 4, TJump, clockPass);
			// The second number normally uses the counter's own pass count. During a month move it
			// instead takes the first number's returned animResult[1], which chains its animation
			// after the first.
			clockPass = clockMoveCount_.GetPassCount();
			if (monthMoveFlag_)
			{
				clockPass = animResult[1];
			}
			animResult = AppData.DrawNumAnimeImage(g, ap_.commonImg.GetImg(2), "" + ap_.player.stateList[4], 46, 8, 106, 177, 8, 12, 0, 4, TJump, clockPass);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 51, 9, 105, 190, 21, 11);
			int weekJump = 0;
			// The returned count, shifted back by 2, indexes TJump to lift the week image. For
			// example, 3 becomes index 1 and gives TJump[1]; out-of-range values give no jump.
			animResult[1] -= 2;
			if (0 <= animResult[1] && animResult[1] < TJump.Length)
			{
				weekJump = TJump[animResult[1]];
			}
			// stateList[10] selects a 12-pixel row of the week strip. For example, 3 reads from
			// source y 36.
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(59), 54, 9 - weekJump, 0, 12 * ap_.player.stateList[10], 16, 12);
			AppData.DrawNumImage(g, ap_.commonImg.GetImg(2), "" + ap_.player.stateList[5], 102, 8, 131, 203, 8, 9, 2, 4);
			// Both minute digits are held at zero, so both cells draw the glyph at source x 131.
			int minuteTens = 0;
			int minuteOnes = 0;
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 108, 8, 131 + minuteTens * 8, 203, 8, 9);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 118, 8, 131 + minuteOnes * 8, 203, 8, 9);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
			// Money is right-anchored, and its x position depends on the language.
			int posX = ((!bririlin.unity.util.Language.English()) ? 216 : 221);
			GraphicsEx.DrawAnchorString(g, "" + CanvasEx.CommaSeparate(ap_.player.haveMoney), posX, 19, 4);
		}

		/// <summary>
		/// Returns early when there are no comics or when a main-menu window is in subEvent.
		/// createType_ 2 or 3 picks the serial comic with barMode 1; anything else uses the last
		/// comic with barMode 0. Early exits reset the GraphicsEx offset.
		/// </summary>
		private void DrawDownInfoBar(bririlin.unity.ui.Graphics g)
		{
			if (ap_.comicList_.Size() <= 0)
			{
				return;
			}
			if (0 < ap_.subEvent.Size())
			{
				for (int i = 0; i < ap_.subEvent.Size(); i++)
				{
					resource.EventWindow eventWindow = (resource.EventWindow)ap_.subEvent.ElementAt(i);
					if (eventWindow.GetWindowType() == resource.EventWindow.TYPE_MAIN_MENU)
					{
						return;
					}
				}
			}
			resource.Comic comic = null;
			int barMode = 0;
			if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
			{
				comic = ap_.GetComic(ap_.player.serialIndex_);
				barMode = 1;
			}
			else
			{
				comic = (resource.Comic)ap_.comicList_.LastElement();
			}
			// In barMode 0 the bar is hidden while actionState[1] is non-zero.
			if (ap_.player.actionState[1] != 0 && barMode != 1 && barMode != 3)
			{
				GraphicsEx.SetOffsetPos(0, 0);
				return;
			}
			// In barMode 0 the bar is also hidden until createNowPeriod_ is positive.
			if (0 >= comic.createNowPeriod_ && barMode != 1 && barMode != 2 && barMode != 3)
			{
				GraphicsEx.SetOffsetPos(0, 0);
				return;
			}
			// Serial mode draws an extra 17-pixel strip at y 223 with rank and sales. It then sets
			// an offset of -17 for the rest of the bar.
			if (barMode == 1)
			{
				if (bririlin.unity.util.Language.English())
				{
					GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE - 1);
				}
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 0, 223, 0, 67, 240, 17);
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), 5, 225, 114, 131, 21, 12);
				resource.EventWindow topEvent = null;
				if (ap_.subEvent.Size() > 0)
				{
					topEvent = (resource.EventWindow)ap_.subEvent.FirstElement();
				}
				// While the comic has exactly one rank entry and the first event is a
				// receive-serial or sale window, a placeholder is shown instead of that rank.
				if (comic.rankHistory.Size() == 1 && topEvent != null && (topEvent.GetWindowType() == resource.EventWindow.TYPE_RECEIVE_SERIAL || topEvent.GetWindowType() == resource.EventWindow.TYPE_SALE_COMIC))
				{
					GraphicsEx.DrawAnchorString(g, LT("--/20位"), 88, 238, 4);
				}
				else if (0 < comic.rankHistory.Size())
				{
					// Element 0 of the latest rankHistory entry is the displayed rank.
					int rank = ((int[])comic.rankHistory.LastElement())[0];
					GraphicsEx.DrawAnchorString(g, LT(rank + "位"), 88, 238, 4);
				}
				else
				{
					GraphicsEx.DrawAnchorString(g, LT("--/20位"), 88, 238, 4);
				}
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), 91, 225, 135, 131, 26, 12);
				if (0 < comic.comicSaleNum_)
				{
					if (bririlin.unity.util.Language.English())
					{
						GraphicsEx.DrawAnchorString(g, LT("<0>巻", comic.comicSaleNum_), 120, 238, 1);
					}
					else
					{
						GraphicsEx.DrawAnchorString(g, LT("<0>巻", comic.comicSaleNum_), 142, 238, 4);
					}
					if (0 < ap_.player.maxSaleUpdateAnimCount_ && blink.BlinkCount())
					{
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), 120, 226, 111, 147, 38, 14);
					}
					g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
					int posX = ((!bririlin.unity.util.Language.English()) ? 234 : 238);
					GraphicsEx.DrawAnchorString(g, LT("<0>冊", CanvasEx.CommaSeparate(comic.comicSaleAllNum_)), posX, 238, 4);
				}
				else
				{
					g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
					// C# remainder keeps the sign. serialNum_ 3 gives 4 and 7 gives 0, while 9
					// gives -2 before ClampMin.
					int daysToRelease = (7 - comic.serialNum_) % 7;
					daysToRelease = AppData.ClampMin(daysToRelease, 0);
					int releaseLabelX = ((!bririlin.unity.util.Language.English()) ? 143 : 123);
					GraphicsEx.DrawStringEx(g, LT("発売まで"), releaseLabelX, 238, 1);
					GraphicsEx.DrawAnchorString(g, LT("" + daysToRelease), 234, 238, 4);
				}
				// Debug overlay showing saleRate_ and subRate_, drawn only when the debug build
				// flag and this debug flag are both on.
				if (AppData.DEBUG_INFO && AppData.GetDebugFlag(39))
				{
					GraphicsEx.FillString(g, "rate=" + saleRate_, 140, 201, bririlin.unity.ui.Graphics.GetColorOfRGB(255, 0, 0), true, bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
					GraphicsEx.FillString(g, "sub=" + subRate_, 140, 185, bririlin.unity.ui.Graphics.GetColorOfRGB(255, 0, 0), true, bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
				}
				// Restores the font size that was reduced for English at the top of this branch.
				if (bririlin.unity.util.Language.English())
				{
					GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE);
				}
				GraphicsEx.SetOffsetPos(0, -17);
			}
			else if (barMode == 2 || barMode == 3)
			{
				GraphicsEx.SetOffsetPos(0, -17);
			}
			int baseY = 168;
			// The banner appears only while a value is set (not -1) and comicSaleAchieveValue_'s
			// counter is non-negative.
			if (comicSaleAchieveValue_ != -1 && 0 <= comicSaleAchieveCount_)
			{
				// Width is 12 per digit plus 58, plus 10 in English, capped at 170. For example,
				// 150000 has 6 digits and gives 130, or 140 in English.
				int achieveWidth = comicSaleAchieveValue_.ToString().Length * 12 + 58;
				if (bririlin.unity.util.Language.English())
				{
					achieveWidth += 10;
				}
				if (170 < achieveWidth)
				{
					achieveWidth = 170;
				}
				// Centres the banner on x 120. A width of 130 starts at x 55.
				int achieveX = 120 - achieveWidth / 2;
				int achieveY = 151;
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(167), achieveX, achieveY, 0, 0, achieveWidth, 25);
				// A 5-pixel end cap from source x 165 closes the right edge at any width.
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(167), achieveX + achieveWidth - 5, achieveY, 165, 0, 5, 25);
				int achieveNumOffset = ((!bririlin.unity.util.Language.English()) ? 52 : 57);
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(167), achieveX + achieveWidth - achieveNumOffset, achieveY + 5, 0, 25, 54, 17);
				AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), string.Empty + comicSaleAchieveValue_.ToString(), achieveX + achieveWidth - achieveNumOffset - 3, achieveY + 6 + 1, 1, 54, 10, 12, 0, 4);
			}
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 0, baseY + 6, 0, 0, 68, 17);
			g.SetColor(81, 120, 126);
			// createType_ 3 shows a fixed label. createType_ 2 shows the know-effect name when
			// there is one and actionState[1] is 0, otherwise the final-episode label or the
			// episode count. All other types show a fixed draft label.
			if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
			{
				if (ap_.player.createType_ == 3)
				{
					GraphicsEx.DrawAnchorString(g, LT("休載中"), 0, baseY + 20, 68, 0, GraphicsEx.ANCHOR_WIDTH_CENTER);
				}
				else
				{
					// GetKnowEffect's int.MinValue is treated as "no effect".
					int knowEffect = comic.GetKnowEffect();
					if (ap_.player.actionState[1] == 0 && knowEffect != int.MinValue)
					{
						g.SetColor(81, 120, 126);
						// effectType_ 1 and 2 each override the default label colour.
						if (ap_.knowEffect_[knowEffect].effectType_ == 1)
						{
							g.SetColor(224, 165, 48);
						}
						if (ap_.knowEffect_[knowEffect].effectType_ == 2)
						{
							g.SetColor(60, 24, 96);
						}
						GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE - 1);
						if (bririlin.unity.util.Language.English())
						{
							TextLayout.Draw(g, ap_.knowEffect_[knowEffect].name_, 1 + GraphicsEx.GetOffSetPosX(), baseY + 8 + GraphicsEx.GetOffSetPosY(), 64f, 14f, g.GetColor(), 0, 34);
						}
						else
						{
							GraphicsEx.DrawAnchorString(g, ap_.knowEffect_[knowEffect].name_, 33, baseY + 20, 2);
						}
						GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE);
					}
					else if (comic.serialState_ == 2)
					{
						GraphicsEx.DrawAnchorString(g, LT("連載最終話"), 64, baseY + 20, 4);
					}
					else
					{
						if (bririlin.unity.util.Language.English())
						{
							GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE - 1);
						}
						int labelOffsetX = ((!bririlin.unity.util.Language.English()) ? 0 : (-2));
						int countOffsetX = ((!bririlin.unity.util.Language.English()) ? 0 : 3);
						GraphicsEx.DrawStringEx(g, LT("連載"), 6 + labelOffsetX, baseY + 20, 1);
						GraphicsEx.DrawAnchorString(g, LT("<0>話", comic.serialNum_), 58 + countOffsetX, baseY + 20, 4);
						if (bririlin.unity.util.Language.English())
						{
							GraphicsEx.SetFontSize(g, GraphicsEx.DEFAULT_FONT_SIZE);
						}
					}
				}
			}
			else
			{
				GraphicsEx.DrawStringEx(g, LT("創作原稿"), 10, baseY + 20, 1);
			}
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 0, baseY + 23, 0, 17, 47, 13);
			// The 190-pixel gauge is two halves. The first 95 px cover endPeriod up to 1000; the
			// second 95 px cover the next 7000. For example, 500 gives 47 px, and 4500 gives 95 +
			// 47 = 142 px.
			int gaugeWidth = 190;
			int halfGauge = gaugeWidth / 2;
			int endPeriod = comic.createEndPeriod_;
			int percent = 0;
			int barWidth = 0;
			if (endPeriod <= 1000)
			{
				percent = endPeriod * 100 / 1000;
				barWidth = halfGauge * percent / 100;
			}
			else
			{
				barWidth = halfGauge;
				endPeriod -= 1000;
				percent = endPeriod * 100 / 7000;
				percent = halfGauge * percent / 100;
				barWidth += percent;
			}
			// The frame is drawn to barWidth, then a 3-pixel cap is placed at its end.
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 47, baseY + 23, 47, 17, barWidth, 13);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 47 + barWidth, baseY + 23, 237, 17, 3, 13);
			// The fill is the frame width scaled by createNowPeriod_/createEndPeriod_. For
			// example, 250 of 500 on a 47-pixel frame gives 23 px.
			percent = comic.createNowPeriod_ * 100 / comic.createEndPeriod_;
			barWidth = barWidth * percent / 100;
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 47, baseY + 26, 47, 84, barWidth, 7);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(76), 0, baseY + 36, 0, 30, 240, 37);
			g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
			int nowPeriod = comic.createNowPeriod_;
			int totalPeriod = comic.createEndPeriod_;
			int progress = nowPeriod * 100 / totalPeriod;
			// The percentage stops at 99 while createEndFlag_ is 1, and createType_ 3 always shows
			// 0.
			if (100 <= progress && comic.createEndFlag_ == 1)
			{
				progress = 99;
			}
			if (ap_.player.createType_ == 3)
			{
				progress = 0;
			}
			int progressWidth = AppData.DrawNumImage(g, ap_.commonImg.GetImg(2), string.Empty + progress, 80, baseY + 27 - 1, 132, 196, 6, 7, 0, 4);
			GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 81, baseY + 27 - 1, 192, 196, 8, 7);
			// The four parameters form a 2×2 grid. i/2 picks the column 120 px apart and i%2 the
			// row 18 px apart, so i=3 lands at x 210, y baseY+58.
			if (barMode == 0 || barMode == 1)
			{
				int paramOffsetX = -8;
				int effectIndex = comic.GetKnowEffect();
				for (int i = 0; i < 4; i++)
				{
					int imageIndex = -1;
					if (effectIndex != int.MinValue)
					{
						for (int j = 0; j < ap_.knowEffect_[effectIndex].moveScr_.Length; j++)
						{
							// Only entries of an effectType_ 1 effect whose first parameter
							// targets this slot are considered.
							if (ap_.knowEffect_[effectIndex].moveScr_[j][script.KnowEffect.SCR_PARAM_1] != i || ap_.knowEffect_[effectIndex].effectType_ != 1)
							{
								continue;
							}
							if (ap_.knowEffect_[effectIndex].moveScr_[j][script.KnowEffect.SCR_COMMAND] == script.KnowEffect.MOVE_SCR_COMIC && ap_.knowEffect_[effectIndex].moveScr_[j][script.KnowEffect.SCR_PARAM_1] == i)
							{
								// A marker level is SCR_PARAM_2/5, then minus 1 clamped to 0..3.
								// For example, 12 gives 2, then 1; 3 gives 0 and leaves no marker
								// (-1). A later matching entry overwrites an earlier one.
								int level = ap_.knowEffect_[effectIndex].moveScr_[j][script.KnowEffect.SCR_PARAM_2] / 5;
								if (0 < level)
								{
									level = AppData.Clamp(level - 1, 0, 3);
									imageIndex = level;
								}
							}
						}
					}
					comic.DrawParam(g, i, paramOffsetX + 98 + i / 2 * 120, baseY + 40 + 18 * (i % 2), imageIndex);
				}
			}
			else if (barMode == 2 || barMode == 3)
			{
				// Same marker lookup as the branch above, but GetKnowEffect is queried once per
				// parameter.
				int paramOffsetX = -8;
				for (int k = 0; k < 4; k++)
				{
					int effectIndex = comic.GetKnowEffect();
					int imageIndex = -1;
					if (effectIndex != int.MinValue)
					{
						for (int l = 0; l < ap_.knowEffect_[effectIndex].moveScr_.Length; l++)
						{
							if (ap_.knowEffect_[effectIndex].moveScr_[l][script.KnowEffect.SCR_PARAM_1] != k || ap_.knowEffect_[effectIndex].effectType_ != 1)
							{
								continue;
							}
							if (ap_.knowEffect_[effectIndex].moveScr_[l][script.KnowEffect.SCR_COMMAND] == script.KnowEffect.MOVE_SCR_COMIC && ap_.knowEffect_[effectIndex].moveScr_[l][script.KnowEffect.SCR_PARAM_1] == k)
							{
								int level = ap_.knowEffect_[effectIndex].moveScr_[l][script.KnowEffect.SCR_PARAM_2] / 5;
								if (0 < level)
								{
									level = AppData.Clamp(level - 1, 0, 3);
									imageIndex = level;
								}
							}
						}
					}
					comic.DrawParam(g, k, paramOffsetX + 98 + k / 2 * 120, baseY + 40 + 18 * (k % 2), imageIndex);
				}
			}
			// Clears the offset so drawing after this bar is not shifted.
			GraphicsEx.SetOffsetPos(0, 0);
		}

		/// <summary>
		/// systemSettingInfo_[8] selects the style: 0 is a brightened banded gradient, 1 is a flat
		/// interpolated colour, 2 is a plain day/night colour by hour.
		/// </summary>
		private void DrawSky(bririlin.unity.ui.Graphics g)
		{
			int width = view_.GetGameWidth() + 1;
			int height = view_.GetGameHeight() + 1;
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			if (ap_.systemSettingInfo_[8] != 2)
			{
				// Keyframes are stored as {hour, red, green, blue}. Entries past hour 24 give late
				// hours a following key to blend toward.
				int[][] skyColors = new int[][]
				{
					new int[4] { 0, 11, 21, 51 },
					new int[4] { 4, 11, 21, 51 },
					new int[4] { 8, 105, 237, 255 },
					new int[4] { 10, 105, 237, 255 },
					new int[4] { 14, 105, 237, 255 },
					new int[4] { 17, 255, 80, 0 },
					new int[4] { 20, 11, 21, 51 },
					new int[4] { 21, 11, 21, 51 },
					new int[4] { 25, 11, 21, 51 }
				};
				// Time in sub-hour units: stateList[5] is the hour and stateList[6] is the part
				// within it.
				int now = ap_.player.stateList[5] * resource.Player.TimeHourWidth + ap_.player.stateList[6];
				int red = 0;
				int green = 0;
				int blue = 0;
				// Finds the first keyframe later than now and blends linearly from the previous
				// one. For example, hour 6 falls between 4 and 8 with ratio 50, giving
				// (58,129,153). If no key is later, the colour stays 0,0,0.
				for (int i = 1; i < skyColors.Length; i++)
				{
					int keyTime = skyColors[i][0] * resource.Player.TimeHourWidth;
					if (now < keyTime)
					{
						int ratio = (now - skyColors[i - 1][0] * resource.Player.TimeHourWidth) * 100 / (skyColors[i][0] * resource.Player.TimeHourWidth - skyColors[i - 1][0] * resource.Player.TimeHourWidth);
						red = (skyColors[i - 1][1] * (100 - ratio) + skyColors[i][1] * ratio) / 100;
						green = (skyColors[i - 1][2] * (100 - ratio) + skyColors[i][2] * ratio) / 100;
						blue = (skyColors[i - 1][3] * (100 - ratio) + skyColors[i][3] * ratio) / 100;
						break;
					}
				}
				if (ap_.systemSettingInfo_[8] == 0)
				{
					// Adds 80 to each channel, capped at 255. Bands 6 px tall then darken by 2 per
					// band with a floor of 0, so a height of 241 draws 41 bands.
					int brighten = 80;
					red += brighten;
					green += brighten;
					blue += brighten;
					if (255 < red)
					{
						red = 255;
					}
					if (255 < green)
					{
						green = 255;
					}
					if (255 < blue)
					{
						blue = 255;
					}
					int step = 2;
					for (int j = 0; j < height / 6 + 1; j++)
					{
						GraphicsEx.FillRectEx(g, 0, j * 6, width, 6, red, green, blue);
						red -= step;
						green -= step;
						blue -= step;
						if (red < 0)
						{
							red = 0;
						}
						if (green < 0)
						{
							green = 0;
						}
						if (blue < 0)
						{
							blue = 0;
						}
					}
				}
				if (ap_.systemSettingInfo_[8] == 1)
				{
					g.SetColor(red, green, blue);
					GraphicsEx.FillRectEx(g, 0, 0, width, height);
				}
			}
			else
			{
				int hour = ap_.player.stateList[5];
				// Hours 0–5 and 18 or later use the night colour.
				if ((0 <= hour && hour <= 5) || 18 <= hour)
				{
					g.SetColor(11, 21, 51);
				}
				else
				{
					g.SetColor(105, 237, 255);
				}
				GraphicsEx.FillRectEx(g, 0, 0, width, height);
			}
		}

		/// <summary>
		/// Moves the main cursor from the direction keys and clamps it to the map box. It updates
		/// curAPos_ and returns true while any key moved it. Positions are fixed-point, scaled by
		/// 4096.
		/// </summary>
		private bool CursorPro()
		{
			int moveX = 0;
			int moveY = 0;
			int step;
			int diagStep;
			// Speed rises with hold time: up to 3 frames steps 3, up to 10 steps 6, then 12.
			// Diagonals move diagStep in x and half that in y, so count 5 up-right moves by
			// (8,-4).
			if (cursorPressCnt_ <= 3)
			{
				step = 3;
				diagStep = 4;
			}
			else if (cursorPressCnt_ <= 10)
			{
				step = 6;
				diagStep = 8;
			}
			else
			{
				step = 12;
				diagStep = 10;
			}
			bool up = CanvasEx.GetKeyA(gc_, 131072);
			bool down = CanvasEx.GetKeyA(gc_, 524288);
			bool left = CanvasEx.GetKeyA(gc_, 65536);
			bool right = CanvasEx.GetKeyA(gc_, 262144);
			if (right && up)
			{
				moveX = diagStep / 1;
				moveY = -diagStep / 2;
			}
			else if (right && down)
			{
				moveX = diagStep / 1;
				moveY = diagStep / 2;
			}
			else if (left && up)
			{
				moveX = -diagStep / 1;
				moveY = -diagStep / 2;
			}
			else if (left && down)
			{
				moveX = -diagStep / 1;
				moveY = diagStep / 2;
			}
			else if (up)
			{
				moveY = -step;
			}
			else if (down)
			{
				moveY = step;
			}
			else if (right)
			{
				moveX = step;
			}
			else if (left)
			{
				moveX = -step;
			}
			if (moveX == 0 && moveY == 0)
			{
				// Releasing all keys resets the count, so the next press starts slow again.
				cursorPressCnt_ = 0;
			}
			else
			{
				focusCameraFlag_ = true;
				cursorPressCnt_++;
			}
			ColMapBBox();
			ap_.mainCurPos_.x += moveX * 4096;
			ap_.mainCurPos_.y += moveY * 4096;
			int marginX = 12;
			int marginY = 17;
			// Clamps to the box with insets of 12 on the right, 27 at the top and 17 at the
			// bottom. The bottom test uses <=, so reaching the edge also snaps.
			if (ap_.mainCurPos_.x / 4096 < mapBBox.x)
			{
				ap_.mainCurPos_.x = mapBBox.x * 4096;
			}
			else if (mapBBox.x + mapBBox.w - marginX < ap_.mainCurPos_.x / 4096)
			{
				ap_.mainCurPos_.x = (mapBBox.x + mapBBox.w - marginX) * 4096;
			}
			if (ap_.mainCurPos_.y / 4096 < mapBBox.y + 27)
			{
				ap_.mainCurPos_.y = (mapBBox.y + 27) * 4096;
			}
			if (mapBBox.y + mapBBox.h - marginY <= ap_.mainCurPos_.y / 4096)
			{
				ap_.mainCurPos_.y = (mapBBox.y + mapBBox.h - marginY) * 4096;
			}
			Vector2D roomArrayPos = ap_.GetRoomArrayPos(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096);
			// curAPos_ keeps its previous room when the cursor is not over one.
			if (roomArrayPos != null)
			{
				curAPos_.Copy(roomArrayPos);
			}
			return cursorPressCnt_ != 0;
		}

		/// <summary>
		/// Projects each room's grid index to isometric pixels. For example, room (1,2) lands at x
		/// = 94·(2−1) − 32 = 62 and y = 47·3 + 16 = 157. Rooms of type 20 are skipped.
		/// </summary>
		private void ColMapBBox()
		{
			// While scanning, w and h temporarily hold the maximum x and y. They become extents
			// only after the loop.
			mapBBox.Set(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
			for (int i = 0; i < ap_.room_.Length; i++)
			{
				for (int j = 0; j < ap_.room_[i].Length; j++)
				{
					if (ap_.room_[i][j].roomType_ == 20)
					{
						continue;
					}
					int px = j * 94 - i * 94;
					int py = i * 47 + j * 47;
					px -= i * 32;
					py += i * 16;
					if (px < mapBBox.x)
					{
						mapBBox.x = px;
					}
					if (py < mapBBox.y)
					{
						mapBBox.y = py;
					}
					if (mapBBox.w < px)
					{
						mapBBox.w = px;
					}
					if (mapBBox.h < py)
					{
						mapBBox.h = py;
					}
				}
			}
			// Padding follows scale_ as a percentage, so 100 gives 220 by 110.
			int padW = (int)(220f * ((float)ap_.scale_ / 100f));
			int padH = (int)(110f * ((float)ap_.scale_ / 100f));
			mapBBox.w += padW;
			mapBBox.h += padH;
			mapBBox.w -= mapBBox.x;
			mapBBox.h -= mapBBox.y;
			mapBBox.w += padW / 2;
			mapBBox.x -= padW / 4;
			mapBBox.h += padH * 15 / 10;
			mapBBox.y -= padH;
			// stateList[11] shrinks or widens the box per layout. In layout 2, a stateList[18] of
			// 3 or more widens it by 65; otherwise it grows by 10 and moves right by 10.
			if (ap_.player.stateList[11] == 0)
			{
				mapBBox.w -= 90;
				mapBBox.x += 45;
				mapBBox.h -= 40;
				mapBBox.y += 20;
			}
			if (ap_.player.stateList[11] == 1)
			{
				mapBBox.w -= 55;
				mapBBox.x += 45;
				mapBBox.h -= 40;
				mapBBox.y += 20;
			}
			if (ap_.player.stateList[11] == 2)
			{
				mapBBox.h -= 40;
				mapBBox.y += 20;
				if (3 <= ap_.player.stateList[18])
				{
					mapBBox.w += 65;
				}
				else
				{
					mapBBox.w -= -10;
					mapBBox.x += 10;
				}
			}
			GraphicsEx.SetCameraMinMaxArea(mapBBox.x, mapBBox.y, mapBBox.x + mapBBox.w, mapBBox.y + mapBBox.h);
		}

		/// <summary>
		/// Debug-only walk-point editor that returns true to leave. adjustExeNum_ moves from 0
		/// (reset) to 1 (pick a point with the cursor) to 2 (nudge it by 1 px per frame).
		/// </summary>
		private bool ProAdjustWalkPoint()
		{
			if (!AppData.DEBUG_INFO)
			{
				return false;
			}
			cursorInvisibleCount_ = 0;
			if (adjustExeNum_ == 0)
			{
				adjustExeNum_ = 1;
				adjustOrgPos_ = null;
			}
			if (adjustExeNum_ == 1)
			{
				gc_.SetSoftLabel(string.Empty, LT("戻る"));
				if (CanvasEx.GetKeyD(gc_, 4194304) || CanvasEx.GetKeyD(gc_, 64))
				{
					return true;
				}
				CursorPro();
				if (CanvasEx.GetKeyD(gc_, 1048576))
				{
					int curX = ap_.mainCurPos_.x / 4096;
					int curY = ap_.mainCurPos_.y / 4096;
					Vector2D roomArrayPos = ap_.GetRoomArrayPos(curX, curY);
					if (roomArrayPos != null)
					{
						objects.Room room = ap_.GetRoom(roomArrayPos.x, roomArrayPos.y);
						// Rooms with floorType_ -1 cannot be picked, and the editor stays in pick
						// mode.
						if (room.floorType_ == -1)
						{
							return false;
						}
						// Converts the cursor to room-local coordinates for comparison with that
						// room type's walk points.
						curX -= room.pos_.x;
						curY -= room.pos_.y;
						Vector2D[] walkPos = AppData.roomWalkPos[room.roomType_];
						int nearest = 0;
						int nearestDist = int.MaxValue;
						// Finds the nearest point by squared distance, keeping the first on ties.
						// roomWalkPosIndex then maps it to the point that gets edited.
						for (int i = 0; i < walkPos.Length; i++)
						{
							int dx = walkPos[i].x - curX;
							int dy = walkPos[i].y - curY;
							int dist = dx * dx + dy * dy;
							if (dist < nearestDist)
							{
								nearestDist = dist;
								nearest = i;
							}
						}
						int[] walkIndex = AppData.roomWalkPosIndex[room.roomType_][nearest];
						// adjustWorkPos_ refers to the table's own entry, so nudges change
						// AppData.roomWalkPos directly. adjustOrgPos_ holds the value used to
						// restore it.
						adjustWorkPos_ = walkPos[walkIndex[0]];
						adjustOrgPos_ = new Vector2D(adjustWorkPos_);
						adjustExeNum_ = 2;
					}
				}
			}
			else if (adjustExeNum_ == 2)
			{
				gc_.SetSoftLabel(LT("決定"), LT("戻る"));
				// One key restores the original point and returns to picking, another keeps the
				// change, and a third restores and exits.
				if (CanvasEx.GetKeyD(gc_, 4194304))
				{
					adjustWorkPos_.Copy(adjustOrgPos_);
					adjustExeNum_ = 1;
				}
				if (CanvasEx.GetKeyD(gc_, 2097152))
				{
					adjustExeNum_ = 1;
				}
				if (CanvasEx.GetKeyD(gc_, 64))
				{
					adjustExeNum_ = 1;
					adjustWorkPos_.Copy(adjustOrgPos_);
					return true;
				}
				int moveX = 0;
				int moveY = 0;
				if (CanvasEx.GetKeyA(gc_, 131072))
				{
					moveY--;
				}
				if (CanvasEx.GetKeyA(gc_, 524288))
				{
					moveY++;
				}
				if (CanvasEx.GetKeyA(gc_, 65536))
				{
					moveX--;
				}
				if (CanvasEx.GetKeyA(gc_, 262144))
				{
					moveX++;
				}
				adjustWorkPos_.x += moveX;
				adjustWorkPos_.y += moveY;
			}
			// Recentres the camera on the cursor on every call, in both modes.
			GraphicsEx.CenterCamera(ap_.mainCamera_, ap_.mainCurPos_, 240, 240, 200, 1);
			return false;
		}
	}
}
