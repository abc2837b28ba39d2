/*
 * Wraps SmartFox users and rooms in accessors that read user and room variables on every access,
 * defines plain data holders for mail, shop, mission, friend, event and alert records, and keeps
 * them in a BQDataManager singleton that survives scene loads. LoadData pulls config, sprites,
 * animation curves and spreadsheet tables from Resources once, and InitData clears the per-session
 * lists without touching those assets. Room and user wrappers are built fresh on demand, so
 * RoomInfo.betting_pots must be read before total_betting_pots, which that getter recomputes.
 * Invited Facebook friends round-trip through PlayerPrefs as Base64 text, and a call repeated
 * every second counts down the time bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

// 맥스 정보
[Serializable]
public class UserInfo
{
    /// <summary>
    /// Wrapped SmartFox user; the properties below read its variables on each access rather than
    /// copying them at construction.
    /// </summary>
    private Sfs2X.Entities.User     user;

    /// <summary>
    /// Created only in the constructor and only when type_account is "facebook"; it stays null
    /// otherwise, and SetPortrait relies on that null to choose the default portrait.
    /// </summary>
    private FBUser fbUser;

    private long _chip;

    /// <summary>
    /// Reads type_account at once, so the user must already carry that variable when it is wrapped.
    /// </summary>
    public UserInfo( Sfs2X.Entities.User usr )
    {
        user = usr;

        if( user.GetVariable( "type_account" ).GetStringValue() == "facebook" )
        {
            fbUser = new FBUser( user.Name );
        }
    }

    public FBUser GetFBUser()
    {
        return fbUser;
    }

    public int      user_id         { get {return user.Id;} }
    public bool     user_setted     { get {return user != null;} }
    public string   user_account    { get {return user.Name;} }
    public string   type_account    { get{ return user.GetVariable("type_account").GetStringValue(); } }
    public bool     is_spectator    { get {return user.IsSpectator;} }
    public string   nickname        { get{ return user.GetVariable("nick").GetStringValue(); } }
    /// <summary>
    /// Chips are stored as an SFS object under "value" rather than as a plain number; the setter
    /// writes into the object that the chip variable returns.
    /// </summary>
    public long     chip            { 
                                get
                                {
                                    ISFSObject chipSfs = user.GetVariable("chip").GetSFSObjectValue();
                                    return chipSfs.GetLong("value");
                                } 
                                set
                                {
                                    user.GetVariable("chip").GetSFSObjectValue().PutLong("value", value);
                                }

                                }
    public int      level           { get{ return user.GetVariable("level").GetIntValue(); } }
    public int      exp_max         { get{ return user.GetVariable("exp_max").GetIntValue(); } }
    public int      exp             { get{ return user.GetVariable("exp").GetIntValue(); } }
    public int      diamond         { get{ return user.GetVariable("diamond").GetIntValue(); } }
    public int      ticket          { get{ return user.GetVariable("ticket").GetIntValue(); } }
    public bool     IsItMe          { get {return user.IsItMe;} }

    /// <summary>
    /// Compares the wrapped SmartFox user objects by reference, not the wrappers, so two separate
    /// UserInfo instances around the same user object count as the same user.
    /// </summary>
    public bool     IsSameUser( UserInfo usrInfo )    { return user == usrInfo.user; }
    public bool     isPlayer        { get {return user.IsPlayer;} }
    public bool     IsFacebookUser() { return type_account == "facebook" ? true : false; }

    /// <summary>
    /// Resolves the room through the network manager's SmartFox client; the result is false when
    /// the user is null or no room has that id.
    /// </summary>
    public bool IsJoinedInRoom( int nRoomId )
    {
        bool bJoined = false;

        Sfs2X.Entities.Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById( nRoomId );
        if( user != null && room != null )
        {
            bJoined = user.IsJoinedInRoom( room );
        }

        return bJoined;
    }
}

// 방정보
public class RoomInfo
{
    private Sfs2X.Entities.Room     room;
	private Xl_RoomType roomType;
	private long _total_betting_pots;

	static Dictionary<string, int> hs;

    /// <summary>
    /// Like UserInfo, this keeps only the room and reads its variables on each access.
    /// </summary>
    public RoomInfo( Sfs2X.Entities.Room rm )
    {
        room = rm;
    }

    public int  room_id         { get {return room.Id;} }		// 방ID
    public int  userCount       { get {return room.UserCount;} }
    public int  maxUsers        { get { return room.MaxUsers; } }
    public int  max_player      { get { return room.GetVariable("max_player").GetIntValue(); } }
    /// <summary>
    /// Falls back to 0 when the room has no such variable; blind_amount below follows the same
    /// pattern.
    /// </summary>
    public int  room_type       { get { UserVariable var = room.GetVariable("room_type"); return ( var != null ) ? var.GetIntValue() : 0; } }		// 방타입
    public int  blind_amount    { get { UserVariable var = room.GetVariable("blind_amount"); return ( var != null ) ? var.GetIntValue() : 0; } }		// 블라인드
    /// <summary>
    /// Both money values live inside an SFS object under "value"; 0 is returned when that object is
    /// null.
    /// </summary>
    public long buy_in          { get { ISFSObject var = room.GetVariable("buy_in").GetSFSObjectValue(); return ( var != null ) ? var.GetLong("value") : 0; } }				// 참가비
	public long current_bet_amount { get { ISFSObject var = room.GetVariable("current_bet_amount").GetSFSObjectValue(); return ( var != null ) ? var.GetLong("value") : 0; } }

    /// <summary>
    /// A missing mode or speed variable yields an empty string.
    /// </summary>
    public string mode          { get { UserVariable var = room.GetVariable("mode"); return ( var != null ) ? var.GetStringValue() : string.Empty; } }
    public string speed         { get { UserVariable var = room.GetVariable("speed"); return ( var != null ) ? var.GetStringValue() : string.Empty; } }
	/// <summary>
	/// Maps the speed variable to a duration: "normal" gives 11, "fast" gives 6, and any other text
	/// or a missing variable gives 8.
	/// </summary>
	public float raise_dur
    {
        get
        {
            UserVariable var = room.GetVariable("speed");
            if( var != null )
            {
                switch( var.GetStringValue() )
                {
                    case "normal"   : return 11f;
                    case "fast"     : return 6f;
                }
            }

            return 8f;
        }
    }
	
    // 해당 유저
    public UserInfo GetUserInfo( int nUserId )
    {
        // Builds a new wrapper on every call; the result is null when the id is not a user of this
        // room.
        UserInfo userInfo = null;
        
        Sfs2X.Entities.User SfsUser = room.GetUserById( nUserId );
        if( SfsUser != null )
        {
            userInfo = new UserInfo( SfsUser );
        }
		
        return userInfo;
    }

    // 유저들
    public List<UserInfo> GetUserInfoList()
    {
        List<UserInfo> userInfoList = null;

        // Returns null rather than an empty list when the room has no users, so callers have to
        // check for null.
        if( room.UserCount > 0 )
        {
            userInfoList = new List<UserInfo>();
            for( int i = 0; i < room.UserList.Count; i++ )
            {
                userInfoList.Add( new UserInfo( room.UserList[i] ) );
            }
        }

        return userInfoList;
    }

    public List<UserInfo> GetSpectatorList()
    {
        List<UserInfo> userInfoList = null;

        // Same null-on-empty rule as GetUserInfoList, keyed on SpectatorCount.
        if( room.SpectatorCount > 0 )
        {
            userInfoList = new List<UserInfo>();
            for( int i = 0; i < room.SpectatorList.Count; i++ )
            {
                userInfoList.Add( new UserInfo( room.SpectatorList[i] ) );
            }
        }

        return userInfoList;
    }

	// 게임 상태
	public string game_status		{ get { return room.GetVariable("game_status").GetStringValue();	} }

	// 유저들 정보
	public List<sUserSeat> user_seats
	{
		// Rebuilt from the user_seats room variable on every read; each key of that object is a
		// seat index stored as text, and each value holds that seat's state.
		get
		{
			List<sUserSeat> listUserSeatInfo = null;
		
			Sfs2X.Entities.Variables.RoomVariable varUserSeats = room.GetVariable("user_seats");
			if( varUserSeats != null )
			{
			    SFSObject userSeatBucket = (SFSObject)varUserSeats.Value;
				if( userSeatBucket != null )
				{
					listUserSeatInfo = new List<sUserSeat>();

				    foreach( string seatIndex in userSeatBucket.GetKeys() )
				    {
						SFSObject objUserSeat = (SFSObject)userSeatBucket.GetSFSObject( seatIndex );

						sUserSeat userSeat;
						// int.Parse throws if a key is not numeric; for example, key "3" gives
						// seatIndex 3.
						userSeat.seatIndex = int.Parse( seatIndex );
						userSeat.userId = objUserSeat.GetInt("id");
						userSeat.userPot = objUserSeat.GetLong("pot");
						userSeat.isPlaying = objUserSeat.GetBool("is_playing");
						userSeat.doneBetting = objUserSeat.GetBool("done_betting");
                        userSeat.lastBetAmount = objUserSeat.GetLong("last_bet_amount");
                        userSeat.doneConfirm = objUserSeat.GetBool("done_confirm");
                        userSeat.chip = objUserSeat.GetLong("chip");
                        userSeat.bankChip = objUserSeat.GetLong("bank_chip");

						listUserSeatInfo.Add( userSeat );
				    }
				}
			}

			// Null when the variable or its value is absent; list order follows GetKeys, not seat
			// index.
			return listUserSeatInfo;
		}
	}

	// 벳팟정보
	public List<sBettingPot> betting_pots
	{
		// Each read rebuilds the list and also resets and recomputes _total_betting_pots, so
		// total_betting_pots is current only after this getter has run.
		get
		{
			if( room == null ) return null;

			List<sBettingPot> listBettingPotInfo = null;

			RoomVariable varBettingPots = room.GetVariable ("betting_pots");
			if (varBettingPots == null) return null;

			ISFSObject varValue = varBettingPots.GetSFSObjectValue ();

			if (varValue != null)
			{
				listBettingPotInfo = new List<sBettingPot> ();
				_total_betting_pots = 0;

				foreach( string key in varValue.GetKeys() )
				{
                    ISFSObject potInfo = varValue.GetSFSObject(key);
                    // Empty pot entries are skipped and add nothing to the total.
                    if (potInfo.Size() > 0)
                    {
                        sBettingPot bettingPot;
                        bettingPot.eachBettedAmount = potInfo.GetLong("pot_limit");
                        bettingPot.players = potInfo.GetIntArray("pot_players");
                        bettingPot.deadChip = potInfo.GetLong("dead_chip");

                        // A pot's size is the per-player amount times the number of players, plus
                        // dead chips; for example, pot_limit 100 with three players and dead_chip
                        // 20 adds 320.
                        _total_betting_pots += bettingPot.eachBettedAmount * bettingPot.players.Length + bettingPot.deadChip;

                        listBettingPotInfo.Add( bettingPot );
                    }

				}
			}
			
			return listBettingPotInfo;
		}
	}

	/// <summary>
	/// Holds the sum from the most recent betting_pots read, and is 0 before any read.
	/// </summary>
	public long total_betting_pots { get { return this._total_betting_pots; } }
	
	// 방장 포지션
	public int		boss_seat		{ get{ return room.GetVariable("boss_seat").GetIntValue(); } }
	
	// 차례(turn) 포지션
	public int		current_turn_seat		{ get{ return room.GetVariable("current_turn_seat").GetIntValue(); } }
}

// 박스(우편함)
public class BoxContentInfo
{
    public long sender_id               = 0;    // 발신자 아이디
    public string sender_name;                  // 발신자 계정
    public long depo_id                 = 0;    // 보관함 고유번호
    public string title;                        // 제목
    public string body;                         // 본문
    public string content_type;                 // 컨텐츠 종류
    public int item_id                  = 0;    // 아템id
    public long content_count           = 0;    // 선물수량, 혹은 유료상품가격(PRD_FREE는 0, PRD_TALK는 500)
    public long created_ago             = 0;    // 보낸시간
	public string title_type;					// content_type이 message 일 때 title의 성격
	public bool read_check				= false;
}

// 상점상품정보(free, chip, ticket)
public class NormalShopInfo
{
    public int id = 0;
    public int product_type = 0;
    public int level_limit = 0;
    public int product_price_type = 0;
    public int status_type = 0;
    public long product_amount = 0;
    public long product_bonus = 0;
    public int product_price = 0;
    public string product_image_name;
    public string bonus_rate;
    public int on_sale = 0;
    public int show_order = 0;
}

// 상점상품정보(cash)
public class CashShopInfo
{
    public string id;
    public string ios_id;
    public string aos_id;
    public int product_type = 0;
    public int level_limit = 0;
    public int product_price_type = 0;
    public int status_type = 0;
    public int product_amount = 0;
    public int product_bonus = 0;
    public string list_price_sgd;
    public string list_price_idr;
    public string product_image_name;
    public string bonus_rate;
    public int on_sale = 0;
    public int show_order = 0;
}

// 미션
public class MissionInfo
{
    public long quest_uuid      = 0;    // 퀘스트 uuid

    public int quest_id         = 0;    // 퀘스트 키(.xlsx의 quest_id 항목)
    public long achv_count      = 0;    // 달성도
    public bool is_rewarded     = false;  // 보상 완료
    public bool is_completed    = false;  // 달성 완료
}

// 알람 리스트
public class AlarmInfo
{
    public BQGlobal.eAlarmType alarmType;
    public Xl_mission.Data missionData;
    public FriendInfo friendInfo;
    public int nReachedLevel;
}

// 친구 관련
[Serializable]
public class FriendInfo
{
    public string uuid;
    public long friend_id;
    public string account;
    public string nick;
    public int level;
    public int exp;
    public int exp_max;
    public long chip;
    public int diamond;
    public int like_count;
    public int friend_count;
    public int vip_level;
    public long last_login_ago;
    public bool is_likeable;
    public bool is_blocked;
    public bool is_online;
    public int friend_room_id;
    public bool is_sendable_ticket;
    public string type_account;
    public bool is_friend;
    /// <summary>
    /// Same "facebook" string test as UserInfo.IsFacebookUser, applied to the stored type_account
    /// field.
    /// </summary>
    public bool IsFacebookUser() { return type_account == "facebook" ? true : false; }
}

// 친구에게 선물가능한 일일 티켓
public class DailyTicketInfo
{
    public long daily_ticket_resets_in;
    public int max_daily_ticket_send;
    public int ticket_left;
}

// 플레이 기록
[Serializable]
public class PlayRecordInfo
{
    public int hand_count = 0;
    public int tournament_won = 0;
    public int win_count = 0;
    public int win_rate = 0;
    public long top_buy_in = 0;
    public long top_won_pot = 0;
    public int best_hand = 0;
    public int raise_freq = 0;
    public int fold_at_3_pct = 0;
    public int fold_at_4_pct = 0;
}

// 이벤트 적용 정보
public class WheelInfo
{
    public int wheel_level = 0;
    public int wheel_today_spin_count = 0;
    public int wheel_today_spin_max = 0;
    public long daily_wheel_resets_in = 0;
}

// 타임 보너스
public class EventInfo
{
    public long time_bonus_term_max = 0;
    public long time_bonus_resets_in = 0;
    public long weekly_bonus_resets_in = 0;
    public int last_weekly_bonus_idx = 0;
    /// <summary>
    /// Created together with the event record so callers can set wheel fields without a null check.
    /// </summary>
    public WheelInfo wheelInfo = new WheelInfo();
}

// 초대발신 보상 관리 관련
public class InviteeInfo
{
    public int id;
    public string account;
    public string nick;
    public int level;
    public string type_account;
    public int vip_level;

    public bool IsFacebookUser() { return type_account == "facebook" ? true : false; }
}

// 페이스북 친구 초대 보상 관련
public class FbFriendInviteBonusInfo
{
    public int invite_count_total = 0;
    public int invite_count_today = 0;
    public int daily_max_invite = 0;
    /// <summary>
    /// Starts empty; IsRewardGot scans it linearly, so duplicate indices do no harm.
    /// </summary>
    public List<int> invite_reward_index_history = new List<int>();

    /// <summary>
    /// True when nRewardIndex appears anywhere in the history, and false for an empty history.
    /// </summary>
    public bool IsRewardGot( int nRewardIndex )
    {
        bool bGotIt = false;

        for( int i = 0; i < invite_reward_index_history.Count; ++i )
        {
            if( invite_reward_index_history[i] == nRewardIndex )
            {
                bGotIt = true;
                break;
            }
        }

        return bGotIt;
    }
}


/*
 * 상점 Alert 정보
 */
