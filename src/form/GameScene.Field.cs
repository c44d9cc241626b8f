/*
 * Draws the isometric room field for one frame with ap_.mainCamera_ active. Room floors and their
 * edge pieces are painted first. Walls, deferred room objects, trays and humans are then entered
 * into ap_'s z-sort list through InsertGameObject, each as a kind code plus an index. After
 * ap_.Zsort, the list is replayed in sorted order, so later entries cover earlier ones. Overlays
 * follow: sleep panels, the selection balloon, desk icons, cursors, level-up marks, comic progress
 * bars and a catch-all touch area. errLine_ records how far the method got, which _draw logs if
 * DrawField throws.
 */
using System;
using java.util;
using main;
using mySystem.lib.geom;
using mySystem.lib.graphics;
using mySystem.ui;
using objects;
using resource;
using script;
using bririlin.unity.surface;
using bririlin.unity.ui;

using Graphics = bririlin.unity.ui.Graphics;

namespace form
{
    /**
     * ゲームのメインの描画を行うクラスです。
     */
    public partial class GameScene : MyFormBase
    {
        /**
         * 背景の床などのフィールドオブジェクトを描画します。
         * 
         * @param g グラフィッククラス
         */
        void DrawField(Graphics g) {
            // カメラの設定
            GraphicsEx.SetCamera(ap_.mainCamera_);
            // SetCamera only selects ap_.mainCamera_, and UseCamera turns it on. Every draw until
            // the UnuseCamera call at the end goes through that camera.
            GraphicsEx.UseCamera();

            // zsortのリストのクリア
            ap_.ZSortListClear();

            // ルームの描画
            for (int i = 0; i < ap_.room_.Length; i++) {
                // i walks the rows of ap_.room_ and j walks the columns; null cells are skipped
                // throughout this method.
                for (int j = 0; j < ap_.room_[i].Length; j++) {
                    if (ap_.room_[i][j] != null) {
                        // Isometric placement: a column step moves 94 right and 47 down, and a row
                        // step moves 94 left and 47 down plus a further 32 left and 16 down. For
                        // example, i=1, j=0 gives wx = -94 - 32 = -126 and wy = 47 + 16 = 63,
                        // while i=0, j=1 gives wx = 94 and wy = 47.
                        int wx = j * 94 - i * 94;
                        int wy = i * 47 + j * 47;
                        wx -= i * 32;
                        wy += i * 16;
                        // The walls are drawn here with true as the second argument. The z-sorted
                        // pass below calls DrawWallTop and DrawWallLeft again on the same rooms
                        // with false.
                        ap_.room_[i][j].DrawWallTop(g, true);
                        ap_.room_[i][j].DrawWallLeft(g, true);
                        ap_.room_[i][j].Draw(g, wx, wy);

                        // A floorType_ of -1 gets no edge pieces. A neighbour with -1 counts the
                        // same as a missing neighbour when deciding whether an edge shows.
                        if (ap_.room_[i][j].floorType_ != -1) {
                            // 右角の木をかたどったところの床を描画
                            bool flag = false;
                            // The right-hand edge piece is drawn when this cell is the last column
                            // of its row, or when the next column is null or floorless. For
                            // example, in a row of three rooms, j=2 always gets the edge.
                            if (j == ap_.room_[i].Length - 1 && ap_.room_[i][j] != null) {
                                flag = true;
                            }
                            else if (j + 1 <= ap_.room_[i].Length - 1
                                    && (ap_.room_[i][j + 1] == null || ap_.room_[i][j + 1].floorType_ == -1)) {
                                flag = true;
                            }
                            if (flag) {
                                // The piece is placed one column step (94, 47) away from the cell
                                // origin, using a region of floor-set image 3.
                                GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(3), wx + 94, wy + 47,
                                        94, 0, 126, 81);
                            }

                            // 左角の木をかたどったところの床を描画
                            flag = false;
                            // The same test runs along the other axis for the lower-left edge: the
                            // last row, or a next row that is null or floorless at this column.
                            if (i == ap_.room_.Length - 1 && ap_.room_[i][j] != null) {
                                flag = true;  
                            }
                            else if (i + 1 <= ap_.room_.Length - 1
                                    && (ap_.room_[i + 1][j] == null || ap_.room_[i + 1][j].floorType_ == -1)) {
                                flag = true;    
                            }
                            if (flag) {
                                // This edge uses a different region of the same floor-set image,
                                // placed 63 pixels below the cell origin.
                                GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(3), wx, wy + 63, 0, 16, 94,
                                        65);
                            }
                        }
                    }
                }
            }

            // Checkpoint 1: all floors and floor edges are done.
            errLine_ = 1;

            // dotList only collects debug marker lines, and only while DEBUG_INFO and debug flag
            // 20 are on. They are drawn near the end of the method.
            Vector dotList = new Vector();
            // drawStack keeps the room objects whose drawing waits for the z-sort. An object's
            // index in it is the id stored with sort kind 5.
            Vector drawStack = new Vector();
            // mainCurPos_ is in 4096-per-pixel units, so it is divided down to pixels before being
            // mapped to a room cell. roomPos may be null and is checked before use.
            Vector2D roomPos = ap_.GetRoomArrayPos(ap_.mainCurPos_.x / 4096, ap_.mainCurPos_.y / 4096);

