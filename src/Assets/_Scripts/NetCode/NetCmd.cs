using UnityEngine;

namespace NetCode
{
    /// <summary>
    /// Receive commands.
    /// </summary>
    public enum CMD_RECV {
        /// <summary>
        /// Codes the server sends. Each value is a wire constant shared with the other side, so
        /// changing one breaks agreement. Here 1000 + 25 is 1025.
        /// </summary>
        USER_LOGIN 	    		= 1000 + 25,
		USER_LOGOUT 			= 1000 + 26,
		USER_REGISTER			= 1000 + 27,
		USER_FIND_PWD			= 1000 + 28,
		USER_UPD_PLAYER			= 1000 + 29,
		USER_QUERY_ITEM_PROP	= 1000 + 30,	//查询道具属性
		USER_REQUEST_MALL_ITEMS	= 1000 + 31,	//请求商城道具列表
		USER_BUY_ITEM			= 1000 + 32,	//购买道具
		USER_CONFIG				= 1000 + 33,
		USER_KICK				= 1000 + 34,	//踢出玩家
		USER_RECHARGE			= 1000 + 35,
		
		/// <summary>
		/// This block starts at 4096 + 512 = 4608, while CMD_SEND starts its block at 4096. The
		/// same name therefore carries different codes in each direction: USER_HEART_BEAT is 4609
		/// here and 4097 when sent. Never map one enum to the other by number.
		/// </summary>
		USER_MASTER_BASE        = 4096 + 512,
        USER_HEART_BEAT         = 4096 + 513,
        USER_MASTER_LOGIN       = 4096 + 514,   // login 
		USER_MASTER_LOGOUT      = 4096 + 515,   // logout

		USER_MASTER_JOIN_ROOM   = 4096 + 516,   // join room.
		USER_EXIT_ROOM          = 4096 + 517,   // out room.
		USER_ENTER_SCENE        = 4096 + 518,   // enter scene.
		USER_CHANGE_AVATAR		= 4096 + 519,	// change user avatar.

		USER_MOVE_START         = 4096 + 520,   // move start
		USER_MOVE_END           = 4096 + 521,   // move end
		USER_AIM_ROT            = 4096 + 522,
		USER_ONE_SHOOT          = 4096 + 523,   //one shoot
		USER_BOMB_EXPLODE		= 4096 + 524,	// bomb explode
		USER_PLY_DATA           = 4096 + 525,   // player data.
		USER_PLY_DEATH          = 4096 + 526,   // user death.
		USER_PLY_RESPAWN        = 4096 + 527,   // user respawn.
		USER_ROUND_START		= 4096 + 528,	// round start.
		USER_ROUND_OVER         = 4096 + 529,	// round over.
		USER_SVR_INFO           = 4096 + 530,       //服务器信息      
		USER_SVR_DATA           = 4096 + 531,    //服务器数据
		USER_ROOM_LIST			= 4096 + 532,	// room list.
		USER_MY_ITEMS			= 4096 + 533, 	//我的道具列表.
		USER_REWARD				= 4096 + 534,
		USER_BUY_RELIVE			= 4096 + 535,	//买活
		USER_SHOP               = 4096 + 536, 	//商店道具列表
		USER_SHOP_BUY			= 4096 + 537,	//买商店道具
		USER_ABANDON_ITEMS		= 4096 + 538,	//丢弃垃圾道具
		USER_IPHONE_STORE       = 4096 + 539, 	//iphone内购
		USER_FINDPASS			= 4096 + 540,	//找回密码
		USER_ISTORE_BUY_RESULT	= 4096 + 541,	//iphone内购买结果
		USER_TOP10				= 4096 + 542,	//英雄排行榜
		USER_PROMO_RANK			= 4096 + 543,	//荣誉排行榜
		USER_CHAT_MSG			= 4096 + 544,	//各种消息 word/system/notic/system chat
		