public class ShopAlertInfo
{
	public bool has_chip_shop_alert  = false;
	public bool has_ticket_shop_alert  = false;
	public bool has_dia_shop_alert  = false;
}

/*
 * 알람정보
 */
public class AlertInfo
{
    public bool alert_depo;
    public bool alert_friend;
    public bool alert_quest;

	/// <summary>
	/// Allocated up front so its three flags start false.
	/// </summary>
	public ShopAlertInfo shop_alert = new ShopAlertInfo();
}


/* ==================================================================================================================
 * 데이타 관리 (인게임용)
 * ================================================================================================================== */
public class BQDataManager : BQSingleton<BQDataManager>
{
    /// <summary>
    /// GetMyRoomClass and IsBankruptcy read this user's chips, so both require it to be set first.
    /// </summary>
    public UserInfo         myUserInfo	        = null;		// myInfo

    public bool             is_tutorial_done    = false;

    public BQConfig         configData;
    public BQSpriteSet      spriteSet;
	public BQAnimationCurveSet aniCurveSet;
    
    /// <summary>
    /// LoadXlData loads all eight tables together but checks only this one to decide whether
    /// loading is needed.
    /// </summary>
    public Xl_RoomType      xlRoomType          = null;		// 제이슨, 방타입
    public Xl_mission       xlMission           = null;
	public Xl_wheel_level   xlWheelLevel        = null;
	public Xl_wheel_win     xlWheelWin          = null;
    public Xl_Daily_Bonus   xlDailyBonus        = null;
    public Xl_table_Item    xlTableItem         = null;
	public Xl_facebook_invite xlFacebookInvite   = null;
	public Xl_dealer_speech xlDealerSpeech       = null;
	public List<BoxContentInfo> myMessageList	= new List<BoxContentInfo>();		// 까만우편함(메시지)
	public List<BoxContentInfo> myGiftList		= new List<BoxContentInfo>();		// 초록우편함(선물)
    public List<BoxContentInfo> myItemList      = new List<BoxContentInfo>();     // 파란우편함(받은 아이템)
		
