/*
 * Holds one comic's production and sales state, and advances its drawing step by step. While
 * createNowPeriod_ is below createEndPeriod_, ParamPro advances only when the player's human is in
 * animation states 8 to 11. At each twentieth of progress it adds skill params, and it clears plan
 * check points as progress passes them. Once progress reaches the end and no human holds a
 * comicAddParamObj_, it closes the drawing, turns state 1 into 4, frees the player's action and
 * queues a pop-up. GetKnowEffect returns the first matching know-effect, and DrawParam draws one
 * param with an optional boost mark.
 */
using System;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using objects;

namespace resource
{
	public class Comic
	{
		// plan check points in percent of progress (the studio view draws the same steps)
		private static readonly int[] PLAN_POINT = { 30, 50, 70, 90 };

		public int comicState_;
		public int createNowPeriod_;
		/// <summary>
		/// Starts at 1 so the divisions in ParamPro have a nonzero divisor before ProCreate sets
		/// the real length.
		/// </summary>
		public int createEndPeriod_ = 1;
		/// <summary>
		/// 1 while drawing; ParamPro sets it to 0 when the manuscript is done and returns at once
		/// on every later call.
		/// </summary>
		public int createEndFlag_ = 1;
		public int createDay_;
		public int createID_;
		public int publisherIndex_ = -1;
		public int contributeJudgeDay_;
		public int readOneWait_;
		public int serialNum_;
		public int serialState_;
		public int comicSaleNum_;
		public long comicSaleAllNum_;
		public int comicSaleRate_;
		public int comicMaxSaleUpdateFlag_ = 1;
		public Vector rankHistory = new Vector();
		public int[] serialEventCount_;
		public int[] serialEventFlag_ = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
		public int nominationFlag_ = 1;
		public long movieGuestNum_;
		/// <summary>
		/// int.MinValue is the same "no effect" value that GetKnowEffect returns.
		/// </summary>
		public int[] knowEffectHistory_ = { int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue };
		public int[] planHistory_;
		public int[] planExeHistory_ = { 1, 1, 1, 1 };
		public int[] setting_ = new int[3];
		public int[] param_ = new int[4];
		public int restCount_;

		public Comic()
		{
			AppData ap = AppData.GetInstance();
			serialEventCount_ = new int[ap.seEvent_.Length];
			planHistory_ = new int[ap.planData_.Length];
		}

		// one step of drawing: each 5% of progress uses 1 knowledge and adds the author's skills and the params of
		// the assistants drawing at their desks; without knowledge the drawing goes on and adds nothing
		public void ParamPro()
		{
			AppData ap = AppData.GetInstance();
			Player p = ap.player;
			if (createEndFlag_ == 0)
			{
				return;
			}
			if (createNowPeriod_ < createEndPeriod_)
			{
				int anim = ap.GetPlayerHuman().animState_;
				if (anim < 8 || 11 < anim)
				{
					return;
				}
				// The twentieth reached before this step; knowledge is spent only when the step
				// changes it. With createEndPeriod_ 40, going from period 1 to 2 gives 20/40 = 0
				// then 40/40 = 1, so knowledge is used every second period.
				int step = createNowPeriod_ * 20 / createEndPeriod_;
				createNowPeriod_++;
				if (createNowPeriod_ * 20 / createEndPeriod_ != step && 0 < p.stateList[8])
				{
					p.stateList[8]--;
					int[] t = p.GetTotalParam();
					// The author's gain is halved when physicalPoint_ is below five times the
					// first total param.
					int div = p.physicalPoint_ < t[0] * 5 ? 2 : 1;
					for (int i = 0; i < param_.Length; i++)
					{
						param_[i] += t[i + 1] / div;
					}
					for (int k = 0; k < ap.human_.Size(); k++)
					{
						Human h = (Human)ap.human_.ElementAt(k);
						if (h.GetDefType() != 1 || h.animState_ < 8 || 11 < h.animState_)
						{
							continue;
						}
						for (int i = 0; i < param_.Length; i++)
						{
							param_[i] += ap.assiData_[h.assistantID_].param_[i];
						}
					}
				}
				int cur = createNowPeriod_ * 100 / createEndPeriod_;
				bool plan = false;
				foreach (int h in planHistory_)
				{
					plan |= h != 0;
				}
				// Runs only if some plan was chosen, and clears at most one check point per call:
				// the first pending one whose percent cur has reached.
				for (int i = 0; plan && i < planExeHistory_.Length; i++)
				{
					if (planExeHistory_[i] == 1 && PLAN_POINT[i] <= cur)
					{
						planExeHistory_[i] = 0;
						break;
					}
				}
				return;
			}
			// Completion waits until no human still holds a comicAddParamObj_.
			for (int i = 0; i < ap.human_.Size(); i++)
			{
				if (((Human)ap.human_.ElementAt(i)).comicAddParamObj_ != null)
				{
					return;
				}
			}
			createEndFlag_ = 0;
			if (comicState_ == 1)
			{
				comicState_ = 4;
			}
			p.actionState[1] = 1;
			ap.popUpMessage.AddElement(EventWindow.CreatePopUpMessage(-1, p.headID_, p.bodyID_, BririlinText.LT("原稿が完成しました。"), 0, 0));
		}

		public int GetKnowEffect()
		{
			AppData ap = AppData.GetInstance();
			for (int i = 0; i < ap.knowEffect_.Length; i++)
			{
				if (ap.knowEffect_[i].CheckExEffect(this))
				{
					return i;
				}
			}
			return int.MinValue;
		}

		// value of param i; image (0..3) marks a know-effect boost of that level
		public void DrawParam(Graphics g, int i, int x, int y, int image)
		{
			AppData ap = AppData.GetInstance();
			int w = AppData.DrawNumImage(g, ap.commonImg.GetImg(1), "" + param_[i], x, y, 1, 137, 7, 9, 0, 4);
			if (0 <= image)
			{
				mySystem.ui.GraphicsEx.DrawImageEx(g, ap.commonImg.GetImg(1), x - w - 9, y, 82, 82 + image * 8, 8, 8);
			}
		}
	}
}