            // z-sortで壁を描画する位置を設定
            for (int i = 0; i < ap_.room_.Length; i++) {
                for (int j = 0; j < ap_.room_[i].Length; j++) {
                    if (ap_.room_[i][j] != null) {
                        // Row and column are packed as i*1000 + j, and the sorted pass unpacks
                        // them with /1000 and %1000. For example, row 2 column 5 becomes 2005 and
                        // decodes back to 2 and 5. This only works while a row has fewer than 1000
                        // columns.
                        int zIndex = i * 1000 + j;
                        bool movePlayerPosWall = true;
                        // With systemSettingInfo_[8] set to 1, the cell one column right of the
                        // cursor's room, in the same row, gets none of its four wall entries.
                        if (roomPos != null && ap_.systemSettingInfo_[8] == 1) {
                            // 左壁
                            if (roomPos.x + 1 == j && roomPos.y == i) {
                                movePlayerPosWall = false;
                            }
                        }
                        // With systemSettingInfo_[8] set to 2, no cell enters any wall into the
                        // sort.
                        if (ap_.systemSettingInfo_[8] != 2 && movePlayerPosWall) {
                            // 左壁
                            MySprite wSt = Room.wallLeftList[ap_.room_[i][j].wallLeft_];
                            // Each wall enters the sort twice, at one quarter and three quarters
                            // of its sprite width. The left wall uses kinds 4 and 3 and the top
                            // wall uses kinds 1 and 2, and the sorted pass turns each kind into a
                            // different wall draw call.
                            int wx = ap_.room_[i][j].pos_.x + wSt.x + wSt.w / 4;
                            // The constant offsets add up to 68, so this sort point sits 68 pixels
                            // below the wall sprite's top.
                            int wy = ap_.room_[i][j].pos_.y + wSt.y + 63 + 15 - 5 - 5 - 10 + 10
                            ;
                            ap_.InsertGameObject(4, zIndex, wx, wy);
                            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                                dotList
                                        .AddElement(new Line(wx, wy, wx, ap_.room_[i][j].pos_.y + wSt.y + 10 + 5 + 5,
                                               Graphics.GetColorOfRGB(255, 0, 0)));
                            }
                            wx = ap_.room_[i][j].pos_.x + wSt.x + wSt.w * 3 / 4;
                            // Here the offsets add up to 56, so the right quarter of the left wall
                            // sorts 12 pixels higher than its left quarter.
                            wy = ap_.room_[i][j].pos_.y + wSt.y + 63 - 5 - 5 - 10 + 3 + 10;
                            ap_.InsertGameObject(3, zIndex, wx, wy);
                            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                                dotList.AddElement(new Line(wx, wy, wx, ap_.room_[i][j].pos_.y + wSt.y + 10, Graphics.GetColorOfRGB(
                                                255, 0, 0)));
                            }

                            // 上壁
                            wSt = Room.wallTopList[ap_.room_[i][j].wallTop_];
                            wx = ap_.room_[i][j].pos_.x + wSt.x + wSt.w / 4;
                            // The offsets add up to 54 for the left quarter of the top wall.
                            wy = ap_.room_[i][j].pos_.y + wSt.y + 58 - 4 - 4 - 3 - 3 + 10;
                            ap_.InsertGameObject(1, zIndex, wx, wy);
                            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                                dotList
                                        .AddElement(new Line(wx, wy, wx, ap_.room_[i][j].pos_.y + wSt.y + 10,
                                               Graphics.GetColorOfRGB(255, 0, 0)));
                            }
                            wx = ap_.room_[i][j].pos_.x + wSt.x + wSt.w * 3 / 4;
                            // The offsets add up to 65 for the right quarter of the top wall, 11
                            // below its left quarter.
                            wy = ap_.room_[i][j].pos_.y + wSt.y + 58 + 21 - 4 - 4 - 10 - 3 - 3 + 10;
                            ap_.InsertGameObject(2, zIndex, wx, wy);
                            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                                dotList
                                        .AddElement(new Line(wx, wy, wx, ap_.room_[i][j].pos_.y + wSt.y + 10 + 5 + 5,
                                               Graphics.GetColorOfRGB(255, 0, 0)));
                            }
                        }

                        // オブジェクトの描画(z-sortするものはz-sort対象に入れる)
                        if (ap_.room_[i][j].obj_ != null) {
                            for (int k = 0; k < ap_.room_[i][j].obj_.Length; k++) {
                                RoomObject obj = ap_.room_[i][j].obj_[k];
                                // An object is deferred to the sort when its defType isn't 7 and
                                // its objType_ isn't 0, or whenever its defType is 5. For example,
                                // defType 5 with objType_ 0 is deferred, while any defType 7
                                // object is drawn at once.
                                if ((obj.defType != 7 && obj.objType_ != 0) || obj.defType == 5) {
                                    drawStack.AddElement(ap_.room_[i][j].obj_[k]);
                                }
                                else {
                                    // Objects drawn here are painted before the sorted pass, so
                                    // every sorted entry covers them.
                                    ap_.room_[i][j].obj_[k].Draw(g);
                                }
                            }
                        }
                    }
                }
            }

            // Checkpoint 2: walls are entered and non-sorted objects are drawn.
            errLine_ = 2;

            // z-sortの描画を行うオブジェクトを登録する
            for (int i = 0; i < drawStack.Size(); i++) {
                RoomObject obj = (RoomObject) drawStack.ElementAt(i);
                MySprite sprite = null;
                // ここで画像データ取得
                if (obj.defType == 2) {
                    sprite = RoomObject.itemDrawInfo[obj.objType_][obj.angle_];
                }
                else if (obj.defType == 4) {
                    sprite = RoomObject.roomDrawInfo[obj.objType_];
                }
                else {
                    sprite = RoomObject.objList[obj.defType][obj.objType_][obj.animCount.GetPassCount()];
                }
                // The sort point starts at the horizontal centre and 85% down the sprite, then
                // shifts by defType. For example, a 60x100 sprite gives wide 30 and height 85,
                // which becomes 70 for defType 4 and 81 for defType 0.
                int height = sprite.h * 85 / 100;
                int wide = sprite.w / 2;

                if (obj.defType == 4) {
                    height -= 15;
                }
                if (obj.defType == 1) {
                    // For defType 1 the height is replaced outright: half the sprite plus 2 minus
                    // 15. A 100-high sprite gives 37, or 52 when stateList[11] is 2.
                    height = sprite.h * 50 / 100 + 2 - 15;
                    if (ap_.player.stateList[11] == 2) {
                        height += 15;
                    }
                }
                if (obj.defType == 0) {
                    height -= 4;
                }

                // 椅子のz-sortのオフセット
                if (obj.defType == 3) {
                    // Chairs add the second element of their own chair offset to the sort height.
                    height = height + obj.GetChairOffset()[1];
                }

                // TVとリサイクル
                if (obj.defType == 5) {
                    // For defType 5 the sort point is the sprite's left edge, and with angle_ 1 it
                    // is 15 pixels lower.
                    wide = 0;
                    if (obj.angle_ == 1) {
                        height += 15;
                    }
                }

                // The final sort point adds the object's position, the sprite's own offset and the
                // adjustments above.
                int x = obj.pos_.x + sprite.x + wide;
                int y = obj.pos_.y + sprite.y + height;

                // ゲーム中オブジェクトステータスにオブジェクトを登録
                ap_.InsertGameObject(5, i, x, y);

                if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                    // Green debug line from the sort point up to the sprite top.
                    dotList.AddElement(new Line(x, y, x, obj.pos_.y + sprite.y, Graphics
                                    .GetColorOfRGB(0, 255, 0)));
                }
            }

            // ごみ箱の描画
            if (ap_.player.stateList[11] < 2) {
                // Trays are handled only while stateList[11] is below 2.
                MySprite[][] trash = RoomObject.objList[6];
                for (int i = 0; i < trash.Length; i++) {
                    // With stateList[11] at 0 all trays are used. With 1, every tray except index
                    // 3 is used.
                    if (ap_.player.stateList[11] == 0
                            || (ap_.player.stateList[11] == 1 && (i != 3))) {
                        // Tray 3 is drawn at once instead of being sorted. With stateList[11] at 0
                        // it moves by (-94, -47), one column step back.
                        if (i == 3) {
                            MySprite trayRobotSt = RoomObject.objList[6][i][0];
                            int offsetX = 0;
                            int offsetY = 0;
                            if (ap_.player.stateList[11] == 0) {
                                offsetX = -94;
                                offsetY = -47;
                            }

                            int wx = 0 + offsetX;
                            int wy = 0 + offsetY;
                            int type = 15;
                            GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(type), trayRobotSt
                                    , wx, wy + 3);

                        } 
                        else {
                            // Every other tray is sorted at its horizontal centre, 85% of its
                            // height plus 2, as kind 6 with its tray index as id.
                            int height = trash[i][0].h * 85 / 100 + 2;
                            int wide = trash[i][0].w / 2;

                            int x = trash[i][0].x + trash[i][0].x + wide;
                            int y = trash[i][0].y + trash[i][0].y + height;
                            // ゲーム中オブジェクトステータスにオブジェクトを登録
                            ap_.InsertGameObject(6, i, x, y);
                        }

                    }
                }
            }

            // Checkpoint 3: objects and trays are entered.
            errLine_ = 3;

            // 人間の描画リストへ登録(都合があるので人間は最後)
            for (int i = 0; i < ap_.human_.Size(); i++) {
                Human human = (Human) ap_.human_.ElementAt(i);

                // セリフを出す位置は現在の状態によって変更する
                int xx = human.pos_.x / 4096;
                int yy = human.pos_.y / 4096;
                if (human.moveScrNum_ == 0) {
                    xx = human.drawPos_.x;
                    yy = human.drawPos_.y;
                }

                Vector2D pos = human.GetPos();
                xx = pos.x / 4096;
                yy = pos.y / 4096;

                // Human sort points sit 12 right of and 42 below the GetPos position in pixels.
                // For example, pos.y 409600 gives yy 100 and y 142.
                int x = xx + 12;
                int y = yy + 33 + 3 + 2 + 2 + 2;
                // animState_ 9 sorts 13 pixels lower still, 155 in that example.
                if (human.animState_ == 9) {
                    // この絵のみ人間の脚の部分隠さなければならないので、細工
                    y += 13;
                }

                // Kind 0 carries the index into ap_.human_, which the sorted pass reads back.
                ap_.InsertGameObject(0, i, x, y);
                if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                    // Blue debug line from the human's sort point up to its position.
                    dotList.AddElement(new Line(x, y, x, yy, Graphics.GetColorOfRGB(0, 0, 255)));
                }
            }

            // Checkpoint 4: every entry is in the list and sorting follows.
            errLine_ = 4;

            // z-sort対象の描画
            ap_.Zsort();

            int wallCount = 0;
            // The locked human is remembered during the sorted pass so its balloon can be drawn
            // afterwards, above every sorted entry.
            Human lockHuman = null;
            // Each ZSortList entry is {kind, id}. The id is a human index for kind 0, a packed
            // cell for kinds 1 to 4, a drawStack index for kind 5 and a tray index for kind 6.
            for (int i = 0; i < ap_.ZSortList.Length; i++) {
                int[] info = ap_.ZSortList[i];
                switch (info[0]) {
                    case 0: // human
                        Human human = (Human) ap_.human_.ElementAt(info[1]);
                        // A human draws in its locked form only when its index matches
                        // curLockHumanIndex_.
                        human.Draw(g, ap_.curLockHumanIndex_ == info[1], curLockHumanTime_);

                        // 選択時のみキャラの上に吹き出しの追加
                        if (ap_.curLockHumanIndex_ == info[1]) {
                            lockHuman = human;
                        }
                        break;

                    case 3: // wallLeft その2 z-sort上の描画プライオリティ上の関係でここに配置、はじめの描画はzIndexで上に持ってくる
                        // ここは壁の上の壁の剥がれにかかる飾りを一番下の壁の上にあらかじめ描画しておく
                        int leftRow2 = info[1] / 1000;
                        // The packed row*1000+col id is split back into the cell it came from.
                        int leftCol2 = info[1] % 1000;
                        ap_.room_[leftRow2][leftCol2].DrawWallLeft(g, false, true);
                        break;

                    case 4: // wallLeft その1
                        // ここは壁の上の壁の剥がれにかかる飾りを一番下の壁の上にあらかじめ描画しておく
                        int leftRow = info[1] / 1000;
                        int leftCol = info[1] % 1000;
                        ap_.room_[leftRow][leftCol].DrawWallLeft(g, false, false);
                        break;

                    case 1: // wallTop その1
                        int topRow = info[1] / 1000;
                        int topCol = info[1] % 1000;
                        // wallCount is raised only when DrawWallTop returns true.
                        if (ap_.room_[topRow][topCol].DrawWallTop(g, false, true)) {
                            wallCount++;
                        }
                        break;

                    case 2: // wallTop その2
                        int topRow2 = info[1] / 1000;
                        int topCol2 = info[1] % 1000;
                        if (ap_.room_[topRow2][topCol2].DrawWallTop(g, false, false)) {
                            wallCount++;
                        }
                        break;

                    case 5: // object
                        RoomObject roomObj = (RoomObject) drawStack.ElementAt(info[1]);
                        roomObj.Draw(g);
                        break;

                    case 6: // トレイの描画
                        // Sorted trays use the first frame of their objList[6] entry. They get the
                        // same (-94, -47) shift as tray 3 when stateList[11] is 0.
                        MySprite trashSt = RoomObject.objList[6][info[1]][0];
                        int offsetX = 0;
                        int offsetY = 0;
                        if (ap_.player.stateList[11] == 0) {
                            offsetX = -94;
                            offsetY = -47;
                        }

                        int wx = trashSt.x + offsetX;
                        int wy = trashSt.y + offsetY;
                        int type = 15;
                        GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(type), trashSt, wx, wy + 3);
                        break;
                }
            }
            
            // 寝てる時のの描画に使用する情報
            errLine_ = 5;
            // The sleep overlays below need both actionState[2] and actionState[3] at 1.
            Human player = ap_.GetPlayerHuman();
            if (ap_.player.actionState[2] == 1 && ap_.player.actionState[3] == 1) {
                // The bed animation is drawn while the player's actionState is 2 or its animState_
                // is 12. The loop takes the last defType 1 object found in room 2.
                if (player.actionState == 2 || player.animState_ == 12) {
                    Room room = ap_.GetRoom(2);
                    RoomObject obj = null;
                    for (int i = 0; i < room.obj_.Length; i++) {
                        if (room.obj_[i].defType == 1) {
                            obj = room.obj_[i];
                        }
                    }

                    int px = player.drawPos_.x;
                    int py = player.drawPos_.y;
                    // sleepAnimCount is advanced in a loop bounded by the last frame index of that
                    // bed's animation, and its pass count then picks the frame drawn at the
                    // player's drawPos_.
                    player.sleepAnimCount.CountTypePassCountLoop(false, RoomObject.bedAnimeList[obj.objType_].Length - 1);
                    MySprite mySprite = RoomObject.bedAnimeList[obj.objType_][player.sleepAnimCount.GetPassCount()];
                    GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(mySprite.imageID), mySprite, px, py);

                    // 基礎パラメータ表示
                    int wx = px - 5 + 20 + 10;
                    int wy = py - 30 - 30 + 10 + 10;
                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), wx, wy, 25, 129, 80, 30);
                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(53), wx + 22 - 1, wy - 1 - 3);
                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(1), wx + 35, wy + 11, 101, 55, 5, 10);

                    int[] allParams = ap_.player.GetTotalParam();
                    int paramVal = allParams[0];
                    // physicalPoint_ is shown divided by 10, so 835 shows as 83. The first total
                    // parameter is shown to its right.
                    int physicalVal = ap_.player.physicalPoint_ / 10;
                    AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + physicalVal, wx + 34, wy + 10, 1, 54, 10, 12, 0, 4);
                    AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + paramVal, wx + 71, wy + 10, 1, 54, 10, 12, 0, 4);
                }
                // The dream recovery panel is drawn above the same bed while dreamingRecoverId_ is
                // positive. Here a missing bed is checked and skips the panel.
                if (ap_.player.dreamingRecoverId_ > 0) {
                    Room room = ap_.GetRoom(2);
                    RoomObject obj = null;
                    for (int i = 0; i < room.obj_.Length; i++) {
                        if (room.obj_[i].defType == 1) {
                            obj = room.obj_[i];
                        }
                    }

                    if (obj != null) {
                        int px = obj.pos_.x;
                        int py = obj.pos_.y - 80;
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(168), px, py);

                        String t = null;
                        // Each dreamingRecoverData_ row holds the text at index 1 and the amount
                        // at index 0.
                        t = (String) ap_.player.dreamingRecoverData_[ap_.player.dreamingRecoverId_][1];
                        g.SetColor(GraphicsEx.DEFAULT_COLOR_BLACK);
                        // The text coordinates have the graphics origin added, while the images
                        // around it are given without it.
                        GraphicsEx.DrawStringEx(g, t, px + 55 - 1 + g.GetOriginX(), py + 21 + g.GetOriginY(), 2);

                        int addVal = (int) ap_.player.dreamingRecoverData_[ap_.player.dreamingRecoverId_][0];
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(53), px + 12 - 1, py + 28 - 2);
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(169), px + 70, py + 28);
                        AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + addVal, px + 65, py + 28, 1, 54, 10, 12, 0, 4);
                    }
                }
            }

            // The selection balloon, desk icons and cursors are only drawn when stateList[11] is
            // non-zero.
            if (ap_.player.stateList[11] != 0) {
                // 選択吹き出しの描画
                if (lockHuman != null && curLockHumanTime_ != 0 && curLockHumanTime_ < 60) {
                    int addy = lockHuman.pos_.y;
                    // 57344 is 14 pixels in 4096 units. With the later -16 + 70 - 20, the balloon
                    // lands 20 pixels below the human: pos_.y 409600 draws at y 120.
                    addy -= 57344;

                    if (curLockHumanTime_ < 30 || ((Human) lockHuman).GetDefType() == 1) {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), lockHuman.pos_.x / 4096 - 10, addy / 4096 - 16 + 70 - 20, 72,
                                169, 45, 12);
                    }
                    else {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), lockHuman.pos_.x / 4096 - 30, addy / 4096 - 16 + 70 - 20, 49,
                                150, 93, 15);
                    }
                }

                // With cameraMode_ 1, desk icons and cursors are not drawn.
                if (ap_.cameraMode_ != 1) {
                    // 机の時のアイコンの描画
                    if (selectDesk_ != null) {
                        // The touch areas below are given x minus originX and y plus originY,
                        // while the icons use the raw positions.
                        int originX = g.GetOriginX();
                        int originY = g.GetOriginY();

                        MySprite dSt = RoomObject.objList[selectDesk_.defType][selectDesk_.objType_][selectDesk_.animCount.GetPassCount()];
                        // int.MinValue in deskRegistNum_ means nothing is registered, so icon 114
                        // and touch id 65563 appear only otherwise.
                        if (selectDesk_.deskRegistNum_ != int.MinValue) {
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(114), selectDesk_.pos_.x + dSt.x - 5, selectDesk_.pos_.y
                                    + dSt.y + 70 - 30);
                            AddTouchListExScale(4, selectDesk_.pos_.x + dSt.x - 5 - originX, 
                                    selectDesk_.pos_.y + dSt.y + 70 - 30 + originY, 32, 32, 65563, null);
                        }

                        Human playerHum = ap_.GetPlayerHuman();
                        // The second icon needs deskRegistNum_ at exactly int.MaxValue, a player
                        // not lying down and a time outside sleep time. It is placed 40 pixels
                        // right of the first.
                        if (selectDesk_.deskRegistNum_ == int.MaxValue && !playerHum.GetSleepDown() && !ap_.player.CheckSleepTime()) {
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(170), selectDesk_.pos_.x + dSt.x + 40, selectDesk_.pos_.y
                                    + dSt.y + 70 - 30);
                            AddTouchListExScale(4, selectDesk_.pos_.x + dSt.x - originX + 40, 
                                    selectDesk_.pos_.y + dSt.y + 70 - 30 + originY, 32, 32, 65564, null);
                        }
                    }

                    // カーソルの設定
                    if (ap_.subEvent.Size() == 0 && cursorInvisibleCount_ < 32) {
                        bool flag = false;
                        // 移動のカーソルの描画
                        if (ap_.curLockHumanIndex_ != int.MinValue) {
                            flag = true;
                            Human lHuman = (Human) ap_.human_.ElementAt(ap_.curLockHumanIndex_);
                            if (lHuman.moveWait_ <= 0) {
                                Vector2D pos = lHuman.GetPos();
                                GraphicsEx.DrawImageEx(g, ap_.getFloorSetImg().GetImg(6), pos.x / 4096,
                                        pos.y / 4096 + 35
                                        , 115, 50, 30, 13);
                            }
                        }

                        // オブジェクトの方の描画
                        if (!flag && selectObject_ != null) {
                            selectObject_.Draw(g, true);
                        }
                    }
                }
            }

            // Checkpoint 6: the selection overlays are done.
            errLine_ = 6;

            // 机経験値の計算
            drawStack = ap_.GetRoomAllObj();
            for (int i = 0; i < drawStack.Size(); i++) {
                RoomObject obj = (RoomObject) drawStack.ElementAt(i);
                // objType_ 0 of defType 2 and 4 gets image 178, raised and lowered by
                // arrowMoveCount2_/20 pixels. For example, 60 moves it down 3, and each type uses
                // its own x and y offset.
                if ((obj.defType == 2 && obj.objType_ == 0)
                        || (obj.defType == 4 && obj.objType_ == 0)) {
                    if (obj.defType == 2) {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(178), obj.pos_.x + 16, obj.pos_.y - 18
                                + arrowMoveCount2_ / 20);
                    } 
                    else {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(178), obj.pos_.x + 52, obj.pos_.y - 24
                                + arrowMoveCount2_ / 20);
                    }
                }

                // 机のレベルアップボタンの表示
                if (obj.defType == 2 || obj.defType == 4) {
                    // The level-up mark shows when Lv is still below the LvUpScr_ length and that
                    // level's first requirement is at most materMaxExpCount_. The length test runs
                    // first, so LvUpScr_[Lv] is never read past its end.
                    ObjectData objData = AppData.GetInstance().objData_[obj.defType][obj.objType_];
                    if (objData.Lv < objData.LvUpScr_.Length && objData.LvUpScr_[objData.Lv][0] <= objData.materMaxExpCount_) {
                        EventWindow ew = null;
                        if (ap_.subEvent.Size() > 0) {
                            ew = (EventWindow) ap_.subEvent.FirstElement();
                        }
                        // The mark is hidden while the top sub-event is a talk window.
                        if (!(ew != null && ew.GetWindowType() == EventWindow.TYPE_TALK)) {
                            // 机のみ別の調整(現状横幅調整しか行っていない
                            if (obj.angle_ == 1) {
                                GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(177), obj.pos_.x + 22, obj.pos_.y - 32);
                            }
                            else {
                                GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(177), obj.pos_.x + 9, obj.pos_.y - 32);
                            }
                        }
                    }
                }

                // A held item draws with no extra argument when watchPlayerFlag_ is 1, and with
                // -15 otherwise.
                if (obj.item_ != null) {
                    if (obj.watchPlayerFlag_ == 1) {
                        obj.item_.Draw(g);
                    }
                    else {
                        obj.item_.Draw(g, -15);
                    }
                }

                // watchPlayerFlag_ 0 adds a mark from image 2. It is sized from the type's first
                // sprite and sits at half width minus 15 for angle_ 1 or minus 21 otherwise, and
                // at half height minus 33.
                if (obj.watchPlayerFlag_ == 0) {
                    MySprite sprite = null;
                    // ここで画像データ取得
                    if (obj.defType == 2) {
                        sprite = RoomObject.itemDrawInfo[0][0];
                    }
                    else if (obj.defType == 4) {
                        sprite = RoomObject.roomDrawInfo[0];
                    }
                    else {
                        sprite = RoomObject.objList[obj.defType][0][0];
                    }

                    if (obj.angle_ == 1) {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), obj.pos_.x + sprite.w / 2 - 5 - 5 - 3 - 2, obj.pos_.y
                                + sprite.h / 2 - 36 + 3, 153, 2, 29, 13);
                    }
                    else {
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(2), obj.pos_.x + sprite.w / 2 - 5 - 5 - 3 - 8, obj.pos_.y
                                + sprite.h / 2 - 36 + 3, 153, 2, 29, 13);
                    }
                }
            }

            // Checkpoint 7: per-object marks are done.
            errLine_ = 7;

            // Move icons are drawn from last to first, so the first entries of moveIcon_ end up on
            // top.
            for (int i = ap_.moveIcon_.Size() - 1; 0 <= i; i--) {
                ObjectBase ob = (ObjectBase) ap_.moveIcon_.ElementAt(i);
                ob.Draw(g);
            }

            // 人間の表示(オブジェクトのみの表示)
            for (int i = 0; i < ap_.human_.Size(); i++) {
                Human human = (Human) ap_.human_.ElementAt(i);
                // comicAddParamObj_ is drawn only for humans that have one.
                if (human.comicAddParamObj_ != null) {
                    human.comicAddParamObj_.Draw(g);
                }
            }

            // The level gauge shows above humans in actionState 6 with balloonLife_ at -60 or less
            // and commonStep_ 3, and only while actionState[2] and [3] are both 1.
            if (ap_.player.actionState[2] == 1 && ap_.player.actionState[3] == 1) {
                // レベルアップ前の人間の上にレベルの表示
                for (int i = 0; i < ap_.human_.Size(); i++) {
                    Human human = (Human) ap_.human_.ElementAt(i);
                    if (human.actionState == 6 && human.balloonLife_ <= -60
                            && human.commonStep_ == 3) {
                        RoomObject obj = ap_.GetRoomObj(human.watchObjRoomPos_.x, human.watchObjRoomPos_.y, human.watchObjIndex_);
                        // The time spent on the watched object is measured against a fixed maximum
                        // of 600.
                        int lifeVal = human.watchItemTime_[obj.defType][obj.objType_];
                        int maxLifeVal = 600;

                        // 教える前の人間の の部分の表示
                        int checkVal = lifeVal * 100 / maxLifeVal;
                        // The percentage is scaled to a bar of at most 45 pixels. For example,
                        // lifeVal 300 gives 50% and a 22-pixel bar.
                        checkVal = checkVal * (50 - 5) / 100;
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(93), human.pos_.x / 4096 - 10, human.pos_.y
                                / 4096 - 20 - 13, 0, 22, 50, 22);
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(93), human.pos_.x / 4096 + 2
                                - 10, human.pos_.y / 4096 + 14
                                - 20 - 13, 52, 36, checkVal, 3);

                        int wx = human.pos_.x / 4096 - 10;
                        int wy = human.pos_.y / 4096 - 20 - 10;
                        ObjectData objData = ap_.objData_[obj.defType][obj.objType_];
                        // When Lv+1 exceeds the LvUpScr_ length and objType_ isn't 0, a fixed
                        // image replaces the number. Otherwise Lv+1 is drawn; the summed offsets
                        // put the image at (wx+35, wy+2).
                        if (objData.LvUpScr_.Length < objData.Lv + 1 && obj.objType_ != 0) {
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), wx + 40 - 10 + 5 + 2 - 1 - 2 + 1, wy + 2 - 4 + 2 - 1
                                    + 2 - 1 + 1 + 1, 133, 162, 20, 8);
                        }
                        else {
                            AppData.DrawNumImage(g, ap_.commonImg.GetImg(1), "" + (objData.Lv + 1), wx + 41 - 4 + 1, wy - 3 + 2 + 1, 1, 137, 7, 9, 0, 2);
                        }
                    }
                }
            }

            // Checkpoint 8: human overlays are done, and the debug lines come next.
            errLine_ = 8;

            // 特徴座標の描画(デバック)
            if (AppData.DEBUG_INFO && AppData.GetDebugFlag(20)) {
                // Each line then sets its own colour before drawing, so the starting blue is
                // replaced.
                g.SetColor(0, 0, 255);
                for (int i = 0; i < dotList.Size(); i++) {
                    Line line = (Line) dotList.ElementAt(i);
                    g.SetColor(line.color);
                    GraphicsEx.DrawLineEx(g, line);
                }
            }

            // Checkpoint 88: the player's status icons follow.
            errLine_ = 88;

            // 人間のステータスの表示(ハート、汗、睡眠)
            if (ap_.player.actionState[1] == 0) {
                // The status icon needs actionState[1] at 0, stateList[9] at 0 or 2, and
                // animState_ between 8 and 11. Only sx differs between the two stateList[9]
                // values, 146 or 162.
                Human hum = ap_.GetPlayerHuman();
                if (ap_.player.stateList[9] == 0 || ap_.player.stateList[9] == 2) {
                    if (hum.animState_ == 8 || hum.animState_ == 9
                            || hum.animState_ == 10 || hum.animState_ == 11) {
                        Vector2D hpos = hum.pos_;
                        int sy = 59;
                        int sx = 146;
                        if (ap_.player.stateList[9] == 2) {
                            sy = 59;
                            sx = 162;
                        }
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), hpos.x / 4096 - 8, hpos.y / 4096 + 40 - 3
                                + 2, sy, sx, 49, 16);
                    }
                }
            }

            if (ap_.player.actionState[1] == 0) {
                int val = -1;
                Comic comic = null;
                // createType_ 2 reads the comic at serialIndex_. Any other type reads the last
                // comic in comicList_.
                if (ap_.player.createType_ == 2) {
                    comic = ap_.GetComic(ap_.player.serialIndex_);
                }
                else {
                    comic = (Comic) ap_.comicList_.LastElement();
                }

                Human hum = ap_.GetPlayerHuman();
                if (hum.animState_ == 8 || hum.animState_ == 9
                        || hum.animState_ == 10 || hum.animState_ == 11) {
                    Vector2D hpos = hum.pos_;
                    int max = comic.createNowPeriod_;
                    int  end = comic.createEndPeriod_;
                    // cur is createNowPeriod_ as a percentage of createEndPeriod_. At or above 75
                    // gives 4, 50 gives 3, 25 gives 2 and 1 gives 1, while 0 gives 0. Each step
                    // picks the next 14-pixel row, so 30 of 40 gives 75 and the row at 56.
                    int cur = max * 100 / end;
                    if (75 <= cur) {
                        val = 4;
                    }
                    else if (50 <= cur) {
                        val = 3;
                    }
                    else if (25 <= cur) {
                        val = 2;
                    }
                    else if (1 <= cur) {
                        val = 1;
                    }
                    else if (cur == 0) {
                        val = 0;
                    }
                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(173), hpos.x / 4096 - 6, hpos.y / 4096 + 27 - 3 + 2, 0,
                            val * 14, 53, 14);
                }
            }

            // Checkpoint 99: the plan bar follows.
            errLine_ = 99;

            // 人間のステータスの表示(レベル)
            if (ap_.player.actionState[1] == 0) {
                Human hum = ap_.GetPlayerHuman();
                if (hum.animState_ == 8 || hum.animState_ == 9
                        || hum.animState_ == 10 || hum.animState_ == 11) {
                    Comic comic;
                    if (ap_.player.createType_ == 2) {
                        comic = ap_.GetComic(ap_.player.serialIndex_);
                    }
                    else {
                        comic = (Comic) ap_.comicList_.LastElement();
                    }
                    bool plan = false;
                    int val = 0;
                    // plan is true when any entry in planHistory_ is non-zero; without one, no bar
                    // is drawn.
                    for (int j = 0; j < comic.planHistory_.Length; j++) {
                        if (comic.planHistory_[j] != 0) {
                            val = j;
                            plan = true;
                        }
                    }

                    if (plan) {
                        int max = comic.createNowPeriod_;
                        int end = comic.createEndPeriod_;
                        int cur = max * 100 / end;

                        // The theme and stage volumes are summed to pick 1 to 4 bar steps: at
                        // least 120 gives 4, 90 gives 3 and 50 gives 2. For example, 60 + 40 = 100
                        // gives 3.
                        int sum = ap_.comTheme_[comic.setting_[1]].volume + ap_.comStage_[comic.setting_[2]].volume;
                        int modeBarNum = 0;
                        if (120 <= sum) {
                            modeBarNum = 4;
                        }
                        else if (90 <= sum) {
                            modeBarNum = 3;
                        }
                        else if (50 <= sum) {
                            modeBarNum = 2;
                        }
                        else {
                            modeBarNum = 1;
                        }

                        // particalDef holds the percentage where each step begins, 10 apart from
                        // the first up to 90.
                        int[] particalDef = { 10, 30, 50, 70, 90 };

                        // The bar shows while cur is above 10 and below the threshold for
                        // modeBarNum plus 2. With 3 steps it shows for cur from 11 to 71.
                        if (10 < cur && cur < particalDef[modeBarNum] + 2) {
                            /** 実行されたフラグの数を取得 **/
                            int exeFlagCount = 0;
                            // Among the first modeBarNum entries of planExeHistory_, the zero ones
                            // are counted.
                            for (int j = 0; j < modeBarNum; j++) {
                                if (comic.planExeHistory_[j] == 0) {
                                    exeFlagCount++;
                                }
                            }

                            /** 本実行すべきフラグ数 **/
                            int realCheckFlagCount = 0;
                            // The fill is the progress through the current segment. For example,
                            // with count 1 and cur 40 it is (40-30)*100/(50-30) = 50, which scales
                            // to 13 of 26 pixels. Once the count reaches modeBarNum the fill is
                            // full, and a negative fill is clamped to 0.
                            if (exeFlagCount + 1 < particalDef.Length && exeFlagCount < modeBarNum) {
                                realCheckFlagCount = (cur - particalDef[exeFlagCount]) * 100
                                        / (particalDef[exeFlagCount + 1] - particalDef[exeFlagCount]);
                            }
                            else {
                                realCheckFlagCount = 100;
                            }

                            realCheckFlagCount = realCheckFlagCount * 26 / 100;
                            if (realCheckFlagCount < 0)
                                realCheckFlagCount = 0;

                            Vector2D hpos = hum.pos_;
                            int ax = 46;
                            int ay = 3;
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(14), hpos.x / 4096 + ax, hpos.y / 4096 + ay, 33, 123, 20,
                                    12);
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(96), hpos.x / 4096 + 3 + ax, hpos.y / 4096 + 12 + ay, 4, 0, 6, 30);
                            // The fill is anchored at the bottom, so a taller fill starts higher
                            // and the bar grows upward.
                            GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(96), hpos.x / 4096 + 3 + ax + 2, hpos.y / 4096 + 12 + ay + 3
                                    + 26 - realCheckFlagCount - 1, 1, 1, 2, realCheckFlagCount);
                            // Each step gets a 7-pixel box below the bar, and its image region
                            // depends on whether planExeHistory_[j] is 1.
                            for (int j = 0; j < modeBarNum; j++) {
                                if (comic.planExeHistory_[j] == 1) {
                                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(96), hpos.x / 4096 + 9 + ax, hpos.y / 4096 + 13 + j * 7
                                            + ay, 11, 1, 7, 7);
                                }
                                else {
                                    GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(96), hpos.x / 4096 + 9 + ax, hpos.y / 4096 + 13 + j * 7
                                            + ay, 11, 9, 7, 7);
                                }
                            }
                        }
                    }
                }
            }

            // Checkpoint 100: the cursor arrow and touch areas follow.
            errLine_ = 100;

            // （カーソル位置に）現在教えられる機械などのを表示する処理
            if (ap_.player.stateList[11] != 0 && ap_.subEvent.Size() == 0 && ap_.cameraMode_ != 1) {
                if (cursorInvisibleCount_ < 32) {
                    if (ap_.curLockHumanIndex_ != int.MinValue) {
                        // The arrow is lifted by arrowMove values 0 to 5 over an 8-step cycle.
                        // arrowMoveCount_ advances once each time this runs, so it moves
                        // regardless of how the camera changes.
                        int[] arrowMove = { 0, 3, 4, 4, 5, 4, 4, 3 };
                        arrowMoveCount_ = (arrowMoveCount_ + 1) % arrowMove.Length;
                        // （リサイズしたのでオフセットを考慮）
                        GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(1), ap_.subCurPos_.x / 4096 + 10, ap_.subCurPos_.y / 4096 - 18 - arrowMove[arrowMoveCount_] + 5, 1, 34,
                                11, 18);
                    }
                }
            }

            // 最前面でのためのタッチ追加
            if (ap_.player.stateList[11] == 0) {
                // With stateList[11] at 0, only an empty kind-2 entry is added. Otherwise a
                // full-screen kind-17 drag area is added, and CheckFirstTouch(17) chooses its drag
                // and flag options.
                AddTouchListEx(2, 0, 0, 0, 0, 0, null);
            }
            else {
                if (view_.CheckFirstTouch(17)) {
                    AddTouchList(17, 0, 0, view_.GetGameWidth(), view_.GetGameHeight(), 0, 
                        TouchOption.Drag(1, 1).Flag(34));
                }
                else {
                    AddTouchList(17, 0, 0, view_.GetGameWidth(), view_.GetGameHeight(), 0,
                        TouchOption.Drag(4, 4).Flag(9));
                }
            }

            // Checkpoint 9: DrawField has finished.
            errLine_ = 9;

            // This ends the camera turned on at the top, so drawing that follows DrawField does
            // not go through the camera.
            GraphicsEx.UnuseCamera();
        }
    }
}