	public List<NormalShopInfo> normalShopChipList      = new List<NormalShopInfo>();		// 칩 상점 상품 리스트
	public List<NormalShopInfo> normalShopTicketList    = new List<NormalShopInfo>();       // 티켓 상점 상품 리스트
	public List<CashShopInfo> cashShopList				= new List<CashShopInfo>();			// 다이아 상점 상품 리스트

	public List<MissionInfo> missionPlayList			= new List<MissionInfo>();		// 진행 미션 리스트
	public List<MissionInfo> missionMoneyList			= new List<MissionInfo>();		// 자산 미션 리스트
	public List<MissionInfo> missionSocialList			= new List<MissionInfo>();		// 관계 미션 리스트
	public List<MissionInfo> missionOthersList			= new List<MissionInfo>();		// 기타 미션 리스트

    public bool             bMakeGameRoom       = false;                        // 게임방 만들어줄 것인지 체크 변수
    public int              nMakeGameRoomType   = 0;                            // 게임방 만들 때, 해당 방 종류
    public string           strMakeGameRoomSpeed= string.Empty;                 // 게임방 만들 때, 해당 스피드
    /// <summary>
    /// Player cap for a room created when bMakeGameRoom is set; InitData does not reset it.
    /// </summary>
    public int              nMakeGameRoomMaxPlayer = BQGlobal.MaxPlayer;
    public bool             bAsSpectator        = false;                        // 게임방에 관전으로 입장할 것인지 체크 변수

