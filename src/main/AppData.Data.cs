/*
 * Builds the game's definition tables: per-room-type walk grids as statics, and in LoadData the
 * furniture, publishers, assistants, trophies, ranks, events, plans, themes and outings. Rows are
 * written as {param, value} int arrays through the R and V helpers, and names go through LT.
 * LoadData also resets the per-game flags, and GetDataList applies one entry of dataList_ to the
 * player and to growUpParam_.
 */
using System;
using System.Collections.Generic;
using mySystem.lib.geom;
using script;
using static bririlin.unity.util.BririlinText;
using SE = script.SerialEvent;

namespace main
{
	public partial class AppData
	{
		// room types: 1 one room (work + bed, bedroom), 2 bedroom, 3 assistant room, 19 work room (layout 1), 21 work room (layout 2), 20 empty cell (no floor)
		public static int[][][] roomSet = {
			new int[][] { new int[] { 1 } },
			new int[][] { new int[] { 19, 2 } },
			new int[][] { new int[] { 21, 2 }, new int[] { 3, 20 } },
		};
		// walk points relative to Room.pos_: a 3 x 3 grid on the cell's floor; index = row * 3 + column
		public static Vector2D[][] roomWalkPos = MakeWalkPos();
		public static int[][][] roomWalkPosIndex = MakeWalkIndex();
		// roomNameIndex_: 0 empty, 1 one room, 2 work room, 3 bedroom, 4 assistant room
		public static string[] roomName = { "", "部屋", "仕事部屋", "寝室", "アシスタント室" };

		/// <summary>
		/// Point i is (xy[2i], xy[2i + 1]). One step right in the grid adds about (23, 12), since
		/// index 1 is (141, 39) against (118, 27), and one row down adds (-32, 16). Every listed
		/// type gets the same nine points, type 20 gets none, and the other slots up to 21 stay
		/// null.
		/// </summary>
		static Vector2D[][] MakeWalkPos()
		{
			int[] xy = { 118, 27, 141, 39, 165, 51, 86, 43, 110, 55, 134, 67, 55, 59, 79, 71, 102, 83 };
			Vector2D[][] r = new Vector2D[22][];
			foreach (int t in new int[] { 1, 2, 3, 19, 20, 21 })
			{
				r[t] = new Vector2D[t == 20 ? 0 : 9];
				for (int i = 0; i < r[t].Length; i++)
				{
					r[t][i] = new Vector2D(xy[i * 2], xy[i * 2 + 1]);
				}
			}
			return r;
		}

		/// <summary>
		/// Each entry lists the point itself first, then its left, right, upper and lower
		/// neighbours that lie inside the 3 x 3 grid. For example, 4 gives {4, 3, 5, 1, 7}, 0 gives
		/// {0, 1, 3} and 8 gives {8, 7, 5}.
		/// </summary>
		static int[][][] MakeWalkIndex()
		{
			int[][][] r = new int[22][][];
			foreach (int t in new int[] { 1, 2, 3, 19, 20, 21 })
			{
				r[t] = new int[t == 20 ? 0 : 9][];
				for (int i = 0; i < r[t].Length; i++)
				{
					List<int> l = new List<int> { i };
					if (i % 3 != 0) l.Add(i - 1);
					if (i % 3 != 2) l.Add(i + 1);
					if (i >= 3) l.Add(i - 3);
					if (i < 6) l.Add(i + 3);
					r[t][i] = l.ToArray();
				}
			}
			return r;
		}

		public ObjectData[][] objData_;
		public Publisher[][] publishData_;
		public AssistantData[] assiData_;
		public TrophyData[] trophyList_;
		public RankingData[] ranking_;
		public RankData[] rankData_;
		public KnowEffect[] knowEffect_;
		public SerialEvent[] seEvent_;
		public TalkData[] talkList_;
		public PlanData[] planData_;
		public ComicData[] comTheme_;
		public ComicData[] comStage_;
		// item and find effects: rows {param, amount}; param 0-5 skillState, 8 knowledge (stateList[8]), 9 opens plan amount (a find)
		public int[][][] dataList_;
		public GoOutData[] goOutData_;
		public int[][] growUpParam_;

