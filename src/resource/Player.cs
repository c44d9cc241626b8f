/*
 * Holds the player's whole game state: a numbered counter array (stateList) for the calendar,
 * clock and other values, plus money, stamina, skills and unlock arrays. The constructor reads
 * AppData's loaded tables to size these arrays and copies carried-over unlocks from its nextGame
 * tables. It also raises levels in AppData's shared object and assistant data. ForwardClock
 * advances the clock one tick per call and sets flags that callers read. GetTotalParam adds the
 * bonuses of items placed in the room to the skills. Fan letters are queued in fanLetterStack_ for
 * later handling.
 */
using System;
using java.util;
using bririlin.unity.util;
using main;
using objects;
using script;

namespace resource
{
	public class Player
	{
		/// <summary>
		/// ForwardClock counts ticks in stateList[6] up to this width to make one game hour, and
		/// marks the half hour at width / 2 (tick 5 with 10).
		/// </summary>
		public static int TimeHourWidth = 10;
		/// <summary>
		/// Indexed by stateList[3] - 1; February always has 28 days.
		/// </summary>
		private static readonly int[] MONTH_DAYS = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
		// life rhythm 0..2: sleep from [0] to [1] o'clock
		private static readonly int[][] SLEEP_TIME = { new int[] { 3, 7 }, new int[] { 1, 8 }, new int[] { 23, 10 } };

		/// <summary>
		/// As this code uses it: [2] year, [3] month 1..12, [4] day, [5] hour 0..23, [6] tick
		/// within the hour, [9] life rhythm (row of SLEEP_TIME), [10] weekday 0..6, [13]
		/// experience.
		/// </summary>
		public int[] stateList = new int[20];
		public int[] actionState = { 0, 1, 1, 1 };
		public long haveMoney = 100;
		public long maxHaveMoney_;
		/// <summary>
		/// Stamina is kept at ten times the shown points: it starts at skillState[0] * 10 = 500,
		/// and FanLetterEvent caps it at the total skill 0 times 10.
		/// </summary>
		public int physicalPoint_;
		public int headID_;
		public int bodyID_;
		public int createType_;
		public int requestIndex_ = int.MinValue;
		/// <summary>
		/// Sized to the longest publisher list of any road, so an index from any road fits.
		/// </summary>
		public int[] requestState_;
		public int serialIndex_ = int.MinValue;
		public int myRoad_;
		public int comicRank_ = 1;
		public int gameAllDate_;
		public int[] openTrophy_;
		public int[] openPlan_;
		public int[] openCompany_;
		public int[] openAssi_;
		public int[] comicTheme_;
		public int[] comicStage_;
		/// <summary>
		/// One flag per theme and stage pair, [theme][stage].
		/// </summary>
		public int[][] comicCombiFirstFlag_;
		public int[] serialEventUp_ = new int[5];
		public Vector fanLetterStack_ = new Vector();
		public NetRank netRank_ = new NetRank();
		/// <summary>
		/// Index into dreamingRecoverData_, whose rows are {amount, message}; 0 is the row with no
		/// bonus, set by ResetDreamingRecover or when the player is awake.
		/// </summary>
		public int dreamingRecoverId_;
		public object[][] dreamingRecoverData_ = {
			new object[] { 0, "" },
			new object[] { 5, BririlinText.LT("よく眠れた") },
			new object[] { 10, BririlinText.LT("いい夢を見た") },
			new object[] { 20, BririlinText.LT("すっきり目覚めた") },
		};
		/// <summary>
		/// One counter per item, grouped by objData_ category; sized in the constructor.
		/// </summary>
		public int[][] watchItemAllTime;
		/// <summary>
		/// Skill 0 is the one that sets the stamina cap (times 10).
		/// </summary>
		public int[] skillState = { 50, 5, 5, 5, 5, 5 };
		/// <summary>
		/// Rebuilt from zero by every UpdateEquip call, so room bonuses never pile up across calls.
		/// </summary>
		private int[] equip_ = new int[6];
		public int maxSaleUpdateAnimCount_;
		public bool forwardClockFlag = true;
		/// <summary>
		/// ForwardClock only sets these three flags and never clears them; only forwardMonth_ is
		/// cleared at the start of each call.
		/// </summary>
		public bool forwardMinuteFlag_;
		public bool forwardHourFlag_;
		public bool forwardMinuteFlag2_;
		public bool forwardMonth_;