	public RoomInfo         curGameRoomInfo     = null;                         // 현재 참여한 게임방 정보
    public bool             IsRoomJoinError     = false;                        // 게임방 입장 에러 시, 팝업창 열어주기 위한 변수

    // friend
    public Dictionary<string, FriendInfo> friendList            = new Dictionary<string, FriendInfo>();                 // 협력자 로비 리스트 전문
    public List<FriendInfo> friendRequestedList                 = new List<FriendInfo>();
    public List<FriendInfo> friendRecentlyList                  = new List<FriendInfo>();
    public Dictionary<string, string> requestedAccountList      = new Dictionary<string, string>();

    /// <summary>
    /// Friends still offered for invitation; AddInvitedFBFriend removes an entry once that friend
    /// is invited.
    /// </summary>
    public Dictionary<string, FBUser> invitableFBFriendList     = new Dictionary<string, FBUser>();
    /// <summary>
    /// Maps a Facebook friend id to the invite time as text; SaveInvitedFBFriends persists it and
    /// LoadInvitedFBFriends drops entries older than 23 hours.
    /// </summary>
    public Dictionary<string, string> invitedFBFriends          = new Dictionary<string, string>();
    public DailyTicketInfo dailyTicketInfo                      = new DailyTicketInfo();

    /// <summary>
    /// Its time_bonus_resets_in is decremented once per second by StartTimeBonusCountdown.
    /// </summary>
    public EventInfo        eventInfo                           = new EventInfo();

