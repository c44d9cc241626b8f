/*
 * GameScene is the main play screen. Init fetches the shared AppData and canvas. When a save is
 * flagged for loading, it builds the room grid from the layout chosen by player.stateList[11],
 * places human 0 in a room and resets cursor, walls, dates, equipment and shop list. It then
 * resets camera and scale, clears two assist flags based on object levels, creates the offscreen
 * renderer once and initialises the reader and meeting lists. MoveInit rebuilds only the room grid
 * from another layout. Update runs Main each frame and switches to whichever form number it
 * returns.
 */
using bririlin;
using bririlin.unity;
using bririlin.unity.form;
using mySystem.lib.geom;
using mySystem.lib.counter;

using UnityEngine;

namespace form
{
	public partial class GameScene : MyFormBase
	{
		private const int TOP_INFOBAR_SIZE = 24;
		private const int PINCH_SCALE_PADDING = 40;

		/// <summary>
		/// Production sub-states held in proState_, which starts at PRO_STATE_MAIN.
		/// </summary>
		public const int PRO_STATE_MAIN = 0;
		public const int PRO_STATE_QUALITY_UP = 1;
		public const int PRO_STATE_ADD_DOOR = 2;

		private const int ADJUST_INIT = 0;
		private const int ADJUST_SELECT_POS = 1;
		private const int ADJUST_MOVE_POS = 2;

		/// <summary>
		/// Slot indexes into each int[] stored in readerData; READER_KEY_END follows the last slot.
		/// </summary>
		private const int READER_KEY_ID = 0;
		private const int READER_KEY_HUMAN = 1;
		private const int READER_KEY_ANIME = 2;
		private const int READER_KEY_FRAME = 3;
		private const int READER_KEY_STATE = 4;
		private const int READER_KEY_POSX = 5;
		private const int READER_KEY_COMMENT = 6;
		private const int READER_KEY_COM_FRAME = 7;
		private const int READER_KEY_END = 8;
		
		private main.AppData ap_;
		private int touchSelectValue_ = -1;
		private int autoSaveCount_ = -1;
		private long oldComicSaleAllNum_ = -1;
		
		private long comicSaleAchieveValue_ = -1;
		private int comicSaleAchieveCount_ = -1;
		/// <summary>
		/// Sale thresholds in ascending order, from 100,000 up to 100,000,000 (22 entries).
		/// </summary>
		private int[] comicSaleAchieveList_ = new int[]{100000, 300000, 500000, 1000000, 2000000, 3000000, 4000000, 5000000, 6000000, 7000000,
												8000000, 9000000, 10000000, 20000000, 30000000, 40000000, 50000000, 60000000, 70000000, 80000000,
												90000000, 100000000};
		
		public Vector2D curAPos_ = new Vector2D();

		private int meetingProduction_ = -1;
		private int readingProduction_ = -1;
		private int curLockHumanTime_;
   		private int oldDate_;
		private int oldMonth_;
		private Counter clockMoveCount_ = new Counter(0);
		private bool monthMoveFlag_ = false;
		
		private int debugMonth = -1;
   		private Vector2D de = new Vector2D();
		private Counter debugCount = new Counter(5);
		
		/// <summary>
		/// Starts at (512*712, -200*1024), which is (364544, -204800).
		/// </summary>
		private Vector2D moonPos_ = new Vector2D(512 * 712, -200 * 1024);
		
		private int rescueCarPos_x_;
		private int rescueCarAnimeCount_ = 0;

		private Vector2D pursueCameraPos_ = new Vector2D();
		private Counter blink = new Counter(12);
		private bool focusCameraFlag_ = true;

		private Rectangle mapBBox = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
		private bool firstShopSkip_  = false;
		private Counter rescueAnimCnt_ = new Counter(3);
		private Counter bedAnimCnt_ = new Counter(20);

		private bririlin.unity.graphics.Offscreen offscreenObject_ = null;

		/* ピンチスケール用の仮数値 */
		private int pinchScaleValue_ = 0;

		private int meetingProductionType_ = 0;
		private int readingProductionType_ = 0;
		
