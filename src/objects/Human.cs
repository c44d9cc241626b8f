/*
 * Simulates one person in the studio, the author (defType 0) or an assistant (defType 1), with
 * positions in fixed point x4096. MoveProcess picks a task from the player's state and walks a
 * breadth-first path over room walk points toward a desk, the bed or a free spot. FrmProcess runs
 * the per-frame timers, ForwardClockProcess applies the hourly stamina, sleep and hospital
 * changes, and Draw renders the figure. A walk point is a {row, column, point} triple: at_ holds
 * the current one and path_ the points still ahead. Leave and Arrive keep the private task_ and
 * the public actionState in step.
 */
using System;
using System.Collections.Generic;
using java.util;
using main;
using resource;
using mySystem.ui;
using mySystem.lib.geom;
using mySystem.lib.counter;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace objects
{
	// actionState: 0 free, 1 at the desk, 2 in bed, 4 away (hospital or out), 6 watching an object
	// animState_: 0-3 walking, 4-7 standing (by direction), 8-11 drawing at the desk (desk angle), 12 asleep
	public class Human
	{
		/// <summary>
		/// OFF_X and OFF_Y shift a walk point to the figure's top left; SPEED is the fixed-point
		/// distance per step, 1.5 pixels.
		/// </summary>
		private const int OFF_X = -9, OFF_Y = -24, SPEED = 6144;
		private const int TASK_FREE = 0, TASK_DESK = 1, TASK_BED = 2, TASK_WATCH = 3;
		/// <summary>
		/// Direction deltas to neighbour cells: DI changes the row (first index) and DJ the column.
		/// </summary>
		private static readonly int[] DI = { -1, 1, 0, 0 }, DJ = { 0, 0, -1, 1 };
		/// <summary>
		/// Shared by every human and by the static DrawHuman, so the animation frame advances once
		/// per figure drawn.
		/// </summary>
		private static int drawCount_;

		public Vector2D pos_ = new Vector2D();
		public Vector2D drawPos_ = new Vector2D();
		public int moveWait_;
		public int moveScrNum_;
		public int actionState;
		public int animState_ = 5;
		public int assistantID_ = -1;
		public int assiMode_;
		public ObjectBase comicAddParamObj_;
		public int balloonLife_;
		public int commonStep_;
		public Counter sleepAnimCount = new Counter(10);
		public Vector2D watchObjRoomPos_ = new Vector2D();
		public int watchObjIndex_;
		/// <summary>
		/// Indexed [defType][objType_] like objData_. It counts the frames spent watching each
		/// kind, capped at 600, and Wander no longer picks a kind at the cap.
		/// </summary>
		public int[][] watchItemTime_;

		private AppData ap_ = AppData.GetInstance();
		private int defType_;
		/// <summary>
		/// -1 matches no wanted task, so the next MoveProcess always picks a task and starts a
		/// path.
		/// </summary>
		private int task_ = -1;
		/// <summary>
		/// False from GoTo until Arrive runs on an empty path; Leave sets it back to true.
		/// </summary>
		private bool arrived_ = true;
		private bool sleepDown_;
		private bool restDown_;
		private int paramWait_;
		private int hospitalHour_;
		private int walkCount_;
		private int[] at_;
		/// <summary>
		/// The room grid last seen. When AppData swaps in a new array, MoveProcess drops the old
		/// walk point and re-anchors.
		/// </summary>
		private Room[][] rooms_;
		private Vector path_ = new Vector();
		private RoomObject target_;

		public Human(int defType)
		{
			defType_ = defType;
			watchItemTime_ = new int[ap_.objData_.Length][];
			for (int i = 0; i < watchItemTime_.Length; i++) watchItemTime_[i] = new int[ap_.objData_[i].Length];
			Room r = ap_.GetRoom(4);
			// An assistant starts at a fixed spot in the room GetRoom(4) returns. The author
			// starts at 0,0 and is re-anchored to the nearest walk point by MoveProcess.
			if (defType == 1 && r != null) pos_.SetPos((r.pos_.x + 110 + OFF_X) * 4096, (r.pos_.y + 55 + OFF_Y) * 4096);
		}

		public int GetDefType() { return defType_; }
		public Vector2D GetPos() { return pos_; }
		public bool GetSleepDown() { return sleepDown_; }
		public void SetSleepDown(bool flag) { sleepDown_ = flag; }
		public void SetRestDown(bool flag) { restDown_ = flag; }

		public bool HitCheck(int x, int y)
		{
			// The hit box is 24 by 40 pixels from the figure's top left, and a human in state 4
			// can't be hit.
			int px = pos_.x / 4096, py = pos_.y / 4096;
			return actionState != 4 && px <= x && x < px + 24 && py <= y && y < py + 40;
		}

		// one clock step: waits, the watching gauge and the drawing icons
		public void FrmProcess()
		{
			if (0 < moveWait_) moveWait_--;
			// While watching, balloonLife_ counts down past zero. The balloon is drawn only while
			// it is positive, and the watch ends at -301 (331 frames after arrival) or once this
			// kind has 600 frames of watching.
			if (actionState == 6 && commonStep_ == 3)
			{
				balloonLife_--;
				int[] t = watchItemTime_[target_.defType];
				if (t[target_.objType_] < 600) t[target_.objType_]++;
				if (balloonLife_ < -300 || 600 <= t[target_.objType_])
				{
					Leave();
					// Goes free with a 60-frame wait, so Wander doesn't pick a new target at once.
					task_ = TASK_FREE;
					moveWait_ = 60;
				}
			}
			// paramWait_ only advances while every earlier condition holds, because && stops at
			// the first false one. An icon is spawned every 30 such frames when none is held and
			// the current comic isn't finished.
			if (8 <= animState_ && animState_ <= 11 && ap_.player.actionState[1] == 0 && comicAddParamObj_ == null && !DrawnToEnd() && 30 <= ++paramWait_)
			{
				paramWait_ = 0;
				// The icon rises one pixel a step for 30 steps, and the source y picks one of four
				// rows 8 pixels apart.
				comicAddParamObj_ = new ObjectBase(96, 11, AppData.Random(4) * 8, 7, 7, pos_.x / 4096 + 8, pos_.y / 4096 - 8, 0, -1, 30);
			}
			// In bed the draw position stays where Arrive put it, on the bed.
			if (actionState != 2) drawPos_.SetPos(pos_.x / 4096, pos_.y / 4096);
		}

		// the comic being drawn (the last in state 1 or 12) has reached its end
		private bool DrawnToEnd()
		{
			Comic c = null;
			for (int i = 0; i < ap_.comicList_.Size(); i++)
			{
				Comic e = (Comic)ap_.comicList_.ElementAt(i);
				if (e.comicState_ == 1 || e.comicState_ == 12) c = e;
			}
			// With no comic in state 1 or 12, this counts as finished, which stops the icons.
			return c == null || c.createEndPeriod_ <= c.createNowPeriod_;
		}

		// walks to the task of the moment; true while the author is still on the way to the desk or bed
		public bool MoveProcess()
		{
			Player p = ap_.player;
			// in hospital or out (the go-out work window): away from the studio
			if (defType_ == 0 && (p.actionState[3] == 0 || p.actionState[2] == 0))
			{
				// Leave runs once on entering state 4, and task_ -1 forces a new task and path on
				// return.
				if (actionState != 4)
				{
					Leave();
					actionState = 4;
					task_ = -1;
					sleepDown_ = false;
				}
				return false;
			}
			// Coming back from away, or a rebuilt room grid, discards the stored walk point and
			// path, since they may no longer match the rooms.
			if (actionState == 4 || rooms_ != ap_.room_)
			{
				Leave();
				rooms_ = ap_.room_;
				at_ = null;
				task_ = -1;
			}
			if (at_ == null)
			{
				// Subtracting the sprite offset turns the figure position back into floor
				// coordinates. With no floored room, the human stays still this step.
				at_ = Nearest(pos_.x / 4096 - OFF_X, pos_.y / 4096 - OFF_Y, null);
				if (at_ == null) return false;
				Vector2D a = NodePos(at_);
				pos_.SetPos((a.x + OFF_X) * 4096, (a.y + OFF_Y) * 4096);
			}
			int want;
			if (defType_ == 0)
			{
				// The author goes to bed when forced to sleep or at sleep time, else to the desk
				// in work mode; assistants never take the bed.
				want = sleepDown_ || p.CheckSleepTime() ? TASK_BED : p.actionState[1] == 0 ? TASK_DESK : TASK_FREE;
			}
			else
			{
				want = p.actionState[1] == 0 && !restDown_ && !p.CheckSleepTime() ? TASK_DESK : TASK_FREE;
			}
			// A free request doesn't cut a watch short; the watch ends itself in FrmProcess.
			if (want != task_ && !(want == TASK_FREE && task_ == TASK_WATCH))
			{
				Leave();
				task_ = want;
				// With no desk or bed found, target_ is null and GoTo leaves the path empty, so
				// Arrive treats it as a free arrival with a random wait.
				target_ = want == TASK_DESK ? FindDesk() : want == TASK_BED ? FindBed() : null;
				GoTo(target_);
			}
			Step();
			// True only for the author while still walking to the desk or bed.
			return defType_ == 0 && !arrived_ && (task_ == TASK_DESK || task_ == TASK_BED);
		}

		// the author's hour: stamina, sleep and the hospital; an assistant ends its rest
		public void ForwardClockProcess()
		{
			Player p = ap_.player;
			// Runs only on frames where the clock moved forward. An assistant only clears its rest
			// once the author is awake and it is outside sleep time.
			if (p.GetForwardHour() == 0) return;
			if (defType_ == 1)
			{
				if (restDown_ && !ap_.GetPlayerHuman().GetSleepDown() && !p.CheckSleepTime()) restDown_ = false;
				return;
			}
			// The stamina cap is ten times the first total parameter.
			int max = p.GetTotalParam()[0] * 10;
			if (p.actionState[3] == 0)
			{
				// After 24 hours in hospital, the author returns with full stamina and a message
				// is queued.
				if (24 <= ++hospitalHour_)
				{
					hospitalHour_ = 0;
					p.actionState[3] = 1;
					p.physicalPoint_ = max;
					ap_.popUpMessage.AddElement(EventWindow.CreatePopUpMessage(-1, p.headID_, p.bodyID_, BririlinText.LT("退院しました。"), 0, 0));
				}
				return;
			}
			if (task_ == TASK_BED && arrived_)
			{
				// Each hour in bed restores an eighth of the cap, clamped to it, and full stamina
				// ends the forced sleep. Example: with cap 500, each hour adds 62, and from 0 the
				// ninth hour clamps to 500.
				if (p.physicalPoint_ < max) p.physicalPoint_ = Math.Min(max, p.physicalPoint_ + max / 8);
				if (max <= p.physicalPoint_) sleepDown_ = false;
			}
			else if (8 <= animState_ && animState_ <= 11 && p.actionState[1] == 0)
			{
				// Each hour drawing in work mode costs 20, floored at zero. Every hour that ends
				// at zero calls Exhausted.
				p.physicalPoint_ = Math.Max(0, p.physicalPoint_ - 20);
				if (p.physicalPoint_ == 0) Exhausted(p);
			}
		}

		private void Exhausted(Player p)
		{
			// If a room object holds an item whose effect list has an entry starting with 0, that
			// item's use event is queued instead of the hospital stay; only the first match
			// counts.
			Vector v = ap_.GetRoomAllObj();
			for (int i = 0; i < v.Size(); i++)
			{
				RoomObject o = (RoomObject)v.ElementAt(i);
				if (o.item_ == null) continue;
				foreach (int[] e in ap_.dataList_[o.item_.effectNum_])
				{
					if (e[0] != 0) continue;
					ap_.subEvent.AddElement(EventWindow.CreateUseItem(-1, o, 1));
					return;
				}
			}
			// Setting state 3 to 0 sends the author to state 4 on the next MoveProcess.
			p.actionState[3] = 0;
			ap_.subEvent.AddElement(EventWindow.CreateDialogWindow(-1, BririlinText.LT("体力がなくなり\n入院しました"), 0));
			if (ap_.CheckExeEvent(43)) ap_.ExeFixedEvent(43);
		}

		private void Leave()
		{
			// Releases a watched object, so Wander can pick it again and Process stops adding
			// experience for it.
			if (target_ != null && task_ == TASK_WATCH)
			{
				target_.watchLockFlag_ = 1;
				target_.watchPlayerFlag_ = 1;
			}
			// Leaving the bed or a desk pose returns to standing frame 5.
			if (actionState == 2 || 8 <= animState_) animState_ = 5;
			actionState = 0;
			commonStep_ = 0;
			arrived_ = true;
			path_ = new Vector();
		}

		private void GoTo(RoomObject o)
		{
			arrived_ = false;
			// When the object is in no room, path_ stays empty after Leave, so the next Step
			// arrives on the spot.
			int[] n = o == null ? null : Near(o);
			if (n != null) path_ = FindPath(at_, n);
		}

		private void Step()
		{
			// An empty path means either an arrival still to handle or idle time; idle wandering
			// waits until moveWait_ runs out.
			if (path_.Size() == 0)
			{
				if (!arrived_) Arrive();
				else if (task_ == TASK_FREE && moveWait_ <= 0) Wander();
				return;
			}
			int[] n = (int[])path_.FirstElement();
			Vector2D a = NodePos(n);
			int dx = (a.x + OFF_X) * 4096 - pos_.x, dy = (a.y + OFF_Y) * 4096 - pos_.y;
			// Distance in fixed point. Within one step the human snaps onto the point and pops it;
			// otherwise it moves SPEED along the direction. Example: dx 12288, dy 0 moves by 6144.
			long d = (long)Math.Sqrt((double)dx * dx + (double)dy * dy);
			if (d <= SPEED)
			{
				pos_.SetPos((a.x + OFF_X) * 4096, (a.y + OFF_Y) * 4096);
				at_ = n;
				path_.RemoveElementAt(0);
			}
			else
			{
				pos_.x += (int)(dx * SPEED / d);
				pos_.y += (int)(dy * SPEED / d);
			}
			// Facing comes from the move signs: dx < 0 adds 2, and equal signs add 1. So dx < 0
			// with dy < 0 gives 3, and dx >= 0 with dy < 0 gives 0.
			animState_ = (dx < 0 ? 2 : 0) + ((dx < 0) == (dy < 0) ? 1 : 0);
			walkCount_++;
			// Number of walk points still ahead.
			moveScrNum_ = path_.Size();
		}

		private void Arrive()
		{
			arrived_ = true;
			// Keeps the facing and switches to the matching standing frame in 4-7.
			animState_ = 4 + animState_ % 4;
			if (target_ == null)
			{
				// A free arrival waits at least 30 frames, plus a random part, before the next
				// Wander.
				moveWait_ = 30 + AppData.Random(90);
			}
			else if (task_ == TASK_DESK)
			{
				actionState = 1;
				// The desk pose follows the desk angle mod 4.
				animState_ = 8 + target_.angle_ % 4;
			}
			else if (task_ == TASK_BED)
			{
				actionState = 2;
				animState_ = 12;
				// FrmProcess leaves drawPos_ alone while in bed, so the bed position set here
				// holds.
				drawPos_.SetPos(target_.pos_.x, target_.pos_.y);
			}
			else
			{
				// Step 3 starts the watch gauge in FrmProcess, and the balloon shows for 30
				// frames.
				commonStep_ = 3;
				balloonLife_ = 30;
				target_.watchPlayerFlag_ = 0;
			}
		}

		// free time: now and then watch an object that can still teach, else step to a neighbouring point
		private void Wander()
		{
			// Cleared first so that, without a watch, the step below ends as a free arrival with a
			// random wait.
			target_ = null;
			List<int[]> c = new List<int[]>();
			for (int i = 0; i < ap_.room_.Length; i++)
			{
				for (int j = 0; j < ap_.room_[i].Length; j++)
				{
					RoomObject[] obj = ap_.room_[i][j].obj_;
					for (int k = 0; k < obj.Length; k++)
					{
						RoomObject o = obj[k];
						// Candidates are items and facilities of a non-zero type that no human has
						// locked and whose watch time is under the cap.
						if ((o.defType == 2 || o.defType == 4) && o.objType_ != 0 && o.watchLockFlag_ != 0 && watchItemTime_[o.defType][o.objType_] < 600) c.Add(new int[] { i, j, k });
					}
				}
			}
			// A candidate is watched only when Random(3) returns 0.
			if (0 < c.Count && AppData.Random(3) == 0)
			{
				int[] w = c[AppData.Random(c.Count)];
				// Stored as (column, row), the same order GetRoom takes in Links.
				watchObjRoomPos_.SetPos(w[1], w[0]);
				watchObjIndex_ = w[2];
				target_ = ap_.room_[w[0]][w[1]].obj_[w[2]];
				// Locks the object so other humans skip it until Leave unlocks it.
				target_.watchLockFlag_ = 0;
				task_ = TASK_WATCH;
				actionState = 6;
				commonStep_ = 1;
				GoTo(target_);
				return;
			}
			// Otherwise steps to a random point linked to at_ within the room, skipping entry 0 as
			// Links does. With no links nothing is queued, and the next Step arrives on the spot.
			int[] e = AppData.roomWalkPosIndex[ap_.room_[at_[0]][at_[1]].roomType_][at_[2]];
			arrived_ = false;
			if (1 < e.Length) path_.AddElement(new int[] { at_[0], at_[1], e[1 + AppData.Random(e.Length - 1)] });
		}

		private RoomObject FindDesk()
		{
			// The author looks for the desk holding int.MaxValue. An assistant first looks for its
			// own id, otherwise it claims the first desk that is neither the author's nor owned by
			// a working assistant.
			int id = defType_ == 0 ? int.MaxValue : assistantID_;
			RoomObject free = null;
			Vector v = ap_.GetRoomAllObj();
			for (int i = 0; i < v.Size(); i++)
			{
				RoomObject o = (RoomObject)v.ElementAt(i);
				if (o.defType != 0) continue;
				if (o.deskRegistNum_ == id) return o;
				if (free == null && defType_ == 1 && o.deskRegistNum_ != int.MaxValue && !Registered(o.deskRegistNum_)) free = o;
			}
			// Claiming writes the id onto the desk, so later calls return it directly.
			if (free != null) free.deskRegistNum_ = id;
			return free;
		}

		// an assistant with this id works in the studio
		public static bool Registered(int id)
		{
			AppData ap = AppData.GetInstance();
			for (int i = 0; i < ap.human_.Size(); i++)
			{
				Human h = (Human)ap.human_.ElementAt(i);
				if (h.defType_ == 1 && h.assistantID_ == id) return true;
			}
			return false;
		}

		private RoomObject FindBed()
		{
			Room r = ap_.GetRoom(2);
			if (r == null) return null;
			// The first bed (defType 1) in the room GetRoom(2) returns; with none, the human
			// arrives on the spot.
			foreach (RoomObject o in r.obj_)
			{
				if (o.defType == 1) return o;
			}
			return null;
		}

		private Vector2D NodePos(int[] n)
		{
			// World position of a walk point: the room origin plus the room type's offset for that
			// point.
			Room r = ap_.room_[n[0]][n[1]];
			Vector2D w = AppData.roomWalkPos[r.roomType_][n[2]];
			return new Vector2D(r.pos_.x + w.x, r.pos_.y + w.y);
		}

		// the walk point nearest (x, y), in room only or in any room
		private int[] Nearest(int x, int y, Room only)
		{
			int[] best = null;
			long bd = long.MaxValue;
			for (int i = 0; i < ap_.room_.Length; i++)
			{
				for (int j = 0; j < ap_.room_[i].Length; j++)
				{
					Room r = ap_.room_[i][j];
					// Rooms with floor -1 have no walkable floor and are skipped; on a tie the
					// first point found is kept.
					if (r.floorType_ == -1 || (only != null && r != only)) continue;
					Vector2D[] w = AppData.roomWalkPos[r.roomType_];
					for (int k = 0; k < w.Length; k++)
					{
						long dx = r.pos_.x + w[k].x - x, dy = r.pos_.y + w[k].y - y;
						if (dx * dx + dy * dy < bd)
						{
							bd = dx * dx + dy * dy;
							best = new int[] { i, j, k };
						}
					}
				}
			}
			return best;
		}

		private int[] Near(RoomObject o)
		{
			foreach (Room[] row in ap_.room_)
			{
				foreach (Room r in row)
				{
					// The target is the point in the object's room nearest a spot 20 right of and
					// 30 below the object's origin.
					if (Array.IndexOf(r.obj_, o) >= 0) return Nearest(o.pos_.x + 20, o.pos_.y + 30, r);
				}
			}
			return null;
		}

		/// <summary>
		/// Packs a triple into one int. It stays unique only while the column and point index stay
		/// under 100.
		/// </summary>
		private static int Key(int[] n) { return (n[0] * 100 + n[1]) * 100 + n[2]; }

		// walk points linked in the room, plus the nearest pair of points of each floored neighbour cell
		private List<int[]> Links(int[] n)
		{
			List<int[]> l = new List<int[]>();
			Room r = ap_.room_[n[0]][n[1]];
			// Entry 0 of the index list is skipped; entries 1 onward are the points linked to n
			// within the room.
			int[] e = AppData.roomWalkPosIndex[r.roomType_][n[2]];
			for (int i = 1; i < e.Length; i++) l.Add(new int[] { n[0], n[1], e[i] });
			for (int d = 0; d < 4; d++)
			{
				Room o = ap_.GetRoom(n[1] + DJ[d], n[0] + DI[d]);
				if (o == null || o.floorType_ == -1) continue;
				Vector2D[] a = AppData.roomWalkPos[r.roomType_], b = AppData.roomWalkPos[o.roomType_];
				int[] best = null;
				long bd = long.MaxValue;
				for (int i = 0; i < a.Length; i++)
				{
					for (int k = 0; k < b.Length; k++)
					{
						// Finds the closest pair between this cell's points and the neighbour's. n
						// links across only when it is this cell's end of that pair, so each
						// border has one crossing.
						long dx = r.pos_.x + a[i].x - o.pos_.x - b[k].x, dy = r.pos_.y + a[i].y - o.pos_.y - b[k].y;
						if (dx * dx + dy * dy < bd)
						{
							bd = dx * dx + dy * dy;
							best = new int[] { i, k };
						}
					}
				}
				if (best != null && best[0] == n[2]) l.Add(new int[] { n[0] + DI[d], n[1] + DJ[d], best[1] });
			}
			return l;
		}

		private Vector FindPath(int[] s, int[] t)
		{
			Dictionary<int, int[]> prev = new Dictionary<int, int[]>();
			Queue<int[]> q = new Queue<int[]>();
			prev[Key(s)] = null;
			q.Enqueue(s);
			// Breadth-first search from s that stops once t is reached, so the path has the fewest
			// hops.
			while (0 < q.Count && !prev.ContainsKey(Key(t)))
			{
				int[] n = q.Dequeue();
				foreach (int[] m in Links(n))
				{
					if (prev.ContainsKey(Key(m))) continue;
					prev[Key(m)] = n;
					q.Enqueue(m);
				}
			}
			Vector path = new Vector();
			if (!prev.ContainsKey(Key(t)))
			{
				// For an unreachable target, a one-point path makes the human walk straight to it.
				path.AddElement(t);
				return path;
			}
			// Walks back through prev from t. s is left out because the human already stands
			// there, so s equal to t gives an empty path.
			for (int[] n = t; Key(n) != Key(s); n = prev[Key(n)]) path.InsertElementAt(n, 0);
			return path;
		}

		public void Draw(Graphics g, bool locked, int time)
		{
			// Humans who are away or in bed aren't drawn here.
			if (actionState == 4 || actionState == 2) return;
			int x = pos_.x / 4096, y = pos_.y / 4096;
			// Lifts the figure two pixels while locked and time is under 10.
			if (locked && time < 10) y -= 2;
			// Assistants use head and body image sets 20 plus their id.
			int head = defType_ == 0 ? ap_.player.headID_ : 20 + assistantID_;
			int body = defType_ == 0 ? ap_.player.bodyID_ : 20 + assistantID_;
			// at the desk: mode 3 is anchored at the head's bottom, so the field figure keeps its place
			if (8 <= animState_) DrawHuman(g, 3, drawCount_++ / 8 % 2, head, body, x, y + 16);
			else DrawHuman(g, 4 + animState_ % 4, animState_ < 4 ? walkCount_ / 4 % 4 : 0, head, body, x, y);
			// The watch balloon shows only while balloonLife_ is positive.
			if (actionState == 6 && commonStep_ == 3 && 0 < balloonLife_)
			{
				GraphicsEx.DrawImageEx(g, ap_.commonImg.GetImg(7), x + 6, y - 14, 0, 0, 12, 12);
			}
		}

		// mode: 1 standing, 2 face, 3 at the desk, 4-7 on the field by direction; anim the frame.
		// The field modes draw down from y; the window modes (1-3) are anchored at their bottom: the head ends at y.
		public static void DrawHuman(Graphics g, int mode, int head, int body, int x, int y)
		{
			DrawHuman(g, mode, drawCount_++ / 8 % 4, head, body, x, y);
		}

		public static void DrawHuman(Graphics g, int mode, int anim, int head, int body, int x, int y)
		{
			AppData ap = AppData.GetInstance();
			// Window modes (below 4) move up 16 pixels, so y marks the bottom of the head.
			if (mode < 4) y -= 16;
			// The 26-tall body starts 14 below the 16-tall head, so they overlap by two pixels.
			// Sheet rows follow mode, and columns follow the animation frame.
			GraphicsEx.DrawImageEx(g, ap.commonImg.GetImg(200 + body), x, y + 14, anim * 24, mode * 26, 24, 26);
			GraphicsEx.DrawImageEx(g, ap.commonImg.GetImg(300 + head), x, y, anim * 24, mode * 16, 24, 16);
		}
	}
}