    public AlertInfo        alertInfo       = new AlertInfo();
	public List<AlarmInfo>	alarmList       = new List<AlarmInfo>();
    public List<string>     noticeList      = new List<string>();

    public FbFriendInviteBonusInfo  fbFriendInviteBonusInfo = new FbFriendInviteBonusInfo();	

    public string   myTokenForBusiness  = string.Empty;             // 비지니스 페이지 접근 시 사용되는 토큰(타인의 출석부를 열람하기 위함)

	public string   strTimeBonusClaimBtn = string.Empty;

    public bool     HasWelcomeBonus     = false;

    public bool     IsFirstLogin        = false;

    public bool     IsXimpayOn          = true;
    public bool     IsJudgementday      = false;

    public BQSimulatedWinningAvrg simulatedWinningAvrg;
    
    private void Awake()
    {
        // Keeps this manager alive across scene loads so the data it holds outlives any one scene.
        DontDestroyOnLoad( this );
    }

    void Start()
    {
        // Runs the countdown at once and then every second for as long as this object lives.
        InvokeRepeating("StartTimeBonusCountdown", 0, 1);
    }

    public void LoadData()
    {
        // Each loader except the simulation data returns early when its asset is already set, so
        // repeated calls skip work; the simulation data reloads every time.
        LoadConfigData();
        LoadSpriteSet();
        LoadAnimationCurveSet();
        LoadXlData();
        LoadWinningAvrgSimulationData();
    }

