/*
 * Scripted serial events are written as rows of ints. TermAnalysis checks the term rows, all of
 * which must pass; a row with an unknown command passes. MoveAnalysis carries out the move rows on
 * the comic, publisher, player and AppData, and appends the event windows to show into the given
 * list in order. A win in MoveAnalysis can also grant the publisher's award trophy, once per
 * publisher.
 */
using System;
using java.util;
using bririlin.unity.util;
using main;
using resource;

namespace script
{
	public class SerialEvent
	{
		// term rows {command, a, b}
		// TERM_RANK: the last rank is a or better; TERM_LOW_RANK: a or worse
		public const int TERM_SERIAL = 1, TERM_CONFIDENCE = 2, TERM_RANK = 3, TERM_SALE = 4, TERM_FLAG = 5, TERM_LOW_RANK = 6;
		// move rows {command, a, b}
		public const int MOVE_COMIC = 0, MOVE_CONFIDENCE = 1, MOVE_MONEY = 2, MOVE_FLAG = 3, MOVE_EXP = 4, MOVE_MOVIE = 5;

		public int attribute_;
		public int dayRandCheck_ = 1;
		public int exeNum_;
		// {0 daily roll against [1] | 1 roll against commodityRatio_ - [1], value}
		public int[] exeRatio_;
		// {first hour, last hour}
		public int[] exeTime_;
		public string[] repParam_ = new string[0];
		// lines the publisher says when the event's moves run
		public Vector scrWindow_ = new Vector();
		public int[][] termScr_;
		public int[][] moveScr_;

		/// <summary>
		/// An empty term list gives true. The comic and pub are read only by the rows that need
		/// them, so a null pub works only when no row is TERM_CONFIDENCE.
		/// </summary>
		public static bool TermAnalysis(Vector list, int[][] term, string[] str, Comic comic, Publisher pub)
		{
			foreach (int[] p in term)
			{
				bool ok = true;
				switch (p[0])
				{
					case TERM_SERIAL: ok = p[1] <= comic.serialNum_; break;
					case TERM_CONFIDENCE: ok = p[1] <= pub.confidence_; break;
					// Rank is element [0] of the last rankHistory entry. {3, 5} passes for rank 3
					// and fails for 7; a comic with no history fails both rank commands.
					case TERM_RANK: ok = 0 < comic.rankHistory.Size() && ((int[])comic.rankHistory.LastElement())[0] <= p[1]; break;
					case TERM_SALE: ok = p[1] <= comic.comicSaleAllNum_; break;
					// Needs exact equality with the stored flag value.
					case TERM_FLAG: ok = comic.serialEventFlag_[p[1]] == p[2]; break;
					case TERM_LOW_RANK: ok = 0 < comic.rankHistory.Size() && p[1] <= ((int[])comic.rankHistory.LastElement())[0]; break;
				}
				// Stops at the first failing row; later rows are not checked.
				if (!ok)
				{
					return false;
				}
			}
			return true;
		}

		// str is shown first as the publisher's talk; win also gives the publisher's award trophy
		public static void MoveAnalysis(Vector list, int[][] move, string[] str, Comic comic, Publisher pub, bool win)
		{
			AppData ap = AppData.GetInstance();
			if (str != null && 0 < str.Length)
			{
				list.AddElement(EventWindow.CreateTalkWindow(-1, pub.headID_, pub.bodyID_, pub.GetName(), str, string.Empty));
			}
			foreach (int[] p in move)
			{
				switch (p[0])
				{
					case MOVE_COMIC:
						comic.param_[p[1]] = AppData.ClampMin(comic.param_[p[1]] + p[2], 0);
						break;
					case MOVE_CONFIDENCE:
						int old = pub.confidence_;
						pub.confidence_ = AppData.Clamp(old + p[1], 1, 10);
						// A window appears only if the value actually changed, so a push past a
						// bound shows nothing; kind 1 marks a rise and 2 a fall.
						if (old != pub.confidence_)
						{
							list.AddElement(EventWindow.CreateConfidenceChange(-1, pub, old < pub.confidence_ ? 1 : 2));
						}
						break;
					case MOVE_MONEY:
						EventWindow ev = EventWindow.CreateEventWindow(-1, 2, BririlinText.LT("<0>万円を入手", p[1]), "\n", -1, -1);
						ev.eventPayPrice_ = p[1];
						// The money is not added to haveMoney here; it is stored in
						// eventAfterAddMoney_, and the window carries the same price.
						ap.eventAfterAddMoney_ += p[1];
						list.AddElement(ev);
						break;
					case MOVE_FLAG:
						comic.serialEventFlag_[p[1]] = p[2];
						break;
					case MOVE_EXP:
						// Experience goes into stateList[13].
						ap.player.stateList[13] += p[1];
						list.AddElement(EventWindow.CreateGetExp(-1, p[1], string.Empty));
						break;
					case MOVE_MOVIE:
						comic.movieGuestNum_ += p[1];
						// Movie guests count both on the comic and in the net ranking total, which
						// NetRank.ColHighScore adds to the score.
						ap.player.netRank_.movieGuest_ += p[1];
						break;
				}
			}
			// Clearing getTrophyFlag_[2] makes later wins give no trophy.
			if (win && pub.getTrophyFlag_[2] == 1)
			{
				// Trophies are laid out three per publisher in getTrophyFlag_ order, so publisher
				// 1's award is trophy 5.
				int no = pub.ID * 3 + 2;
				TrophyData td = ap.trophyList_[no];
				pub.getTrophyFlag_[2] = 0;
				ap.player.openTrophy_[no] = 0;
				// The win date comes from stateList year [2], month [3] and day [4].
				td.getYear_ = ap.player.stateList[2];
				td.getMonth_ = ap.player.stateList[3];
				td.getDate_ = ap.player.stateList[4];
				td.getCompany_ = pub.ID;
				list.AddElement(EventWindow.CreateTrophy(-1, no));
				Vector find = new Vector();
				find.AddElement(new int[] { td.effectScr_ });
				list.AddElement(EventWindow.CreateNewFind(-1, find));
			}
		}
	}
}