		/**	相談室、読み切り最新話表示状態	*/
		private java.util.Vector<int[]> readerData = new java.util.Vector<int[]>();
		
		/// <summary>
		/// Holds one of the PRO_STATE_* values.
		/// </summary>
		private int proState_= PRO_STATE_MAIN;
		
		/**	デバック用歩行ポイントチェック	*/
		private bool debugWalkPointMode = false;
		
		private string[] commentList = new string[]{"続き見たい!", "胸が熱い…!", "面白すぎる!", "まさか!", "オススメ!", "名作だ!", "癒される!"};
		
		private java.util.Vector<int[]> meetingData = new java.util.Vector<int[]>();
		
		private string[] commentList2 = new string[]{"悩むなぁ…", "なるほど", "たしかに", "一理ある", "ためしに…", "厳しいな", "いけるぞ", "いいかも"};
		
		private objects.RoomObject selectObject_ = null;
		
		private objects.RoomObject selectDesk_ = null;
		
		private int mainErrLine_ = 0;
		
		private bool refreshFlag_ = false;

		private int lifeRhythmCount_;

		private int arrowMoveCount_;
		
		private int arrowMoveCount2_;

		/**	待機警告４６	*/
		private int debDoorCount_;

		private Vector2D dev = new Vector2D();

		private int errLine_ = 0;
		
		private int saleRate_;

		private int subRate_ = 0;
		
		private int moonMoveCount_ = 0;

		private int tmpId_ = -1;

		/* カメラを追随/固定する */
		private bool touchDragCamera_ = false; 

		/*	待機警告４２	*/
		private int cursorPressCnt_ = 0;
		private int cursorInvisibleCount_;

		/*	審査アニメ調整	*/
		private int adjustExeNum_ = 0;
		private Vector2D adjustWorkPos_;
		private Vector2D adjustOrgPos_;
		
		//-------------------------------------------------------------------------------
		// コンストラクタ
		//-------------------------------------------------------------------------------
		public GameScene() : base( main.AppData.FORMID_GAME )
		{
			// Number 2 is this form's own id; Update stays on this scene only while Main returns
			// 2.
			SetMyNum(2);
		}
		
		//---------------------------------------------------------------------
		// 文字列化
		//---------------------------------------------------------------------
		private static readonly int[] TJump = new int[]{0,1,2,3,4,4,3,2,1,0,0,0,0,0,0,0,0};

		public override string ToString()
		{
			return "GameScene:"+mainErrLine_+"";
		}
		