    private void LoadConfigData()
    {
        if( configData == null )
        {
            configData = Resources.Load( "Config" ) as BQConfig;
        }
    }

    private void LoadSpriteSet()
    {
        if( spriteSet == null )
        {
            spriteSet = Resources.Load( "SpriteSet" ) as BQSpriteSet;

            // The sprite subsets are loaded only on the first load of the set.
            spriteSet.LoadTableItemSprite();
            spriteSet.LoadEmoticonSprite();
        }
    }

    private void LoadAnimationCurveSet()
    {
        if( aniCurveSet == null )
        {
            aniCurveSet = Resources.Load( "AnimationCurveSet" ) as BQAnimationCurveSet;
        }
    }

    private void LoadXlData()
    {
        if( xlRoomType == null )
        {
            xlRoomType = Resources.Load( "GameData/RoomType" ) as Xl_RoomType;
            xlMission = Resources.Load( "GameData/mission" ) as Xl_mission;
			xlWheelLevel = Resources.Load( "GameData/wheel_level" ) as Xl_wheel_level;
			xlWheelWin = Resources.Load( "GameData/wheel_win" ) as Xl_wheel_win;
            xlDailyBonus = Resources.Load( "GameData/Daily_Bonus" ) as Xl_Daily_Bonus;
            xlTableItem = Resources.Load( "GameData/table_Item" ) as Xl_table_Item;
			xlFacebookInvite = Resources.Load( "GameData/facebook_invite" ) as Xl_facebook_invite;
			xlDealerSpeech = Resources.Load( "GameData/dealer_speech" ) as Xl_dealer_speech;
        }
    }

	/// <summary>
	/// Clears per-session lists and room-creation state but leaves loaded assets, eventInfo,
	/// alertInfo, invite data, bAsSpectator, nMakeGameRoomMaxPlayer, noticeList and IsRoomJoinError
	/// untouched.
	/// </summary>
	public void InitData()
	{
		myUserInfo = null;

		myMessageList.Clear ();     myGiftList.Clear ();            myItemList.Clear ();
		normalShopChipList.Clear ();      normalShopTicketList.Clear ();       cashShopList.Clear ();
        missionPlayList.Clear();       missionMoneyList.Clear() ;     missionSocialList.Clear() ;    missionOthersList.Clear();
		friendList.Clear ();        friendRequestedList.Clear();    friendRecentlyList.Clear ();      requestedAccountList.Clear ();
		alarmList.Clear ();
        bMakeGameRoom = false;      nMakeGameRoomType = 0;          strMakeGameRoomSpeed = string.Empty;   curGameRoomInfo = null;
	}

    public void LoadWinningAvrgSimulationData()
    {
        // Unlike the other loaders, this one reloads from Resources on every call.
        simulatedWinningAvrg = Resources.Load( "GameData/SimulatedWinningAvrg" ) as BQSimulatedWinningAvrg;
    }

    public void SetPortraitImage( UserInfo userInfo, Image imgPortrait )
    {
        // Starts a coroutine on this manager, so the sprite may be set some frames later.
        StartCoroutine( SetPortrait( userInfo, imgPortrait ) );
    }

    IEnumerator SetPortrait( UserInfo userInfo, Image imgPortrait )
    {
        // Does nothing when either argument is null; for a Facebook user it requests the picture
        // if missing and yields each frame until profilePic is filled, and otherwise it shows the
        // default portrait.
        if( userInfo != null && imgPortrait != null )
        {
            if( userInfo.GetFBUser() != null )
            {
                if( userInfo.GetFBUser().profilePic == null )
                {
                    userInfo.GetFBUser().SetProfilePicture();
                }
                
                while( userInfo.GetFBUser().profilePic == null )
                {
                    yield return null;
                }

                imgPortrait.sprite = userInfo.GetFBUser().profilePic;
            }
            else
            {
                imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
            }
        }
    }

    public void SetPortraitImage( FBUser fbUser, Image imgPortrait )
    {
        StartCoroutine( SetPortrait( fbUser, imgPortrait ) );
    }

