/*
 * Draws and runs three EventWindow screens: choosing a destination to go out to and showing the
 * trip in progress, raising an assistant, and using or discarding an item. winExeNum_ selects the
 * phase inside each screen. The Draw methods only read state that is set elsewhere: winFocus_,
 * scrollFocus_, goOutList_ and the goOut* animation fields. The Pro methods read keys through
 * CanvasEx.GetKeyD and return true on the paths that leave the window, such as the back key or a
 * finished action, and false to keep it running. CreateGrowAssi and CreateUseItem build the
 * windows that ProGrowAssi and ProUseItem then drive.
 */
using System.Resources;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

using bririlin.unity;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.surface;

using mySystem;
using mySystem.lib;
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
		/// Phase 0 draws the destination list, and phases 1 to 3 draw the trip view. Any other
		/// winExeNum_ value draws nothing.
		/// </summary>
		private void DrawGoOutHome(Graphics g)
		{
			if (winExeNum_ == 0)
			{
				int cx = DISP_WINDOW_WIDTH;
				int cy = 218;
				AppData.DrawWindow(g, -1, BririlinText.LT("出かける"), cx, cy, 1, null, true, false);
				AppData.DrawBox(g, 8, 45, 218, 136);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
				GraphicsEx.DrawRectEx(g, 9, 23, 107, 16);
				g.SetColor(Graphics.GetColorOfRGB(182, 255, 182));
				GraphicsEx.FillRectEx(g, 10, 24, 106, 15);
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 19, 22, 194, 163, 30, 16);
				// physicalPoint_ is kept at ten times the shown scale, so 475 is shown as 47.
				AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + (ap_.player.physicalPoint_ / 10), 100, 26, 1, 82, 8, 12, 0, 4);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
				GraphicsEx.DrawRectEx(g, 117, 23, 107, 16);
				g.SetColor(Graphics.GetColorOfRGB(182, 255, 182));
				GraphicsEx.FillRectEx(g, 118, 24, 106, 15);
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 127, 22, 194, 179, 30, 16);
				AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + ap_.player.stateList[8], 215, 26, 1, 82, 8, 12, 0, 4);
				// Knowledge counts as full once stateList[8] reaches stateList[19]. The flag adds
				// a badge here and later replaces the return-time line with a red message.
				bool knowledgeFull = ap_.player.stateList[8] >= ap_.player.stateList[19];
				if (knowledgeFull)
				{
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(174), 177, 24);
				}
				DrawVerticalScroll(g, DISP_SCROLL_BAR_X, 45, 3, 137, 3 << 16, goOutList_.Size(), 3);
				int[] backUpPos = GraphicsEx.GetOffSetPos();
				int cnt = 0;
				GoOutData dataFocus = null;

				// Draws at most three rows, starting at scrollFocus_. Indexes past the end of the
				// list are skipped, so a short list leaves empty slots. cnt counts the drawn rows,
				// and rows are spaced 40 px apart.
				for (int i = scrollFocus_; i < scrollFocus_ + 3; i++)
				{
					if (i < goOutList_.Size())
					{
						GoOutData god = (GoOutData)goOutList_.ElementAt(i);
						GraphicsEx.AddOffSet(10, 1);
						// scrollFocus_ + cnt equals i here because the rows are consecutive. The
						// row matching winFocus_[0] becomes dataFocus and takes the second 40 px
						// frame of image 131.
						if (scrollFocus_ + cnt == winFocus_[0])
						{
							dataFocus = god;
						}
						// A destination is affordable when cost_ <= haveMoney. An unaffordable row
						// draws its name and its cost in red.
						bool costFlag = god.cost_ <= ap_.player.haveMoney;
						int focusNum = (scrollFocus_ + cnt == winFocus_[0]) ? 1 : 0;
						GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(131), 18, 48 + (cnt * 40), 0, focusNum * 40, 180, 40);
						// A goOutFirstFlag_ of 1 for this ID shows the play count. Any other value
						// shows image 40 in its place.
						if (ap_.goOutFirstFlag_[god.ID] == 1)
						{
							g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
							GraphicsEx.DrawAnchorString(g, "" + god.playNum, 39, 64 + (cnt * 40), 4);
							g.SetColor(24, 97, 149);
							GraphicsEx.DrawStringEx(g, BririlinText.LT("回"), 40, 64 + (cnt * 40), 1);
						}
						else
						{
							GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(40), 19, 50 + (cnt * 40));
						}
						if (costFlag)
						{
							g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
						}
						else
						{
							g.SetColor(GraphicsEx.DEFAULT_COLOR_RED);
						}
						int nameX = Language.English() ? 68 : 54;
						GraphicsEx.DrawStringEx(g, god.name_, nameX, 64 + (cnt * 40), 1);
						// A cost of zero or less shows the free label instead of an amount.
						if (god.cost_ <= 0)
						{
							g.SetColor(GraphicsEx.DEFAULT_COLOR_BLUE);
							GraphicsEx.DrawStringEx(g, BririlinText.LT("無料"), 168, 82 + (cnt * 40), 1);
						}
						else
						{
							if (costFlag)
							{
								g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
							}
							else
							{
								g.SetColor(GraphicsEx.DEFAULT_COLOR_RED);
							}
							GraphicsEx.DrawAnchorString(g, CanvasEx.CommaSeparate(god.cost_), 166, 82 + (cnt * 40), 4);
							if (costFlag)
							{
								g.SetColor(24, 97, 149);
							}
							else
							{
								g.SetColor(GraphicsEx.DEFAULT_COLOR_RED);
							}
							GraphicsEx.DrawStringEx(g, BririlinText.LT("万円"), 168, 82 + (cnt * 40), 1);
						}
						g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
						GraphicsEx.DrawAnchorString(g, BririlinText.LT("<0>時間", god.costTime_), 190, 64 + (cnt * 40), 4);
						// The touch ID packs 3<<16 with the list index, so index 5 gives 196613.
						AddTouchListEx(11, 18, 48 + (cnt * 40), 180, 40, 3 << 16 | i, TouchOption.Create(16).Margin(0, 0, 0, 0));
						// Undoes the offset added at the start of the row, so every row starts
						// from the same base.
						GraphicsEx.AddOffSet(-10, -1);
						cnt++;
					}
				}
				g.SetColor(GraphicsEx.DEFAULT_COLOR_GRAY);
				GraphicsEx.DrawRectEx(g, 9, 182, 216, 24);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_WHITE);
				GraphicsEx.FillRectEx(g, 10, 183, 215, 23);
				g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);

				// Scans every room object for one of defType 4 whose name matches the parking
				// text, either raw or localized. Finding one halves the trip cost shown below.
				bool hasParking = false;
				java.util.Vector vr = ap_.GetRoomAllObj();
				for (int i = 0; i < vr.Size(); i++)
				{
					RoomObject ro = (RoomObject)vr.ElementAt(i);
					if (ro.defType == 4)
					{
						if (ap_.objData_[ro.defType][ro.objType_].name.Equals("駐車場") || ap_.objData_[ro.defType][ro.objType_].name.Equals(BririlinText.LT("駐車場")))
						{
							hasParking = true;
						}
					}
				}
				string str = string.Empty;
				// Messages go in priority order: low physical points first, then full knowledge,
				// then the return-time description. The test uses <=, so a shown value of 30 with
				// costTime_ 30 still counts as too little.
				if (dataFocus != null && ap_.player.physicalPoint_ / 10 <= dataFocus.costTime_)
				{
					g.SetColor(GraphicsEx.DEFAULT_COLOR_RED);
					str = BririlinText.LT("体力が足りません");
					GraphicsEx.DrawAnchorString(g, str, 118, 201, 2);
				}
				else if (knowledgeFull)
				{
					g.SetColor(GraphicsEx.DEFAULT_COLOR_RED);
					str = BririlinText.LT("知識が最大です");
					GraphicsEx.DrawAnchorString(g, str, 118, 201, 2);
				}
				else if (dataFocus != null)
				{
					// Example: hour stateList[5] = 22 and costTime_ = 6, halved to 3 with parking,
					// gives (22+3)%24 = 1, so the text reads 1:00. The two arguments are joined
					// with a tab.
					int costTemp = dataFocus.costTime_;
					if (hasParking)
					{
						costTemp /= 2;
					}
					int ti = (ap_.player.stateList[5] + costTemp) % 24;
					str = BririlinText.LT("<0>:00に帰宅して､体力が<1>減ります。", ti + "\t" + costTemp);
					GraphicsEx.DrawStringEx(g, str, 16, 201, 1);
				}
				// The clip cuts the player figure down to the small frame in the footer.
				GraphicsEx.SetClipEx(g, 198, 180, 28, 24);
				Human.DrawHuman(g, 3, 0, ap_.player.headID_, ap_.player.bodyID_, 198, 204);
				g.ClearClip();
				// The dialog is drawn last, at offset zero, so it covers the list.
				if (dialog_ != null)
				{
					GraphicsEx.SetOffsetPos(0, 0);
					dialog_.Draw(g);
				}
			}
			// In phases 1 to 3, an open dialog_ replaces the whole trip view.
			if (winExeNum_ == 1 || winExeNum_ == 2 || winExeNum_ == 3)
			{
				if (dialog_ != null)
				{
					dialog_.Draw(g);
				}
				else
				{
					int cx = DISP_WINDOW_WIDTH;
					int cy = 218;
					AppData.DrawWindow(g, -1, BririlinText.LT("出かける"), cx, cy, 1, null, true, false);
					AppData.DrawBox(g, 8, 45, 218, 138);
					g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
					// The end hour is goOutTime_ added to the current hour and wrapped to 24.
					GraphicsEx.DrawAnchorString(g, BririlinText.LT("<0>:00時までおでかけ", (goOutTime_ + ap_.player.stateList[5]) % 24), 119, 30, 2);
					GraphicsEx.AddOffSet(7, 15);
					g.SetColor(96, 169, 148);
					GraphicsEx.DrawRectEx(g, 24, 29, 65, 62);
					// winFocus_[0] must still index goOutList_ in these phases, because the chosen
					// destination is read back from the list.
					GoOutData god = (GoOutData)goOutList_.ElementAt(winFocus_[0]);
					// A background_ of 1 picks image 39. Any other value picks image 19.
					int background = 19;
					if (god.background_ == 1)
					{
						background = 39;
					}
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(background), 25, 30);
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 20, 42, 194, 163, 29, 16);
					AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + (ap_.player.physicalPoint_ / 10), 89, 44, 1, 82, 8, 12, 0, 4);
					GraphicsEx.SetClipEx(g, 24, 29, 65, 62);
					// Phase 1 uses the DrawHuman overload without the extra 0 argument. Phases 2
					// and 3 pass it.
					if (winExeNum_ == 1)
					{
						Human.DrawHuman(g, 1, ap_.player.headID_, ap_.player.bodyID_, 57, 78);
					}
					else
					{
						Human.DrawHuman(g, 1, 0, ap_.player.headID_, ap_.player.bodyID_, 57, 78);
					}
					// In phase 2 at step 0, the mark blinks with the counter's flag.
					if (winExeNum_ == 2 && goOutAnimStep_ == 0 && goOutAnimCount_.GetFlag())
					{
						DrawMark(g, 60, 50, 3);
					}
					GraphicsEx.ClearClipEx(g);
					g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
					// 行き先
					GraphicsEx.DrawAnchorString(g, god.name_, 94, 56, 102, 0, GraphicsEx.ANCHOR_WIDTH_CENTER);
					// 移動枠
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), 113, 65, 120, 166, 68, 10);
					// The gauge is first a whole percentage, then scaled to 64 px. Both divisions
					// truncate: 45 of 180 minutes gives 25, which gives 16 px. A negative value,
					// or no remaining time, empties the gauge.
					int gaugeWidth = goOutNowMinute_ * 100 / goOutAllMinute_;
					gaugeWidth = 64 * gaugeWidth / 100;
					if (gaugeWidth < 0)
					{
						gaugeWidth = 0;
					}
					if (goOutTime_ <= 0)
					{
						gaugeWidth = 0;
					}
					// ゲージ
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), 115, 67, 122, 176, gaugeWidth, 6);
					if (goOutTime_ != 0)
					{
						g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
						GraphicsEx.DrawAnchorString(g, BririlinText.LT("", goOutTime_), 158, 88, 4);
					}
					GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), 21, 98, 1, 120, 182, 45);
					if (winExeNum_ == 2 || winExeNum_ == 3)
					{
						// Picks the second text line by goOutExeType_ and by the sign of
						// goOutExePoint_. Types 3 and 4 share a branch, and any other type leaves
						// the line empty.
						string str = string.Empty;
						if (goOutExeType_ == 0)
						{
							if (0 < goOutExePoint_)
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
							else
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
						}
						if (goOutExeType_ == 1)
						{
							if (0 < goOutExePoint_)
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
							else
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
						}
						if (goOutExeType_ == 2)
						{
							if (0 < goOutExePoint_)
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
							else
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
						}
						if (goOutExeType_ == 3 || goOutExeType_ == 4)
						{
							if (0 < goOutExePoint_)
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
							else
							{
								str = BririlinText.LT("", goOutExePoint_);
							}
						}
						g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
						GraphicsEx.SetClipEx(g, 23, 99, 178, 17);
						// Each text line is clipped to a 17 px band and shifted by
						// goOutAnimPos_[0] or [1], so the text slides within its band.
						GraphicsEx.DrawAnchorString(g, goOutExeStr_, 0, 113 + goOutAnimPos_[0], cx, 0, GraphicsEx.ANCHOR_WIDTH_CENTER);
						GraphicsEx.ClearClipEx(g);
						GraphicsEx.SetClipEx(g, 23, 116, 178, 17);
						GraphicsEx.DrawAnchorString(g, str, 0, 129 + goOutAnimPos_[1], cx, 0, GraphicsEx.ANCHOR_WIDTH_CENTER);
						GraphicsEx.ClearClipEx(g);
					}
					GraphicsEx.SetClipEx(g, 173, 130, 27, 25);
					Human.DrawHuman(g, 2, 0, ap_.player.headID_, ap_.player.bodyID_, 177, 147);
					GraphicsEx.ClearClipEx(g);
					if (winExeNum_ == 2 || winExeNum_ == 3)
					{
						// Type 0 shows a money line. Other types show a stat icon and a value:
						// physical points / 10 for type 1, knowledge for type 2, and a comic level
						// bar for types 3 and 4.
						if (goOutExeType_ != 0)
						{
							int shownPoint = 0;
							if (goOutExeType_ == 1)
							{
								shownPoint = ap_.player.physicalPoint_ / 10;
								// 効果 = 体力
								GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 71, 138, 194, 163, 30, 16);
							}
							if (goOutExeType_ == 2)
							{
								shownPoint = ap_.player.stateList[8];
								// 効果 = 知識
								GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), 71, 138, 194, 179, 30, 16);
							}
							if (goOutExeType_ == 3 || goOutExeType_ == 4)
							{
								ComicData cm = null;
								if (goOutExeType_ == 4)
								{
									// Type 4 reads comTheme_ and type 3 reads comStage_, both
									// indexed by goOutExeTypeId_.
									cm = ap_.comTheme_[goOutExeTypeId_];
								}
								else
								{
									cm = ap_.comStage_[goOutExeTypeId_];
								}
								shownPoint = 100;
								GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(35), 24, 138, 120, 0, 24, 24);
								GraphicsEx.DrawStringEx(g, cm.name, 50, 154, 1);
								float levelRatio = 0f;
								int level = cm.Lv;
								// Before step 3, the bar shows createNum against the current
								// level's table entry. At step 3 it animates:
								// goOutExeDispOldPoint_ plus the pass count, clamped to the range
								// 0 to goOutExePoint_.
								if (goOutAnimStep_ < 3)
								{
									levelRatio = cm.createNum / (float)ComicData.LvUpTable[cm.Lv];
								}
								else if (goOutAnimStep_ == 3)
								{
									int addedPoint = AppData.Clamp(goOutAnimCount_.GetPassCount(), 0, goOutExePoint_);
									int createNum = goOutExeDispOldPoint_ + addedPoint;
									// A zero createNum makes the bar measure against the previous
									// level's entry and raise the level again once the count
									// reaches it. Example: Lv 3, old value 8, LvUpTable[2] = 10.
									// At pass 1 the bar shows 0.9 and level 2. At pass 2 it shows
									// 1.0 and level 3.
									if (cm.createNum == 0)
									{
										level--;
									}
									levelRatio = createNum / (float)ComicData.LvUpTable[level];
									if (createNum >= ComicData.LvUpTable[level])
									{
										level++;
									}
								}
								// The ratio is clamped to the range 0 to 1, then scaled to 63 px,
								// so 0.5 gives 31 px.
								int barWidth = (int)(AppData.Clamp(levelRatio, 0f, 1f) * 63f);
								DrawMark(g, 144, 141, 0);
								AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + level, 167, 139, 1, 125, 10, 12, 0, 4);
								g.SetColor(Graphics.GetColorOfRGB(89, 89, 89));
								GraphicsEx.DrawRectEx(g, 102, 153, 64, 6);
								g.SetColor(255, 214, 64);
								GraphicsEx.FillRectEx(g, 103, 154, barWidth, 5);
							}
							GraphicsEx.SetClipEx(g, 108, 138, 29, 15);
							// In phase 2 at step 2, the gain blinks with the counter flag.
							// Positive and non-positive values use different digit rows and sign
							// icons. The icon is placed left of the digits using the width that
							// DrawNumImage returns.
							if (winExeNum_ == 2 && goOutAnimStep_ == 2)
							{
								if (goOutAnimCount_.GetFlag())
								{
									if (0 < goOutExePoint_)
									{
										int len = AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + goOutExePoint_, 139, 140, 1, 82, 8, 12, 0, 4);
										GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(1), 139 - len - 8 - 3, 142, 82, 82, 8, 8);
									}
									else
									{
										int len = AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + goOutExePoint_, 139, 140, 1, 94, 8, 12, 0, 4);
										GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(1), 139 - len - 8 + 3 + 1 + 1 + 2, 142, 82, 90, 8, 8);
									}
								}
							}
							else if (goOutExeType_ != 3 && goOutExeType_ != 4)
							{
								// Otherwise the stat value slides by goOutAnimPos_[2]. Types 3 and
								// 4 draw no number here, because the level bar already shows it.
								AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + shownPoint, 139, 139 + goOutAnimPos_[2] + 1, 1, 82, 8, 12, 0, 4);
							}
							GraphicsEx.ClearClipEx(g);
						}
						else
						{
							g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
							GraphicsEx.SetClipEx(g, 22, 138, 160, 15);
							if (winExeNum_ == 2 && goOutAnimStep_ == 2)
							{
								if (goOutAnimCount_.GetFlag())
								{
									GraphicsEx.DrawAnchorString(g, BririlinText.LT("", goOutExePoint_), DISP_WINDOW_WIDTH / 2, 152, 2);
								}
							}
							else
							{
								GraphicsEx.DrawAnchorString(g, BririlinText.LT("", goOutExeAllMoney_), DISP_WINDOW_WIDTH / 2, 152 + goOutAnimPos_[2], 2);
							}
							GraphicsEx.ClearClipEx(g);
						}
					}
					GraphicsEx.AddOffSet(-7, -15);
					// Phase 3 offers the confirm button only once the time has run out. Phases 1
					// and 2 show the return-home button while time remains, grayed out in phase 2.
					if (winExeNum_ == 3)
					{
						if (goOutTime_ <= 0)
						{
							DrawWindowBottom(g, cx, cy - 14, BririlinText.LT("了解"), true, -1, -1, -1);
						}
					}
					else if (goOutTime_ > 0)
					{
						int buttonColor = (winExeNum_ == 2 || winExeNum_ == 3) ? GraphicsEx.DEFAULT_COLOR_GRAY : GraphicsEx.DEFAULT_COLOR_BLACK;
						DrawWindowBottom(g, cx, cy - 14, BririlinText.LT("帰宅する"), true, -1, buttonColor, -1);
					}
				}
			}
		}
		/// <summary>
		/// Collects every human whose def type is 1 into growUpAssi_. The window starts in phase 1
		/// if any were found, and otherwise in phase 0, which ProGrowAssi turns into a dialog.
		/// </summary>
		public static EventWindow CreateGrowAssi(int after)
		{
			EventWindow o = new EventWindow(TYPE_GROW_ASSI, after, 2);
			o.growUpAssi_ = new java.util.Vector();
			o.growUpAssiFlag_ = 1;
			int cnt = 0; for (int i = 0; i < o.ap_.human_.Size(); i++)
			{
				Human hr = (Human)o.ap_.human_.ElementAt(i);
				if (hr.GetDefType() == 1)
				{
					o.growUpAssi_.AddElement(hr);
					cnt++;
				}
			}
			if (0 < cnt)
			{
				o.winExeNum_ = 1;
			}
			else
			{
				o.winExeNum_ = 0;
			}
			return o;
		}
		private bool ProGrowAssi()
		{
			if (winExeNum_ == 0)
			{
				// The dialog is inserted at the front of subEvent, and the window ends.
				ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("アシスタントがいません"), 0), 0); return true;
			}
			if (winExeNum_ == 1)
			{
				gc_.SetSoftLabel("", BririlinText.LT("戻る"), null, null);
				// The back key resets growUpAssiFlag_ to 1 before leaving.
				if (CanvasEx.GetKeyD(gc_, 4194304)) { growUpAssiFlag_ = 1; return true; }

				winFocus_[0] = FocusPro(winFocus_[0], growUpAssi_.Size(), 1);
				if (CanvasEx.GetKeyD(gc_, 1048576))
				{
					Human hr = (Human)growUpAssi_.ElementAt(winFocus_[0]);
					AssistantData ad = ap_.assiData_[hr.assistantID_];
					bool canGrow = false;
					// An assistant can grow if any param_ entry differs from its maxParam entry.
					// If every entry matches, a dialog opens and the window stays open.
					for (int i = 0; i < ad.param_.Length; i++)
					{
						if (ad.maxParam[i] != ad.param_[i])
						{
							canGrow = true;
						}
					}
					if (canGrow)
					{
						refreshBackImgFlag_ = true;
						// On growth, the grow-up window goes to the front of subEvent, the flag is
						// cleared to 0, a salary popup is queued, and the window ends.
						ap_.subEvent.InsertElementAt(CreateGrowUpWindow(-1, null, hr.assistantID_, false), 0); growUpAssiFlag_ = 0; ap_.AddPopup(CreatePopUpMessage(-1, ap_.player.headID_, ap_.player.bodyID_, BririlinText.LT("<0>さんの給料がアップ\nしました。", ad.name), 0, 1)); return true;
					}
					else
					{
						refreshBackImgFlag_ = true;
						ap_.subEvent.InsertElementAt(CreateDialogWindow(-1, BririlinText.LT("これ以上は上がりません"), 0), 0);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Only phase 1 draws anything. Phase 0 is handled by the dialog that ProGrowAssi opens.
		/// </summary>
		private void DrawGrowAssi(Graphics g)
		{
			if (winExeNum_ == 1)
			{
				Human hr = (Human)growUpAssi_.ElementAt(winFocus_[0]);
				DrawAssistantPage(g, 2, hr.assistantID_, growUpAssi_.Size(), winFocus_[0]);
			}
		}
		public static EventWindow CreateUseItem(int after, RoomObject obj, int mode)
		{
			return new EventWindow(TYPE_USE_ITEM, after, 2) { useItemObj_ = obj, useItemMode_ = mode };
		}
		private bool ProUseItem()
		{
			// A target with no item ends the window at once.
			if (useItemObj_.item_ == null) return true;
			if (winExeNum_ == 0)
			{
				// Only mode 0 offers discarding. Its key moves to phase 1 with focus on option 1,
				// so the confirmation starts on the choice that does not discard.
				if (useItemMode_ == 0)
					gc_.SetSoftLabel(BririlinText.LT("破棄"), BririlinText.LT("戻る"), null, null);
				if (useItemMode_ == 1 || useItemMode_ == 2)
					gc_.SetSoftLabel("", BririlinText.LT("戻る"), null, null);
				if (CanvasEx.GetKeyD(gc_, 4194304)) { return true; }
				if (useItemMode_ == 0 && CanvasEx.GetKeyD(gc_, 2097152))
				{
					winFocus_[1] = 1;
					winExeNum_ = 1;
					return false;
				}

				winFocus_[0] = FocusPro(winFocus_[0], 2, 1);
				if (CanvasEx.GetKeyD(gc_, 1048576))
				{
					if (winFocus_[0] == 0)
					{
						// After GetDataList, growUpParam_ is read as pairs of [param index,
						// amount]. paramUp has six slots, so each index must be 0 to 5. With
						// duplicate indexes, skillState gets the sum while paramUp keeps the last
						// amount: [2,3] and [2,1] add 4 to skillState[2] but record 1.
						ap_.GetDataList(useItemObj_.item_.effectNum_);
						if (ap_.growUpParam_ != null)
						{
							bool raised = false;
							int[] paramUp = new int[6];
							for (int i = 0; i < ap_.growUpParam_.Length; i++)
							{
								if (ap_.growUpParam_[i] != null)
								{
									int[] growUp = ap_.growUpParam_[i];
									paramUp[growUp[0]] = growUp[1];
									ap_.player.skillState[growUp[0]] += growUp[1];
									if (paramUp[growUp[0]] != 0)
									{
										raised = true;
									}
								}
							}
							// The result window is appended to the end of subEvent, and only when
							// some amount was nonzero.
							if (raised)
							{
								ap_.subEvent.AddElement(CreateParamUp(-1, paramUp, BririlinText.LT("能力アップ"), BririlinText.LT("能力がアップしました"), true, null, -1, -1, false));
							}
						}
						// The item is consumed even when growUpParam_ is null.
						useItemObj_.item_ = null;
						return true;
					}
					else if (winFocus_[0] == 1)
					{
						// Declining in mode 1 sets actionState[3] to 0, shows the hospital dialog,
						// and runs fixed event 43 if CheckExeEvent allows it. In modes 0 and 2,
						// declining just closes.
						if (useItemMode_ == 1)
						{
							ap_.player.actionState[3] = 0;
							ap_.subEvent.AddElement(CreateDialogWindow(-1, BririlinText.LT("体力がなくなり\n入院しました"), 0));
							if (ap_.CheckExeEvent(43))
							{
								ap_.ExeFixedEvent(43);
							}
						}
						return true;
					}
				}
			}
			else if (winExeNum_ == 1)
			{
				// The back key returns to phase 0, but the same call still processes focus and the
				// select key afterward.
				gc_.SetSoftLabel("", BririlinText.LT("戻る"), null, null);
				if (CanvasEx.GetKeyD(gc_, 4194304)) { winExeNum_ = 0; }

				winFocus_[1] = FocusPro(winFocus_[1], 2, 1);
				if (CanvasEx.GetKeyD(gc_, 1048576))
				{
					// Option 0 discards the item and ends the window. Option 1 goes back to the
					// use/decline choice.
					if (winFocus_[1] == 0)
					{
						useItemObj_.item_ = null;
						return true;
					}
					else
					{
						winExeNum_ = 0;
					}
				}
			}
			return false;
		}
	}
}