		/// <summary>
		/// Codes keep counting on from 4096 + 544 up to 4096 + 570 = 4666. C# accepts duplicate
		/// enum values silently, so a new member must be checked against all others. Two members
		/// sharing one value cannot both appear as switch case labels.
		/// </summary>
		GAME_CREATE_BBOX		= 4096 + 545,
		GAME_REMOVE_BBOX		= 4096 + 546,
		GAME_CREATE_LMINE		= 4096 + 547,
		GAME_REMOVE_LMINE		= 4096 + 548,
		GAME_ADD_AURA			= 4096 + 549,
		GAME_DEL_AURA			= 4096 + 550,
		GAME_DROP				= 4096 + 551,
		GAME_NEED_BALANCE		= 4096 + 552,
		GAME_BALANCE			= 4096 + 553,
		GAME_BOOM_EXPLODE		= 4096 + 554,
		GAME_USED_ACTBAR		= 4096 + 555,
		GAME_SYS_MSG			= 4096 + 556,
		GAME_SIGN_UP			= 4096 + 557,

        SIGNINS                 = 4096 + 558,//签到
        RSP_PARTS               = 4096 + 559,//零件
        RSP_BUY_PART            = 4096 + 560,//购买零件
        RSP_USE_PART            = 4096 + 561,//使用零件

        USER_MASTER_RELAY            = 4096 + 562, // relay commands.
		USER_MASTER_UPD_ROOM_LIST   = 4096 + 563,
		USER_MASTER_CREATE_ROOM      = 4096 + 564,   // Create room.

        USER_MASTER_EXIT_ROOM        = 4096 + 565, // player exit room
		USER_MASTER_KICK_ROOM_PLY    = 4096 + 566, // player kick ply
		USER_MASTER_DESTROY_ROOM     = 4096 + 567, // player destroy room
		USER_MASTER_HOST_CHANGE      = 4096 + 568, // room host change.
		USER_MASTER_ROOM_STAT_CHANGE = 4096 + 569, // room status change.
		USER_MASTER_SYSTEM_NOTIFY    = 4096 + 570,
    };

    /// <summary>
    /// Send commands.
    /// </summary>
    public enum CMD_SEND{
		/// <summary>
		/// Request codes start at 500 + 13 = 513. No member uses 500 + 15 = 515, so that number has
		/// no name when cast to CMD_SEND.
		/// </summary>
		USER_LOGIN 			    		= 500 + 13,
		USER_LOGOUT 					= 500 + 14,
		USER_FIND_PWD			 		= 500 + 16,
		USER_GET_PLAYER         		= 500 + 17,
	        USER_SET_PLY_NAME       		= 500 + 18,
		USER_UPD_PLY_ITEM       		= 500 + 19,
		USER_QUERY_ITEM_PROP    		= 500 + 20,
		USER_UPD_PLY_EQP        		= 500 + 21,
		USER_REQUEST_MALL_ITEMS    		= 500 + 22,
		USER_BUY_ITEM           		= 500 + 23,
		USER_SET_PLAYER					= 500 + 24,
		USER_DEL_ITEM					= 500 + 25,
		
