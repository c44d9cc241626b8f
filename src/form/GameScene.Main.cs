/*
 * Runs one frame of the game scene and returns GetMyNum() on every path. While any event window is
 * queued in ap_.subEvent, only the head window is processed and the frame ends there. Otherwise
 * pending money is applied and, when proState_ is 0, the frame runs in order: background music,
 * moon and clock animation, cursor hit tests, key-driven menus and camera, and one or more time
 * steps. The frame then ends by updating the net ranking figures and the meeting and reader
 * productions. State is shared through ap_ (event queue, player, humans, comics, cursor, camera)
 * and fields of this class. Any exception is caught and logged with mainErrLine_, the last
 * checkpoint reached.
 */
using System;
using java.lang;
using java.util;
using form;
using main;
using objects;
using resource;
using script;
using mySystem.ui;
using mySystem.lib.geom;
using mySystem.lib.counter;
using bririlin.unity.util;
using bririlin.common.cfg;

namespace form
{
    public partial class GameScene : MyFormBase
    {
        /// <summary>
        /// The returned value is always GetMyNum(), so what this frame did is carried only by its
        /// side effects on ap_ and on this scene's fields.
        /// </summary>
        public int Main(int count)
        {
            // mainErrLine_ is a progress marker. It is reset to 0 here and raised at checkpoints,
            // so the catch block can log how far the frame got before an exception.
            mainErrLine_ = 0;
            try
            {
                // DebugInfo用のウインドウがあるか確認し、
                // 一つも無ければ先頭に挿入する
                if (AppData.DEBUG_INFO && CanvasEx.GetKeyD(gc_, 1024))
                {
                    // noDebugWindow ends up true when the queue is empty or holds no window of
                    // TYPE_DEBUG. Every queued element is cast to EventWindow while counting.
                    bool noDebugWindow = false;
                    if (ap_.subEvent.Size() == 0)
                    {
                        noDebugWindow = true;
                    }
                    else
                    {
                        int debugWindows = 0;
                        for (int i = 0; i < ap_.subEvent.Size(); i++)
                        {
                            EventWindow eventWindow = (EventWindow)ap_.subEvent.ElementAt(i);
                            if (eventWindow.GetWindowType() == EventWindow.TYPE_DEBUG)
                            {
                                debugWindows++;
                            }
                        }
                        noDebugWindow = (debugWindows == 0);
                    }
                    if (noDebugWindow)
                    {
                        // Inserting at index 0 puts the debug window at the head, so the
                        // head-processing block below picks it up in this same frame.
                        ap_.subEvent.InsertElementAt(EventWindow.CreateDebugWindow(-1), 0);
                    }
                }
                mainErrLine_ = 1;
                // Only element 0 of subEvent is processed each frame, and the method returns while
                // any window is queued. Queued windows therefore run one at a time, in queue
                // order, and hold back all other scene logic.
                if (0 < ap_.subEvent.Size())
                {
                    EventWindow eventWindow = (EventWindow)ap_.subEvent.ElementAt(0);
                    // Process returning true makes the window's results get applied and the window
                    // get removed. A false result leaves it at the head for the next frame.
                    if (eventWindow.Process())
                    {
                        if (eventWindow.problemNewWait_ != null)
                        {
                            // Every positive entry j sets problemFirstFlag_[j] to 1. Zero or
                            // negative entries leave the flag as it was, so flags are only ever
                            // set here, never cleared. problemFirstFlag_ must be at least as long
                            // as problemNewWait_.
                            for (int j = 0; j < eventWindow.problemNewWait_.Length; j++)
                            {
                                if (0 < eventWindow.problemNewWait_[j])
                                {
                                    ap_.problemFirstFlag_[j] = 1;
                                }
                            }
                        }
                        // afterExeNum of -1 keeps the current proState_. Any other value becomes
                        // the scene state, for example 1 sends later frames to the ProQualityUp
                        // branch at the bottom.
                        if (eventWindow.afterExeNum != -1)
                        {
                            proState_ = eventWindow.afterExeNum;
                        }
                        // refreshFlag_ is raised whenever a window finishes, before it is taken
                        // out of the queue.
                        refreshFlag_ = true;
                        ap_.subEvent.RemoveElement(eventWindow);
                    }
                    // The frame ends here whether or not the window finished, so nothing below
                    // runs while a window is queued.
                    return GetMyNum();
                }
                // The money is logged before being added, so the log shows the amount that is
                // about to be applied.
                if (AppData.DEBUG_INFO && 0L < ap_.eventAfterAddMoney_)
                {
                    Log.Info("eventAfterAddMoney=" + ap_.eventAfterAddMoney_, null);
                }
                // Money credited during an event is held in eventAfterAddMoney_ until a frame with
                // an empty queue. It is added once and then zeroed so later frames don't add it
                // again.
                ap_.player.haveMoney += ap_.eventAfterAddMoney_;
                ap_.eventAfterAddMoney_ = 0L;
                mainErrLine_ = 2;
                // While walk-point debug mode is on, it takes over the whole frame until
                // ProAdjustWalkPoint returns true, which switches the mode off.
                if (AppData.DEBUG_INFO && debugWalkPointMode)
                {
                    if (ProAdjustWalkPoint())
                    {
                        debugWalkPointMode = false;
                    }
                    return GetMyNum();
                }
                // The toggle comes after the check above, so turning the mode on takes effect from
                // the next frame.
                if (AppData.DEBUG_INFO && CanvasEx.GetKeyD(gc_, 64))
                {
                    debugWalkPointMode = (!debugWalkPointMode);
                }
                mainErrLine_ = 3;
                // proState_ 0 is the normal scene loop, and 1 runs ProQualityUp. Other values skip
                // both branches and only return.
                if (proState_ == 0)
                {
                    mainErrLine_ = 4;
                    // The short-circuit keeps requestState_ from being indexed with int.MinValue.
                    // A request state of 2 plays BGM 1; no request, a zero state or any other
                    // state plays BGM 2.
                    if (ap_.player.requestIndex_ != int.MinValue && ap_.player.requestState_[ap_.player.requestIndex_] != 0)
                    {
                        if (ap_.player.requestState_[ap_.player.requestIndex_] == 2)
                        {
                            ap_.sndMana_.PlayBgm(1, true);
                        }
                        else
                        {
                            ap_.sndMana_.PlayBgm(2, true);
                        }
                    }
                    else
                    {
                        ap_.sndMana_.PlayBgm(2, true);
                    }
                    mainErrLine_ = 5;
                    // When stateList[11] is 2 and createType_ is 2 or 3, a fixed event is queued
                    // once per publisher, because addRoomFlag_ is set to 1 before the event is
                    // queued. The event number is 24 plus stateList[18], so stateList[18] of 1
                    // gives event 25. Once queued, the event blocks the scene from the next frame
                    // on.
                    if (ap_.player.stateList[11] == 2)
                    {
                        if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
                        {
                            Publisher publisher = ap_.publishData_[(int)ap_.player.myRoad_][ap_.player.requestIndex_];
                            Comic comic = ap_.GetComic((int)ap_.player.serialIndex_);
                            if (publisher.addRoomFlag_ == 0)
                            {
                                publisher.addRoomFlag_ = 1;
                                ap_.ExeFixedEvent(ap_.subEvent, 24 + ap_.player.stateList[18], true, string.Empty, comic, publisher);
                            }
                        }
                    }
                    mainErrLine_ = 6;
                    // Hours 0 to 5 and 18 onward count as night and ease the moon toward 110592;
                    // other hours ease it toward -204800.
                    int hour = ap_.player.stateList[5];
                    if ((0 <= hour && hour <= 5) || 18 <= hour)
                    {
                        // Each night frame moves the moon by a sixth of the remaining gap; from y
                        // = 0 the gap is 110592, so y becomes 18432. Because gap / 4096 truncates
                        // toward zero, any gap from -4095 to 4095 gives 0 and snaps the moon onto
                        // the target.
                        int gap = 110592 - moonPos_.y;
                        if (JMath.Abs(gap / 4096) < 1)
                        {
                            moonPos_.y = 110592;
                        }
                        else
                        {
                            moonPos_.y += gap / 6;
                        }
                    }
                    else
                    {
                        // Daytime uses a twelfth of the gap, so the moon sets at half the rate it
                        // rises. The snap rule is the same, with -204800 as the target.
                        int gap = -204800 - moonPos_.y;
                        if (JMath.Abs(gap / 4096) < 1)
                        {
                            moonPos_.y = -204800;
                        }
                        else
                        {
                            moonPos_.y += gap / 12;
                        }
                    }
                    mainErrLine_ = 7;
                    // A change of stateList[4] restarts clockMoveCount_ and is remembered in
                    // oldDate_, so the reset happens once per change.
                    if (oldDate_ != ap_.player.stateList[4])
                    {
                        oldDate_ = ap_.player.stateList[4];
                        clockMoveCount_.Reset();
                    }
                    // A change of stateList[3] also raises monthMoveFlag_. The flag stays up until
                    // clockMoveCount_ has passed TJump.Length counts.
                    if (oldMonth_ != ap_.player.stateList[3])
                    {
                        oldMonth_ = ap_.player.stateList[3];
                        clockMoveCount_.Reset();
                        monthMoveFlag_ = true;
                    }
                    // This check runs before Count() below, so it compares against the count from
                    // before this frame's increment.
                    if (monthMoveFlag_ && TJump.Length <= clockMoveCount_.GetPassCount())
                    {
                        monthMoveFlag_ = false;
                    }
                    clockMoveCount_.Count();
                    mainErrLine_ = 8;
                    mainErrLine_ = 9;
                    // Both selections are cleared and rebuilt from this frame's hit tests. When
                    // hits overlap, the last matching object in GetRoomAllObj order wins, since
                    // later hits overwrite earlier ones.
                    selectObject_ = null;
                    selectDesk_ = null;
                    Vector roomAllObj = ap_.GetRoomAllObj();
                    for (int k = 0; k < roomAllObj.Size(); k++)
                    {
                        RoomObject roomObject = (RoomObject)roomAllObj.ElementAt(k);
                        // defType 2 and 4 are selectable objects and defType 0 is a desk; objects
                        // of any other defType are never selected.
                        if (roomObject.defType == 2 || roomObject.defType == 4)
                        {
                            // The cursor position is divided by 4096 before every HitCheck in this
                            // method, the same scale used for the moon position.
                            if (roomObject.HitCheck(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096))
                            {
                                selectObject_ = roomObject;
                            }
                        }
                        else if (roomObject.defType == 0 && roomObject.HitCheck(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096))
                        {
                            selectDesk_ = roomObject;
                        }
                    }
                    mainErrLine_ = 10;
                    // Input, cursor, camera and menu handling run only when there is no work
                    // window. During a work window, only the time-step loop further down acts.
                    if (ap_.workWindow_ == null)
                    {
                        // The countdown drops by one per idle frame and is clamped so it never
                        // goes below 0.
                        ap_.player.maxSaleUpdateAnimCount_--;
                        if (ap_.player.maxSaleUpdateAnimCount_ < 0)
                        {
                            ap_.player.maxSaleUpdateAnimCount_ = 0;
                        }
                        ap_.player.actionState[2] = 1;
                        gc_.SetSoftLabel(LT("ｾｰﾌﾞ"), LT("ﾒﾆｭｰ"), null, null);
                        // The main menu always lists create, going out and problem, then info and
                        // system. The assistant entry is added only when at least one room in the
                        // room_ grid has attribute_ 4. Returning right away leaves the new window
                        // to be processed from the next frame.
                        if (CanvasEx.GetKeyD(gc_, 4194304))
                        {
                            Vector menu = new Vector();
                            menu.AddElement(EventWindow.menuCreate);
                            menu.AddElement(EventWindow.menuGoingOut);
                            menu.AddElement(EventWindow.menuProblem);
                            bool hasAssistantRoom = false;
                            for (int i = 0; i < ap_.room_.Length; i++)
                            {
                                for (int j = 0; j < ap_.room_[i].Length; j++)
                                {
                                    if (ap_.room_[i][j].attribute_ == 4)
                                    {
                                        hasAssistantRoom = true;
                                    }
                                }
                            }
                            if (hasAssistantRoom)
                            {
                                menu.AddElement(EventWindow.menuAssistant);
                            }
                            menu.AddElement(EventWindow.menuInfo);
                            menu.AddElement(EventWindow.menuSystem);
                            ap_.subEvent.AddElement(EventWindow.CreateMainMenu(-1, menu));
                            return GetMyNum();
                        }
                        // This key queues the system menu window and ends the frame.
                        if (CanvasEx.GetKeyD(gc_, 2097152))
                        {
                            ap_.subEvent.AddElement(EventWindow.CreateSystemMenuWindow(-1, 0));
                            return GetMyNum();
                        }
                        mainErrLine_ = 11;
                        // arrowMoveCount2_ cycles through 0 to 39 and wraps every 40 frames.
                        arrowMoveCount2_ = (arrowMoveCount2_ + 1) % 40;
                        // CursorPro is always called, so its cursor handling happens every idle
                        // frame. Its result is ignored while stateList[11] is 0.
                        bool cursorMoved = CursorPro();
                        if (ap_.player.stateList[11] == 0)
                        {
                            cursorMoved = false;
                        }
                        // Moving the cursor drops back to the free camera and clears the lock. The
                        // lock is then re-taken on the last human under the cursor that meets all
                        // conditions: actionState[3] and actionState[2] both 1, human.actionState
                        // not 4, and moveWait_ not above 0.
                        if (cursorMoved)
                        {
                            ap_.cameraMode_ = 0;
                            ap_.subCurPos_.SetPos(int.MinValue, int.MinValue);
                            ap_.curLockHumanIndex_ = int.MinValue;
                            for (int i = 0; i < ap_.human_.Size(); i++)
                            {
                                Human human = (Human)ap_.human_.ElementAt(i);
                                if (ap_.player.actionState[3] == 1 && ap_.player.actionState[2] == 1 && human.actionState != 4 && human.moveWait_ <= 0 && human.HitCheck(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096))
                                {
                                    ap_.subCurPos_.Copy(human.GetPos());
                                    ap_.curLockHumanIndex_ = i;
                                }
                            }
                        }
                        else
                        {
                            // Without cursor movement in free camera, the hit test ignores the
                            // player action states. A hit locks on the last matching human; with
                            // no hit, an existing lock keeps updating subCurPos_ from that human's
                            // position.
                            if (ap_.cameraMode_ == 0)
                            {
                                int hitIndex = int.MinValue;
                                for (int i = 0; i < ap_.human_.Size(); i++)
                                {
                                    Human human = (Human)ap_.human_.ElementAt(i);
                                    if (human.moveWait_ <= 0 && human.HitCheck(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096))
                                    {
                                        ap_.subCurPos_.Copy(human.GetPos());
                                        hitIndex = i;
                                    }
                                }
                                if (hitIndex != int.MinValue)
                                {
                                    ap_.curLockHumanIndex_ = hitIndex;
                                    Human human = (Human)ap_.human_.ElementAt(hitIndex);
                                    ap_.subCurPos_.Copy(human.GetPos());
                                }
                                else if (ap_.curLockHumanIndex_ != int.MinValue)
                                {
                                    Human human = (Human)ap_.human_.ElementAt(ap_.curLockHumanIndex_);
                                    ap_.subCurPos_.Copy(human.GetPos());
                                }
                            }
                            // Follow mode copies the locked human's position into both cursors,
                            // which drags the main cursor along with the human. It relies on
                            // curLockHumanIndex_ being a valid index whenever cameraMode_ is 1.
                            if (ap_.cameraMode_ == 1)
                            {
                                Human human = (Human)ap_.human_.ElementAt(ap_.curLockHumanIndex_);
                                ap_.subCurPos_.Copy(human.GetPos());
                                ap_.mainCurPos_.Copy(ap_.subCurPos_);
                            }
                        }
                        mainErrLine_ = 12;
                        // This key switches to follow mode and moves the lock to the next human,
                        // wrapping to 0 after the last one (index 2 of 3 becomes 0). From
                        // int.MinValue, C# % keeps the dividend's sign: with 3 humans,
                        // int.MinValue + 1 gives -1, and the clamp below turns it into 0.
                        if (ap_.player.stateList[11] != 0 && CanvasEx.GetKeyD(gc_, 1))
                        {
                            ap_.cameraMode_ = 1;
                            ap_.curLockHumanIndex_ = (ap_.curLockHumanIndex_ + 1) % ap_.human_.Size();
                            if (ap_.curLockHumanIndex_ < 0)
                            {
                                ap_.curLockHumanIndex_ = 0;
                            }
                        }
                        mainErrLine_ = 13;
                        // This key queues the change-rhythm window; the frame goes on.
                        if (CanvasEx.GetKeyD(gc_, 33554432))
                        {
                            ap_.subEvent.AddElement(EventWindow.CreateChangeRhythm(-1));
                        }
                        // The menu window is only offered when actionState[1] is 1 and createType_
                        // is neither 2 nor 3. Nothing is queued when GetMenuWindow returns null.
                        if (CanvasEx.GetKeyD(gc_, 67108864) && ap_.player.actionState[1] == 1 && ap_.player.createType_ != 2 && ap_.player.createType_ != 3)
                        {
                            EventWindow menuWindow = EventWindow.GetMenuWindow(0);
                            if (menuWindow != null)
                            {
                                ap_.subEvent.AddElement(menuWindow);
                            }
                        }
                        // Picking a desk locks on a human. A deskRegistNum_ of int.MaxValue locks
                        // index 0; otherwise the lock goes to the last human whose assistantID_
                        // matches. With no match the lock stays int.MinValue and the camera mode
                        // is left unchanged.
                        if (CanvasEx.GetKeyD(gc_, 134217728) && selectDesk_ != null)
                        {
                            ap_.curLockHumanIndex_ = int.MinValue;
                            if (selectDesk_.deskRegistNum_ == int.MaxValue)
                            {
                                ap_.curLockHumanIndex_ = 0;
                            }
                            else
                            {
                                for (int i = 0; i < ap_.human_.Size(); i++)
                                {
                                    Human human = (Human)ap_.human_.ElementAt(i);
                                    if (human.assistantID_ == selectDesk_.deskRegistNum_)
                                    {
                                        ap_.curLockHumanIndex_ = i;
                                    }
                                }
                            }
                            // Only a free camera is switched to follow mode; an existing follow
                            // lock just takes the new index.
                            if (ap_.curLockHumanIndex_ != int.MinValue && ap_.cameraMode_ == 0)
                            {
                                ap_.cameraMode_ = 1;
                            }
                        }
                        // This key puts the player human to sleep if it isn't already, and sets
                        // rest on every human of def type 1.
                        if (CanvasEx.GetKeyD(gc_, 268435456))
                        {
                            Human playerHuman = ap_.GetPlayerHuman();
                            if (!playerHuman.GetSleepDown())
                            {
                                playerHuman.SetSleepDown(true);
                            }
                            for (int i = 0; i < ap_.human_.Size(); i++)
                            {
                                Human human = (Human)ap_.human_.ElementAt(i);
                                if (human.GetDefType() == 1)
                                {
                                    human.SetRestDown(true);
                                }
                            }
                        }
                        // The delivery window goes to the head of the queue, so it is processed
                        // ahead of any window already waiting.
                        if (CanvasEx.GetKeyD(gc_, 536870912) && CheckDeliveryOK())
                        {
                            ap_.subEvent.InsertElementAt(EventWindow.CreateDelivery(-1), 0);
                            return GetMyNum();
                        }
                        // The award race window is only opened for createType_ 2 or 3. It is
                        // inserted at the head, and the frame ends.
                        if (CanvasEx.GetKeyD(gc_, 1073741824))
                        {
                            if (ap_.player.createType_ == 2 || ap_.player.createType_ == 3)
                            {
                                Publisher publisher = ap_.publishData_[ap_.player.myRoad_][ap_.player.requestIndex_];
                                Comic comic = ap_.GetComic(ap_.player.serialIndex_);
                                ap_.subEvent.InsertElementAt(EventWindow.CreateAwardRace(-1, publisher, comic), 0);
                                return GetMyNum();
                            }
                        }
                        if (CanvasEx.GetKeyD(gc_, 1048576))
                        {
                            if (touchSelectValue_ >= 0)
                            {
                                Vector menu = new Vector();
                                menu.AddElement(EventWindow.menuCreate);
                                menu.AddElement(EventWindow.menuGoingOut);
                                menu.AddElement(EventWindow.menuProblem);
                                bool hasAssistantRoom = false;
                                for (int i = 0; i < ap_.room_.Length; i++)
                                {
                                    for (int j = 0; j < ap_.room_[i].Length; j++)
                                    {
                                        if (ap_.room_[i][j].attribute_ == 4)
                                        {
                                            hasAssistantRoom = true;
                                        }
                                    }
                                }
                                if (hasAssistantRoom)
                                {
                                    menu.AddElement(EventWindow.menuAssistant);
                                }
                                menu.AddElement(EventWindow.menuInfo);
                                menu.AddElement(EventWindow.menuSystem);
                                EventWindow mainMenu = EventWindow.CreateMainMenu(-1, menu);
                                ap_.subEvent.AddElement(mainMenu);
                                if (mainMenu.MainMenuDecide(touchSelectValue_))
                                {
                                    ap_.subEvent.Remove(mainMenu);
                                }
                                touchSelectValue_ = -1;
                                return GetMyNum();
                            }
                            else
                            {
                                // Nothing happens here while stateList[11] is 0.
                                if (ap_.player.stateList[11] == 0)
                                {
                                }
                                else
                                {
                                    // With a follow lock, a human of def type 0 ends the frame
                                    // with no action. Any other locked human under the cursor gets
                                    // a dismiss-assistant window for its assistantID_. Either way
                                    // the frame ends, so object selection below is skipped.
                                    if (ap_.curLockHumanIndex_ != int.MinValue && ap_.cameraMode_ == 1)
                                    {
                                        Human human = (Human)ap_.human_.ElementAt(ap_.curLockHumanIndex_);
                                        if (human.GetDefType() == 0)
                                        {
                                            return GetMyNum();
                                        }
                                        if (human.HitCheck(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096))
                                        {
                                            ap_.subEvent.AddElement(EventWindow.CreateDismissAssistant(-1, human.assistantID_));
                                        }
                                        return GetMyNum();
                                    }
                                    // Event 55 runs only when CheckExeEvent(55) allows it, before
                                    // the command window is built. Objects of defType 2 open the
                                    // select command with mode 1, and defType 4 with mode 2.
                                    if (selectObject_ != null)
                                    {
                                        if (ap_.CheckExeEvent(55))
                                        {
                                            ap_.ExeFixedEvent(55);
                                        }
                                        if (selectObject_.defType == 2)
                                        {
                                            ap_.subEvent.AddElement(EventWindow.CreateSelectCommand(-1, 1, null, selectObject_));
                                            return GetMyNum();
                                        }
                                        if (selectObject_.defType == 4)
                                        {
                                            ap_.subEvent.AddElement(EventWindow.CreateSelectCommand(-1, 2, null, selectObject_));
                                            return GetMyNum();
                                        }
                                    }
                                    else
                                    {
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Camera centering runs only on frames without the select key. Follow
                            // mode centers with the arguments 1000 and 10, while the free camera
                            // uses 200 and 1.
                            bool centered = false;
                            if (ap_.cameraMode_ == 1)
                            {
                                // curLockHumanTime_ counts consecutive follow-mode frames and
                                // drops to 0 as soon as the camera is free.
                                curLockHumanTime_++;
                                centered = GraphicsEx.CenterCamera(ap_.mainCamera_, ap_.subCurPos_, 240, 240, 1000, 10);
                            }
                            else
                            {
                                curLockHumanTime_ = 0;
                                // Below 100, the free camera follows the cursor only when
                                // focusCameraFlag_ is set. From 100 on, centered stays true, so the
                                // count keeps rising.
                                if (cursorInvisibleCount_ < 100)
                                {
                                    if(focusCameraFlag_)
                                    {
                                        centered = GraphicsEx.CenterCamera(ap_.mainCamera_, ap_.mainCurPos_, 240, 240, 200, 1);
                                    }
                                }
                                else
                                {
                                    centered = true;
                                }
                            }
                            // cursorInvisibleCount_ counts consecutive frames in which centered is
                            // true and CursorPro returned false. Any other frame resets it. A
                            // touch drag forces it to 999.
                            if (centered && !cursorMoved)
                            {
                                cursorInvisibleCount_++;
                            }
                            else
                            {
                                cursorInvisibleCount_ = 0;
                            }
                            if (touchDragCamera_)
                            {
                                cursorInvisibleCount_ = 999;
                            }
                        }
                        mainErrLine_ = 14;
                        mainErrLine_ = 15;
                        // Only the head popup is processed per frame, and it is removed once
                        // Process returns true. Unlike subEvent, popups don't stop the rest of the
                        // frame.
                        if (0 < ap_.popUpMessage.Size())
                        {
                            EventWindow popUp = (EventWindow)ap_.popUpMessage.ElementAt(0);
                            if (popUp.Process())
                            {
                                ap_.popUpMessage.RemoveElement(popUp);
                            }
                        }
                        mainErrLine_ = 16;
                        // Iterating backward lets a finished icon be removed without shifting the
                        // elements still to be visited.
                        for (int i = ap_.moveIcon_.Size() - 1; 0 <= i; i--)
                        {
                            ObjectBase objectBase = (ObjectBase)ap_.moveIcon_.ElementAt(i);
                            if (objectBase.Process())
                            {
                                ap_.moveIcon_.RemoveElement(objectBase);
                            }
                        }
                        mainErrLine_ = 17;
                        // The car advances 3 per frame while actionState[3] is 0. From -60 it
                        // needs 117 frames to reach 291, which is at least 290, and then wraps to
                        // -60. Its animation counter cycles through 0 to 5.
                        if (ap_.player.actionState[3] == 0)
                        {
                            rescueCarPos_x_ += 3;
                            if (290 <= rescueCarPos_x_)
                            {
                                rescueCarPos_x_ = -60;
                            }
                            rescueCarAnimeCount_++;
                            if (5 < rescueCarAnimeCount_)
                            {
                                rescueCarAnimeCount_ = 0;
                            }
                        }
                        mainErrLine_ = 18;
                        // The room object list is fetched again after the handling above, and
                        // every object carrying an item_ has that item processed.
                        Vector allObj = ap_.GetRoomAllObj();
                        for (int i = 0; i < allObj.Size(); i++)
                        {
                            RoomObject roomObject = (RoomObject)allObj.ElementAt(i);
                            if (roomObject.item_ != null)
                            {
                                roomObject.item_.Process();
                            }
                        }
                        mainErrLine_ = 19;
                        mainErrLine_ = 20;
                        // lifeRhythmCount_ counts consecutive frames in which actionState[1] is 0,
                        // stateList[9] is 0 or 2, and the player human's animState_ is 8 to 11.
                        // Any other frame resets it to 0.
                        if (ap_.player.actionState[1] == 0)
                        {
                            if (ap_.player.stateList[9] == 0 || ap_.player.stateList[9] == 2)
                            {
                                Human playerHuman = ap_.GetPlayerHuman();
                                if (playerHuman.animState_ == 8 || playerHuman.animState_ == 9 || playerHuman.animState_ == 10 || playerHuman.animState_ == 11)
                                {
                                    lifeRhythmCount_++;
                                }
                                else
                                {
                                    lifeRhythmCount_ = 0;
                                }
                            }
                            else
                            {
                                lifeRhythmCount_ = 0;
                            }
                        }
                        else
                        {
                            lifeRhythmCount_ = 0;
                        }
                        mainErrLine_ = 21;
                        // This block runs only while stateList[14] is 0. Setting stateList[14] to
                        // 1 makes it fire at most once until that entry is cleared.
                        if (ap_.player.actionState[1] == 0 && ap_.player.stateList[14] == 0)
                        {
                            bool anyAssiMode = false;
                            int assistantNum = 0;
                            // The count starts at index 1, so element 0 of human_ is never counted
                            // as an assistant.
                            for (int i = 1; i < ap_.human_.Size(); i++)
                            {
                                Human human = (Human)ap_.human_.ElementAt(i);
                                if (human.GetDefType() == 1)
                                {
                                    assistantNum++;
                                    if (human.assiMode_ != 0)
                                    {
                                        anyAssiMode = true;
                                    }
                                }
                            }
                            // When assistants exist but none has a non-zero assiMode_, one human
                            // is drawn at random. Draws that give index 0 are repeated, so the
                            // chosen human can be any non-zero index, whatever its def type.
                            if (!anyAssiMode && assistantNum != 0)
                            {
                                ap_.player.stateList[14] = 1;
                                if (1 < ap_.human_.Size())
                                {
                                    Human pick = null;
                                    while (pick == null)
                                    {
                                        int index = CanvasEx.GetRandInt(gc_, ap_.human_.Size());
                                        if (index != 0)
                                        {
                                            pick = (Human)ap_.human_.ElementAt(index);
                                        }
                                    }
                                    pick.assiMode_ = 1;
                                }
                            }
                        }
                        mainErrLine_ = 22;
                    }
                    // Time advances in steps per frame: 1 by default, 2 when systemSettingInfo_[0]
                    // is 1, and 6 while the debug-fast key is held. Each step repeats the whole
                    // loop below.
                    int steps = 1;
                    if (ap_.systemSettingInfo_[0] == 1)
                    {
                        steps = 2;
                    }
                    if (Config.DEBUG_FAST && canvas_.CheckKeyState(16))
                    {
                        steps = 6;
                    }
                    if (Config.DEBUG)
                    {
                        // In debug builds, these keys raise or lower ap_.scale_ by one on every
                        // frame they are held.
                        if (canvas_.CheckKeyState(2))
                        {
                            SetScale(ap_.scale_ + 1);
                        }
                        if (canvas_.CheckKeyState(8))
                        {
                            SetScale(ap_.scale_ - 1);
                        }
                    }
                    for (int step = 0; step < steps; step++)
                    {
                        // The forward flags are cleared at the start of each step, so they only
                        // report what happened during that step.
                        ap_.player.forwardMinuteFlag_ = false;
                        ap_.player.forwardHourFlag_ = false;
                        ap_.player.forwardMinuteFlag2_ = false;
                        mainErrLine_ = 23;
                        // Player.TimeHourWidth is chosen before ForwardClock runs: 4 during a work
                        // window, 10 otherwise, 4 in sleep time, and 3 with debug flag 26 while
                        // actionState[1] is 0.
                        if (ap_.workWindow_ != null)
                        {
                            Player.TimeHourWidth = 4;
                            if (ap_.player.actionState[2] == 0)
                            {
                                mainErrLine_ = 24;
                                mainErrLine_ = 26;
                            }
                            mainErrLine_ = 27;
                            // A type-31 work window is processed once when actionState[3] is 0,
                            // then dropped, and the clock is resumed. Because the window is now
                            // null, the Process call at the end of the step is skipped.
                            if (ap_.workWindow_.GetWindowType() == 31)
                            {
                                mainErrLine_ = 28;
                                if (ap_.player.actionState[3] == 0)
                                {
                                    ap_.workWindow_.Process();
                                    ap_.workWindow_ = null;
                                    mainErrLine_ = 29;
                                    ap_.player.forwardClockFlag = true;
                                }
                                mainErrLine_ = 30;
                            }
                        }
                        else
                        {
                            mainErrLine_ = 31;
                            Player.TimeHourWidth = 10;
                            if (ap_.player.CheckSleepTime())
                            {
                                Player.TimeHourWidth = 4;
                            }
                            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(26) && ap_.player.actionState[1] == 0)
                            {
                                Player.TimeHourWidth = 3;
                            }
                            mainErrLine_ = 32;
                        }
                        // Without a work window, a human's comicAddParamObj_ is released once its
                        // Process returns true. Comics in state 1 or 12 get ParamPro only while
                        // actionState[1] is 0.
                        if (ap_.workWindow_ == null)
                        {
                            for (int i = 0; i < ap_.human_.Size(); i++)
                            {
                                Human human = (Human)ap_.human_.ElementAt(i);
                                if (human.comicAddParamObj_ != null && human.comicAddParamObj_.Process())
                                {
                                    human.comicAddParamObj_ = null;
                                }
                            }
                            if (ap_.player.actionState[1] == 0)
                            {
                                for (int i = 0; i < ap_.comicList_.Size(); i++)
                                {
                                    Comic comic = (Comic)ap_.comicList_.ElementAt(i);
                                    if (comic.comicState_ == 1 || comic.comicState_ == 12)
                                    {
                                        comic.ParamPro();
                                    }
                                }
                            }
                        }
                        // Humans, room objects and the clock only advance while forwardClockFlag
                        // is set. Every human gets FrmProcess and MoveProcess.
                        if (ap_.player.forwardClockFlag)
                        {
                            mainErrLine_ = 33;
                            bool holdClock = false;
                            for (int i = 0; i < ap_.human_.Size(); i++)
                            {
                                Human human = (Human)ap_.human_.ElementAt(i);
                                mainErrLine_ = 34;
                                human.FrmProcess();
                                mainErrLine_ = 35;
                                if (human.GetDefType() == 0)
                                {
                                    // holdClock takes the MoveProcess result of the last
                                    // def-type-0 human; a true value stops the clock for this
                                    // step.
                                    holdClock = human.MoveProcess();
                                }
                                else
                                {
                                    human.MoveProcess();
                                }
                            }
                            mainErrLine_ = 36;
                            Vector allObj = ap_.GetRoomAllObj();
                            for (int i = 0; i < allObj.Size(); i++)
                            {
                                RoomObject roomObject = (RoomObject)allObj.ElementAt(i);
                                roomObject.Process();
                            }
                            mainErrLine_ = 37;
                            // paramsDone turns false only when the last comic in state 1 or 12 is
                            // at full progress while some human still holds a comicAddParamObj_.
                            // For example, 30 of 30 periods gives 30 * 100 / 30 = 100, so the
                            // clock waits for those objects to finish.
                            bool paramsDone = true;
                            if (ap_.workWindow_ == null && ap_.player.actionState[1] == 0)
                            {
                                Comic drawing = null;
                                for (int i = 0; i < ap_.comicList_.Size(); i++)
                                {
                                    Comic comic = (Comic)ap_.comicList_.ElementAt(i);
                                    if (comic.comicState_ == 1 || comic.comicState_ == 12)
                                    {
                                        drawing = comic;
                                    }
                                }
                                if (drawing != null)
                                {
                                    int createNowPeriod_ = drawing.createNowPeriod_;
                                    int createEndPeriod_ = drawing.createEndPeriod_;
                                    int progress = createNowPeriod_ * 100 / createEndPeriod_;
                                    if (100 <= progress)
                                    {
                                        for (int i = 0; i < ap_.human_.Size(); i++)
                                        {
                                            Human human = (Human)ap_.human_.ElementAt(i);
                                            if (human.comicAddParamObj_ != null)
                                            {
                                                paramsDone = false;
                                            }
                                        }
                                    }
                                }
                            }
                            mainErrLine_ = 38;
                            // The clock advances only when no human holds it, params are done, and
                            // ForwardClock returns true. The player human's ForwardClockProcess
                            // then runs first. A true result from the scene's ForwardClockProcess
                            // ends the frame at once, skipping the remaining steps and the ranking
                            // update.
                            if (!holdClock && paramsDone && ap_.player.ForwardClock())
                            {
                                mainErrLine_ = 39;
                                Human playerHuman = ap_.GetPlayerHuman();
                                playerHuman.ForwardClockProcess();
                                if (ForwardClockProcess(step))
                                {
                                    return GetMyNum();
                                }
                                mainErrLine_ = 40;
                            }
                            mainErrLine_ = 41;
                            // Assistants, meaning def type 1, get ForwardClockProcess on every
                            // step with the flag set, whether or not the clock actually advanced.
                            if (ap_.workWindow_ == null)
                            {
                                for (int i = 0; i < ap_.human_.Size(); i++)
                                {
                                    Human human = (Human)ap_.human_.ElementAt(i);
                                    if (human.GetDefType() == 1)
                                    {
                                        human.ForwardClockProcess();
                                    }
                                }
                            }
                            mainErrLine_ = 42;
                        }
                        mainErrLine_ = 43;
                        // The step index is passed as true only on the second step (step == 1). A
                        // finished work window re-enables the clock.
                        if (ap_.workWindow_ != null && ap_.workWindow_.Process(step == 1))
                        {
                            ap_.workWindow_ = null;
                            ap_.player.forwardClockFlag = true;
                        }
                    }
                    mainErrLine_ = 44;
                    // maxMoney_ only ever rises, keeping the highest money seen. maxSaleNum_ takes
                    // the largest comicSaleAllNum_ of any comic.
                    if (ap_.player.netRank_.maxMoney_ < ap_.player.haveMoney)
                    {
                        ap_.player.netRank_.maxMoney_ = ap_.player.haveMoney;
                    }
                    if (0 < ap_.comicList_.Size())
                    {
                        for (int i = 0; i < ap_.comicList_.Size(); i++)
                        {
                            Comic comic = (Comic)ap_.comicList_.ElementAt(i);
                            if (ap_.player.netRank_.maxSaleNum_ < comic.comicSaleAllNum_)
                            {
                                ap_.player.netRank_.maxSaleNum_ = comic.comicSaleAllNum_;
                            }
                        }
                    }
                    ap_.player.netRank_.comicRank_ = ap_.player.comicRank_;
                    // Indices other than 0 are counted when openPlan_ is 0 and the plan's
                    // attribute_ is 0. With openPlan_ {0, 0, 1} and all attributes 0, only index 1
                    // counts, giving 1.
                    int openPlanNum = 0;
                    for (int i = 0; i < ap_.player.openPlan_.Length; i++)
                    {
                        if (i != 0 && ap_.player.openPlan_[i] == 0 && ap_.planData_[i].attribute_ == 0)
                        {
                            openPlanNum++;
                        }
                    }
                    ap_.player.netRank_.openPlanNum_ = openPlanNum;
                    // createComicNum_ is the createID_ of the last comic in the list, or 0 when
                    // the list is empty.
                    if (0 < ap_.comicList_.Size())
                    {
                        Comic comic = (Comic)ap_.comicList_.LastElement();
                        ap_.player.netRank_.createComicNum_ = comic.createID_;
                    }
                    else
                    {
                        ap_.player.netRank_.createComicNum_ = 0;
                    }
                    // winningBonus_ is the number of openTrophy_ entries equal to 0.
                    int trophyNum = 0;
                    for (int i = 0; i < ap_.player.openTrophy_.Length; i++)
                    {
                        if (ap_.player.openTrophy_[i] == 0)
                        {
                            trophyNum++;
                        }
                    }
                    ap_.player.netRank_.winningBonus_ = trophyNum;
                    // maxHaveMoney_ is kept as a high-water mark the same way as maxMoney_.
                    if (ap_.player.maxHaveMoney_ < ap_.player.haveMoney)
                    {
                        ap_.player.maxHaveMoney_ = ap_.player.haveMoney;
                    }
                    mainErrLine_ = 45;
                    // meetingProduction_ is reset every frame. The first comic in state 2, 19 or 9
                    // sets it to 2, records its list index in meetingProductionType_, and cancels
                    // any reader production. After the decrement, ProMeeting therefore sees 1 on
                    // every frame such a comic exists.
                    meetingProduction_ = -1;
                    for (int i = 0; i < ap_.comicList_.Size(); i++)
                    {
                        Comic comic = (Comic)ap_.comicList_.ElementAt(i);
                        if (comic.comicState_ == 2 || comic.comicState_ == 19 || comic.comicState_ == 9)
                        {
                            meetingProduction_ = 2;
                            meetingProductionType_ = i;
                            readingProduction_ = -1;
                            break;
                        }
                    }
                    if (meetingProduction_ >= 0)
                    {
                        meetingProduction_--;
                        ProMeeting();
                    }
                    // readingProduction_ counts down by one per frame while it is non-negative,
                    // with ProReader called each time. A start value of 2 gives three calls,
                    // leaving 1, 0 and -1.
                    if (readingProduction_ >= 0)
                    {
                        readingProduction_--;
                        ProReader();
                    }
                    mainErrLine_ = 46;
                }
                else if (proState_ == 1 && ProQualityUp())
                {
                    proState_ = 0;
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged rather than rethrown, so the frame still returns
                // normally. Changes made before the throw stay applied.
                Log.Info("main err=" + mainErrLine_, null);
                Log.Info(ex);
            }
            return GetMyNum();
        }
    }
}
