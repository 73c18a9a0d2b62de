/*
 * Holds the shared state of the GameViewMt MonoBehaviour: resource-folder prefixes, a server query
 * prefix, static tables shared by every instance, cached SimpleJSON nodes, UI and camera
 * references, and battle layout numbers that the rest of the class reads and writes. Several
 * public properties wrap keys inside save_json["user"], so save_json must be assigned before any
 * of them is used, or the first indexer call throws a NullReferenceException. The Cash, Diamond,
 * ScoreMall, FriendPoint and TiLi setters write the JSON first and then refresh NGUI labels or
 * start an animation coroutine. The other properties only store the value. isAttackFa classifies
 * whatever gHeroSkill currently holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameViewMt : MonoBehaviour
{
	/// <summary>
	/// The query string ends with an empty platform= parameter, so the URL is only complete after a
	/// platform value is appended to it.
	/// </summary>
	public const string SERVER_URL = "http://203.0.113.10:8083/gameapi/myzbservernew.php?platform=";
	public const string mGamePlatform = "ios";
	public const int mGameChannel = 50;

	/// <summary>
	/// Every folder prefix ends with a slash, so a prefab name can be concatenated directly, e.g.
	/// IPathNGUI_2DUiDlg + name gives a path under the Dlg folder.
	/// </summary>
	public const string IPathNGUI_2DUiPrefab = "Mt/2DUI/GameNGUI/Ui/";
	public const string IPathNGUI_2DUiDlg = "Mt/2DUI/GameNGUI/Dlg/";
	public const string IPathNGUI_2DUiListItem = "Mt/2DUI/GameNGUI/ListItem/";
	public const string IPathNGUI_2DUiGuide = "Mt/2DUI/GameNGUI/Ui_Guide/";

	public const string IPath2DPrefab = "Mt/2DUI/Prefab/";
	public const string IPath2DUiPrefab = "Mt/2DUI/GameUi/Ui/";
	/// <summary>
	/// This prefix is the IPathNGUI_2DUiPrefab folder plus ui_battle/, so its assets sit in a
	/// subfolder of that one.
	/// </summary>
	public const string IPath2DNUiPrefab = "Mt/2DUI/GameNGUI/Ui/ui_battle/";
	public const string IPath2DNCard = "Mt/2DUI/Prefab/ncard/";
	public const string IPath2DUiDlg = "Mt/2DUI/GameUi/Dlg/";
	public const string IPath2DUiItem = "Mt/2DUI/GameNGUI/item/";
	public const string IPath2DEffect = "Mt/Effect/";
	public const string IPath2GameScenes = "Mt/Gamescenes/Prefab/";
	/// <summary>
	/// A subfolder of IPath2DEffect, which is "new/" appended to the same prefix.
	/// </summary>
	public const string IPath2DNEffect = "Mt/Effect/new/";
	public const string IPath3D_CardModel = "Mt/CardModel/new/";

	public const int ENERGY_RECOVER_TIME = 300;
	/// <summary>
	/// Being const, this can seed the instance initializer of nscene_dz further down, which becomes
	/// the offset (0, 0, -5).
	/// </summary>
	private const float scene_dz = -5;
	#region Local Var
	private bool gIsDownBtnAuto = false;

	private bool isInLoading = false;

	/// <summary>
	/// Static and starting empty, so it has no usable value until something assigns it, and every
	/// instance shares that one value.
	/// </summary>
	static public string GAME_VERSION = string.Empty;
	static public string GAME_FDB_VERSION = ".8";

	/// <summary>
	/// Versions are held in two forms: a list, and a dictionary keyed by string. A dictionary
	/// rejects a duplicate key on Add but the list does not.
	/// </summary>
	protected List<NordeTia.Version>
		mResUpdateVersions;
	protected Dictionary<string, NordeTia.Version>
		mVersionLocal;

	private NordeTia.BattleState
		mBattleState;
	/// <summary>
	/// Read and written through the GVS_UISecond property, which passes the value straight through
	/// without any side effect.
	/// </summary>
	private NordeTia.GameViewState
		mGameViewState_UISecond;
	private NordeTia.GameViewState
		mGameViewState_UIDialog;
	private NordeTia.GameViewState
		mGameViewState_UIThrid;

	#endregion
	/// <summary>
	/// Static, so one skill table keyed by int is shared by every GameViewMt instance and survives
	/// the destruction of any single instance.
	/// </summary>
	public static Dictionary<int, SimpleJSON.JSONNode>
		mSkills = new Dictionary<int, SimpleJSON.JSONNode>();

	/// <summary>
	/// Static FIFO queue: items are dequeued in the order they were enqueued, and the queue is
	/// shared across instances.
	/// </summary>
	public static Queue<GameStateObj>
		gameStateQueue = new Queue<GameStateObj>();

	public static ArrayList
		mArray_rolltxt = new ArrayList();

	static int[] suba4 = {
		100, 110, 120, 130, 140, 150
	};

	static int[] suba5 = {
		100, 110, 120, 130
	};

	/// <summary>
	/// A non-generic Hashtable, so values read back are object and need a cast. Being static,
	/// entries persist for as long as the class does.
	/// </summary>
	public static Hashtable
		mClickBtnDownCache = new Hashtable();

	/// <summary>
	/// Created once in the static initializer and shared, so every instance sees the same Request
	/// object.
	/// </summary>
	public static Request
		gReCommond = new Request();

	#region UI Field
	/// <summary>
	/// Unity serializes public GameObject fields, so these can be wired in the Inspector. Otherwise
	/// they stay null until code assigns them.
	/// </summary>
	public UnityEngine.GameObject
		_Scene_Parent = null;
	public UnityEngine.GameObject
		_UIPanel_Main = null;
	public UnityEngine.GameObject
		_UIPanel_Second = null;
	public UnityEngine.GameObject
		_UIPanel_Dialog = null;
	public UnityEngine.GameObject
		_UIPanel_Thrid = null;
	public UnityEngine.GameObject
		_UIPanel_Guide = null;
	public UnityEngine.GameObject
		gobjUpgradeBg = null;
	public UIGrid
		grid;

	private UnityEngine.GameObject
		mUI_Main;
	private UnityEngine.GameObject
		mUI_Second;
	private UnityEngine.GameObject
		mUI_Dialog;
	private UnityEngine.GameObject
		mUI_Thrid;
	private UnityEngine.GameObject
		mUI_ListView;
	private UnityEngine.GameObject
		mUI_Guide;

	private GameNetEngineMt
		mGameNetEngine;
	private AudioManager
		mAudioManager;
	private UnityEngine.GameObject
		mAudioListener;
	private UnityEngine.GameObject
		mShowText;
	private UnityEngine.Camera
		gameCamera;
	/// <summary>
	/// The camera fields start null and must be assigned before use. Unity's overloaded == also
	/// reports a destroyed camera as null.
	/// </summary>
	private UnityEngine.Camera
mNGUI_2DCamera = null;
	private UnityEngine.Camera
mNGUi_DialogCamera = null;
	private UnityEngine.Camera
m2D_Camera_BG = null;
	#endregion


	/// <summary>
	/// persistFile is public and serialized like the other public fields, while recordFile and
	/// taskFile are private and only set by code.
	/// </summary>
	public string
		persistFile;
	private string
		recordFile,
		taskFile;

	private PlayerInfo
		mPlayer;
	private YBUserInfo
		mYBUserInfo;
	public string mDeviceModel = string.Empty;

	public UnityEngine.GameObject
		ui_dialog;
	#region SetupViewMenu Field
	private bool
		isMainMenuLoaded = false;

	private UnityEngine.GameObject
		ui_battle;

	private bool
		isDebugBlood = false;

	private bool isDown_UI_Menu_BTN = true;

	private UnityEngine.Camera
		uiCamera;
	#endregion
	#region NIOC Field
	private int
		gSkillPercent;

	private SimpleJSON.JSONNode
		task_json;

	private SimpleJSON.JSONNode
		content_json;

	/// <summary>
	/// hero_json is static, unlike most JSON caches here, so data loaded into it is shared by all
	/// instances.
	/// </summary>
	private static SimpleJSON.JSONNode
		hero_json;

	private SimpleJSON.JSONNode
		save_json;

	private SimpleJSON.JSONNode
		record_json;

	private SimpleJSON.JSONNode
		script_json;

	private SimpleJSON.JSONNode
		hero_list_json;

	private SimpleJSON.JSONNode
		gYongBingHero_json;

	private SimpleJSON.JSONNode
		gYongBingTask_json;

	private SimpleJSON.JSONNode
		gMercenaryBase_json;

	private SimpleJSON.JSONNode
		strings_global_json;

	private SimpleJSON.JSONNode
		STRINGS_GLUE_JSON;

	private SimpleJSON.JSONNode
		v2_cardlist_json;

	private SimpleJSON.JSONNode
		v2_teamlist_json;

	private SimpleJSON.JSONNode
		mailList;

	private UnityEngine.GameObject
		gGobjHoldDlg;

	public int gMailUnreadCount;

	private SimpleJSON.JSONNode Pub_json;

	private SimpleJSON.JSONNode PubHeroList_json;

	private UnityEngine.GameObject
		gobjRolltxt;

	private int g_PageIndexMyHero = 1;

	public int g_LastTaskSprite_PT = -1;

	public int g_LashTaskSprite_JY = -1;

	private UnityEngine.GameObject
		_gGobjMallTakeCardResult;

	private UILabel
		g_TxtMallMyFP;

	private int
		gCurMoonCardId;

	private int
		g_mallWeekScore;

	/// <summary>
	/// Starts as an empty JSONClass instead of null, so reading it before any data arrives does not
	/// dereference null.
	/// </summary>
	private SimpleJSON.JSONNode
		mDataMallGiftBagItemList = new SimpleJSON.JSONClass();

	/// <summary>
	/// 20 is only the starting capacity: the ArrayList grows past it when more items are added.
	/// </summary>
	private System.Collections.ArrayList
		g_arrMallWeekScoreAvailableRewards = new System.Collections.ArrayList(20);

	private SimpleJSON.JSONNode
		team_list_json;

	private int curr_team_hero_index;

	private SimpleJSON.JSONNode
		hero_friendlist_json;

	private SimpleJSON.JSONNode
		level_list_json;

	private SimpleJSON.JSONNode
		skill_list_json;

	private SimpleJSON.JSONNode
		exp_list_json;

	private SimpleJSON.JSONNode
		hero_friend;

	/// <summary>
	/// gamec_json, const_json and heroexplevel_json are static, so every instance reads the same
	/// parsed tables. heroexplevel_json is also public.
	/// </summary>
	private static SimpleJSON.JSONNode
		gamec_json;

	private static SimpleJSON.JSONNode
		const_json;

	private SimpleJSON.JSONNode
		guide_json;

	private SimpleJSON.JSONNode
		text_json;

	private SimpleJSON.JSONNode
		setitems_json;

	private SimpleJSON.JSONNode
		sublevel_list_json;

	private SimpleJSON.JSONNode
		help_json;

	private SimpleJSON.JSONNode
		herodiamondaward_json;

	private SimpleJSON.JSONNode
		herofriendaward_json;

	private SimpleJSON.JSONNode
		heroawardresult_json;

	public static SimpleJSON.JSONNode
		heroexplevel_json;

	private SimpleJSON.JSONNode
		teamskill_json;

	private SimpleJSON.JSONNode
		sever_json;

	private SimpleJSON.JSONNode
		curr_jsonsever;

	/// <summary>
	/// Static server settings shared across instances. The string defaults to null and the ints to
	/// 0 until assigned.
	/// </summary>
	public static string CURR_SEVER_IP;
	public static int CURR_SEVER_PORT;
	public static int CURR_SEVER_STATE;

	/// <summary>
	/// Starts at 1 rather than the int default of 0.
	/// </summary>
	private int userID = 1;

	public Dictionary<int, int>
		mSellHeros = new Dictionary<int, int>();

	private bool isUseNet = true;

	private int gYBTaskIndex = -1;

	private int gVCode = -1;

	/// <summary>
	/// 30 is an initial capacity, not a limit. Adding a key that already exists throws, while the
	/// indexer overwrites it.
	/// </summary>
	public Dictionary<int, string>
		gSignRewardItemName = new Dictionary<int, string>(30);

	/// <summary>
	/// Three slots that all stay null until filled.
	/// </summary>
	private UnityEngine.GameObject[]
		ui_aniSpeed = new UnityEngine.GameObject[3];

	#endregion

	private bool isShowSkillText = false;

	int
		gMyFriendNum;

	bool
		gIsBtnRovolute = false;

	private Vector3
		gUi_secondpos;

	private UnityEngine.GameObject
		gUi_camera;

	private Vector3
		gUi_camerapos;

	private UnityEngine.GameObject
		m_cardui_logo_scene = null;

	private UnityEngine.GameObject
		gBtnScript = null;

	private bool
		_gCanDrop = true;

	private UnityEngine.GameObject
		gGuideTextObj = null;

	private UnityEngine.GameObject
		gIconFinger = null;

	public FingerDelegate
		fFingerDelegate;

	private SimpleJSON.JSONNode
		gFriendHeroData;

	THeroInfoBackState
		gHeroInfoBackState;

	int
		gSubGuideStep = 0;

	#region script
	public GameScriptState
		gss;

	LuckyType
		gLuckyType;

	TBuyItemType
		gBuyItemType;

	string
		gStr_btn_name;

	TUpgradeHeroState
		gUpgradeHeroState;

	bool
		gHuiXuanFlag = false;

	bool
		gRefreshActivity = false;

	string
		gSendStr;

	private SimpleJSON.JSONNode
		gMyFriendData;

	GameHeroSkill
		gHeroSkill;

	GameHeroSkill
		gNormalSkill;
	#endregion

	GameHeroInfo
		nordeTiaHeroInfo;

	public int nownum = 0;
	private NordeTia.GameViewState _gameViewLastState;
	#region UILogin Field
	private UnityEngine.GameObject
		ui_login;
	#endregion
	#region UIChooseHero Field
	private UnityEngine.GameObject ui_guidechooseherobg;
	#endregion
	#region CardModel Field
	int
		gICardModelAni;

	bool
		gCardModelAni = false;

	bool
		gIsHeroModel = false;

	private float gBattleModelY = 0.05f;

	UnityEngine.BoxCollider
		gBtnBc;

	bool
		gIsBackToState = false;

	bool
		isLvUp = false;

	int
		mCurrLV;
	#endregion
	#region BattleViewMt Field
	int
		_gBattleStep;
	int
		enermy_count;

	int
		actdownindex;
	int
		actupindex = 3;

	float
		wscreen;

	private SimpleJSON.JSONNode
		items_json;

	float
		timeOfAttack = 0.15f;
	float
		scaleOfMove = 1;

	bool
		isBattleLose = false;
	int
		roundstep = 1;

	int
		_gmyherocount;

	SimpleJSON.JSONNode
		gBattleData;

	int
		gHsIndex;


	int
		gAniFarCount = 0;

	float gBgPosY = 0f;//背景的Y坐标

	UnityEngine.GameObject garrow;
	UnityEngine.Vector3 garrowBcSize;

	float glifemaxbar = 96f;
	float glifeminbar = 4f;

	UnityEngine.GameObject gbattlecard_bk;

	int gItemStepIndex;

	int gConstItemIndex = 1;
	int gBattleStepCommand = -1;
	int gBattleStepIndex = -1;
	int gBattleState = -1;
	int gBattleItem = -1;
	int gBattleItemValue1 = -1;
	int gBattleItemValue2 = -1;
	int gBattleItemPos = -1;

	float gVBatValue = 1;
	float gVBTime = 0.3f;
	int gVCount = 0;

	/// <summary>
	/// Each bool array has six entries, all false until set.
	/// </summary>
	bool[] gIsHeroDeaths = new bool[6];
	bool[] gIsHeroHasDeaths = new bool[6];

	/// <summary>
	/// Five opaque colors. Entries 0 and 1 are the same white, so either index yields white, and
	/// indexes 2 to 4 differ.
	/// </summary>
	Color[] nstarcolor = new Color[] {
		new Color(1f, 1f, 1f, 1f),
		new Color(1f, 1f, 1f, 1f),
		new Color(0.050980393f, 1f, 0.30980393f, 1f),
		new Color(0.1f, 0.83f, 1f, 1f),
		new Color(1f, 0.23137255f, 0.9882353f, 1f)
	};

	float battle_x = 0.8f;
	float battle_dx = -0.8f;
	float battle_dy = -0.9f;
	float battle_y1 = 1.8f;
	float battle_y2 = -1.2f;
	float camera_sx = 0.085f;
	float camear_sy = 0.25f;
	float camera_dx = 0.5f;
	float camera_dy = 0.68f;
	float cardscale = 0.8f;
	float blood_y1 = 1f;
	float blood_y2 = 1f;

	private bool gLoadBattleRes = false;

	ArrayList gRebornBtnList = new ArrayList();
	ArrayList gRebornReliveList = new ArrayList();

	bool isBattleCameraMoving = false;

	#region 相机
	int gCameraAngState;//视角
	public bool isMemBattle;    // 是否为我的战斗
	#endregion

	#region 卷轴
	int gMaxLevelExp = 2;

	ArrayList gEpesds = new ArrayList();
	ArrayList gMinsizes = new ArrayList();
	ArrayList gMaxsizes = new ArrayList();
	#endregion

	#region battle 3d
	private UnityEngine.Animation gBattleCameraAnimation;
	private UnityEngine.GameObject gCube;
	#endregion

	#region uibattle
	bool gYongBingWalk;
	#endregion
	#endregion


	private UnityEngine.Camera gameCameraF;

	private UnityEngine.Camera gameuiCamera;

	Transform ts;

	private bool gNeedRestartMenuBg = false;
	private UnityEngine.GameObject objTitle;
	
	bool isFriendBattle;

	float gDiaAniTime = 1.5f;

	public UnityEngine.GameObject ui_loading;

	float gSendCommandTime = 0f;
	bool isSendCommand = false;

	bool gIsFirstUpdateMenuUser = true;

	private float gLineupFrontPosY = 35.37625f;
	private float gLineupBackPosY = 45.07608f;

	private Vector2 gCameraX = Vector2.zero;
	private Vector2 gCameraY = Vector2.zero;

	private bool gBattleReadyGo = false;

	int gTotalLeaderShip = 0;
	int gLevelLeaderShip = 0;
	int gLeaderShipTeamLeader = 0;
	int gMemberCountCur = 0;

	UnityEngine.GameObject gtar;

	Vector3 gVBatScale;
	Vector3 gVBatPos;
	GameObject gVBatObj;

	/// <summary>
	/// Both arrays stay null until assigned, so indexing them before then throws.
	/// </summary>
	coloranics[] color_script;
	color_pingcs[] color_ping;

	Animation camani;

	int gPlayTreatCount = 0;

	int _gBattleMoney = 0;

	int gBattleCard = 0;
	int gBattleSuit = 0;
	int _iAniText = 0;

	float gDefendFa;
	float gDefendWu;
	float gHit;
	float gMiss;
	float gCritical;
	float gRenXing;

	bool gIsFaAttack = false;

	bool isDownAttack;
	bool gIsNeedBig = false;

	private UnityEngine.Camera gBattle3DCamera;
	public int gSubBloodText;
	private bool gIsFarAttack = false;

	float gDigitCritical = 1.25f;
	float gDigitNormal = 0.8f;
	float gHealScale = 0.7f;
	float gHitWaitSeconds = 0.5f;
	private bool gIsTextOn;
	private bool gIsNeedFlipY = false;
	/// <summary>
	/// Declared but not constructed here, so r is null until assigned.
	/// </summary>
	System.Random r;

	#region 吃卡

	int gradeherorestexp = 0;
	int gradeherolevel = 0;
	int gradeheroaddlevel = 0;
	int gradeheroblood = 0;
	int gradeheroaddblood = 0;
	int gradeheroattack = 0;
	int gradeheroaddattack = 0;
	int gexp = 0;
	bool isGradeLevelHint = false;


	bool isGradeBtnChooseHint = false;
	SimpleJSON.JSONNode eat_json;

	#endregion

	float lp = 0;

	int gIAniMoney = 0;
	int gIAniDiamond = 0;

	bool isGuideLineUpEnded = false;

	private UnityEngine.Transform gTssLeader;
	private UnityEngine.Transform gTssSubLeader;
	int pageHero;

	#region GetHeroMethod Field
	UnityEngine.GameObject
		btn_arrow;

	UnityEngine.GameObject
		gcardmodel;

	UnityEngine.GameObject
		glinemember;

	UnityEngine.GameObject
		ganiobj;
	#endregion

	#region GetHero
	int
		gRBCount;
	int
		gCardPCount;
	int
		gRoItems;
	float
		gwhscale;
	float
		gYAxis;
	#endregion


	#region SetupLoadGame
	private bool
		isLoginShow;

	private bool
		isChangeAccount;
	#endregion

	#region CardModel

	private System.Collections.ArrayList
		mutiChooseIndex = new ArrayList();

	float
		gCardModelPNum = 0.4f;

	int
		RovoluteItems = -1;

	private System.Collections.ArrayList
		mutiChooseIndexAdd = new ArrayList();

	private System.Collections.ArrayList
		mutiChooseIndexRemove = new ArrayList();

	#endregion

	#region InitGameMt
	float
		pwhscale;

	UILabel
		gLabel;

	private UnityEngine.GameObject sUI_Root;

	UITexture
		mUiMainTexture;

	UnityEngine.AudioSource
		create_sound;

	bool
		isMyheros = false;

	UnityEngine.Animation
		gChooseHeroAni;

	int rollnum = 0;
	#endregion

	#region OnRecv

	SimpleJSON.JSONNode
		jsonDebug;

	SimpleJSON.JSONNode
		gMyFriendJson;

	SimpleJSON.JSONNode
		gMyAddFriendJson;

	SimpleJSON.JSONNode
		gData;

	bool
		gIsLastTask = false;

	SimpleJSON.JSONNode
		json_pvp;

	SimpleJSON.JSONNode
		json_enemy = new SimpleJSON.JSONClass();

	SimpleJSON.JSONNode
		json_me = new SimpleJSON.JSONClass();

	public int
		gOnMailSeeCardInfo;

	public int gOnSignSeeCardInfo;

	private UnityEngine.GameObject
		canotGetAttDialog;

	#endregion

	bool isHaveGpgradeHero = false;


	#region 升级界面
	float
		pro;
	int
		IsUpgradeSkill;
	float
		percent;
	string
		strSkill;
	string
		strSkillnew;

	private bool isUpgradeHeroPro = true;

	#endregion


	#region 新升级界面
	/// <summary>
	/// Six-entry int arrays, zero-filled on construction.
	/// </summary>
	private int[] lineslevele = new int[6];
	private int[] lineslevel = new int[6];
	private int[] linesupe = new int[6];
	private int[] linesup = new int[6];
	private int[] linesskilllevel = new int[6];
	private int[] linesskilllevele = new int[6];
	#endregion
	int
		oldgrovoluteheroid = -1;
	#region 发光火焰
	bool
		isEvolution = false;

	private UnityEngine.GameObject
		gobjEffectEvolveLightfire;

	bool
		isEvolutionAfter = false;

	bool
		isCanEvolution = false;

	#endregion

	int
		grovoluteheroid = -1;

	int
		grovoluteassetindex = -1;

	int
		grovoluteheroidr = -1;

	float
		gaojiscale = 1.5f;

	System.Collections.ArrayList
		gHeroRovoluteList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gABtnsList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gALvsList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gBoxCollider = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gEatenObjList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gBCAvailList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gGradeLevelList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gCardModelList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gViewAwardList = new System.Collections.ArrayList();

	int heroinfoindex = -1;

	System.Collections.ArrayList
		gHeroIfList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gHeroLevelList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gHeroSubLevelList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gHeroSkillList = new System.Collections.ArrayList();

	System.Collections.ArrayList
		gHeroTeamSkillList = new System.Collections.ArrayList();

	int gItemHeroId = -1;
	int gItemId = -1;

	bool
		isfirstselectcailiao;

	System.Collections.ArrayList
		cailiaolist = new System.Collections.ArrayList();

	bool iscailiao;

	System.Collections.ArrayList
		newcailiaolist = new System.Collections.ArrayList();

	System.Collections.ArrayList
		removecailiaolist = new System.Collections.ArrayList();

	#region 官网入口礼包
	private int mIsFirstDayLogin;
	bool isBattleAddFriend;
	#endregion

	int gBattleCountState;

	#region script
	int int_grovoluteheroid;
	#endregion
	#region 引导略过新用户到战斗
	int gScriptTl;
	#endregion

	#region 新副本剧情
	private SimpleJSON.JSONNode guide_scenario_json;
	private SimpleJSON.JSONNode curr_guide_scenario_base;
	private bool mIsGuideScenario = false;
	#endregion

	int g_curr_unlock;

	int
		guide_scenario_copy_id,
		guide_scenario_step = 0;

	private GuideFubenScenario
		currGuideFubenScenario;

	int gGuideHeroIndex;

	string
		gUser,
		gPas;

	UnityEngine.GameObject
		btnCurrent;


	#region GM

	SimpleJSON.JSONNode mGuide_ServerJson = null;

	bool gIsGetGuideReward = false;

	bool gIsFirstGetGuideReward = false;

	#endregion

	System.Collections.ArrayList
		oldgHeroIfList = null;

	bool
		IsPubHeroConfirmOne;

	bool
		gIsFingerFade = false;

	int mGuideStep_Mark;

	#region 卖卡加钱动画

	int gEatMoney = 0;

	int gSellCardMoney = 0;

	int gSellCardNum = 0;
	#endregion
	int gItemRewardIndex;

	int gItemIndex;
	#region 保护卡
	bool bIsHideProtected = false;
	#endregion

	#region 卖卡界面
	bool bIsSellHeroInfo = false;
	#endregion

	bool isMercenaryGetFriend = false;
	int iFriendHero;

	private GameViewMt.LineupState lineupState;
	private Vector3 lineupclickpos;
	private RaycastHit hit;
	private Vector3 lineupitempos;
	public GameObject aniObj;
	GameObject gObjTime;
	UIInput mUIInput_UserName;
	UIInput mUIInput_Password;

	bool gGuideSubStepReady = false;
	UnityEngine.GameObject gobjLevelUp_Star1;
	UILabel utm;
	private int limits;
	private int price;
	private int totalPrices;

	public UnityEngine.GameObject mUiGuideBlack;

	public UnityEngine.GameObject mUiGuideHint;

	UnityEngine.GameObject gobjLevelUpIdle;

	#region Mall
	int m_nBuyTime;
	#endregion

	#region 血量大小修改
	private int gAttackDownIndex = -1;

	private int gAttackUpIndex = -1;

	#endregion
	int clickCount = 0;

	private int isprotected;

	int isOpenDuiHuanMa;

	//私人订制
	int today_limit_times1 = 0;
	int today_limit_times2 = 0;

	SimpleJSON.JSONNode DataResponse_HeroList = null;

	//时间
	int gSeverTime = -1;
	int gFps = -1;
	int gActRelativeTime = -1;

	public static string mGoodsSerialNumber;
	public static bool mTimedEventGoodsSerial = false;
	private static Dictionary<string, int> hf;

	private static Dictionary<string, int> hg;

	public static Dictionary<string, PayOrder>
		mGoodsSerialNumbers = new Dictionary<string, PayOrder>();

	int[] gLevelCards;

	CardData
		mRovoluteCard;

	int gCurrentPage;

	#region LineupView
	int preTime = -1;
	int preActTime = -1;
	#endregion
	#region ResultView
	int gEffectBloodCount = 0;
	#endregion

	#region from upate
	private bool gIsDownBtnUse = true;

	private int gReliveIndex = -1;

	private int gReliveCount = 1;

	string gGuideBtnName = string.Empty;
	int gHeroInfoID = -1;

	int gSubScript = -1;

	/// <summary>
	/// Both view-state fields start at EGameViewStateNone rather than the enum's default member.
	/// </summary>
	NordeTia.GameViewState
		nextGameViewState = NordeTia.GameViewState.EGameViewStateNone;

	int gFriendTLIndex = -1;

	int gFriendID = -1;

	int herofriendlevel = -1;
	int herofriendindex = -1;
	int herofriendsublevel = -1;
	int herofriendteamskill = -1;
	int herofriendid = -1;

	Dictionary<int, CardData> mCardList = new Dictionary<int, CardData>();

	int lineupitemidx = -1;
	int lineidxTarget = -1;

	int nums = 1;
	#endregion

	#region SwichGameViewState

	NordeTia.GameViewState
		_gameViewState = NordeTia.GameViewState.EGameViewStateNone;

	int _gGuideSection;
	int _gGuideStep;
	#endregion

	#region UpgradeView
	private bool isFirstStudy = true;
	private bool isFirstStudynew = true;
	#endregion

	int m_nMercenaryAreaId = -1;
	int studyteamheroid = -1;
	int newteamskill = -1;
	int strategycardindex = -1;
	ArrayList gAwardList = new ArrayList();
	/// <summary>
	/// Six zero-filled slots.
	/// </summary>
	private int[] lineupteam = new int[6];
	private bool gBattleEndFlash = true;
	public ArrayList gBattleItemList = new ArrayList();

	bool gIsCreateHero = false;

	bool
		IsPubHeroList = false;

	int _systemFriendInPage;

	int

		gTotalGuideStep = 12;


	#region 变身和战斗前后的镜头切换
	float sactiontime = 0.5f;

	/// <summary>
	/// Built from the scene_dz constant, giving (0, 0, -5). Changing scene_dz changes this vector
	/// too.
	/// </summary>
	Vector3 nscene_dz = new Vector3(0, 0, scene_dz);

	int gAniSpeed = 1;
	float timeOfWalk = 3;
	#endregion

	#region 战斗进化
	/// <summary>
	/// Three scale factors, in increasing order.
	/// </summary>
	float[] gAniScale = new float[] { 1.4f, 2.2f, 3 };
	#endregion

	#region BattleContinue
	bool _gbattleContinue = true;
	#endregion

	GuideInfo _mCurrGuideInfo = null;

	#region guide
	bool _gIsInGuide = false;
	#endregion

	/// <summary>
	/// A plain pass-through to mGameViewState_UISecond. Setting it does not switch or refresh any
	/// UI.
	/// </summary>
	private NordeTia.GameViewState GVS_UISecond
	{
		get
		{
			return mGameViewState_UISecond;
		}
		set
		{
			mGameViewState_UISecond = value;
		}
	}

	public UnityEngine.GameObject GGobjMallTakeCardResult
	{
		get
		{
			return _gGobjMallTakeCardResult;
		}
		set
		{
			_gGobjMallTakeCardResult = value;
		}
	}

	public int MoonCardId
	{
		get
		{
			return gCurMoonCardId;
		}
		set
		{
			gCurMoonCardId = value;
		}
	}

	/// <summary>
	/// The getter and setter go straight to save_json["user"]["score"]. The shop label is refreshed
	/// only when the second UI layer exists and is showing the shop state.
	/// </summary>
	public int ScoreMall
	{
		get
		{
			return save_json["user"]["score"].AsInt;
		}
		set
		{
			save_json["user"]["score"].AsInt = value;
			// Short-circuit && means IsInUISecond is only called once mUI_Second is known to be
			// non-null.
			if (mUI_Second != null && IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
			{
				UILabel txtScore = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "my_score/txt_num", true);
				txtScore.text = value.ToString();
			}
		}
	}

	/// <summary>
	/// VIPEXP and VIPLevel have getters only, so nothing here can write these keys.
	/// </summary>
	public int VIPEXP
	{
		get
		{
			return save_json["user"]["vip_exp"].AsInt;
		}
	}

	public int VIPLevel
	{
		get
		{
			return save_json["user"]["vip_level"].AsInt;
		}
	}

	/// <summary>
	/// The old amount is read before the write so the coroutine gets both ends, e.g. 500 then 800
	/// animates from 500 to 800. Each set starts a further coroutine without stopping earlier ones,
	/// and StartCoroutine needs this component's GameObject to be active.
	/// </summary>
	public int Cash
	{
		get
		{
			return save_json["user"]["money"].AsInt;
		}
		set
		{
			int oldMoney = save_json["user"]["money"].AsInt;
			save_json["user"]["money"].AsInt = value;
			StartCoroutine(coAnimateMoney(oldMoney, value));
		}
	}

	/// <summary>
	/// Same pattern as Cash: the previous diamond count is captured first, then coAnimateDiamond
	/// gets the old and new values.
	/// </summary>
	public int Diamond
	{
		get
		{
			return save_json["user"]["diamond"].AsInt;
		}
		set
		{
			int oldDiamond = save_json["user"]["diamond"].AsInt;
			save_json["user"]["diamond"].AsInt = value;
			StartCoroutine(coAnimateDiamond(oldDiamond, value));
		}
	}

	public int FriendPoint
	{
		get
		{
			return save_json["user"]["friendpoint"].AsInt;
		}
		set
		{
			save_json["user"]["friendpoint"].AsInt = value;
			// Unity's == treats a destroyed label as null, so the text update is skipped both when
			// the label was never set and when it was destroyed.
			if (g_TxtMallMyFP != null)
			{
				g_TxtMallMyFP.text = value.ToString();
			}
		}
	}

	/// <summary>
	/// Stores the value unclamped, then fills the main-screen label and slider only while mUI_Main
	/// exists.
	/// </summary>
	public int TiLi
	{
		get
		{
			return save_json["user"]["tl"].AsInt;
		}
		set
		{
			save_json["user"]["tl"].AsInt = value;
			int current = value;
			// The displayed maximum is fixed at 120 here and is not read from save_json.
			int total = 120;
			if (mUI_Main != null)
			{
				UILabel txtCur = GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/energy/info/txt_cur", true);
				UILabel txtTotal = GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/energy/info/txt_total", true);
				txtCur.text = current.ToString();
				txtTotal.text = "/" + total;
				// The float casts prevent integer division: 90 / 120 as ints gives 0, as floats it
				// gives 0.75. A value above 120 gives a ratio above 1.
				float progress = (float)current / (float)total;
				UISlider progbar = GTools.GetComponentInChildByPath<UISlider>(mUI_Main, "main_head/energy/progbar", true);
				progbar.value = progress;
			}
		}
	}

	/// <summary>
	/// MaxHero and MaxFriend only read and write save_json. Nothing on screen is refreshed.
	/// </summary>
	public int MaxHero
	{
		get
		{
			return save_json["user"]["maxhero"].AsInt;
		}
		set
		{
			save_json["user"]["maxhero"].AsInt = value;
		}
	}

	public int MaxFriend
	{
		get
		{
			return save_json["user"]["maxfriend"].AsInt;
		}
		set
		{
			save_json["user"]["maxfriend"].AsInt = value;
		}
	}

	/// <summary>
	/// Unlike the save_json-backed properties, this one only stores the value in the
	/// g_mallWeekScore field.
	/// </summary>
	public int MallWeekScore
	{
		get
		{
			return g_mallWeekScore;
		}
		set
		{
			g_mallWeekScore = value;
		}
	}

	/// <summary>
	/// Reads the gHeroSkill field, so that field must be set to the skill in question first. The 32
	/// listed values return true. Any other value, including enum members not listed here, falls to
	/// default and returns false.
	/// </summary>
	private bool isAttackFa()
	{
		switch (gHeroSkill)
		{
			case GameHeroSkill.EHeroSkillBingZhuiShu:
			case GameHeroSkill.EHeroSkillYangBaoShu:
			case GameHeroSkill.EHeroSkillGaoJiYangBaoShu:
			case GameHeroSkill.EHeroSkillYanShiShu:
			case GameHeroSkill.EHeroSkillGuangJiZheng:
			case GameHeroSkill.EHeroSkillGaoJiGuangJiZheng:
			case GameHeroSkill.EHeroSkillShanDianMao:
			case GameHeroSkill.EHeroSkillGaoJiShanDianMao:
			case GameHeroSkill.EHeroSkillBingHuanShu:
			case GameHeroSkill.EHeroSkillGaoJiBingHuanShu:
			case GameHeroSkill.EHeroSkillZhengKongRe:
			case GameHeroSkill.EHeroSkillGaoJiZhengKongRe:
			case GameHeroSkill.EHeroSkillLeiDianQiu:
			case GameHeroSkill.EHeroSkillGuangQiuShu:
			case GameHeroSkill.EHeroSkillLuoLeiZheng:
			case GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng:
			case GameHeroSkill.EHeroSkillShenPanZhiChui:
			case GameHeroSkill.EHeroSkillGaoJiShenPanZhiChui:
			case GameHeroSkill.EHeroSkillShengShenZhiCai:
			case GameHeroSkill.EHeroSkillGaoJiShengShenZhiCai:
			case GameHeroSkill.EHeroSkillLiuXingYu:
			case GameHeroSkill.EHeroSKillGaoJiLiuXingYu:
			case GameHeroSkill.EHeroSkillTreatment:
			case GameHeroSkill.EHeroSkillQiangXiaoZhiliao:
			case GameHeroSkill.EHeroSkillGaoJiQiangXiaoZhiliao:
			case GameHeroSkill.EHeroSkillXinYangZhiYun:
			case GameHeroSkill.EHeroSkillGaoJiXinYangZhiYun:
			case GameHeroSkill.EHeroSkillZhiYuBoDong:
			case GameHeroSkill.EHeroSkillGaoJiZhiYuBoDong:
			case GameHeroSkill.EHeroSkillQuanYuZhiFeng:
			case GameHeroSkill.EHeroSkillGaoJiQuanYuZhiFeng:
			case GameHeroSkill.EHeroSkillShengGuangPuZhao:
				return true;
			default:
				return false;
		}
	}
}