		/// <summary>
		/// Here the base is 4096 itself. Requests then run 4097 through 4096 + 54 = 4150 without
		/// gaps, so the next free code is 4096 + 55.
		/// </summary>
		USER_MASTER_BASE        = 4096,
        USER_HEART_BEAT         = 4096 + 1,
        /// <summary>
        /// USER_REGISTER is sent from the 4096 block but received as 1000 + 27 = 1027 in CMD_RECV.
        /// </summary>
        USER_REGISTER           = 4096 + 2,
        USER_MASTER_LOGIN       = 4096 + 3, // login 
        USER_MASTER_LOGOUT      = 4096 + 4, // logout
        USER_MASTER_PAUSED      = 4096 + 5,
        USER_MASTER_JOIN_ROOM   = 4096 + 6,   // join room.
        USER_MASTER_QUICK_JOIN_ROOM   = 4096 + 7,   // quick join room.
        USER_EXIT_ROOM          = 4096 + 8, // out room.
        USER_ENTER_SCENE        = 4096 + 9,  // enter scene.
        USER_MOVE_START         = 4096 + 10,  // move start
        USER_MOVE_END           = 4096 + 11,  // move end
        USER_AIM_ROT            = 4096 + 12, 
        USER_ONE_SHOOT          = 4096 + 13, //one shoot
		USER_BOMB_EXPLODE			= 4096 + 14,	// bomb explode.
        USER_PLY_RESPAWN        = 4096 + 15, //player respawn
        USER_USE_BONUSBOX        = 4096 + 16, //使用奖励箱子
        USER_COLLIDE_LANDMINE   = 4096 + 17, //碰撞地雷
        USER_EQUIP_ITEM        = 4096 + 18, //更换装备
        USER_CHANGE_AVATAR        = 4096 + 19, //更换头像
        USER_USE_ACTBAR        = 4096 + 20, //使用动作条
        USER_USE_LANDMINE        = 4096 + 21, //使用地雷
        USER_REQ_SVR_INFO        = 4096 + 22, //服务器信息
        USER_REQ_ROOM_LIST        = 4096 + 23, //服务器房间列表
        USER_REQ_MY_ITEMS        = 4096 + 24, //我的道具列表
        USER_REQ_SHOP        = 4096 + 25, //请求商店列表
        USER_REQ_SHOP_BUY        = 4096 + 26, //购买道具
        USER_ABANDON_ITEMS        = 4096 + 27, //丢弃垃圾道具
        USER_REQ_IPHONE_STORE        = 4096 + 28, //iphone内购信息
        USER_REQ_FIND_PASS        = 4096 + 29, //找回密码
        USER_ISTORE_BUY_OK        = 4096 + 30,    //ios内购成功
        USER_REQ_TOP10        = 4096 + 31,    //请求top10
        USER_RANK_PROMO        = 4096 + 32, //荣誉排行榜
        USER_CHAT_MSG           = 4096 + 33,    //各种消息 word/system/notic/system chat
		USER_MASTER_AUTH        = 4096 + 34,    // login room server.
		USER_MASTER_RELAY       = 4096 + 35,    // relay.
		USER_MASTER_CREATE_ROOM = 4096 + 36,      // create room.
		USER_MASTER_EXIT_ROOM   = 4096 + 37,
		USER_MASTER_KICK_ROOM_PLY   = 4096 + 38,      // kick room player.
        USER_SMS_BUY_MONEY = 4096 + 39,    //短信购买游戏币
        CHANGE_PASSWORD = 4096 + 40,    //更改登陆密码
        QUICK_JOIN_ROOM_TEAM = 4096 + 41, //快速加入队伍模式(人少的加入)
        QUICK_JOIN_ROOM_DIE = 4096 + 42,  //快速加入死亡模式(人多的加入)
        USER_MSGBROAD = 4096 + 43,
        USER_MAINTAIN = 4096 + 44,
        CHECK_CLIENT = 4096+45,
        USER_SET_DIRVER = 4096 + 46,
        USER_SIGN_IN = 4096 + 47,   //每日登陆
        SIGNINS = 4096 + 48,        //每日登陆
        REQ_PARTS = 4096 + 49,  //请求零件信息
        REQ_BUY_PART = 4096 + 50,
        REQ_USE_PART = 4096 + 51,  //使用零件
		USER_MASTER_ROOM_STAT_CHANGE = 4096 + 52,
		USER_MASTER_DESTROY_ROOM = 4096 + 53, 	// player destroy room.
		USER_MASTER_REQ_ROOM_LIST = 4096 + 54,  // request room list.
    }

    /// <summary>
    /// Err msgs
    /// </summary>
    public enum CMD_ERR
    {
        /// <summary>
        /// OK is 0, so default(CMD_ERR) reads as success. Codes 1, 3, 4 and 5 have no member:
        /// casting one of them gives an unnamed value for which Enum.IsDefined returns false and
        /// ToString prints the bare number.
        /// </summary>
        OK = 0,