		public Player()
		{
			// Reads many AppData tables, so they must be loaded before a Player is built.
			AppData ap = AppData.GetInstance();
			// Play starts on day 1 of month 4, year 1, at 9 o'clock, with life rhythm 1 (asleep
			// from 1 to 8).
			stateList[2] = 1;
			stateList[3] = 4;
			stateList[4] = 1;
			stateList[5] = 9;
			stateList[8] = 30;
			stateList[9] = 1;
			stateList[15] = 20;
			stateList[16] = 10;
			stateList[17] = 10;
			stateList[19] = 50;
			physicalPoint_ = skillState[0] * 10;
			maxHaveMoney_ = haveMoney;
			int pubMax = 0;
			for (int i = 0; i < ap.publishData_.Length; i++)
			{
				pubMax = Math.Max(pubMax, ap.publishData_[i].Length);
			}
			requestState_ = new int[pubMax];
			// Sized by the publishers of myRoad_, which is still 0 at this point.
			openCompany_ = new int[ap.publishData_[myRoad_].Length];
			// A 1 marks a trophy not yet won; SerialEvent.MoveAnalysis sets 0 when one is won.
			openTrophy_ = AppData.Fill(new int[ap.trophyList_.Length], 1);
			// Has at least 48 entries even if there are fewer assistants; all start at 1 except
			// the first three, which start at 0.
			openAssi_ = AppData.Fill(new int[Math.Max(48, ap.assiData_.Length)], 1);
			for (int i = 0; i < 3; i++)
			{
				openAssi_[i] = 0;
			}
			openPlan_ = new int[ap.planData_.Length];
			// The loop starts at 1, so plan 0 stays 0 and the others copy nextGameOpenPlan_.
			for (int i = 1; i < openPlan_.Length; i++)
			{
				openPlan_[i] = ap.nextGameOpenPlan_[i];
			}
			// furniture keeps its highest level, assistants their last level and params (0 before any clear)
			for (int i = 0; i < ap.objData_[2].Length; i++)
			{
				// Math.Max keeps levels from ever dropping; the result is written into AppData's
				// shared data, so building each new Player can only raise these levels.
				ap.objData_[2][i].Lv = Math.Max(ap.objData_[2][i].Lv, ap.nextGameObjeLv_[i]);
			}
			for (int i = 0; i < ap.assiData_.Length; i++)
			{
				ap.assiData_[i].Lv_ = Math.Max(ap.assiData_[i].Lv_, ap.nextGameAssiLv[i]);
				for (int j = 0; j < ap.assiData_[i].param_.Length; j++)
				{
					ap.assiData_[i].param_[j] = Math.Max(ap.assiData_[i].param_[j], ap.nextGameAssiParam[i][j]);
				}
			}
			comicTheme_ = new int[ap.comTheme_.Length];
			for (int i = 0; i < comicTheme_.Length; i++)
			{
				// The first three themes always start at 0; the rest are carried over. Stages
				// below follow the same rule.
				comicTheme_[i] = i < 3 ? 0 : ap.nextGameComicTheme_[i];
			}
			comicStage_ = new int[ap.comStage_.Length];
			for (int i = 0; i < comicStage_.Length; i++)
			{
				comicStage_[i] = i < 3 ? 0 : ap.nextGameComicStage_[i];
			}
			comicCombiFirstFlag_ = new int[comicTheme_.Length][];
			for (int i = 0; i < comicCombiFirstFlag_.Length; i++)
			{
				comicCombiFirstFlag_[i] = new int[comicStage_.Length];
				for (int j = 0; j < comicStage_.Length; j++)
				{
					// nextGameComicCombiFirstFlag_ must be at least themes by stages in size.
					comicCombiFirstFlag_[i][j] = ap.nextGameComicCombiFirstFlag_[i][j];
				}
			}
			watchItemAllTime = new int[ap.objData_.Length][];
			for (int i = 0; i < watchItemAllTime.Length; i++)
			{
				watchItemAllTime[i] = new int[ap.objData_[i].Length];
			}
		}

		public int GetForwardHour()
		{
			// Returns 1 once an hour has passed since forwardHourFlag_ was last cleared elsewhere.
			return forwardHourFlag_ ? 1 : 0;
		}

