/*
 * Advances the game clock by one tick and runs whatever that tick calls for, in a fixed order. The
 * tick's slot within the day is stateList[5]; month and date come from stateList[3] and
 * stateList[4]. Most branches fire only for one state value. Each branch either changes player,
 * comic and publisher data held under ap_, or queues windows on ap_.subEvent or ap_.popUpMessage
 * for later display. Any branch that returns true stops the rest of the tick. Comic sales and the
 * achievement countdown come last, so they run only on ticks that reach the end.
 */
using System;

using java.util;
using bririlin.unity.util;

using CanvasEx = mySystem.ui.CanvasEx;

using main;
using objects;
using resource;
using script;

namespace form {
	public partial class GameScene : MyFormBase
	{
		/// <summary>
		/// Month and date are read once here, so later month or date checks use the values from the
		/// start of the call. Returning true skips every later step for this tick, such as
		/// salaries, comic work days, fan letter countdowns, deadline decrements and comic sales.
		/// </summary>
		private bool ForwardClockProcess(int highSpeed)
		{
			int state = ap_.player.stateList[5];
			int date = ap_.player.stateList[4];
			int month = ap_.player.stateList[3];
			// No time passes when GetForwardHour is 0, so the method returns before changing any
			// state or queuing any window.
			if (ap_.player.GetForwardHour() == 0)
			{
				return false;
			}
			if (state == 10 && ap_.CheckExeEvent(0)) {
				ap_.ExeFixedEvent(0);
			}
			if (state == 0 && ap_.player.stateList[16] == month && ap_.player.stateList[17] == date) {
				ap_.player.stateList[2] ++;
			}
			bool isBirthDay = false;
			// stateList[16] and stateList[17] hold the birthday's month and date. isBirthDay is
			// true for every state of that day, but the age in stateList[15] goes up only once, at
			// state 8, and the greeting is queued at the same time. The name and the new age are
			// passed to LT as one tab-joined argument.
			if (ap_.player.stateList[16] == month && ap_.player.stateList[17] == date) {
				isBirthDay = true;
				if (state == 8) {
					ap_.player.stateList[15] ++;
					string talk = LT("<0>先生\n<1>歳の誕生日\nおめでとうございます。", ap_.player.GetFamilyName(true) + "\t" + ap_.player.stateList[15]);
					ap_.subEvent.AddElement(EventWindow.CreateEventWindow(-1, 6, talk, "\n", -1, -1));
				}
			}
			// stateList[2] is recomputed from the age on every tick, as age minus 19. For example,
			// age 20 gives 1 and age 25 gives 6. On the birthday that reaches 25, state 8 raises
			// the age, this line sets 6, and the clear check below can then fire at state 9 of the
			// same day.
			if (ap_.player.stateList[2] != ap_.player.stateList[15]-20+1) {
				ap_.player.stateList[2] = ap_.player.stateList[15]-20+1;
			}
			bool debugInfoFinish = false;
			// Debug flag 45 bypasses the year and birthday test, but the clear branch still needs
			// state 9.
			if (AppData.DEBUG_INFO && AppData.GetDebugFlag(45)) {
				debugInfoFinish = true;
			}
			//ゲームクリアーの確認
			if ((ap_.player.stateList[2] == 6 && isBirthDay) || debugInfoFinish) {
				// If ExeFixedEvent(28) returns false outside debug, nothing below is set and the
				// tick carries on with normal processing.
				if (state == 9) {
					if (ap_.CheckExeEvent(28) || debugInfoFinish) {
						//ゲームクリア イベント
						if (ap_.ExeFixedEvent(28) || debugInfoFinish) {
							// clearBonus_ must be set before ColHighScore runs, so that the
							// stored high score includes it.
							ap_.player.netRank_.clearBonus_ = 10000000;
							ap_.player.netRank_.highScore = ap_.player.netRank_.ColHighScore();

							//次のプレーで利用するﾌﾗｸﾞをここで設定する。
							ap_.systemGameModeClearFlag_[ap_.player.myRoad_] = 0;
							// The clear flag for this road must be set before UpdateHighPlayPoint
							// and the high score reads that follow.
							ap_.UpdateHighPlayPoint();
							long localHighscore = ap_.GetLocalHighscore(ap_.player.myRoad_);
							long lookHighscore = ap_.GetLookHighscore(ap_.player.myRoad_);
							// Event 104 runs only when the local high score is strictly higher
							// than the look high score. A tie runs event 105.
							if (lookHighscore < localHighscore) {
								ap_.ExeFixedEvent(104);
							} else {
								ap_.ExeFixedEvent(105);
							}
							ap_.subEvent.AddElement(EventWindow.CreatePlayPoint(-1, ap_.player.netRank_, LT("現在のﾌﾟﾚｲの詳細")));
							ap_.ExeFixedEvent(106);
							ap_.subEvent.AddElement(EventWindow.CreateTitle(-1, 1));
							ap_.ExeFixedEvent(107);
							
							//次回作成するゲームに引き継がせる特性を更新する
							//ジャンル
							for (int i = 0; i < ap_.player.comicTheme_.Length; i++) {
								if (ap_.player.comicTheme_[i] == 0) {
									ap_.nextGameComicTheme_[i] = ap_.player.comicTheme_[i];
								}
							}
							//ステージ
							for (int i = 0; i < ap_.player.comicStage_.Length; i++) {
								if (ap_.player.comicStage_[i] == 0) {
									ap_.nextGameComicStage_[i] = ap_.player.comicStage_[i];
								}
							}
							//初組み合わせのフラグ
							for (int i = 0; i < ap_.player.comicCombiFirstFlag_.Length; i++) {
								for (int j = 0; j < ap_.player.comicCombiFirstFlag_[i].Length; j++) {
									if (ap_.player.comicCombiFirstFlag_[i][j] == 0) {
										ap_.nextGameComicCombiFirstFlag_[i][j] = ap_.player.comicCombiFirstFlag_[i][j];
									}
								}
							}
							//ﾌﾟﾗﾝ
							for (int i = 0; i < ap_.player.openPlan_.Length; i++) {
								// planData_ is indexed in step with openPlan_, so it needs at
								// least as many entries. Only plans whose attribute_ is 0 are
								// carried over.
								PlanData planData = ap_.planData_[i];
								if (planData.attribute_ == 0 && ap_.player.openPlan_[i] == 0) {
									ap_.nextGameOpenPlan_[i] = ap_.player.openPlan_[i];
								}
							}
							//家具のﾚﾍﾞﾙｱｯﾌﾟ状況
							for (int i = 0; i < ap_.objData_[2].Length; i++) {
								// Furniture levels keep the maximum across plays. The byte cast
								// keeps only the low 8 bits, so a level must fit in 0–255.
								if (ap_.nextGameObjeLv_[i] < ap_.objData_[2][i].Lv) {
									ap_.nextGameObjeLv_[i] = (byte)ap_.objData_[2][i].Lv;
								}
							}
							//ｱｼｽﾀﾝﾄﾚﾍﾞﾙｱｯﾌﾟ状況
							for (int i = 0; i < ap_.assiData_.Length; i++) {
								for (int j = 0; j < ap_.assiData_[i].param_.Length; j++) {
									// Assistant parameters and levels are overwritten from this
									// play, unlike the furniture levels above, so a lower value
									// replaces a higher one.
									ap_.nextGameAssiParam[i][j] = (byte)ap_.assiData_[i].param_[j];
								}
								ap_.nextGameAssiLv[i] = (byte)ap_.assiData_[i].Lv_;
							}

							//ｼｽﾃﾑﾃﾞｰﾀとして保存
							ap_.SaveSettingData();
							return true;
						}
					}
				}
			}

			//いくらか体力回復
			if (state == 9 && ap_.player.actionState[2] == 1 && ap_.player.actionState[3] == 1) {
				// Recovery needs state 9 and both actionState flags set to 1. It applies only
				// while physical points are below ten times total[0].
				int[] total = ap_.player.GetTotalParam ();
				if (total [0] * 10 > ap_.player.physicalPoint_) {
					ap_.player.CalcDreamingRecover ();
					// A recover id of 0 or less means no recovery happened, so no sound plays and
					// no points are added.
					if (ap_.player.dreamingRecoverId_ > 0) {
						ap_.sndMana_.PlaySe (7);
						int add = (int)ap_.player.dreamingRecoverData_ [ap_.player.dreamingRecoverId_] [0];
						ap_.player.physicalPoint_ += add * 10;
						// The result is capped. For example, total[0] of 30 gives a cap of 300,
						// and 280 points plus 5×10 gives 330, which is cut back to 300.
						if (total [0] * 10 <= ap_.player.physicalPoint_) {
							ap_.player.physicalPoint_ = total [0] * 10;
						}
					}
				}
			}
			if (state == 10) {
				//映画動員トロフィー
				bool moveComp = (50000L <= ap_.player.netRank_.movieGuest_);
				if (ap_.CheckExeEvent(59) && moveComp) {
					ap_.ExeFixedEvent(59);
					int trophyIndex = 21;
					Vector moveList = new Vector();
					moveList.AddElement(new int[]{ ap_.trophyList_[trophyIndex].effectScr_ });
					ap_.subEvent.AddElement(EventWindow.CreateNewFind(-1, moveList));
					ap_.player.openTrophy_[trophyIndex] = 0;
					ap_.trophyList_[trophyIndex].getYear_ = ap_.player.stateList[2];
					ap_.trophyList_[trophyIndex].getMonth_ = ap_.player.stateList[3];
					ap_.trophyList_[trophyIndex].getDate_ = ap_.player.stateList[4];
					ap_.subEvent.AddElement(EventWindow.CreateTrophy(-1, trophyIndex));
				}
			}
			//ランキングの更新
			if (ap_.player.stateList[4] == 1 && state == 9) {
				ap_.popUpMessage.AddElement (EventWindow.CreatePopUpMessage (-1, 8, 5, LT("資産ﾗﾝｷﾝｸﾞの更新が\nありました。"), 0, 0));
				ap_.UpdateRanking ();

				if( ap_.CheckExeEvent(51) ){
					ap_.ExeFixedEvent(51);
				}

				bool firstRank = true;
				// firstRank turns false only if some entry has strictly more money than the
				// player's maximum, so ties still count as first. With an empty ranking it stays
				// true.
				for (int i = 0; i < ap_.ranking_.Length; i++) {
					//既存のﾗﾝｷﾝｸﾞ情報と比較
					if (ap_.player.maxHaveMoney_ < ap_.ranking_[i].money_) {
						firstRank = false;
					}
				}
				if (ap_.player.stateList[2] <= 6) {
					int nextNum = 0;
					//ランキングの数値と現在の資産を比較して、下の順位を調べる
					for (int i = 0; i < ap_.ranking_.Length; i++) {
						if (ap_.ranking_[i].money_ < ap_.player.maxHaveMoney_) {
							nextNum ++;
						}
					}
					// The rank counts only entries strictly below the player. For example, with 5
					// entries and 3 lower, the rank is 6 − 3 = 3. An entry with equal money ranks
					// the player below it. The stored rank stops updating once stateList[2] passes
					// 6.
					ap_.player.netRank_.moneyRank_ = (ap_.ranking_.Length + 1) - nextNum;
				}
				if (ap_.CheckExeEvent(58) && firstRank) {
					ap_.ExeFixedEvent(58);
					//トロフィー獲得
					int trophyIndex = 22;
					Vector list = new Vector();
					list.AddElement(new int[]{ ap_.trophyList_[trophyIndex].effectScr_ });
					ap_.subEvent.AddElement(EventWindow.CreateNewFind(-1, list));
					ap_.player.openTrophy_[trophyIndex] = 0;
					ap_.trophyList_[trophyIndex].getYear_ = ap_.player.stateList[2];
					ap_.trophyList_[trophyIndex].getMonth_ = ap_.player.stateList[3];
					ap_.trophyList_[trophyIndex].getDate_ = ap_.player.stateList[4];
					ap_.subEvent.AddElement(EventWindow.CreateTrophy(-1, trophyIndex));
				}
			}
			//買い物リストの更新
			if (ap_.player.stateList[4] == 5 && state == 9) {
				// firstShopSkip_ swallows the first date-5 update once and then clears itself, so
				// later date-5 ticks refresh the shop list.
				if (!firstShopSkip_) {
					ap_.popUpMessage.AddElement (EventWindow.CreatePopUpMessage (-1, 8, 5, LT("買い物ﾘｽﾄが更新されました。"), 0, 0));
					ap_.UpdateShopList ();
					if( ap_.CheckExeEvent(52) ){
						ap_.ExeFixedEvent(52);
					}
				}
				else{
					firstShopSkip_ = false;
				}
			}
			if (state == 11) {
				// State 11 clears the dream-recovery data. The nomination and award checks below
				// also run at state 11, on date 15.
				ap_.player.ResetDreamingRecover();
			}
			if( state == 11 && date == 15 ){
				// Odd months decide a nomination for the current serial. The publisher comes from
				// requestIndex_ and the comic from serialIndex_, so both must be valid whenever
				// createType_ is 2 or 3. Only a publisher whose getTrophyFlag_[2] is still 1 takes
				// part.
				if( month == 1 || month == 3 || month == 5 || month == 7 || month == 9 || month == 11 ){
					if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
						Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
						Comic comic = ap_.GetComic (ap_.player.serialIndex_);

						if( publisher.getTrophyFlag_[2] == 1 ){

							// Passing the term script nominates the comic, which sets both flags
							// to 0. Failing sets them to 1. The even-month award check looks only
							// at comics flagged 0.
							if( SerialEvent.TermAnalysis(ap_.subEvent, publisher.nominatTerm_, publisher.nominatTermStr_ , comic, publisher) == true ){
								SerialEvent.MoveAnalysis(ap_.subEvent, publisher.nominatOKMove_, publisher.nominatOKStr_, comic, publisher, false);
								publisher.nominatFlag_ = 0;
								comic.nominationFlag_ = 0;
							}
							else{
								SerialEvent.MoveAnalysis(ap_.subEvent, publisher.nominatNGMove_, publisher.nominatNGStr_ , comic, publisher, false);
								publisher.nominatFlag_ = 1;
								comic.nominationFlag_ = 1;
							}
						}
					}
				}
			}
			if( state == 11 && date == 15 ){
				// Even months settle the award for every nominated comic, using each comic's own
				// publisher. A publisherIndex_ outside the road's range is skipped.
				if( month == 2 || month == 4 || month == 6 || month == 8 || month == 10 || month == 12 ){

					for( int index = 0; index < ap_.comicList_.Size(); index++ ){
						Comic comic = (Comic)ap_.comicList_.ElementAt(index);
						if( 0 <= comic.publisherIndex_ && comic.publisherIndex_ < ap_.publishData_[ap_.player.myRoad_].Length ){
							Publisher publisher = ap_.publishData_ [ap_.player.myRoad_][comic.publisherIndex_];

							if( publisher.getTrophyFlag_[2] == 1 && comic.nominationFlag_ == 0){
								// Win or lose, both flags become 1, so each nomination gets
								// exactly one award result. Only the win passes true to
								// MoveAnalysis.
								if( SerialEvent.TermAnalysis(ap_.subEvent, publisher.winningTerm_, publisher.winningTermStr_ , comic, publisher) == true ){
									SerialEvent.MoveAnalysis(ap_.subEvent, publisher.winningOKMove_, publisher.winningOKStr_, comic, publisher, true);
									publisher.nominatFlag_ = 1;
									comic.nominationFlag_ = 1;
								}
								else{
									SerialEvent.MoveAnalysis(ap_.subEvent, publisher.winningNGMove_, publisher.winningNGStr_ , comic, publisher, false);
									publisher.nominatFlag_ = 1;
									comic.nominationFlag_ = 1;
								}
							}
						}
					}
				}
			}
			if (state == 0) {
				ap_.UpdateHighPlayPoint();
			}
			if (state == 0) {
				// At state 0 every serial event gets dayRandCheck_ = 1 again. Once an event's roll
				// passes, it cannot roll again until the next state 0. A failed roll leaves the
				// flag set, so it can roll again on a later tick.
				for (int i = 0; i < ap_.seEvent_.Length; i++) {
					SerialEvent seEvent = ap_.seEvent_[i];
					seEvent.dayRandCheck_ = 1;
				}
			}
			//連載中のイベント確認
			if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
				Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
				Comic comic = ap_.GetComic (ap_.player.serialIndex_);
				for (int i = 0; i < ap_.seEvent_.Length; i++) {
					SerialEvent seEvent = ap_.seEvent_[i];
					// An event is eligible while its count for this comic is below exeNum_ and
					// state lies inside the inclusive window exeTime_[0]..exeTime_[1].
					if (comic.serialEventCount_[i] < seEvent.exeNum_ && seEvent.exeTime_[0] <= state && state <= seEvent.exeTime_[1]) {
						//通常発生のイベント
						if (seEvent.exeRatio_[0] == 0) {
							// For fixed-ratio events, exeRatio_[1] is the threshold for the roll.
							// At most one serial event fires per tick, because success returns at
							// once.
							if (CanvasEx.GetRandInt(gc_, 100) <= seEvent.exeRatio_[1] && seEvent.dayRandCheck_ == 1) {
								seEvent.dayRandCheck_ = 0;
								if (SerialEvent.TermAnalysis(seEvent.scrWindow_, seEvent.termScr_, seEvent.repParam_, comic, publisher)) {
									comic.serialEventCount_[i] += 1;
									ap_.subEvent.AddElement(EventWindow.CreateSerialEvent(-1, seEvent, comic, publisher));
									return true;
								}
							}
						}

						//確率発生のイベント
						else if (seEvent.exeRatio_[0] == 1) {
							// For chance events, the base rate is the publisher's commodity ratio
							// minus exeRatio_[1], plus one serialEventUp_ bonus slot. Events 13,
							// 11 and 9 use slots 4, 2 and 1. Other attribute-0 events use slot 0.
							// For example, a ratio of 40, a threshold of 10 and slot 4 at 15 give
							// a rate of 45 for event 13.
							int rate = publisher.commodityRatio_ - seEvent.exeRatio_[1];
							int upId = int.MinValue;
							if (seEvent.attribute_ == 0) {
								if (i == 13) {
									rate += ap_.player.serialEventUp_[4];
									upId = 4;
								}
								else if (i == 11) {
									rate += ap_.player.serialEventUp_[2];
									upId = 2;
								}
								else if (i == 9) {
									rate += ap_.player.serialEventUp_[1];
									upId = 1;
								}
								else{
									int payment = 0;
									Vector roomObj = ap_.GetRoomAllObj();
									for (int j = 0; j < roomObj.Size(); j++) {
										RoomObject obj = (RoomObject)roomObj.ElementAt(j);
										if (obj.defType == 4) {
											const string OBJNAME = "応接室";
											// The name is matched both as written and as localized
											// by LT. A match sets the bonus to 20, not adds it, so
											// several matching objects still give 20.
											if (ap_.objData_[obj.defType][obj.objType_].name.Equals(OBJNAME) ||
												ap_.objData_[obj.defType][obj.objType_].name.Equals(LT(OBJNAME)))
											{
												payment = 20;
											}
										}
									}
									rate += payment;
									rate += ap_.player.serialEventUp_[0];
									upId = 0;
								}
							}
							// Attribute 1 uses slot 3. Any other attribute keeps upId at
							// int.MinValue, so no bonus is added and none is reset.
							if (seEvent.attribute_ == 1) {
								rate += ap_.player.serialEventUp_[3];
								upId = 3;
							}
							if (CanvasEx.GetRandInt(gc_, 100) <= rate && seEvent.dayRandCheck_ == 1) {
								seEvent.dayRandCheck_ = 0;
								if (SerialEvent.TermAnalysis(seEvent.scrWindow_, seEvent.termScr_, seEvent.repParam_, comic, publisher)) {
									if (upId != int.MinValue) {
										if (AppData.DEBUG_INFO) {
											Log.Info ("up event type=" + upId + "addRate=" + ap_.player.serialEventUp_[upId]);
										}
										// The bonus slot used is cleared only when the event
										// actually fires. A failed term check keeps the
										// accumulated bonus.
										ap_.player.serialEventUp_[upId] = 0;
									}
									comic.serialEventCount_[i] += 1;
									ap_.subEvent.AddElement(EventWindow.CreateSerialEvent(-1, seEvent, comic, publisher));
									return true;
								}
							}
						}
					}
				}
			}
			if (ap_.player.forwardMonth_) {
				//ｱｼｽﾀﾝﾄの給料
				int assiPay = 0;
				// On a month change, every human of def type 1 adds its assistant's pay_ to the
				// total. Money is deducted and the popup shown only when the total is positive.
				for (int i = 0; i < ap_.human_.Size(); i++) {
					Human human = (Human)ap_.human_.ElementAt(i);
					if (human.GetDefType() == 1) {
						assiPay += ap_.assiData_[human.assistantID_].pay_;
					}
				}
				if (0 < assiPay) {
					ap_.popUpMessage.AddElement (EventWindow.CreatePopUpMessage (-1, ap_.player.headID_, ap_.player.bodyID_, LT("今月のｱｼｽﾀﾝﾄの給料\n<0>万円が引かれました。", CanvasEx.CommaSeparate(assiPay)), 0, 0));
					ap_.player.haveMoney -= assiPay;
				}
			}
			//漫画作業時間
			for (int i = 0; i < ap_.comicList_.Size(); i++) {
				resource.Comic comic = (resource.Comic) ap_.comicList_.ElementAt(i);
				// Only comics in state 1 count up createDay_, one per tick.
				if (comic.comicState_ == 1) {
					comic.createDay_ ++;
				}
			}
			//ファンからのお便り（時間経過の処理）
			bool hadFan = false;
			// Every stacked fan letter counts down on each tick that reaches here, whatever the
			// state.
			for (int j = ap_.player.fanLetterStack_.Size() - 1; j >= 0; j --) {
				FanLetterEvent fanLetter = (FanLetterEvent)ap_.player.fanLetterStack_.ElementAt(j);
				fanLetter.wait_ --;
			}
			// Letters are delivered only at states 11 to 15, and at most one per tick. The break
			// right after RemoveElementAt also keeps the loop from reading past the shifted list.
			if (10 < state && state < 16) {
				for (int i = 0; i < ap_.player.fanLetterStack_.Size(); i++) {
					FanLetterEvent fanLetter = (FanLetterEvent)ap_.player.fanLetterStack_.ElementAt(i);
					//ｳｪｲﾄが終わってればお便り発生
					if (fanLetter.wait_ <= 0) {
						hadFan = true;
						fanLetter.Execute();
						ap_.player.fanLetterStack_.RemoveElementAt (i);
						break;
					}
				}
			}
			//ファンからのお便り発行
			if (!hadFan && date % 14 == 4 && state == 12) {
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
					Comic comic = ap_.GetComic (ap_.player.serialIndex_);
					Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
					ap_.player.PublishFanLetter (1, comic, publisher);
				}
			}
			//締め切りを進める
			if (state == 0) {
				// Every publisher of the current road loses one deadline unit at state 0. This
				// includes publishers the player has no work with.
				for (int i = 0; i < ap_.publishData_ [ap_.player.myRoad_].Length; i++) {
					Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [i];
					publisher.deadLine_ --;
				}
			}
			//ｵｰﾄｾｰﾌﾞ
			if (state == 6 && ap_.subEvent.Size() <= 0 && ap_.workWindow_ == null && autoSaveCount_ < 0) {
				ap_.Save (true);
				autoSaveCount_ = 10;
			}
			if (state == 10) {
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
					Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
					Comic comic = ap_.GetComic (ap_.player.serialIndex_);
					// These three events use the current serial's comic and publisher, so they
					// share the serial-index precondition.
					if (0L < comic.movieGuestNum_ && ap_.CheckExeEvent (88)) {
						ap_.ExeFixedEvent (ap_.subEvent, 88, true, string.Empty, comic, publisher);
					}
					//単行本の売上ﾌﾗｸﾞ
					if (comic.serialEventFlag_ [9] == 0 && ap_.CheckExeEvent (89)) {
						ap_.ExeFixedEvent (ap_.subEvent, 89, true, string.Empty, comic, publisher);
					}
					if (publisher.getTrophyFlag_ [2] == 0 && ap_.CheckExeEvent (90)) {
						ap_.ExeFixedEvent (ap_.subEvent, 90, true, string.Empty, comic, publisher);
					}
				}

				if (ap_.CheckExeEvent (91) && ap_.player.stateList[18] != 0) {
					ap_.ExeFixedEvent (91);
				}
				//ﾄﾛﾌｨー全部取った
				if (ap_.CheckExeEvent (92)) {
					// The set is complete when no entry of openTrophy_ is still 1. An empty array
					// counts as complete.
					bool completedTrophyFlag = true;
					for (int i = 0; i < ap_.player.openTrophy_.Length; i++) {
						if(ap_.player.openTrophy_[i] == 1){
							completedTrophyFlag = false;
						}
					}
					if (completedTrophyFlag) {
						ap_.ExeFixedEvent(92);
					}
				}
				//プレイ日数に応じたｺﾒﾝﾄ
				if (5 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (8)) {
					ap_.ExeFixedEvent (8);
				}
				if (182 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (77)) {
					ap_.ExeFixedEvent (77);
				}
				if (365 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (78)) {
					ap_.ExeFixedEvent (78);
				}
				if (547 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (79)) {
					ap_.ExeFixedEvent (79);
				}
				if (730 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (80)) {
					ap_.ExeFixedEvent (80);
				}
				if (1095 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (81)) {
					ap_.ExeFixedEvent (81);
				}
				if (1460 <= ap_.player.gameAllDate_ && ap_.CheckExeEvent (82)) {
					ap_.ExeFixedEvent (82);
				}
			}
			//ランクアップ判定
			if (state == 12) {
				for (int i = 0; i < ap_.rankData_.Length; i++) {
					RankData rankData = ap_.rankData_ [i];
					// Only the entry for this road and the next rank up is tested.
					if (rankData.mode_ == ap_.player.myRoad_ && rankData.rank_ == (ap_.player.comicRank_ + 1)) {
						bool[] isFin = new bool [rankData.termScr_.Length];
						for (int j = 0; j < rankData.termScr_.Length; j++) {
							isFin [j] = false;
							int[] p = rankData.termScr_ [j];
							// Term type 0 is always met. Type 1 needs any one comic with total
							// sales of at least p[1]. Type 2 needs any one publisher with
							// confidence of at least p[1]. Any other type stays unmet and blocks
							// the rank-up. An empty term list counts as met.
							if (p [0] == 0) {
								isFin [j] = true;
							}
							if (p [0] == 1) {
								for (int k = 0; k < ap_.comicList_.Size(); k++) {
									Comic comic = (Comic)ap_.comicList_.ElementAt (k);
									if (p [1] <= comic.comicSaleAllNum_) {
										isFin [j] = true;
									}
								}
							}
							if (p [0] == 2) {
								for (int k = 0; k < ap_.publishData_ [ap_.player.myRoad_].Length; k++) {
									if (ap_.publishData_ [ap_.player.myRoad_] [k].confidence_ >= p [1]) {
										isFin [j] = true;
									}
								}
							}
						}
						bool allTermsMet = true;
						for (int j = 0; j < isFin.Length; j++) {
							if (!isFin [j]) {
								allTermsMet = false;
							}
						}
						if (allTermsMet) {
							ap_.ExeFixedEvent (7);
							ap_.subEvent.AddElement (EventWindow.CreateEventWindow(-1, 4, rankData.name_, "\n", 0, -1));
							ap_.player.comicRank_ += 1;
							Vector mvList = new Vector ();
							// Only move-script entries of type 1 add their id to the new-find
							// list.
							for (int j = 0; j < rankData.moveScr_.Length; j++) {
								int[] p = rankData.moveScr_ [j];
								if (p [0] == 1) {
									mvList.AddElement (new int[]{ p [1] });
								}
							}
							ap_.subEvent.AddElement (EventWindow.CreateNewFind (-1, mvList));
							if( ap_.CheckExeEvent(47) == true ){
								ap_.ExeFixedEvent(47);
							}
							if (ap_.player.comicRank_ == 10) {
								ap_.ExeFixedEvent (57);
								int trophyIndex = 23;
								Vector list=new Vector();
								list.AddElement(new int[]{ ap_.trophyList_[trophyIndex].effectScr_ });
								ap_.subEvent.AddElement(EventWindow.CreateNewFind(-1, list));
								ap_.player.openTrophy_[trophyIndex] = 0;
								ap_.trophyList_[trophyIndex].getYear_ = ap_.player.stateList [2];
								ap_.trophyList_[trophyIndex].getMonth_ = ap_.player.stateList [3];
								ap_.trophyList_[trophyIndex].getDate_ = ap_.player.stateList [4];
								ap_.subEvent.AddElement (EventWindow.CreateTrophy (-1, trophyIndex));
							}

							//電波状態更新
							int ret = 50 + ((ap_.player.comicRank_ - 1) * 100);
							if (ap_.player.comicRank_ == 10) {
								ret = 999;
							}
							ret = AppData.ClampMax (ret, 999);
							ap_.subEvent.AddElement (EventWindow.CreateGeneralReport (-1, 1, new int[]{ ap_.player.stateList[19], ret }));
							ap_.player.stateList[19] = ret;
							return true;
						}
					}
				}
			}
			//依頼者の訪問
			if (state == 13) {
				// Visits happen only when there is no request index or the current request's state
				// is 0.
				if (ap_.player.requestIndex_ == int.MinValue || ap_.player.requestState_ [ap_.player.requestIndex_] == 0) {
					for (int i = 0; i < ap_.publishData_ [ap_.player.myRoad_].Length; i++) {
						Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [i];
						// A publisher qualifies when its release day matches stateList[10], its
						// confidence is above 0 and noRequestModeFlag_ is 1. Confidence above 3 is
						// checked against the serial auto-denial flag, and lower confidence
						// against the read-one flag. A value of 0 in the flag skips that
						// publisher.
						if (publisher.releaseDate_ [0] == ap_.player.stateList [10] && 0 < publisher.confidence_ && publisher.noRequestModeFlag_ == 1) {
							bool serialMode = (publisher.confidence_ > 3);
							if (serialMode && publisher.serialAutoDenial_ == 0) {
								continue;
							}
							if (!serialMode && publisher.readOneAutoDenial_ == 0) {
								continue;
							}

							publisher.visitCount_ ++;
							if (CanvasEx.GetRandInt(gc_, 4) == 0 || 1 <= publisher.visitCount_) {
								publisher.visitCount_ = 0;
								// visitWait_ is a countdown. The visit fires on the step where it
								// drops below 0, for example from 0 to −1. It queues the greeting
								// and request windows and ends the tick.
								publisher.visitWait_--;
								//訪問までのｳｪｲﾄ確認
								if (publisher.visitWait_ < 0) {
									string talk = LT("こんにちは\n<0>の者です。", publisher.name);
									ap_.subEvent.AddElement (EventWindow.CreatePopUpMessage(-1, publisher.headID_, publisher.bodyID_, talk, 1, 0));
									ap_.subEvent.AddElement (EventWindow.CreateRequest(-1, publisher));
									return true;
								}
							}
						}
					}
				}
			}
			//読切の結果
			if (state == 14) {
				int readOneNum = 0;
				for (int j = 0; j < ap_.comicList_.Size(); j++) {
					Comic comic = (Comic)ap_.comicList_.ElementAt(j);
					// Read-one comics in state 9 count down readOneWait_. The first to drop below
					// 0 shows its result and returns, so comics after it in the list don't count
					// down on that tick.
					if (comic.comicState_ == 9) {
						readOneNum ++;
						comic.readOneWait_--;
						if (AppData.DEBUG_INFO) {
							Log.Info (j + ":読切結果まで=" + comic.readOneWait_);
						}
						if (comic.readOneWait_ < 0) {
							Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [comic.publisherIndex_];
							string talk = LT("こんにちは\n<0>の者です。", publisher.name);
							ap_.subEvent.AddElement (EventWindow.CreatePopUpMessage(-1, publisher.headID_, publisher.bodyID_, talk, 1, 0));
							ap_.subEvent.AddElement (EventWindow.CreateReadOneResult (-1, comic));
							return true;
						}
					}
				}
				// A request left in state 3 is reset to 0 only when no read-one comic is pending
				// and requestIndex_ is in range.
				if (readOneNum <= 0 && 0 <= ap_.player.requestIndex_ && ap_.player.requestIndex_ < ap_.player.requestState_.Length) {
					if(ap_.player.requestState_[ap_.player.requestIndex_] == 3){
						ap_.player.requestState_[ap_.player.requestIndex_] = 0;
					}
				}
			}
			//漫画原稿の結果
			if (state == 15) {
				for (int i = 0; i < ap_.comicList_.Size(); i++) {
					resource.Comic comic = (resource.Comic) ap_.comicList_.ElementAt(i);
					// Submitted manuscripts in state 2 or 19 are judged on the day the publisher's
					// release date equals the comic's judge day. State 19 passes a rousing rate of
					// 0 instead of 1. Only the first matching comic is judged per tick.
					if (comic.comicState_ == 2 || comic.comicState_ == 19) {
						Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [comic.publisherIndex_];
						if (publisher.releaseDate_ [0] == comic.contributeJudgeDay_) {
							int rousingRate = 1;
							if (comic.comicState_ == 19) {
								rousingRate = 0;
							}
							// ret[0] is the grade, and 4, 3 and 2 give the three outcomes. ret[1]
							// is the money paid. The money goes both into the window's pay price
							// and into eventAfterAddMoney_.
							int[] ret = publisher.GetPointJudgment (rousingRate, publisher.ColComicPoint(comic, false), comic);
							if (AppData.DEBUG_INFO && AppData.GetDebugFlag (40)) {
								CanvasEx.ShowDialog (string.Empty, AppData.debugComicStr_);
								AppData.debugComicStr_ = string.Empty;
							}

							string talk = LT("こんにちは\n<0>の者です。", publisher.name);
							ap_.subEvent.AddElement (EventWindow.CreatePopUpMessage(-1, publisher.headID_, publisher.bodyID_, talk, 1, 0));
							//新人賞の選考
							if (publisher.exeSerialNum_ == 0 && publisher.getTrophyFlag_ [0] == 1) {
								int confidence = publisher.confidence_;
								int prize = int.MinValue;
								//新人大賞　佳作　最終候補賞
								string[] prizeWinningDescription = {
									LT("なんと…\n新人大賞を受賞しました!\nこのあと表彰式が行われます。\n\nおめでとうございます。"),
									LT("佳作を受賞しました!\nこちらが賞金になります。\n\nおめでとうございます。"),
									LT("最終候補賞を受賞しました!\nこちらが賞金になります。"),
								};
								int addExp = 0;
								//新人大賞
								if (ret [0] == 4) {
									prize = 0;
									publisher.confidence_ = 3;
									comic.comicState_ = 17;
									addExp = 15;
								} else if (ret [0] == 3) {//佳作
									prize = 1;
									publisher.confidence_ = 2;
									comic.comicState_ = 16;
									addExp = 9;
								} else if (ret [0] == 2) {//最終候補
									prize = 2;
									publisher.confidence_ = 1;
									comic.comicState_ = 15;
									addExp = 6;
								}
								if (prize != int.MinValue) {
									string[] talk2 = {
										LT("この度は、<0>に投稿ありがとうございます。", publisher.magazineName),
										LT("今回の選考では<0>先生の作品が…", ap_.player.GetFamilyName(true)),
										prizeWinningDescription [prize]
									};
									ap_.subEvent.AddElement (EventWindow.CreateTalkWindow(-1, publisher.headID_, publisher.bodyID_, publisher.GetName(), talk2, string.Empty));
									//新人大賞
									if (prize == 0) {
										string title = LT("<0>新人大賞を\n受賞しました", publisher.magazineName);
										// The newcomer trophy for a publisher sits at index ID × 3
										// in trophyList_ and openTrophy_.
										ap_.subEvent.AddElement (EventWindow.CreateEventWindow(-1, 3, title, "\n", 4, ap_.trophyList_ [publisher.ID * 3].imgID_));
										EventWindow ev = EventWindow.CreateEventWindow(-1, 2, LT("賞金<0>万円を入手", (long)ret[1]), "\n", -1, -1);
										ev.eventPayPrice_ = ret [1];
										ap_.eventAfterAddMoney_ += ret [1];
										ap_.subEvent.AddElement (ev);
										ap_.player.stateList [13] += addExp;
										//トロフィー(新人大賞)
										publisher.getTrophyFlag_ [0] = 0;
										ap_.player.openTrophy_ [publisher.ID * 3] = 0;
										int trophyNo = publisher.ID * 3;
										ap_.trophyList_ [trophyNo].getYear_ = ap_.player.stateList [2];
										ap_.trophyList_ [trophyNo].getMonth_ = ap_.player.stateList [3];
										ap_.trophyList_ [trophyNo].getDate_ = ap_.player.stateList [4];
										ap_.trophyList_ [trophyNo].getCompany_ = publisher.ID;
										ap_.subEvent.AddElement (EventWindow.CreateTrophy (-1, trophyNo));
										Vector img = new Vector ();
										img.AddElement (new int[]{ ap_.trophyList_ [trophyNo].effectScr_ });
										ap_.subEvent.AddElement (EventWindow.CreateNewFind (-1, img));
										ap_.subEvent.AddElement (EventWindow.CreateGetExp (-1, addExp, string.Empty));
									}
									//佳作
									if (prize == 1) {
										EventWindow ev = EventWindow.CreateEventWindow(-1, 2, LT("賞金<0>万円を入手", (long)ret[1]), "\n", -1, -1);
										ev.eventPayPrice_ = ret [1];
										ap_.eventAfterAddMoney_ += ret [1];
										ap_.subEvent.AddElement (ev);
										ap_.subEvent.AddElement (EventWindow.CreateGetExp (-1, addExp, string.Empty));
										ap_.player.stateList [13] += addExp;
									}
									//最終候補
									if (prize == 2) {
										EventWindow ev=EventWindow.CreateEventWindow(-1, 2, LT("賞金<0>万円を入手", (long)ret[1]), "\n", -1, -1);
										ev.eventPayPrice_ = ret [1];
										ap_.eventAfterAddMoney_ += ret [1];
										ap_.subEvent.AddElement (ev);
										ap_.subEvent.AddElement (EventWindow.CreateGetExp (-1, addExp, string.Empty));
										ap_.player.stateList [13] += addExp;
									}

									// The count is taken after confidence was updated. At most one
									// publisher with nonzero confidence runs the first-contact
									// events 16 and 9. Otherwise event 17 runs.
									int confidenceOnCount = 0;
									for (int j = 0; j < ap_.publishData_ [ap_.player.myRoad_].Length; j++) {
										if (ap_.publishData_ [ap_.player.myRoad_] [j].confidence_ != 0) {
											confidenceOnCount ++;
										}
									}
									if (confidenceOnCount <= 1) {
										if (ap_.CheckExeEvent (16)) {
											ap_.ExeFixedEvent (ap_.subEvent, 16, true, string.Empty, comic, publisher);
										}
										if( ap_.CheckExeEvent(9) ){
											ap_.ExeFixedEvent(9);
										}
									} else {
										ap_.ExeFixedEvent (ap_.subEvent, 17, true, string.Empty, comic, publisher);
									}
									//獲得ステータス
									if (prize == 0) {
										int[] transform = { 3, 4 };
										// The grand prize picks slot 3 or 4 at random, which maps
										// to window type 1 or 2. It gathers items from every rank
										// entry of this road at or below the current rank. The
										// window is queued only if the list is non-empty.
										int randPos = transform [CanvasEx.GetRandInt (gc_, transform.Length)];
										Vector list = new Vector ();
										for (int k = 0; k < ap_.rankData_.Length; k++) {
											if (ap_.rankData_ [k].mode_ == ap_.player.myRoad_ && ap_.player.comicRank_ >= ap_.rankData_ [k].rank_) {
												ap_.rankData_ [k].GetList (list, randPos);
											}
										}
										int typeNum = -1;
										if (randPos == 3) {
											typeNum = 1;
										}
										if (randPos == 4) {
											typeNum = 2;
										}
										if (0 < list.Size ()) {
											ap_.subEvent.AddElement (EventWindow.CreateGetState (-1, typeNum, list));
										}
									}
									if (confidence < publisher.confidence_) {
										ap_.subEvent.AddElement (EventWindow.CreateConfidenceChange (-1, publisher, 1));
									}
								} else {
									// Below final-candidate grade, the comic goes to state 18 and
									// no money or experience is given.
									comic.comicState_ = 18;
									string[] talk2 = {
										LT("この度は、<0>に投稿ありがとうございます。", publisher.magazineName),
										LT("今回の選考では<0>先生の作品は…", ap_.player.GetFamilyName(true)),
										LT("残念ながら最終候補賞にも残りませんでした…。\n才能はあると思いますので頑張ってください。"),
									};
									ap_.subEvent.AddElement (EventWindow.CreateTalkWindow(-1, publisher.headID_, publisher.bodyID_, publisher.GetName(), talk2, string.Empty));
								}
								return true;
							}

							//2回目以降のﾃｷｽﾄを表示
							int hyouka = 0;
							string[] talk3 = {
								LT("とてつもなく好評でしたよ！\n\nこの人気は、本物かもしれません。\nこちらが原稿料になります。"),
								LT("なかなかの評判でしたよ。\n\nファンが少しずつ着いてきていますね。\nこちらが原稿料になります。"),
								LT("そうですね。\nまぁまぁな評判でした。\n可もなく不可もなくといった所でしょうか。\nこちらが原稿料になります。"),
								LT("出来が良くないので、不採用となりました。\nもう少し知識を入れてほしかったですね…。\nそれでは失礼します。")
							};
							int addPoint = 0;
							// Grades 4, 3 and 2 map to reviews 0, 1 and 2 worth 15, 9 and 6
							// experience. Any other grade is review 3, a rejection worth 3 that is
							// never awarded because rejection skips the fee block.
							if (ret [0] == 4) {
								hyouka = 0;
								addPoint = 15;
							} else if (ret [0] == 3) {
								hyouka = 1;
								addPoint = 9;
							} else if (ret [0] == 2) {
								hyouka = 2;
								addPoint = 6;
							} else {
								hyouka = 3;
								addPoint = 3;
							}
							string[] talk4 = {
								LT("この間は原稿をありがとうございました。\n先生は新人ではないので読切作品として掲載しました。"),
								LT("その結果…"),
								talk3 [hyouka]
							};
							ap_.subEvent.AddElement (EventWindow.CreateTalkWindow(-1, publisher.headID_, publisher.bodyID_, publisher.GetName(), talk4, string.Empty));

							if (hyouka != 3) {//不採用で無ければ原稿料取得
								EventWindow ev = EventWindow.CreateEventWindow(-1, 2, LT("原稿料<0>万円を入手", (long)ret[1]), "\n", -1, -1);
								ev.eventPayPrice_ = ret [1];
								ap_.eventAfterAddMoney_ += ret [1];
								ap_.subEvent.AddElement (ev);
								//経験値の追加処理
								if (publisher.addExpFirstFlag_ == 1) {
									publisher.addExpFirstFlag_ = 0;
									ap_.player.stateList [13] += addPoint;
									ap_.subEvent.AddElement (EventWindow.CreateGetExp (-1, addPoint, string.Empty));
								}
							}
							comic.comicState_ = 20;
							ap_.subEvent.AddElement (EventWindow.CreateEvaluation(-1, comic, publisher, ret [0]));
							return true;
						}
					}
				}
			}
			if (state == 16) {
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
					resource.Comic comic = ap_.GetComic (ap_.player.serialIndex_);
					// A new volume is due while the volume count is below the serial count divided
					// by 7, rounded down. For example, 14 serials allow 2 volumes, so a count of 1
					// queues a sale window.
					if (comic.comicSaleNum_ < ((int)(comic.serialNum_ / 7))) {
						ap_.subEvent.AddElement (EventWindow.CreateSaleComic(-1, comic));
						readingProduction_ = 600;
						readingProductionType_ = AppData.Random (2);
						return true;
					}
				}
			}
			//締め切り切れのアイテム使用
			if (state == 18) {
				if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
					Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
					// An item is used only when the serial's deadline has passed and stateList[8]
					// is 0 or less.
					if (publisher.deadLine_ <= 0 && ap_.player.stateList[8] <= 0) {
						Vector roomObj = ap_.GetRoomAllObj();
						RoomObject useObj = null;
						for (int i = 0; i < roomObj.Size(); i++) {
							RoomObject obj = (RoomObject)roomObj.ElementAt(i);
							// The first room object whose item effects include type 8 is chosen.
							// Later objects are skipped once one is found. This branch does not
							// end the tick.
							if (obj.item_ != null && useObj == null) {
								foreach (int[] effect in ap_.dataList_[obj.item_.effectNum_]) {
									if (effect[0] == 8) {
										useObj = obj;
										break;
									}
								}
							}
						}
						if (useObj != null) {
							ap_.ExeFixedEvent(42);
							ap_.subEvent.AddElement(EventWindow.CreateUseItem(-1, useObj, 2));
						}
					}
				}
			}
			//盗作の発覚
			if (state == 19) {
				if( ap_.player.createType_ == 2 || ap_.player.createType_ == 3 ){
					Publisher publisher = ap_.publishData_ [ap_.player.myRoad_] [ap_.player.requestIndex_];
					Comic comic = ap_.GetComic(ap_.player.serialIndex_);
					// The check applies only while the serial is at least 6 issues short of the
					// publisher's maximum and its serial state is still 0.
					if(	comic.serialNum_ <= publisher.maxSerialNum_ - 6 && comic.serialState_ == 0 ){
						if( AppData.DEBUG_INFO ){
							Log.Info("盗作wait="+ap_.plagiarismWait_);
						}
						bool plagiarismCheck = false;
						// plagiarismWait_ counts down only while positive, and the check is armed
						// only on the tick it reaches 0. That gives a single roll against 5 per
						// wait cycle, after which it stays at 0.
						if(0 < ap_.plagiarismWait_){
							ap_.plagiarismWait_--;
							if( ap_.plagiarismWait_ <= 0 ){
								plagiarismCheck = true;
							}
						}
						int ratio = CanvasEx.GetRandInt(gc_, 100);
						if( plagiarismCheck && AppData.DEBUG_INFO ){
							Log.Info("発覚確率="+ratio+"<=5");
						}
						if( plagiarismCheck && ratio <= 5){
							TalkData talkData = ap_.talkList_[109];
							string name = publisher.GetName();
							int headId = publisher.headID_;
							int bodyId = publisher.bodyID_;
							ap_.subEvent.AddElement(EventWindow.CreateTalkWindow(-1, headId, bodyId, name, talkData.talkList, string.Empty));
							comic.serialState_ = 1;
						}
					}
				}
				else{
					// Outside a serial the wait is cleared, so no check can be armed.
					ap_.plagiarismWait_ = 0;
				}
			}
			//締め切りの処理
			if (state == 20) {
				bool deadLine = DeadLineExe(false);
				if (deadLine) {
					return true;
				}
			}
			//依頼が来ない状態の確認
			if (state == 21) {
				int authorityCount = 0;
				int authorityYesCount = 0;
				// The counter advances only when every open company with positive confidence has
				// noRequestModeFlag_ set to 0, and there is at least one such company. Any other
				// result resets it.
				for (int i = 0; i < ap_.player.openCompany_.Length; i++) {
					if (ap_.player.openCompany_ [i] == 0 && 0 < ap_.publishData_ [ap_.player.myRoad_] [i].confidence_) {
						authorityCount ++;
						if (ap_.publishData_ [ap_.player.myRoad_] [i].noRequestModeFlag_ == 0) {
							authorityYesCount ++;
						}
					}
				}
				if (0 < authorityCount && 0 < authorityYesCount && authorityCount == authorityYesCount) {
					ap_.noRequestModeCount_ ++;
					if (AppData.DEBUG_INFO) {
						Log.Info ("依頼来ないｶｳﾝﾄ" + (120 - ap_.noRequestModeCount_));
					}
					// The counter is raised before the test, so from 0 it takes 121 qualifying
					// state-21 ticks to reach 121 and show the advice.
					if (120 < ap_.noRequestModeCount_) {
						ap_.noRequestModeCount_ = 0;
						string[] text = {
							LT("<0>先生。\n ここのところ読切や連載の依頼が来ないですが…", ap_.player.GetFamilyName(true)),
							LT("出版社に作品を持ちこんでみてはいかがでしょうか。"),
							LT("親密度が向上すれば、また依頼をもらえると思いますよ。"),
						};
						ap_.subEvent.AddElement (EventWindow.CreateTalkWindow(-1, 8, 5, LT("落合川ひつじ"), text, string.Empty));
						return true;
					}
				} else {
					ap_.noRequestModeCount_ = 0;
				}
			}
			//ｺﾐｯｸｽ売り上げ
			if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3) {
				Comic comic = ap_.GetComic (ap_.player.serialIndex_);
				// saleRate_ mirrors the serial's current sales rate even when no volumes are out
				// yet.
				saleRate_ = comic.comicSaleRate_;
				if (0 < comic.comicSaleNum_) {
					if (0 < comic.comicSaleRate_) {
						comic.comicSaleAllNum_ += comic.comicSaleRate_;
						//最高記録を更新したかどうか
						if (ap_.player.netRank_.maxSaleNum_ < comic.comicSaleAllNum_) {
							ap_.player.netRank_.maxSaleNum_ = comic.comicSaleAllNum_;
							int count = 0;
							for (int i = 0; i < ap_.comicList_.Size(); i++) {
								Comic addComic = (Comic)ap_.comicList_.ElementAt(i);
								if (addComic.comicState_ == 12 || addComic.comicState_ == 13) {
									count ++;
								}
							}
							// The new-record popup needs more than one comic in state 12 or 13 and
							// the comic's update flag at 1. The flag is then cleared, so the popup
							// is shown once per comic.
							if (1 < count && comic.comicMaxSaleUpdateFlag_ == 1) {
								ap_.player.maxSaleUpdateAnimCount_ = 500;
								comic.comicMaxSaleUpdateFlag_ = 0;
								ap_.popUpMessage.AddElement(EventWindow.CreatePopUpMessage(-1, 8, 5, LT("コミックス売上新記録を達成しました。"), 0, 0));
							}
						}
						int number = 0;
						// The decay uses the average of every rankHistory entry except the last,
						// so rankHistory must hold at least two entries. For example, [3,5,7,2]
						// gives an average of (3+5+7)/3 = 5 and a last entry of 2, so subRate_ =
						// GetRand(gc_, 2, 5).
						for (int i = 0; i < comic.rankHistory.Size() - 1; i++) {
							number += ((int[]) comic.rankHistory.ElementAt(i))[0];
						}
						number /= comic.rankHistory.Size() - 1;
						int card = ((int[]) comic.rankHistory.LastElement())[0];
						subRate_ = CanvasEx.GetRand (gc_, card, number);
						comic.comicSaleRate_ -= subRate_;
						saleRate_ = comic.comicSaleRate_;
						//収益変化
						if (0 < comic.comicSaleRate_ / 220) {
							ap_.player.haveMoney += comic.comicSaleRate_ / 220;
						} else if (CanvasEx.GetRandInt(gc_, 4) == 0) {
							ap_.player.haveMoney += CanvasEx.GetRand (gc_, 1, 2);
						}
					} else {
						// Once the rate is 0 or below, total sales still creep up by small random
						// amounts, with a one-in-twenty chance of income.
						comic.comicSaleAllNum_ += CanvasEx.GetRand (gc_, 1, 2);
						//収益変化
						if (CanvasEx.GetRandInt(gc_, 20) == 0) {
							ap_.player.haveMoney += CanvasEx.GetRand (gc_, 1, 2);
						}
					}
				}
				CheckComicAchieve (comic);
			}
			// A count of −1 means no achievement is on show. Any count of 0 or more ticks down,
			// and on reaching 0 both the value and the count go back to −1.
			if (comicSaleAchieveCount_ >= 0) {
				comicSaleAchieveCount_ --;
				if (comicSaleAchieveCount_ <= 0) {
					comicSaleAchieveValue_ = -1L;
					comicSaleAchieveCount_ = -1;
				}
			}
			return false;
		}
	}
}
