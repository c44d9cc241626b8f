/*
 * Draws a debug overlay of walk points and a hospital panel, and turns a comic's review or a
 * publisher's deadline into queued event windows. The result and deadline methods read player,
 * publisher and comic state in ap_ and change it on the spot: states, confidence, deadline
 * counters, experience in stateList[13] and money owed in eventAfterAddMoney_. They append windows
 * to ap_.subEvent in the order they should play. Several return true after queuing a step, while
 * CheckDeliveryOK only inspects state.
 */
using System;

using bririlin;
using Comic = resource.Comic;

namespace form
{
	/*   ゲーム本編部分   */
	public partial class GameScene : MyFormBase
	{
		//座標データ表示
		void DrawAdjustWalkPoint(bririlin.unity.ui.Graphics g)
		{
			// Nothing is drawn unless DEBUG_INFO is set.
			if(main.AppData.DEBUG_INFO == true){
				int x = ap_.mainCurPos_.x / 4096;	//タイル単位に直す
				int y = ap_.mainCurPos_.y / 4096;	//タイル単位に直す
				g.SetColor(255,0,0);
				mySystem.ui.GraphicsEx.DrawStringEx(g,"x="+x+"y="+y,5,40,1);

				g.SetColor(0,0,255);
				mySystem.ui.GraphicsEx.SetCamera(ap_.mainCamera_);
				mySystem.ui.GraphicsEx.UseCamera();

				for(int ri=0;ri<ap_.room_.Length;ri++){
					for(int rj=0;rj<ap_.room_[ri].Length;rj++){
						//デバッグ
						for(int n=0;n<main.AppData.roomWalkPosIndex[ap_.room_[ri][rj].roomType_].Length;n++){
							int[] pointData = main.AppData.roomWalkPosIndex[ap_.room_[ri][rj].roomType_][n];

							for(int nn=0;nn<pointData.Length;nn++){
								mySystem.lib.geom.Vector2D point_s = main.AppData.roomWalkPos[ap_.room_[ri][rj].roomType_][pointData[0]];
								mySystem.lib.geom.Vector2D point_e = main.AppData.roomWalkPos[ap_.room_[ri][rj].roomType_][pointData[nn]];
								int sx = point_s.x+ap_.room_[ri][rj].pos_.x;
								int sy = point_s.y+ap_.room_[ri][rj].pos_.y;
								int ex = point_e.x+ap_.room_[ri][rj].pos_.x;
								int ey = point_e.y+ap_.room_[ri][rj].pos_.y;
								//ライン
								mySystem.ui.GraphicsEx.DrawLineEx(g,sx,sy,ex,ey);
							}
						}
					}
				}
				//デバッグ
				mySystem.ui.GraphicsEx.UnuseCamera();
				x = ap_.mainCurPos_.x / 4096;	//タイル単位に直す
				y = ap_.mainCurPos_.y / 4096;	//タイル単位に直す
				// Finds the room grid cell under the cursor. With no cell nothing more is drawn,
				// and a room with floorType_ -1 ends the drawing after the text lines.
				mySystem.lib.geom.Vector2D point = ap_.GetRoomArrayPos(x,y);
				if(point != null){
					g.SetColor(0,0,0);
					mySystem.ui.GraphicsEx.FillRectEx(g,0,180,240,60);
					mySystem.ui.GraphicsEx.DrawShadowString(g,"x="+x+"y="+y,10,196);

					objects.Room area = ap_.GetRoom(point.x,point.y);
					if(area.floorType_ == -1){
						return;
					}
					// Makes the cursor local to the room, the same space the walk point table
					// uses.
					x = x - area.pos_.x;
					y = y - area.pos_.y;
					mySystem.ui.GraphicsEx.DrawShadowString(g,""+main.AppData.roomName[area.roomNameIndex_]+" : ax="+point.x+"ay="+point.y,10,210);
					mySystem.ui.GraphicsEx.DrawShadowString(g,"cx="+x+"cy="+y,10,224);
					//デバッグ
					mySystem.lib.geom.Vector2D[] temp = main.AppData.roomWalkPos[area.roomType_];
					int index = 0;
					int length = Int32.MaxValue;
					// Picks the walk point nearest the cursor by squared distance; a point 3 right
					// and 4 down scores 25. On a tie the earlier index stays.
					for(int i=0;i<temp.Length;i++){
						int tempx = temp[i].x - x;
						int tempy = temp[i].y - y;
						int templength = tempx * tempx + tempy * tempy;
						if(templength < length){
							length = templength;
							index = i;
						}
					}
					mySystem.ui.GraphicsEx.SetCamera(ap_.mainCamera_);
					mySystem.ui.GraphicsEx.UseCamera();
		
					int[] temparray = main.AppData.roomWalkPosIndex[area.roomType_][index];
					string debug = string.Empty;
					//デバッグ
					g.SetColor(255,0,0);
					for(int n=0;n<main.AppData.roomWalkPosIndex[area.roomType_].Length;n++){
						int[] pointData = main.AppData.roomWalkPosIndex[area.roomType_][n];

						for(int nn=0;nn<pointData.Length;nn++){
							mySystem.lib.geom.Vector2D point_s = main.AppData.roomWalkPos[area.roomType_][pointData[0]];
							mySystem.lib.geom.Vector2D point_e = main.AppData.roomWalkPos[area.roomType_][pointData[nn]];
							int sx = point_s.x+area.pos_.x;
							int sy = point_s.y+area.pos_.y;
							int ex = point_e.x+area.pos_.x;
							int ey = point_e.y+area.pos_.y;
							//ライン
							mySystem.ui.GraphicsEx.DrawLineEx(g,sx,sy,ex,ey);

						}
					}

					// For the nearest point's list, draws a green link from the list's first
					// point, a red box on that first point and blue boxes on the rest, each
					// labelled with its index. The indices are also joined into the text at the
					// bottom.
					for(int i=0;i<temparray.Length;i++){
						debug = debug + "" + temparray[i] + ",";

						mySystem.lib.geom.Vector2D point1 = temp[temparray[0]];
						mySystem.lib.geom.Vector2D point2 = temp[temparray[i]];
						int point1x = point1.x + area.pos_.x;
						int point1y = point1.y + area.pos_.y;
						int point2x = point2.x + area.pos_.x;
						int point2y = point2.y + area.pos_.y;
						g.SetColor(0,255,0);
						mySystem.ui.GraphicsEx.DrawLineEx(g,point1x,point1y,point2x,point2y);

						int px = temp[temparray[i]].x + area.pos_.x;
						int py = temp[temparray[i]].y + area.pos_.y;
						int c = bririlin.unity.ui.Graphics.GetColorOfRGB(255,0,0);
						if(i!=0){
							c = bririlin.unity.ui.Graphics.GetColorOfRGB(0,0,255);
						}
						g.SetColor(c);
						mySystem.ui.GraphicsEx.DrawRectEx(g,px-1,py-1,3,3);

						mySystem.ui.GraphicsEx.DrawStringEx(g,""+temparray[i],px,py,1);
					}

					mySystem.ui.GraphicsEx.UnuseCamera();

					g.SetColor(255,255,255);
					mySystem.ui.GraphicsEx.DrawShadowString(g,"index="+debug,10,238);

					if(adjustExeNum_ == 2){
						g.SetColor(255,255,255);
						int diffx = adjustWorkPos_.x - adjustOrgPos_.x;
						int diffy = adjustWorkPos_.y - adjustOrgPos_.y;
						mySystem.ui.GraphicsEx.DrawStringEx(g,"x="+diffx+"y="+diffy,120,224,1);
					}

					// Reset on each call; if several objects hit the cursor, the last one in obj_
					// wins.
					selectObject_ = null;
					objects.RoomObject[] obj = ap_.GetRoom(point.x,point.y).obj_;
					if(obj != null){
						for(int i=0;i<obj.Length;i++){
							if(obj[i].HitCheck(ap_.mainCurPos_.x/4096,ap_.mainCurPos_.y/4096) == true){
								selectObject_ = obj[i];
							}
						}
					}
					//インデックス出してやるよん

					if(selectObject_ != null){
						mySystem.ui.GraphicsEx.DrawShadowString(g,LT("注目Lock=<0> ID=<1>",
							(selectObject_.watchLockFlag_==0?"yes":"no")+"\t"+selectObject_.arrayID_),
							120,196);
						int watchCount = ap_.player.watchItemAllTime[selectObject_.defType][selectObject_.objType_];
						mySystem.ui.GraphicsEx.DrawShadowString(g,LT("",watchCount),120,210);
						mySystem.ui.GraphicsEx.DrawShadowString(g,"name="+ap_.objData_[selectObject_.defType][selectObject_.objType_].name,120,224);
						// angle_ indexes these four names, so it must be 0 to 3.
						string[] angleName = new string[]{LT("上"),LT("下"),LT("左"),LT("右")};
						mySystem.ui.GraphicsEx.DrawShadowString(g,""+angleName[selectObject_.angle_],120,238);
					}
				}
			}
		}
		void _drawRescueCar(bririlin.unity.ui.Graphics g)
		{
			if(ap_.player.actionState[3] == 1){
				return;
			}

			g.SetColor(101,151,19);
			mySystem.ui.GraphicsEx.DrawRectEx(g,4,42,60,60);
			g.SetColor(185,236,101);
			mySystem.ui.GraphicsEx.FillRectEx(g,5,43,59,59);
			// Drawing is clipped to the panel interior until ClearClipEx, so the floor image drawn
			// at -16 is cut at the frame. The early return above comes before the clip is set.
			mySystem.ui.GraphicsEx.SetClipEx(g,5,43,59,59);
			mySystem.ui.GraphicsEx.DrawImageEx(g,ap_.getFloorSetImg().GetImg(9),-16,46,0,0,84,60);

			mySystem.ui.GraphicsEx.DrawImageEx(g,ap_.commonImg.GetImg(17),18,43);

			bedAnimCnt_.CountTypePassCountLoop(false,objects.RoomObject.bedAnimeList[2].Length-1);					//ベッド
			mySystem.lib.graphics.MySprite spr = objects.RoomObject.bedAnimeList[2][bedAnimCnt_.GetPassCount()];		//ベッド

			mySystem.ui.GraphicsEx.DrawImageEx(g,ap_.getFloorSetImg().GetImg(spr.imageID),spr,-33,59);

			// English text gets a wider label box (45 wide from x 18 instead of 37 from x 25) and
			// a font 2 smaller, restored after drawing so later text keeps the default size.
			if(bririlin.unity.util.Language.English() == true){
				g.SetColor(255,237,36);
				mySystem.ui.GraphicsEx.FillRectEx(g,18,87,45,13);
				g.SetColor(112,136,0);

				if(bririlin.unity.util.Language.English() == true){
					mySystem.ui.GraphicsEx.SetFontSize(g,mySystem.ui.GraphicsEx.DEFAULT_FONT_SIZE-2);		//フォントサイズ
				}

				mySystem.ui.GraphicsEx.DrawStringEx(g,LT("入院中"),19,98,1);

				if(bririlin.unity.util.Language.English() == true){
					mySystem.ui.GraphicsEx.SetFontSize(g,mySystem.ui.GraphicsEx.DEFAULT_FONT_SIZE);		//フォントサイズ
				}
			}else{

				g.SetColor(255,237,36);
				mySystem.ui.GraphicsEx.FillRectEx(g,25,87,37,13);
				g.SetColor(112,136,0);

				if(bririlin.unity.util.Language.English() == true){
					mySystem.ui.GraphicsEx.SetFontSize(g,mySystem.ui.GraphicsEx.DEFAULT_FONT_SIZE-2);		//フォントサイズ
				}

				mySystem.ui.GraphicsEx.DrawStringEx(g,LT("入院中"),26,98,1);

				if(bririlin.unity.util.Language.English() == true){
					mySystem.ui.GraphicsEx.SetFontSize(g,mySystem.ui.GraphicsEx.DEFAULT_FONT_SIZE);		//フォントサイズ
				}
			}

			mySystem.ui.GraphicsEx.ClearClipEx(g);
		}