		/// <summary>
		/// Returns false only when forwardClockFlag is off. Worked case: at 23 o'clock, tick 9, on
		/// day 31 of month 3, one call makes tick 0, hour 0, moves the weekday, sets judge days,
		/// adds 1 to gameAllDate_, then day 32 &gt; 31 becomes day 1 of month 4 with forwardMonth_
		/// true.
		/// </summary>
		public bool ForwardClock()
		{
			forwardMonth_ = false;
			if (!forwardClockFlag)
			{
				return false;
			}
			forwardMinuteFlag_ = true;
			stateList[6]++;
			if (stateList[6] == TimeHourWidth / 2)
			{
				forwardMinuteFlag2_ = true;
			}
			if (stateList[6] < TimeHourWidth)
			{
				return true;
			}
			stateList[6] = 0;
			forwardHourFlag_ = true;
			if (++stateList[5] < 24)
			{
				return true;
			}
			stateList[5] = 0;
			// The weekday wraps from 6 back to 0.
			stateList[10] = (stateList[10] + 1) % 7;
			// a submitted comic waits with the weekday for its publisher's judging day
			Vector comics = AppData.GetInstance().comicList_;
			for (int i = 0; i < comics.Size(); i++)
			{
				Comic c = (Comic)comics.ElementAt(i);
				if (c.comicState_ == 2 || c.comicState_ == 19)
				{
					c.contributeJudgeDay_ = stateList[10];
				}
			}
			gameAllDate_++;
			// stateList[3] must stay within 1..12 or the MONTH_DAYS index fails.
			if (++stateList[4] > MONTH_DAYS[stateList[3] - 1])
			{
				stateList[4] = 1;
				forwardMonth_ = true;
				// The wrap from month 12 to 1 leaves the year in stateList[2] unchanged.
				if (++stateList[3] > 12)
				{
					stateList[3] = 1;
				}
			}
			return true;
		}

		public bool CheckSleepTime()
		{
			int[] t = SLEEP_TIME[stateList[9]];
			int h = stateList[5];
			// The end hour is excluded. With rhythm 0 ({3, 7}) the player sleeps for 3 <= h < 7.
			// With rhythm 2 ({23, 10}) the span crosses midnight, so it is h >= 23 or h < 10.
			return t[0] < t[1] ? (t[0] <= h && h < t[1]) : (t[0] <= h || h < t[1]);
		}

		public string GetFamilyName(bool local)
		{
			// Both paths give the same name; only the local one goes through BririlinText.LT.
			return local ? BririlinText.LT("佐藤") : "佐藤";
		}

		// the skills with the items placed now
		public int[] GetTotalParam()
		{
			// Returns a fresh array each call and leaves skillState unchanged.
			UpdateEquip();
			int[] t = new int[skillState.Length];
			for (int i = 0; i < t.Length; i++)
			{
				t[i] = skillState[i] + equip_[i];
			}
			return t;
		}

		// items placed in the studio add their skill rows as equipment
		public void UpdateEquip()
		{
			AppData ap = AppData.GetInstance();
			equip_ = new int[skillState.Length];
			Vector objs = ap.GetRoomAllObj();
			for (int i = 0; i < objs.Size(); i++)
			{
				RoomObject obj = (RoomObject)objs.ElementAt(i);
				if (obj.item_ == null)
				{
					continue;
				}
				// Each effect row is {skill index, amount}. For example {0, 3} adds 3 to skill 0.
				// Rows whose index is past the skill count are skipped.
				foreach (int[] e in ap.dataList_[obj.item_.effectNum_])
				{
					if (e[0] < equip_.Length)
					{
						equip_[e[0]] += e[1];
					}
				}
			}
		}

		public void CalcDreamingRecover()
		{
			Human h = AppData.GetInstance().GetPlayerHuman();
			// While the player sleeps (animState_ 12 or GetSleepDown) a row after row 0 is drawn
			// at random; an awake player gets 0.
			dreamingRecoverId_ = (h.animState_ == 12 || h.GetSleepDown()) ? 1 + AppData.Random(dreamingRecoverData_.Length - 1) : 0;
		}

		public void ResetDreamingRecover()
		{
			dreamingRecoverId_ = 0;
		}

		public void PublishFanLetter(int type, Comic comic, Publisher pub)
		{
			FanLetterEvent f = new FanLetterEvent();
			f.type_ = type;
			f.comic_ = comic;
			f.publisher_ = pub;
			f.wait_ = 24 + AppData.Random(24);
			f.text_ = BririlinText.LT("ファンレターが届きました。");
			fanLetterStack_.AddElement(f);
		}
	}
}