    IEnumerator SetPortrait( FBUser fbUser, Image imgPortrait )
    {
        // Unlike the UserInfo overload, a null fbUser gets the default portrait here, and
        // imgPortrait is not checked for null.
        if( fbUser != null )
        {
            if( fbUser.profilePic == null )
            {
                fbUser.SetProfilePicture();
            }

            while( fbUser.profilePic == null )
            {
                yield return null;
            }

            imgPortrait.sprite = fbUser.profilePic;
        }
        else
        {
            imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
        }
    }

    public void ClearRelatedFriendList()
    {
        // Clears the same four friend collections that InitData clears, going through the
        // singleton instance.
        BQSingleton<BQDataManager>.Instance.friendList.Clear();
        BQSingleton<BQDataManager>.Instance.friendRequestedList.Clear();
        BQSingleton<BQDataManager>.Instance.friendRecentlyList.Clear();
        BQSingleton<BQDataManager>.Instance.requestedAccountList.Clear();
    }

    public void StartTimeBonusCountdown()
    {
        // Decrements only while the value is 0 or more, so it settles at -1; for example, 2
        // becomes 1, then 0, then -1 and stays there.
        if( eventInfo.time_bonus_resets_in >= 0 )
            eventInfo.time_bonus_resets_in -= 1;  // 1초씩 감소
    }

    public int GetOnlineFriendCount()
    {
        int nCount = 0;

        foreach( KeyValuePair<string, FriendInfo> pair in friendList )
        {
            if( pair.Value.is_online )
                nCount += 1;
        }

        return nCount;
    }

    public int GetActiveFriendCount()
    {
        int nCount = 0;

        foreach( KeyValuePair<string, FriendInfo> pair in friendList )
        {
            // Counts offline friends whose last_login_ago is at most 2592000, which is 30 days in
            // seconds; online friends are counted only by GetOnlineFriendCount.
            if( pair.Value.last_login_ago <= 2592000 && pair.Value.is_online == false ) // 한달 이내이고
                nCount += 1;
        }

        return nCount;
    }

    public string GetMyRoomClass()
    {
        // Walks every room type row and keeps the class of the last row whose chip range holds the
        // user's chips, where max_chip 0 means no upper bound; with rows A (0 to 1000) and B (min
        // 500, max 0) and 800 chips the result is B's class, and with no match it stays "ROOKIE".
        string strRoomClass = "ROOKIE";

        for( int roomIndex = 0; roomIndex < xlRoomType.data.Count; roomIndex++ )
        {
            if( xlRoomType.data[roomIndex].min_chip <= myUserInfo.chip )
            {
                if( xlRoomType.data[roomIndex].max_chip == 0 || xlRoomType.data[roomIndex].max_chip >= myUserInfo.chip )
                {
                    strRoomClass = xlRoomType.data[roomIndex].room_class;
                }
            }
        }

        return strRoomClass;
    }


	/*
	 * Mission 리스트를 원하는 순서로 정렬한다.
	 */
	public void SortMissionList()
	{
        // List.Sort is not stable, so missions that compare equal may change their relative order.
        BQSingleton<BQDataManager>.Instance.missionPlayList.Sort( MissionListCompare );
        BQSingleton<BQDataManager>.Instance.missionMoneyList.Sort( MissionListCompare );
        BQSingleton<BQDataManager>.Instance.missionSocialList.Sort( MissionListCompare );
        BQSingleton<BQDataManager>.Instance.missionOthersList.Sort( MissionListCompare );
	}

	private int MissionListCompare( MissionInfo x, MissionInfo y )
	{
		// Puts unrewarded missions before rewarded ones, then completed before uncompleted, then
		// sorts by ascending quest_id; for example, completed-unrewarded quest 5, open quest 2 and
		// rewarded quest 1 sort as 5, 2, 1.
		bool b_X = false;
		bool b_Y = false;

		// 해당 퀘스트에 대해서 xlMission 에서 정보를 얻어옴
		Xl_mission.Data X = BQSingleton<BQDataManager>.Instance.xlMission.GetData (x.quest_id);
		Xl_mission.Data Y = BQSingleton<BQDataManager>.Instance.xlMission.GetData (y.quest_id);

		// 보상을 받으면서 완료가 되었던 경우 리스트 맨 뒤로 이동시킴
		if( x.is_rewarded && ! y.is_rewarded )
		{ // X 가 보상만 있을 때
			return 1; // Y 위치 보존, X 가 Y 뒤로
		}
		else if( ! x.is_rewarded && y.is_rewarded )
		{ // Y 가 보상만 있을 때
			return -1; // X 위치 보존, Y 가 X 뒤로
		}

		// 완료가 되었는데, 아직 보상을 받지 않은 경우
		if( x.is_completed && ! y.is_completed ){ // X 만 완료했을 때
			return -1; // X 위치 보존, Y 가 X 뒤로
		}else if( ! x.is_completed && y.is_completed  ){ // Y 만 완료했을 때
			return 1; // Y 위치 보존, X 가 Y 뒤로
		}
        
		// 완료 상황이 동일하다면 quest_id 순서로
		if(x.quest_id == y.quest_id){
			return 0;
		}else if(x.quest_id > y.quest_id){
			return 1;
		}else{
			return -1;
		}
	}

