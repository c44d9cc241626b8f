/*
 * Holds the whole game state as one lazily created instance: the room grid, humans, comics, event
 * queues, camera and cursor positions, and the data that carries over between games. Creation runs
 * LoadData before InitCarryOver, because the carry-over arrays take their lengths from the loaded
 * tables. The instance also maps screen points to room cells, sorts drawable objects by depth,
 * raises one-time talk events, and writes the game and the settings to key=value text files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using java.util;
using mySystem.lib.geom;
using objects;
using resource;
using script;
using bririlin.unity.form;
using bririlin.unity.graphics;
using bririlin.unity.sound;
using bririlin.unity.util;

namespace main
{
	public partial class AppData
	{
		public const int FORMID_GAME = 2;

		private static AppData instance_;

		public static bool DEBUG_INFO { get { return bririlin.common.cfg.Config.DEBUG; } }
		/// <summary>
		/// Read through GetDebugFlag, so a flag number must be below 46.
		/// </summary>
		public static bool[] debugFlag_ = new bool[46];
		public static string debugComicStr_ = string.Empty;

		public Player player;
		public Vector human_ = new Vector();
		/// <summary>
		/// Indexed room_[y][x]. Rows may differ in length, and a cell may be null.
		/// </summary>
		public Room[][] room_ = new Room[0][];
		public Vector subEvent = new Vector();
		public Vector popUpMessage = new Vector();
		public Vector moveIcon_ = new Vector();
		public EventWindow workWindow_;
		public Vector comicList_ = new Vector();

		public int[] goOutFirstFlag_;
		public int[] problemFirstFlag_;
		public int[] systemSettingInfo_ = new int[9];
		public int[] systemGameModeClearFlag_;
		public int systemLoadDOGEZAFlag_;
		public int[] nextGameComicTheme_;
		public int[] nextGameComicStage_;
		public int[][] nextGameComicCombiFirstFlag_;
		public int[] nextGameOpenPlan_;
		public byte[] nextGameObjeLv_;
		public byte[][] nextGameAssiParam;
		public byte[] nextGameAssiLv;
		private long[] localHighscore_;
		private long[] lookHighscore_;
		/// <summary>
		/// One flag per fixed event number, created by LoadData. A flag turns true once
		/// ExeFixedEvent has queued its window.
		/// </summary>
		private bool[] fixedEventFlag_;

		public Vector2D mainCurPos_ = new Vector2D();
		public Vector2D subCurPos_ = new Vector2D();
		public Vector2D mainCamera_ = new Vector2D();
		public int cameraMode_;
		public int curLockHumanIndex_ = int.MinValue;
		public int scale_ = 100;
		public int loadFlag_;
		/// <summary>
		/// Sized so that FORMID_GAME is its highest index.
		/// </summary>
		public FormBase[] forms_ = new FormBase[FORMID_GAME + 1];
		public SoundManager sndMana_ = new SoundManager();
		public ImageSet commonImg = new ImageSet();
		private ImageSet floorSetImg_ = new ImageSet();
		public long eventAfterAddMoney_;
		public int plagiarismWait_;
		public int noRequestModeCount_;

		public int[][] ZSortList = new int[0][];
		/// <summary>
		/// Each entry is {kind, index, x, y}. Zsort orders by y with a stable sort, so objects with
		/// the same y keep their insertion order.
		/// </summary>
		private List<int[]> zList_ = new List<int[]>();

		public static AppData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new AppData();
				instance_.LoadData();
				instance_.InitCarryOver();
			}
			return instance_;
		}

		/// <summary>
		/// Per-road arrays take their length from the publisher rows (2). Theme, stage, combination
		/// and plan entries start at 1, while levels, params and highscores start at 0.
		/// </summary>
		private void InitCarryOver()
		{
			int roads = publishData_.Length;
			systemGameModeClearFlag_ = Fill(new int[roads], 1);
			localHighscore_ = new long[roads];
			lookHighscore_ = new long[roads];
			nextGameComicTheme_ = Fill(new int[comTheme_.Length], 1);
			nextGameComicStage_ = Fill(new int[comStage_.Length], 1);
			nextGameComicCombiFirstFlag_ = new int[comTheme_.Length][];
			for (int i = 0; i < comTheme_.Length; i++) nextGameComicCombiFirstFlag_[i] = Fill(new int[comStage_.Length], 1);
			nextGameOpenPlan_ = Fill(new int[planData_.Length], 1);
			nextGameObjeLv_ = new byte[objData_[2].Length];
			nextGameAssiParam = new byte[assiData_.Length][];
			for (int i = 0; i < assiData_.Length; i++) nextGameAssiParam[i] = new byte[assiData_[i].param_.Length];
			nextGameAssiLv = new byte[assiData_.Length];
		}

		public static int[] Fill(int[] a, int v)
		{
			IntArrayStartSetData(a, v);
			return a;
		}

		public static bool GetDebugFlag(int n) { return debugFlag_[n]; }

		public ImageSet getFloorSetImg() { return floorSetImg_; }

		public void AddPopup(EventWindow window) { popUpMessage.AddElement(window); }

		public void ZSortListClear() { zList_.Clear(); }

		public void InsertGameObject(int kind, int index, int x, int y) { zList_.Add(new int[] { kind, index, x, y }); }

		public void Zsort() { ZSortList = zList_.OrderBy(e => e[3]).ToArray(); }

		// wallLeft_ faces the cell at column - 1, wallTop_ the cell at row - 1: 1 outer wall, 0 open.
		public void UpdateWall()
		{
			// A cell gets a wall on a side where the neighbour is outside the grid, null or
			// floorType_ -1. For example, cell (0, 0) always gets wallLeft_ and wallTop_ 1.
			for (int i = 0; i < room_.Length; i++)
			{
				for (int j = 0; j < room_[i].Length; j++)
				{
					if (room_[i][j] == null) continue;
					room_[i][j].wallLeft_ = HasFloor(j - 1, i) ? 0 : 1;
					room_[i][j].wallTop_ = HasFloor(j, i - 1) ? 0 : 1;
				}
			}
		}

		private bool HasFloor(int x, int y)
		{
			Room r = GetRoom(x, y);
			return r != null && r.floorType_ != -1;
		}

		// The items the shop offers this month: up to four effect numbers of dataList_ that have a price, drawn anew each time.
		public int[] shopList_ = new int[0];
		public void UpdateShopList()
		{
			// Random keys shuffle the priced item numbers. The first four are taken and put back
			// in ascending order, and with fewer than four prices all of them are offered.
			shopList_ = Enumerable.Range(0, EventWindow.ITEM_PRICE.Length).OrderBy(e => Random(1000)).Take(4).OrderBy(e => e).ToArray();
		}

		public void UpdateRanking()
		{
			for (int i = 0; i < ranking_.Length; i++)
			{
				// Random(11) returns 0 to 10, so each rival grows by 0 to 10 percent with integer
				// division. For example, 30000 * 7 / 100 adds 2100.
				ranking_[i].money_ += ranking_[i].money_ * Random(11) / 100;
			}
		}

		public Vector GetRoomAllObj()
		{
			Vector v = new Vector();
			foreach (Room[] row in room_)
			{
				foreach (Room r in row)
				{
					if (r == null || r.obj_ == null) continue;
					foreach (RoomObject o in r.obj_) v.AddElement(o);
				}
			}
			return v;
		}

		public Comic GetComic(int createID)
		{
			for (int i = 0; i < comicList_.Size(); i++)
			{
				Comic c = (Comic)comicList_.ElementAt(i);
				if (c.createID_ == createID) return c;
			}
			return null;
		}

		public Human GetPlayerHuman() { return (Human)human_.ElementAt(0); }

		// Inverse of the room position: cell (x, y) spans pos + (126, 0) + a * (94, 47) + b * (-126, 63), 0 <= a, b < 1.
		public Vector2D GetRoomArrayPos(int px, int py)
		{
			// With a = x + fraction and b = y + fraction, px - 126 + 2py reduces to 188a and 2py -
			// px + 126 to 252b. For example, (220, 47) gives x 1, y 0. A cell inside the grid is
			// returned even when it is null.
			int x = (int)Math.Floor((px - 126 + 2 * py) / 188.0);
			int y = (int)Math.Floor((2 * py - px + 126) / 252.0);
			if (y < 0 || room_.Length <= y || x < 0 || room_[y].Length <= x) return null;
			return new Vector2D(x, y);
		}

		public Room GetRoom(int attr)
		{
			foreach (Room[] row in room_)
			{
				foreach (Room r in row)
				{
					// Scans rows in order, so the first room with the attribute wins.
					if (r != null && r.attribute_ == attr) return r;
				}
			}
			return null;
		}

		public Room GetRoom(int x, int y)
		{
			if (y < 0 || room_.Length <= y || x < 0 || room_[y].Length <= x) return null;
			return room_[y][x];
		}

		/// <summary>
		/// The cell must exist and hold objects, because GetRoom returns null outside the grid.
		/// </summary>
		public RoomObject GetRoomObj(int x, int y, int index) { return GetRoom(x, y).obj_[index]; }

		public bool CheckExeEvent(int n) { return !fixedEventFlag_[n]; }

		public bool ExeFixedEvent(int n) { return ExeFixedEvent(subEvent, n, true, string.Empty); }

		public bool ExeFixedEvent(Vector v, int n, bool once, string text) { return ExeFixedEvent(v, n, once, text, null, null); }

		public bool ExeFixedEvent(Vector v, int n, bool once, string text, Comic comic, Publisher pub)
		{
			// With once false, the event may run again, but its flag is still set.
			if (once && fixedEventFlag_[n]) return false;
			fixedEventFlag_[n] = true;
			string[] lines = talkList_[n].talkList;
			// Without a publisher the window uses a fixed speaker with head 8 and body 5.
			// Otherwise it uses the publisher's head, body and name.
			v.AddElement(pub == null
				? EventWindow.CreateTalkWindow(-1, 8, 5, BririlinText.LT("落合川ひつじ"), lines, text)
				: EventWindow.CreateTalkWindow(-1, pub.headID_, pub.bodyID_, pub.GetName(), lines, text));
			return true;
		}

		public void UpdateHighPlayPoint()
		{
			long point = player.netRank_.ColHighScore();
			// Keeps the best score per road, the road being player.myRoad_.
			if (localHighscore_[player.myRoad_] < point) localHighscore_[player.myRoad_] = point;
		}

		public long GetLocalHighscore(int road) { return localHighscore_[road]; }

		public long GetLookHighscore(int road) { return lookHighscore_[road]; }

		private static string Join<T>(T[] a) { return string.Join(",", a); }

		/// <summary>
		/// Rows are joined by ';' and items by ',', so {{1, 1}, {0, 1}} becomes "1,1;0,1".
		/// </summary>
		private static string Join<T>(T[][] a) { return string.Join(";", a.Select(r => Join(r))); }

		/// <summary>
		/// Writes one key=value line per value group. There is one publisher line per publisher in
		/// row order, one assistant line for each human of def type 1, one object line per room
		/// object (item -1 when it has none) and one line per comic.
		/// </summary>
		public void Save(bool auto)
		{
			Player p = player;
			using (StreamWriter w = new StreamWriter(auto ? "autosave.txt" : "save.txt"))
			{
				w.WriteLine("money=" + p.haveMoney + "," + p.maxHaveMoney_ + "," + p.physicalPoint_);
				w.WriteLine("state=" + Join(p.stateList));
				w.WriteLine("action=" + Join(p.actionState));
				w.WriteLine("work=" + p.createType_ + "," + p.requestIndex_ + "," + p.serialIndex_ + "," + p.myRoad_ + "," + p.gameAllDate_);
				w.WriteLine("request=" + Join(p.requestState_));
				w.WriteLine("trophy=" + Join(p.openTrophy_));
				w.WriteLine("plan=" + Join(p.openPlan_));
				w.WriteLine("company=" + Join(p.openCompany_));
				w.WriteLine("assi=" + Join(p.openAssi_));
				w.WriteLine("event=" + Join(fixedEventFlag_));
				w.WriteLine("rank=" + p.comicRank_);
				w.WriteLine("skill=" + Join(p.skillState));
				foreach (Publisher pub in publishData_.SelectMany(r => r))
				{
					w.WriteLine("publisher=" + pub.ID + "," + pub.confidence_ + "," + pub.deadLine_ + "," + pub.deadLinePlus_ + "," + pub.serialAutoDenial_ + "," + pub.readOneAutoDenial_);
				}
				for (int i = 0; i < human_.Size(); i++)
				{
					Human h = (Human)human_.ElementAt(i);
					if (h.GetDefType() == 1) w.WriteLine("assistant=" + h.assistantID_ + "," + assiData_[h.assistantID_].Lv_ + "," + assiData_[h.assistantID_].pay_ + "," + Join(assiData_[h.assistantID_].param_));
				}
				Vector objs = GetRoomAllObj();
				for (int i = 0; i < objs.Size(); i++)
				{
					RoomObject o = (RoomObject)objs.ElementAt(i);
					w.WriteLine("object=" + o.defType + "," + o.objType_ + "," + objData_[o.defType][o.objType_].Lv + "," + (o.item_ == null ? -1 : o.item_.effectNum_));
				}
				for (int i = 0; i < comicList_.Size(); i++)
				{
					Comic c = (Comic)comicList_.ElementAt(i);
					w.WriteLine("comic=" + c.createID_ + "," + c.comicState_ + "," + c.publisherIndex_ + "," + c.serialNum_ + "," + c.comicSaleAllNum_ + "," + c.setting_[1] + "," + c.setting_[2] + "," + Join(c.param_));
				}
			}
		}

		/// <summary>
		/// Writes the data that carries over between games. lookHighscore_ is not written.
		/// </summary>
		public void SaveSettingData()
		{
			using (StreamWriter w = new StreamWriter("setting.txt"))
			{
				w.WriteLine("system=" + Join(systemSettingInfo_));
				w.WriteLine("clear=" + Join(systemGameModeClearFlag_));
				w.WriteLine("dogeza=" + systemLoadDOGEZAFlag_);
				w.WriteLine("highscore=" + Join(localHighscore_));
				w.WriteLine("theme=" + Join(nextGameComicTheme_));
				w.WriteLine("stage=" + Join(nextGameComicStage_));
				w.WriteLine("combi=" + Join(nextGameComicCombiFirstFlag_));
				w.WriteLine("plan=" + Join(nextGameOpenPlan_));
				w.WriteLine("objLv=" + Join(nextGameObjeLv_));
				w.WriteLine("assiParam=" + Join(nextGameAssiParam));
				w.WriteLine("assiLv=" + Join(nextGameAssiLv));
			}
		}
	}
}