		//スタッフ含めて品質向上させるかを判定
		bool ProQualityUp()
		{
			return false;
		}

		//原稿閲読のパーフェクト・グレートに申請を追加
		public bool ProReadOneResult(Comic com)
		{
			// Only comics in state 9 produce a result. The publisher greeting is queued before the
			// result window so it plays first.
			if(com.comicState_ == 9){
				script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][com.publisherIndex_];
				string str = LT("こんにちは\n<0>の者です。",pub.name);
				ap_.subEvent.AddElement(resource.EventWindow.CreatePopUpMessage(-1,pub.headID_,pub.bodyID_,str,1,0));
				ap_.subEvent.AddElement(resource.EventWindow.CreateReadOneResult(-1,com));
				return true;
			}else{
				return false;
			}
		}

		//15時間経過による処理
		public bool Pro15Hour(Comic com)
		{
			// Judges only states 2 and 19, and only on the day the publisher's first release date
			// equals the comic's judge day. Any other call returns false with nothing changed.
			if(com.comicState_ == 2 ||com.comicState_ == 19){
				script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][com.publisherIndex_];
				if(pub.releaseDate_[0] == com.contributeJudgeDay_){
					// State 2 is judged with originalFlag 1 and state 19 with 0; rate[0] is the
					// grade and rate[1] the payout shown in the windows.
					int originalFlag = 1;
					if(com.comicState_ == 19){
						originalFlag = 0;
					}
					int[] rate = pub.GetPointJudgment(originalFlag,pub.ColComicPoint(com,false),com);

					if(main.AppData.DEBUG_INFO == true && main.AppData.GetDebugFlag(40) == true){
						mySystem.ui.CanvasEx.ShowDialog("",main.AppData.debugComicStr_);
						main.AppData.debugComicStr_ = string.Empty;
					}

					string str = LT("こんにちは\n<0>の者です。",pub.name);
					ap_.subEvent.AddElement(resource.EventWindow.CreatePopUpMessage(-1,pub.headID_,pub.bodyID_,str,1,0));

					//新人か
					if(pub.confidence_ == 0){
						// confidenceBefore is 0 in this branch, so every award below raises
						// confidence and ends by queuing the confidence window.
						int confidenceBefore = pub.confidence_;
						int index = Int32.MinValue;
						string[] referStr = new string[]{
								LT("なんと…\n新人大賞を受賞しました!<page>このあと表彰式が行われます。\n\nおめでとうございます。"),
								LT("佳作を受賞しました!\nこちらが賞金になります。\n\nおめでとうございます。"),
								LT("最終候補賞を受賞しました!\nこちらが賞金になります。"),
							};
						int	expValue = 0;
						// Grades map to confidence, comic state and experience: 4 gives 3, 17, 15;
						// 3 gives 2, 16, 9; 2 gives 1, 15, 6. Any other grade leaves index at
						// Int32.MinValue and takes the no-award branch: state 18, no money.
						if(rate[0] == 4){
							//新人大賞
							index = 0;
							pub.confidence_ = 3;
							com.comicState_ = 17;
							expValue = 15;
						}else if(rate[0] == 3){
							//佳作
							index = 1;
							pub.confidence_ = 2;
							com.comicState_ = 16;
							expValue = 9;
						}else if(rate[0] == 2){
							//最終候補賞
							index = 2;
							pub.confidence_ = 1;
							com.comicState_ = 15;
							expValue = 6;
						}
						if(index != Int32.MinValue){
							string[] myStr = new string[]{
								LT("この度は、<0>に投稿ありがとうございます。",pub.magazineName),
								LT("今回の選考では<0>先生の作品が…",ap_.player.GetFamilyName(true)),
								referStr[index]
							};
							ap_.subEvent.AddElement(resource.EventWindow.CreateTalkWindow(
									-1,
									pub.headID_,
									pub.bodyID_,
									pub.GetName(),
									myStr,
									string.Empty
								)
							);

							if(index == 0){
								//イベントウィンドウ新人大賞受賞
								string ewtitle2 = LT("<0>新人大賞を\n受賞しました",pub.magazineName);
								// Grand prize order: award window, prize money, then trophy
								// pub.ID*3 stamped with year, month and day from stateList[2..4],
								// its effect shown as a new find, and experience last.
								ap_.subEvent.AddElement(resource.EventWindow.CreateEventWindow(-1,3,ewtitle2,"\n",4,ap_.trophyList_[pub.ID*3].imgID_));
								//イベントウィンドウ
								resource.EventWindow ew = resource.EventWindow.CreateEventWindow(-1,2,LT("賞金<0>万円を入手",rate[1]),"\n",-1,-1);
								// The prize is shown through eventPayPrice_ and summed into
								// eventAfterAddMoney_; the player's money is not changed here.
								ew.eventPayPrice_ = rate[1];
								ap_.eventAfterAddMoney_ += rate[1];
								ap_.subEvent.AddElement(ew);
								//まずは賞金。トロフィーの取得。その後経験値
								ap_.player.stateList[13] += expValue;
								pub.getTrophyFlag_[0] = 0;
								ap_.player.openTrophy_[pub.ID*3] = 0;
								int index2 = pub.ID*3;
								ap_.trophyList_[index2].getYear_ = ap_.player.stateList[2];
								ap_.trophyList_[index2].getMonth_ = ap_.player.stateList[3];
								ap_.trophyList_[index2].getDate_ = ap_.player.stateList[4];
								ap_.trophyList_[index2].getCompany_ = pub.ID;
								ap_.subEvent.AddElement(resource.EventWindow.CreateTrophy(-1,index2));
								java.util.Vector eff = new java.util.Vector();
								eff.AddElement(new int[]{ap_.trophyList_[index2].effectScr_});
								ap_.subEvent.AddElement(resource.EventWindow.CreateNewFind(-1,eff));
								ap_.subEvent.AddElement(resource.EventWindow.CreateGetExp(-1,expValue,string.Empty));
							}
							if(index == 1){
								//イベントウィンドウ佳作受賞
								//イベントウィンドウ
								resource.EventWindow ew = resource.EventWindow.CreateEventWindow(-1,2,LT("賞金<0>万円を入手",rate[1]),"\n",-1,-1);
								ew.eventPayPrice_ = rate[1];
								ap_.eventAfterAddMoney_ += rate[1];
								ap_.subEvent.AddElement(ew);
								ap_.subEvent.AddElement(resource.EventWindow.CreateGetExp(-1,expValue,string.Empty));
								ap_.player.stateList[13] += expValue;
							}
							if(index == 2){
								//イベントウィンドウ最終候補賞受賞
								//イベントウィンドウ
								resource.EventWindow ew = resource.EventWindow.CreateEventWindow(-1,2,LT("賞金<0>万円を入手",rate[1]),"\n",-1,-1);
								ew.eventPayPrice_ = rate[1];
								ap_.eventAfterAddMoney_ += rate[1];
								ap_.subEvent.AddElement(ew);
								ap_.subEvent.AddElement(resource.EventWindow.CreateGetExp(-1,expValue,string.Empty));
								ap_.player.stateList[13] += expValue;
							}

							//親兄弟を確認。認知度変動はなし。
							//兄弟がなければ、
							int	count = 0;
							// Counts publishers on this road with non-zero confidence. This
							// publisher was just raised, so count is at least 1. A count of 1
							// means it is the only one and runs events 16 and 9 when allowed;
							// otherwise event 17 runs.
							for(int i=0;i<ap_.publishData_[ap_.player.myRoad_].Length;i++){
								if(ap_.publishData_[ap_.player.myRoad_][i].confidence_ != 0){
									count++;
								}
							}

							if(count <= 1){
								if(ap_.CheckExeEvent(16)){
									ap_.ExeFixedEvent(ap_.subEvent,16,true,string.Empty,com,pub);
								}
								if(ap_.CheckExeEvent(9)){
									ap_.ExeFixedEvent(9);
								}
							}else{
								ap_.ExeFixedEvent(ap_.subEvent,17,true,string.Empty,com,pub);
							}
							//ランキングリストがあれば表示
							if(index == 0){
								// Picks study kind 3 or 4 at random, shown as 1 or 2. It gathers
								// that list from each rank entry of this road whose rank the
								// player has reached, and queues the window only if something was
								// gathered.
								int[] studyArray = {3,4};
								int studyIndex = studyArray[mySystem.ui.CanvasEx.GetRandInt(gc_,studyArray.Length)];
								java.util.Vector vc = new java.util.Vector();
								for(int i=0;i<ap_.rankData_.Length;i++){
									if(ap_.rankData_[i].mode_ == ap_.player.myRoad_
										&& ap_.player.comicRank_ >= ap_.rankData_[i].rank_){
											ap_.rankData_[i].GetList(vc,studyIndex);
									}
								}

								int studyIndex2 = -1;
								if(studyIndex == 3){
									studyIndex2 = 1;
								}
								if(studyIndex == 4){
									studyIndex2 = 2;
								}
								if(0 < vc.Size()){
									ap_.subEvent.AddElement(resource.EventWindow.CreateGetState(-1,studyIndex2,vc));
								}
							}
							if(confidenceBefore < pub.confidence_){
								ap_.subEvent.AddElement(resource.EventWindow.CreateConfidenceChange(-1,pub,1));	//認知度面
							}
						}else{
							com.comicState_ = 18;
							string[] myStr = new string[]{
								LT("この度は、<0>に投稿ありがとうございます。",pub.magazineName),
								LT("今回の選考では<0>先生の作品は…",ap_.player.GetFamilyName(true)),
								LT("残念ながら最終候補賞にも残りませんでした…。\n才能はあると思いますので頑張ってください。")
							};
							ap_.subEvent.AddElement(resource.EventWindow.CreateTalkWindow(
									-1,
									pub.headID_,
									pub.bodyID_,
									pub.GetName(),
									myStr,
									string.Empty
								)
							);
						}
						return true;
					}else{
						//新人以外
						int index = 0;
						string[] referStr = new string[]{
								LT("とてつもなく好評でしたよ！\n\nこの人気は、本物かもしれません。\nこちらが原稿料になります。"),
								LT("なかなかの評判でしたよ。\n\nファンが少しずつ着いてきていますね。\nこちらが原稿料になります。"),
								LT("そうですね。\nまぁまぁな評判でした。\n可もなく不可もなくといった所でしょうか。\nこちらが原稿料になります。"),
								LT("出来が良くないので、不採用となりました。\nもう少し知識を入れてほしかったですね…。\nそれでは失礼します。")
							};
						int	expValue = 0;
						// Grades map to message and experience: 4 gives 15, 3 gives 9, 2 gives 6,
						// and anything else is a rejection (index 3). Every outcome leaves the
						// comic in state 20.
						if(rate[0] == 4){
							//読者大好評
							index = 0;
							expValue = 15;
						}else if(rate[0] == 3){
							//読者好評
							index = 1;
							expValue = 9;
						}else if(rate[0] == 2){
							//読者普通
							index = 2;
							expValue = 6;
						}else{
							//不採用
							index = 3;
							expValue = 3;
						}
						string[] myStr = new string[]{
							LT("この間は原稿をありがとうございました。\n先生は新人ではないので読切作品として掲載しました。"),
							LT("その結果…"),
							referStr[index]
						};
						ap_.subEvent.AddElement(resource.EventWindow.CreateTalkWindow(
								-1,
								pub.headID_,
								pub.bodyID_,
								pub.GetName(),
								myStr,
								string.Empty
							)
						);
						//不採用以外
						if(index != 3){
							//イベントウィンドウ
							resource.EventWindow ew = resource.EventWindow.CreateEventWindow(-1,2,LT("原稿料<0>万円を入手",rate[1]),"\n",-1,-1);
							ew.eventPayPrice_ = rate[1];
							ap_.eventAfterAddMoney_ += rate[1];
							ap_.subEvent.AddElement(ew);
							// Experience from one-shot reviews is granted once per publisher,
							// because addExpFirstFlag_ is cleared when used. A rejection skips
							// this block, so it gets neither money nor experience.
							if(pub.addExpFirstFlag_ == 1){
								pub.addExpFirstFlag_ = 0;
								ap_.player.stateList[13] += expValue;
								ap_.subEvent.AddElement(resource.EventWindow.CreateGetExp(-1,expValue,string.Empty));
							}
						}

						com.comicState_ = 20;
						return true;
					}
				}
			}
			return false;
		}
		public override bool Finish()
		{
			return true;
		}
		//復帰。サウンドを鳴らしてあげる
		public override bool Resume()
		{
			// The sound manager may be absent; resume reports success either way.
			if(ap_.sndMana_ != null){
				ap_.sndMana_.Replay(1);		//復帰
			}
			return true;
		}
		
		//シリアルのすべての納品が終わっているか
		public bool CheckDeliveryOK()
		{
			// requestIndex_ must point at a valid request here; it is used as an index with no
			// check.
			int reqState = ap_.player.requestState_[ap_.player.requestIndex_];
			bool serialComic = true;
			// serialComic becomes false when there is no serial, or when a comic with the serial's
			// createID_ is still at serialNum_ 0.
			if(ap_.player.serialIndex_ == Int32.MinValue){
				serialComic = false;
			}else{
				for(int i=0;i<ap_.comicList_.Size();i++){
					Comic com = (Comic)ap_.comicList_.ElementAt(i);
					//連載中のcreateIDがserialIndexと同じで、かつシリアル番号（第〇回）が0のものがあるか
					if(com.createID_ == ap_.player.serialIndex_
						&& com.serialNum_==0
					){
						serialComic = false;
					}
				}
			}

			bool reader = false;
			if(ap_.player.createType_==2){
				Comic com = ap_.GetComic(ap_.player.serialIndex_);
				//すでに担当に渡した作品
				reader = com.createEndFlag_ == 0;
			}


			//納品待ち中か			
			int deliveryCnt=0;
			for(int i=0;i<ap_.comicList_.Size();i++){
				Comic com = (Comic)ap_.comicList_.ElementAt(i);
				//納品待ち中か
				if(com.comicState_ == 4){
					deliveryCnt++;
				}
			}


			// True only for request state 1 with serialComic false and at least one comic waiting.
			// For example, state 1, no serial and two state-4 comics gives true.
			if(reqState == 1 && !serialComic){
				if(deliveryCnt>0){
					return true;
				}
			}

			return false;
		}

		//〆切
		public bool DeadLineExe(bool delivery)
		{
			// Runs only with an open request in state 1 or 2; every other case returns false.
			if(ap_.player.requestIndex_ != Int32.MinValue){
				if(ap_.player.requestState_[ap_.player.requestIndex_]==1
					|| ap_.player.requestState_[ap_.player.requestIndex_]==2
				){
					script.Publisher pub = ap_.publishData_[ap_.player.myRoad_][ap_.player.requestIndex_];

					int applyResult = ap_.player.requestState_[ap_.player.requestIndex_];
					// For state 2 with no serial and deadLine_ 3, event 37 shows maxSerialNum_.
					// With a serial, the last knowEffectHistory_ entry selects event 84 (entry 0),
					// 86 (effect type 1) or 85 (effect type 2), each only when allowed.
					if(applyResult == 2){
						//最終回未申請
						if(ap_.player.serialIndex_ == Int32.MinValue
							&& pub.deadLine_ == 3
						){
							//次号在庫表示
							ap_.ExeFixedEvent(ap_.subEvent,37,true,string.Empty+pub.maxSerialNum_);
						}
						//最終回失敗
						if(ap_.player.serialIndex_ != Int32.MinValue){
							Comic com = ap_.GetComic(ap_.player.serialIndex_);
							if(com.knowEffectHistory_[com.knowEffectHistory_.Length-1]==0){
								if(ap_.CheckExeEvent(84)){
									ap_.ExeFixedEvent(84);
								}
							}else{
							//終わる予告があったか	
								int scr = com.knowEffectHistory_[com.knowEffectHistory_.Length-1];
								if(scr != Int32.MinValue){
									//終わる予告があった
									if(ap_.knowEffect_[scr].effectType_ == 1 && ap_.CheckExeEvent(86)){
										ap_.ExeFixedEvent(86);
									}
									//終わらせない希望が低い
									if(ap_.knowEffect_[scr].effectType_ == 2 && ap_.CheckExeEvent(85)){
										ap_.ExeFixedEvent(85);
									}
								}
							}
						}
						
					}
					// At or past the deadline the counter is clamped to 0, and serialComic is
					// worked out as in CheckDeliveryOK.
					if(pub.deadLine_ <= 0){
						pub.deadLine_ = 0;
						bool serialComic = true;
						if(ap_.player.serialIndex_ == Int32.MinValue){
							serialComic = false;
						}else{
							for(int i=0;i<ap_.comicList_.Size();i++){
								Comic com = (Comic)ap_.comicList_.ElementAt(i);
								if(com.createID_ == ap_.player.serialIndex_
									&& com.serialNum_==0
								){//連載中のcreateIDがserialIndexと同じで、かつシリアル番号（第〇回）が0のものがあるか
									serialComic = false;
								}
							}
						}
						bool reader = false;
						if(ap_.player.createType_==2){
							Comic com = ap_.GetComic(ap_.player.serialIndex_);
							//すでに担当に渡した作品
							reader = com.createEndFlag_ == 0;
						}
						// State 1, or state 2 with serialComic false, ends in the deadline window,
						// which carries the delivery flag.
						if(applyResult == 1
							|| (applyResult == 2 && !serialComic)
						){
							//〆切
							string str = LT("こんにちは\n<0>の者です。",pub.name);
							ap_.subEvent.AddElement(resource.EventWindow.CreatePopUpMessage(-1,pub.headID_,pub.bodyID_,str,1,0));
							ap_.subEvent.AddElement(resource.EventWindow.CreateDeadLine(-1,delivery));
							return true;
						}else{

							// A serial episode already handed over (createType_ 2, createEndFlag_
							// 0) is received and its deadline counters reset. The first
							// knowEffect_ matching the comic decides between a know event and the
							// next-serial window; serialState_ 2 always takes next-serial.
							if(applyResult == 2 && ap_.player.createType_ == 2 && reader){
								pub.deadLinePlus_ = 0;
								pub.deadLine_ = 0;
								Comic com = ap_.GetComic(ap_.player.serialIndex_);
								int scr = Int32.MinValue;
								for(int i=0;i<ap_.knowEffect_.Length;i++){
									if(scr == Int32.MinValue &&
										ap_.knowEffect_[i].CheckExEffect(com)
									){
										scr = i;
									}
								}

								ap_.subEvent.AddElement(resource.EventWindow.CreateReceiveSerial(-1,pub,com));
								if(scr != Int32.MinValue && com.serialState_ != 2){
									ap_.subEvent.AddElement(resource.EventWindow.CreateKnowEvent(-1,com));
								}else{
									ap_.subEvent.AddElement(resource.EventWindow.CreateNextSerial(-1));
								}
								return true;
							}else if(applyResult == 2 && ap_.player.createType_ == 3){
								ap_.subEvent.AddElement(resource.EventWindow.CreateNextSerial(-1));
								return true;
							}else{
								// The first miss grants one extra day: deadLinePlus_ becomes 1 and
								// deadLine_ 1, so the next call that reaches zero falls into the
								// else branch below.
								if(pub.deadLinePlus_ == 0){
									pub.deadLinePlus_ = 1;	//最終警告は1日まで
									pub.deadLine_ = 1;	//最終警告は1日まで
									string[] tempStr = new string[]{
										LT("今日が〆切ですが・・・え！？完成してないんですか？！\n・・・"),
										LT("・・・"),
										LT("なんとか明日まで〆切を延ばせましたが・・・これ以上は無理です!"),
										LT("もし完成しなかったら\n私にはどうしようもないかもしれません・・・。")
									};
									ap_.subEvent.AddElement(
										resource.EventWindow.CreateTalkWindow(
												-1,
												pub.headID_,
												pub.bodyID_,
												pub.GetName(),
												tempStr,
												string.Empty
											)
										);
								}else{
									pub.deadLinePlus_ = 0;

									Comic com = ap_.GetComic(ap_.player.serialIndex_);
									//ゴマかし
									if(ap_.CheckExeEvent(74)){
										ap_.systemLoadDOGEZAFlag_ = 0;
										ap_.SaveSettingData();
										ap_.ExeFixedEvent(ap_.subEvent,74,true,string.Empty,com,pub);
										ap_.player.createType_ = 3;
										for(int i=0;i<com.param_.Length;i++){
											com.param_[i] =0;
										}

										com.restCount_++;
										com.createNowPeriod_ = 0;			//休む
										com.serialNum_--;					//シリアル数戻す

										main.AppData.IntArrayStartSetData(com.knowEffectHistory_,com.knowEffectHistory_[0]);
										pub.deadLinePlus_ = 0;
										pub.deadLine_ = 0;
										int scr = Int32.MinValue;
										for(int i=0;i<ap_.knowEffect_.Length;i++){
											if(scr == Int32.MinValue &&
												ap_.knowEffect_[i].CheckExEffect(com)
											){
												scr = i;
											}
										}
										ap_.player.actionState[1] = 1;
										if(scr!= Int32.MinValue && com.serialState_ != 2){
											ap_.subEvent.AddElement(resource.EventWindow.CreateKnowEvent(-1,com));
										}else{
											ap_.subEvent.AddElement(resource.EventWindow.CreateNextSerial(-1));
										}
										return true;
									}else{
										// Otherwise the serial ends: confidence falls to 1,
										// visitWait_ to 2, the comic goes to state 13, and the
										// request and serial are cleared. The confidence window is
										// queued only if confidence dropped, so not when it was
										// already 1.
										ap_.systemLoadDOGEZAFlag_ = 0;
										ap_.SaveSettingData();
										pub.deadLine_ = 0;
										int confidenceBefore = pub.confidence_;
										pub.confidence_ = 1;
										pub.visitWait_ = 2;
										com.comicState_ = 13;
										ap_.player.createType_ = 0;
										ap_.player.requestState_[ap_.player.requestIndex_] = 0;
										ap_.player.actionState[1] = 1;
										ap_.player.serialIndex_ = Int32.MinValue;
										string[] tempStr = new string[]{
											LT("結局完成しませんでしたね…\n編集部や印刷所は大変な騒ぎでしたよ。"),
											LT("代わりの原稿は他の先生がなんとか間に合わせてくれましたよ。"),
											LT("次があるかわかりませんが、またお会いしましょう。\n失礼します。 "),
										};
										ap_.subEvent.AddElement(
											resource.EventWindow.CreateTalkWindow(
													-1,
													pub.headID_,
													pub.bodyID_,
													pub.GetName(),
													tempStr,
													string.Empty
												)
											);
										
										if(confidenceBefore > pub.confidence_){
											ap_.subEvent.AddElement(resource.EventWindow.CreateConfidenceChange(-1,pub,2));	//認知度
										}
									}
								}
							}
						}
					}else if(applyResult == 2 && pub.deadLine_ == 5){
						if(ap_.player.createType_ == 0){
							for(int i=93;i<=101;i++){
								if(ap_.CheckExeEvent(i)){
									//連絡きてるよん
									string str = LT("こんにちは\n<0>の者です。",pub.name);
									ap_.subEvent.AddElement(resource.EventWindow.CreatePopUpMessage(-1,pub.headID_,pub.bodyID_,str,1,0));
									if(ap_.ExeFixedEvent(ap_.subEvent,i,true,string.Empty,null,pub)){
										return true;
									}
								}
							}

						}
					}else if(applyResult == 2 && pub.deadLine_ == 4){
						if(ap_.player.createType_ == 2 || ap_.player.createType_ == 3){
							Comic com = ap_.GetComic(ap_.player.serialIndex_);
							if(com.serialNum_ == 2){
								// At deadLine_ 4 on episode 2, the first value of the first
								// rankHistory record picks the event: 16 and up gives 23, 11 to 15
								// gives 22, 6 to 10 gives 21, 2 to 5 gives 20, and lower gives 19.
								// Rank 7, for example, gives 21 and is passed as text.
								int	firstRank = ((int[])com.rankHistory.ElementAt(0))[0];
								int eventNo = -1;
								if(16 <= firstRank){
									eventNo = 23;
								}else if(11 <= firstRank){
									eventNo = 22;
								}else if(6 <= firstRank){
									eventNo = 21;
								}else if(2 <= firstRank){
									eventNo = 20;
								}else{
									eventNo = 19;
								}

								//連絡きてるよん
								string str = LT("こんにちは\n<0>の者です。",pub.name);
								ap_.subEvent.AddElement(resource.EventWindow.CreatePopUpMessage(-1,pub.headID_,pub.bodyID_,str,1,0));
								ap_.ExeFixedEvent(ap_.subEvent,eventNo,true,string.Empty+firstRank,com,pub);
							}
						}
					}
				}
			}

			return false;
		}
	}
}