        VERSION_WRONG = 2,	//客户端版本不匹配
		ACCT_WRONG = 6,				//帐号错误
		ACCT_LOGINED = 7,			//该帐号已登录
		ACCT_NAME_USED = 8,			//用户名称重复
		ACCT_EMAIL_USED = 9,		//邮箱已被使用
		WRONG_PASSWORD = 10,		//密码错误
		ACCT_NO_REGIST = 11,		//帐号不存在
		ACCT_SHOPITEM_TMPL = 12,	//商店道具模板读取错误
		ACCT_ITEM_TMPL = 13,		//道具模板读取错误
		
		MONEY_LEAK =14,
		GOLD_LEAK = 15,
		BAG_FULL = 16,
		ITEM_STACK_FULL = 17,    //道具达到叠加上限
		DATA_NO_FOUND =18,
		SVR_FULL_PLY = 19,			//服务器人数已满
		ROOM_FULL = 20,				//房间已满
		NO_FIND_ROOM = 21,			//没有找战场
        TANK_PARTS_UNKNOW = 22,//零件未知
        PART_MONEY_LEAK = 23,
    }

    /// <summary>
    /// 中转命令
    /// </summary>
    public enum CMD_RELAY
    {
        /// <summary>
        /// Numbering starts at 1, so 0 has no name and default(CMD_RELAY) is not a relay command. A
        /// zero read from an unset field stays distinguishable from every real one.
        /// </summary>
        RELAY_ROOM_PLY_INFO     = 1,// 房间角色信息
		RELAY_ROOM_HOST_INFO    = 2,
		RELAY_ROOM_NEW_FACTION  = 3,//房间中角色阵营变化
		RELAY_ROOM_NEW_STATUS   = 4,//房间中角色状态变化
		RELAY_ROOM_NEW_MAPID    = 5,//房间换地图

        RELAY_GAME_NEW_PLAYER   = 6,//战斗阶段 新玩家信息
        RELAY_GAME_MOVE_UPDATE  = 7,                // 移动更新.
		RELAY_GAME_MOVE_STOP    = 8,                // 停止移动
		RELAY_GAME_JUMP_START   = 9,                // 开始跳跃.
		RELAY_GAME_JUMP_END     = 10,               // 停止跳跃.
		RELAY_GAME_TELEPORT     = 11, //传送
		RELAY_GAME_THROW_BOMB   = 12,               // 投掷炸弹.
		RELAY_GAME_BOMB_STATE   = 13,               // 炸弹状态.
		RELAY_GAME_MAKE_DMG     = 14,
		RELAY_GAME_CHANGE_WPN   = 15,               // 武器改变.
		RELAY_GAME_START_FIRE   = 16,               // 开始射击.
		RELAY_GAME_STOP_FIRE    = 17,               // 停止射击
		RELAY_GAME_PLAYER_HURT  = 18,               // 玩家受伤
		RELAY_GAME_PLAYER_RESPAWN = 19,             // 玩家重生
		RELAY_GAME_DROP_WEAPON  = 20,               // 丢弃武器
		RELAY_GAME_PICK_WEAPON  = 21,               // 捡起武器.
		RELAY_GAME_RELOAD_START = 22,
		RELAY_ASSAULT_START	    = 23,               // 突击开局	
		RELAY_HIT_BACK          = 24,               // 击退
		RELAY_GAME_PLAY_FIRE_AUDIO = 25,            // 播放开火声音
		RELAY_GAME_RUN_START    = 26,               // 开始奔跑
		RELAY_GAME_RUN_STOP     = 27,               // 停止奔跑
        RELAY_GAME_GROUNDED     = 28,               // 着地
        RELAY_GAME_FIX_POS      = 29,               // 修正位置
        RELAY_GAME_FIRE         = 30,               // 开火
		RELAY_GAME_EXPLOSION    = 31,               // 爆炸
		RELAY_GAME_PLY_DEAD     = 32,               // 角色死亡.
		RELAY_GAME_PLY_RESPAWN  = 33,               // 角色重生.
		RELAY_GAME_PLY_JOINED   = 34,               // 角色加入.
    }
}