		//-------------------------------------------------------------------------------
		// シーン初期設定
		//-------------------------------------------------------------------------------
		public override bool Init()
		{
			base.Init();

			ap_ = main.AppData.GetInstance();
    		gc_ = bririlin.unity.ui.Canvas.GetInstance();


            // Only a load request rebuilds the world; otherwise the existing rooms and humans from
            // AppData are kept.
            if (ap_.loadFlag_ == 1)
			{
				ap_.human_ = new java.util.Vector();
			
	            int id = ap_.player.stateList[11];
	            // The grid is sized by the layout's row count and the length of its first row.
	            ap_.room_ = java.util.JTool.MakeArray<objects.Room[][]>(
	            	new int[]{ 
	            		main.AppData.roomSet[id].Length,
	            		main.AppData.roomSet[id][0].Length
	            	}
	            );

	            for (int i=0; i<main.AppData.roomSet[id].Length; i++)
	            {
		            for (int j=0; j<main.AppData.roomSet[id][i].Length; j++)
		            {
		                // The Room constructor receives the column (j) before the row (i).
		                ap_.room_[i][j] = new objects.Room(
		                	main.AppData.roomSet[id][i][j], 
		                	j, i
		                );
			        }
			    }

			    // Human 0 is created here and added once after the scan below.
			    objects.Human owner = new objects.Human(0);
			    
			    for (int i=0; i<ap_.room_.Length; i++)
			    {
					for (int j=0; j<ap_.room_[i].Length; j++)
					{
						if(ap_.room_[i][j] != null)
						{
					    	// Each room of type 1, 19 or 21 overwrites the owner's position, so
					    	// the last one met in row-major order wins. If none matches, the owner
					    	// keeps the position its constructor gave.
					    	if (ap_.room_[i][j].roomType_==1 || ap_.room_[i][j].roomType_==19 || ap_.room_[i][j].roomType_==21)
					    	{
					    		objects.Room theRoom = ap_.room_[i][j];
					    		Vector2D thePoint = main.AppData.roomWalkPos[1][0];
					    		
					    		// Example: walk point x 10 and room x 100 give dx 113, so owner x
					    		// becomes 101, then 101*4096 = 413696 after Mul.
					    		int dx = thePoint.x + theRoom.pos_.x + 3;
					    		int dy = thePoint.y + theRoom.pos_.y + 3;
					    		
			    				owner.pos_.x = dx-12;
			    				owner.pos_.y = dy-27;
			    				// Positions are kept as fixed point scaled by 4096, the same scale
			    				// used for mainCurPos_ below.
			    				owner.pos_.Mul(4096);
			    				owner.moveWait_=5;
					    	}
						}
					}
			    }
			    ap_.human_.AddElement(owner);
			    
				// 050 is plain decimal 50 in C#, so the cursor starts at (491520, 204800).
				ap_.mainCurPos_.SetPos(120*4096, 050*4096);
			    ap_.UpdateWall();
				// Storing the current date and month here lets later code detect when either
				// changes.
				oldDate_ = ap_.player.stateList[4];
				oldMonth_ = ap_.player.stateList[3];
				ap_.player.UpdateEquip();
				ap_.UpdateShopList();
				firstShopSkip_ = true;
			}
			// The camera and human-lock resets run on every Init, whether or not a save was
			// loaded.
			ap_.cameraMode_ = 0;
			ap_.curLockHumanIndex_ = int.MinValue;
			ap_.player.UpdateEquip();
			ap_.sndMana_.StopBgm();
			// The pinch value is synced to the stored scale before SetScale, so a pinch starts
			// from the current zoom.
			pinchScaleValue_ = ap_.scale_;
			SetScale(ap_.scale_);
			script.ObjectData body = ap_.objData_[2][36];
			if(1 <= body.Lv) {
				ap_.player.openAssi_[47] = 0;
			}
			body = ap_.objData_[2][37];
			if(2 <= body.Lv) {
				ap_.player.openAssi_[46] = 0;
			}
			
			// The offscreen object is created once and reused when Init runs again.
			if( offscreenObject_ == null ) {
		    	offscreenObject_ = 
		    		bririlin.unity.graphics.Offscreen.CreateOffscreen( DynamicRender, null, GetLayoutMethod, 0 );
		    }
			
			// Both calls use the current production type fields, which start at 0.
			InitReader( readingProductionType_ );
			InitMeeting( meetingProductionType_ );
			
			return true;
		}

		/// <summary>
		/// Replaces the room grid with layout index but leaves humans, dates and shop data
		/// untouched. The camera is reset because the old grid is gone.
		/// </summary>
		public void MoveInit(int index)
		{
            ap_.room_ = java.util.JTool.MakeArray<objects.Room[][]>(
            	new int[]{ 
            		main.AppData.roomSet[index].Length,
            		main.AppData.roomSet[index][0].Length
            	}
            );

            for (int i=0; i<main.AppData.roomSet[index].Length; i++)
            {
	            for (int j=0; j<main.AppData.roomSet[index][i].Length; j++)
	            {
	                ap_.room_[i][j] = new objects.Room(
	                	main.AppData.roomSet[index][i][j], 
	                	j, i
	                );
		        }
		    }
            ap_.UpdateWall();
			ap_.cameraMode_ = 0;
			ap_.curLockHumanIndex_ = int.MinValue;
		}

		//-------------------------------------------------------------------------------
		// シーン処理
		//-------------------------------------------------------------------------------
		public override bool Update()
		{
			base.Update();

			// Main returns a form number, which indexes ap_.forms_.
			int res = Main(update_);	// updateの結果戻り値による処理															

			if (res != GetMyNum())	
			{
				// The switch passes false as its second argument; this method still returns true.
				FormManager.GetInstance().ChangeCurrentForm( ap_.forms_[ res ], false );
			}

			return true;
		}
	}
}