	// 파산상태
	public bool IsBankruptcy()
	{
		// Stays true unless some room type row's chip range contains the user's chips, with
		// max_chip 0 meaning no upper bound; this is the same range test GetMyRoomClass uses, but
		// it stops at the first match.
		bool nIsBankruptcy = true;

		for(int i=0; i<BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; i++) // 루프는 베이직부터 시작
		{
			if(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
			{ 
				if(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 
				   || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
				{
					nIsBankruptcy = false;
					break;
				}
			}
		}

		return nIsBankruptcy;
	}

    public void SaveInvitedFBFriends()
    {
        // Writes each entry as key, tab, value and newline, then stores the UTF-8 text
        // Base64-encoded under "invited_fb_friends"; a key containing a tab, or any newline in an
        // entry, would not read back the same.
        StringBuilder sb = new StringBuilder();

        foreach( KeyValuePair<string, string> pair in invitedFBFriends )
        {
            sb.Append( pair.Key ).Append( '\t' ).Append( pair.Value ).Append( '\n' );
        }

        PlayerPrefs.SetString( "invited_fb_friends", Convert.ToBase64String( Encoding.UTF8.GetBytes( sb.ToString() ) ) );
    }

    public void LoadInvitedFBFriends()
    {
        // Replaces the in-memory map with the saved one; text that fails Base64 decoding leaves
        // the map empty.
        invitedFBFriends.Clear();

        string savedFbFriends = PlayerPrefs.GetString( "invited_fb_friends" );
        if( string.IsNullOrEmpty( savedFbFriends ) == false )
        {
            byte[] savedBytes;
            try
            {
                savedBytes = Convert.FromBase64String( savedFbFriends );
            }
            catch( FormatException )
            {
                savedBytes = new byte[0];
            }

            string[] savedLines = Encoding.UTF8.GetString( savedBytes ).Split( '\n' );
            for( int i = 0; i < savedLines.Length; ++i )
            {
                int nTabIndex = savedLines[i].IndexOf( '\t' );
                // Lines without a tab, or starting with one, are skipped; a later line with the
                // same key overwrites an earlier one.
                if( nTabIndex > 0 )
                {
                    invitedFBFriends[savedLines[i].Substring( 0, nTabIndex )] = savedLines[i].Substring( nTabIndex + 1 );
                }
            }

            // compare date
            DateTime now = DateTime.Now;
            // Expired keys are collected first because the dictionary cannot be changed while it
            // is being enumerated.
            List<string> expiredFriendIdList = new List<string>();
            foreach( KeyValuePair<string, string> pair in invitedFBFriends )
            {
                DateTime registeredTime;
                // A value that does not parse as a date is treated as expired.
                if( DateTime.TryParse( pair.Value, out registeredTime ) == false )
                {
                    expiredFriendIdList.Add( pair.Key );
                    continue;
                }

                TimeSpan elapsedTime = now - registeredTime;
                // Entries older than 23 hours are dropped; for example, one saved 24 hours ago is
                // removed and one saved 22 hours ago is kept.
                if( elapsedTime.TotalHours > 23 )
                {
                    expiredFriendIdList.Add( pair.Key );
                }
            }

            // PlayerPrefs is rewritten only when something was removed.
            if( expiredFriendIdList.Count > 0 )
            {
                for( int i = 0; i < expiredFriendIdList.Count; ++i )
                {
                    invitedFBFriends.Remove( expiredFriendIdList[i] );
                }

                SaveInvitedFBFriends();
            }
        }
    }

    /// <summary>
    /// Adds or replaces the invite time and removes the id from the invitable list; it does not
    /// save, so SaveInvitedFBFriends must run for the change to persist.
    /// </summary>
    public void AddInvitedFBFriend( string strKey, string strValue )
    {
        if( invitedFBFriends.ContainsKey( strKey ) )
        {
            invitedFBFriends[strKey] = strValue;
        }
        else
        {
            invitedFBFriends.Add( strKey, strValue );
        }

        if( invitableFBFriendList.ContainsKey( strKey ) )
        {
            invitableFBFriendList.Remove( strKey );
        }
    }

    public void RemoveExpiredInvitedFBFriend()
    {
    }
}