		static int[][] R(params int[][] rows) { return rows; }
		static int[] V(params int[] v) { return v; }

		/// <summary>
		/// Every object in a group is built from the same lv rows.
		/// </summary>
		static ObjectData[] Objs(int[][] lv, params string[] names)
		{
			ObjectData[] r = new ObjectData[names.Length];
			for (int i = 0; i < r.Length; i++) r[i] = new ObjectData(LT(names[i]), lv);
			return r;
		}

		/// <summary>
		/// exeRatio_ is {mode, ratio}, and exeTime_ is {9, 20} for every event built here.
		/// </summary>
		static SerialEvent Se(int attr, int num, int mode, int ratio, int[][] term, int[][] move, string text)
		{
			SerialEvent se = new SerialEvent { attribute_ = attr, exeNum_ = num, exeRatio_ = V(mode, ratio), exeTime_ = V(9, 20), termScr_ = term, moveScr_ = move };
			se.scrWindow_.AddElement(LT(text));
			return se;
		}

		public void LoadData()
		{
			int[][] lv = R(V(60, 10), V(180, 30), V(360, 60));
			int[][] none = new int[0][];
			string[] furniture = new string[38];
			for (int i = 0; i < furniture.Length; i++) furniture[i] = LT("家具<0>", i + 1);
			// The group index is the object's defType, as Save reads objData_[defType][objType_].
			// Group 2 holds the 38 numbered furniture names, and InitCarryOver sizes
			// nextGameObjeLv_ from it.
			objData_ = new ObjectData[][] {
				Objs(none, "机", "大きな机", "作業机"),
				Objs(none, "布団", "ベッド", "大きなベッド"),
				Objs(lv, furniture),
				Objs(none, "椅子", "回転椅子", "高級椅子"),
				Objs(lv, "資料室", "応接室", "駐車場", "仮眠室"),
				Objs(none, "テレビ", "リサイクル箱"),
				Objs(none, "ゴミ箱"),
				Objs(none, "その他"),
			};

			string[] co = { "A", "B", "C", "D", "E", "F" };
			publishData_ = new Publisher[2][];
			for (int r = 0; r < 2; r++)
			{
				publishData_[r] = new Publisher[3];
				for (int i = 0; i < 3; i++)
				{
					// id = r * 3 + i runs 0 to 5 and picks the letter A to F. For example, r 1, i
					// 2 gives id 5, head and body 1 (5 % 4), release date 6 and commodity ratio
					// 50.
					int id = r * 3 + i;
					publishData_[r][i] = new Publisher {
						ID = id, name = LT("<0>社", co[id]), magazineName = LT("週刊<0>", co[id]),
						headID_ = id % 4, bodyID_ = id % 4, releaseDate_ = V(1 + r + i * 2), commodityRatio_ = 30 + i * 10,
						nominatTerm_ = R(V(SE.TERM_SERIAL, 5), V(SE.TERM_RANK, 5)), nominatTermStr_ = new string[] { LT("条件：連載5話以上"), LT("条件：読者アンケート5位以内") },
						nominatOKMove_ = R(V(SE.MOVE_CONFIDENCE, 1)), nominatOKStr_ = new string[] { LT("作品が賞の候補に選ばれました。") },
						nominatNGMove_ = none, nominatNGStr_ = new string[] { LT("今回は賞の候補に選ばれませんでした。") },
						winningTerm_ = R(V(SE.TERM_RANK, 3)), winningTermStr_ = new string[] { LT("条件：読者アンケート3位以内") },
						winningOKMove_ = R(V(SE.MOVE_MONEY, 100), V(SE.MOVE_EXP, 20)), winningOKStr_ = new string[] { LT("作品が賞を受賞しました。") },
						winningNGMove_ = none, winningNGStr_ = new string[] { LT("今回は受賞を逃しました。") },
					};
				}
			}

			assiData_ = new AssistantData[48];
			for (int i = 0; i < assiData_.Length; i++)
			{
				// b cycles 3 to 7. Assistant 7 gets b 5, so param {5, 6, 5, 4}, max {15, 16, 15,
				// 14} and pay 10 + 3 * 5 = 25.
				int b = 3 + i % 5;
				assiData_[i] = new AssistantData { name = LT("アシスタント<0>", i + 1), pay_ = 10 + i % 4 * 5, param_ = V(b, b + 1, b, b - 1), maxParam = V(b + 10, b + 11, b + 10, b + 9) };
			}

			string[] kind = { LT("新人大賞"), LT("初連載"), LT("受賞") };
			string[] special = { LT("記念"), LT("記念"), LT("記念"), LT("映画動員"), LT("資産1位"), LT("最高ランク") };
			trophyList_ = new TrophyData[24];
			for (int i = 0; i < trophyList_.Length; i++)
			{
				// The first 18 are six magazines times three kinds, so trophy 7 is magazine C with
				// kind 1. Trophies 18 to 23 take the special names, and effectScr_ cycles 0 to 6.
				trophyList_[i] = new TrophyData { name_ = i < 18 ? LT("週刊<0>", co[i / 3]) + kind[i % 3] : special[i - 18], effectScr_ = i % 7, imgID_ = i };
			}

			ranking_ = new RankingData[10];
			for (int i = 0; i < ranking_.Length; i++)
			{
				// Rivals start at 30000 and fall by 3000 to 3000. UpdateRanking grows them from
				// here.
				ranking_[i] = new RankingData { name_ = LT("ライバル<0>", i + 1), money_ = (10 - i) * 3000L };
			}

			rankData_ = new RankData[22];
			for (int i = 0; i < rankData_.Length; i++)
			{
				// Two modes of 11 ranks each. For rank 5 the terms are {1, 320000} ((5 - 1)² *
				// 20000) and {2, 5} (3 + 5 / 2). The second value stops at 8, which rank 10
				// reaches.
				int k = i % 11;
				RankData rd = new RankData { mode_ = i / 11, rank_ = k, name_ = LT("ランク<0>", k) };
				rd.termScr_ = k == 0 ? R(V(0, 0)) : k == 1 ? R(V(2, 1)) : R(V(1, (k - 1) * (k - 1) * 20000), V(2, Math.Min(3 + k / 2, 8)));
				// ranks 3 to 10 also find plans 1 to 8 (effects 8 to 15)
				rd.moveScr_ = k == 0 ? R(V(3, 3), V(4, 3)) : k <= 2 ? R(V(1, k - 1), V(3, k + 3), V(4, k + 3)) : R(V(1, (k - 1) % 7), V(1, 5 + k));
				rankData_[i] = rd;
			}

			// the first whose terms hold is taken: 0 the end for poor ranks (GameScene's event 84), then the end notice one
			// episode before the planned 20 (Publisher.maxSerialNum_), then the later episodes first
			knowEffect_ = new KnowEffect[] {
				new KnowEffect { name_ = LT("打ち切り"), effectType_ = 1, termScr_ = R(V(SE.TERM_SERIAL, 3), V(SE.TERM_LOW_RANK, 17)), moveScr_ = none },
				new KnowEffect { name_ = LT("最終回予告"), effectType_ = 1, termScr_ = R(V(SE.TERM_SERIAL, 19)), moveScr_ = R(V(SE.MOVE_COMIC, 0, 20), V(SE.MOVE_COMIC, 1, 20), V(SE.MOVE_COMIC, 2, 20), V(SE.MOVE_COMIC, 3, 20)) },
				new KnowEffect { name_ = LT("引き延ばし"), effectType_ = 2, termScr_ = R(V(SE.TERM_SERIAL, 15)), moveScr_ = R(V(SE.MOVE_COMIC, 3, -10)) },
				new KnowEffect { name_ = LT("新展開"), termScr_ = R(V(SE.TERM_SERIAL, 5)), moveScr_ = R(V(SE.MOVE_COMIC, 2, 20)) },
				new KnowEffect { name_ = LT("人気回"), termScr_ = R(V(SE.TERM_SERIAL, 3)), moveScr_ = R(V(SE.MOVE_COMIC, 0, 10), V(SE.MOVE_COMIC, 1, 10)) },
			};

			// Fourteen events. Only the interview event, index 12, has attribute 1.
			seEvent_ = new SerialEvent[] {
				Se(0, 3, 0, 10, R(V(SE.TERM_SERIAL, 3)), R(V(SE.MOVE_COMIC, 0, 10)), "読者の反応が良いです。"),
				Se(0, 3, 0, 10, R(V(SE.TERM_SERIAL, 5)), R(V(SE.MOVE_COMIC, 1, 10)), "読者の反応が良いです。"),
				Se(0, 3, 0, 10, R(V(SE.TERM_SERIAL, 5)), R(V(SE.MOVE_COMIC, 2, 10)), "読者の反応が良いです。"),
				Se(0, 3, 0, 10, R(V(SE.TERM_SERIAL, 5)), R(V(SE.MOVE_COMIC, 3, 10)), "読者の反応が良いです。"),
				Se(0, 1, 1, 30, R(V(SE.TERM_RANK, 3)), R(V(SE.MOVE_CONFIDENCE, 1)), "編集部の評価が上がりました。"),
				Se(0, 2, 1, 20, R(V(SE.TERM_SERIAL, 8)), R(V(SE.MOVE_MONEY, 10)), "関連商品が出ました。"),
				Se(0, 1, 1, 30, R(V(SE.TERM_SALE, 50000)), R(V(SE.MOVE_MONEY, 30)), "売上が好調です。"),
				Se(0, 3, 0, 10, R(V(SE.TERM_SERIAL, 2)), R(V(SE.MOVE_EXP, 5)), "連載で経験を積みました。"),
				Se(0, 2, 0, 5, R(V(SE.TERM_SERIAL, 2)), R(V(SE.MOVE_COMIC, 0, -10), V(SE.MOVE_COMIC, 1, -10)), "読者の反応がいまひとつです。"),
				Se(0, 1, 1, 20, R(V(SE.TERM_SALE, 10000), V(SE.TERM_FLAG, 9, 1)), R(V(SE.MOVE_FLAG, 9, 0)), "単行本の売上が伸びています。"),
				Se(0, 1, 1, 30, R(V(SE.TERM_SERIAL, 20)), R(V(SE.MOVE_MONEY, 50)), "アニメ化が決まりました。"),
				Se(0, 1, 1, 40, R(V(SE.TERM_SERIAL, 30), V(SE.TERM_RANK, 3)), R(V(SE.MOVE_MOVIE, 20000)), "映画化が決まりました。"),
				Se(1, 2, 1, 20, R(V(SE.TERM_CONFIDENCE, 5)), R(V(SE.MOVE_COMIC, 2, 10), V(SE.MOVE_COMIC, 3, 10)), "取材の依頼がありました。"),
				Se(0, 1, 1, 40, R(V(SE.TERM_SERIAL, 10), V(SE.TERM_RANK, 1)), R(V(SE.MOVE_EXP, 10), V(SE.MOVE_MONEY, 20)), "人気投票で1位になりました。"),
			};

			// Indexed by fixed event number through ExeFixedEvent. Entries 19 to 23, 37 and 109
			// have their own lines, and all the others share one notice.
			talkList_ = new TalkData[110];
			for (int i = 0; i < talkList_.Length; i++)
			{
				string t = i >= 19 && i <= 23 ? "第1話の順位は<0>位でした。" : i == 37 ? "連載は全<0>話の予定です。" : i == 109 ? "この作品に盗作の疑いがあります。" : "お知らせがあります。";
				talkList_[i] = new TalkData { talkList = new string[] { LT(t) } };
			}

			planData_ = new PlanData[24];
			for (int i = 0; i < planData_.Length; i++)
			{
				planData_[i] = new PlanData { name_ = i == 0 ? LT("なし") : LT("プラン<0>", i) };
			}

			comTheme_ = new ComicData[] { new ComicData(LT("恋愛"), 20), new ComicData(LT("友情"), 30), new ComicData(LT("冒険"), 40), new ComicData(LT("笑い"), 50), new ComicData(LT("推理"), 60), new ComicData(LT("勝負"), 70) };
			comStage_ = new ComicData[] { new ComicData(LT("学校"), 20), new ComicData(LT("街"), 30), new ComicData(LT("異世界"), 40), new ComicData(LT("宇宙"), 50), new ComicData(LT("海"), 60), new ComicData(LT("山"), 60) };

			// Effects 0 to 5 raise one skill, 6 raises skills 0 to 2, 7 adds knowledge, and 8 to
			// 15 open plans 1 to 8.
			dataList_ = new int[][][] {
				R(V(0, 1)), R(V(1, 1)), R(V(2, 1)), R(V(3, 1)), R(V(4, 1)), R(V(5, 1)),
				R(V(0, 1), V(1, 1), V(2, 1)), R(V(8, 1)),
				R(V(9, 1)), R(V(9, 2)), R(V(9, 3)), R(V(9, 4)), R(V(9, 5)), R(V(9, 6)), R(V(9, 7)), R(V(9, 8)),
			};

			string[] place = { "図書館", "本屋", "温泉", "アルバイト", "映画館", "遊園地", "海", "街歩き" };
			// Columns are cost, time cost, exe type, exe type id and points. For example, row 2
			// (温泉) costs 3 with time 5, type 1, id 0 and 50 points.
			int[][] go = {
				V(0, 3, 2, 0, 10), V(1, 2, 2, 0, 15), V(3, 5, 1, 0, 50), V(0, 6, 0, 0, 2),
				V(1, 3, 4, 0, 20), V(2, 5, 4, 1, 20), V(2, 6, 3, 4, 20), V(0, 3, 3, 1, 15),
			};
			goOutData_ = new GoOutData[place.Length];
			for (int i = 0; i < place.Length; i++)
			{
				goOutData_[i] = new GoOutData { ID = i, name_ = LT(place[i]), cost_ = go[i][0], costTime_ = go[i][1], exeType_ = go[i][2], exeTypeId_ = go[i][3], exePoint_ = go[i][4], background_ = i };
			}

			// the state a game starts from; the carry-over (InitCarryOver) is kept
			fixedEventFlag_ = new bool[108];
			problemFirstFlag_ = new int[32];
			goOutFirstFlag_ = new int[goOutData_.Length];
			eventAfterAddMoney_ = plagiarismWait_ = noRequestModeCount_ = 0;
		}

		// growUpParam_ gets the skill rows of the effect (others null); a knowledge row is given at once
		public void GetDataList(int effect)
		{
			// For example, effect 6 gives {{0, 1}, {1, 1}, {2, 1}}. Effect 7 gives {null} and adds
			// 1 to stateList[8], so player must be set. A plan effect such as 10 gives {null} and
			// changes nothing here.
			int[][] d = dataList_[effect];
			growUpParam_ = new int[d.Length][];
			for (int i = 0; i < d.Length; i++)
			{
				growUpParam_[i] = d[i][0] < 6 ? d[i] : null;
				if (d[i][0] == 8) player.stateList[8] += d[i][1];
			}
		}
	}
}
