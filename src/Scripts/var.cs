/*
 * Plain data holders for a Unity game: daily sign-in entries, player templates and network state,
 * rooms, slots, items, SMS entries, top-ten rows and tank-level prices. Most classes only hold
 * fields with defaults, and their few methods either reset fields or copy another instance field
 * by field. PlayerNetData owns one PlayerTmpl, and its reset() ends by calling tmpl.reset(), so
 * one call restores both. DaySignedItem and Item are marked Serializable so Unity can serialize
 * their public fields.
 */
using UnityEngine;

[System.Serializable]
public class DaySignedItem {
    public int iDay;
    public int iMoney;
    public string mesh;
    public string driver;
    public string remark;
    /// <summary>
    /// Sets every string to empty so no string field starts out null.
    /// </summary>
    public DaySignedItem () {
        iDay = 0;
        iMoney = 0;
        mesh = string.Empty;
        driver = string.Empty;
        remark = string.Empty;
    }

    void Reset () {
        iDay = 0;
        iMoney = 0;
        mesh = string.Empty;
        driver = string.Empty;
        remark = string.Empty;
    }

};


public class PlayerTmpl
{
    public int tmpl;          //模版ID

    public float health;       //当前血量
    public float maxHealth;    //满血时候血量 = 基础血量 + 附加血量
    public float armor;        //护甲
    public float damage;       //伤害 = 当前伤害 + 附加伤害
    public float speed  = 4f;       //速度
    public int   meshID = 1000;     //模型ID

    public int skinID = 2000;

    /// <summary>
    /// The four auras are created once in the constructor; reset() neither clears nor replaces
    /// them, so their state survives a reset.
    /// </summary>
    public TankComponentAura[] mCmptAura = new TankComponentAura[4];

    public PlayerTmpl()
    {
        mCmptAura[0] = new TankComponentAura();
        mCmptAura[1] = new TankComponentAura();
        mCmptAura[2] = new TankComponentAura();
        mCmptAura[3] = new TankComponentAura();
    }

    /// <summary>
    /// Restores speed 4, meshID 1000 and skinID 2000 to match the field initializers, and zeroes
    /// the rest; mCmptAura is left as is.
    /// </summary>
    public void reset()
    {
		tmpl     = 0;
		health   = 0;      
		maxHealth= 0;  
		armor    = 0;      
		damage   = 0;      
		speed    = 4;      
		meshID   = 1000;   
		skinID   = 2000;
    }
}

public class PlayerNetData
{
    public int id;      //0号位的ID = ACCOUNT ID
    public int team;    //0 A    1 B  2 NPC
    public int roomid;  //房间ID
    public int roomMode;//房间模式
    public int map;     //地图ID
    public int playerNum;//人数
    public int roomNum;  //房间

    public bool registed;

    public string name  = string.Empty;
    public int level = 1;
    public int maxExp = 1;
    public string country = "zz";

    public int money;   //金币
    public int gold;    //钻石

    public int   kills; //杀敌数量

    public int   viewFar;

    public int   exp;

    public int vip;

    public int topnumber;

    /// <summary>
    /// Six semicolon-separated values, each "0" by default; reset() writes the same string back.
    /// </summary>
    public string buytanklevel = "0;0;0;0;0;0";

    public int jcl;

    public int tdl;

    public float hdtime = 4;

    public int tanklevel;

    public string drivers = string.Empty;

    public string sj = string.Empty;

    public int weight;

    public int signedDays;

    public int iSigned;

    public PlayerTmpl tmpl      = new PlayerTmpl();

    public PlayerNetData()
    {
    }
    /// <summary>
    /// Leaves id, registed, name, maxExp, viewFar, sj, signedDays and iSigned unchanged, so those
    /// keep their values across a reset.
    /// </summary>
    public void reset()
    {
        team    = 0;          
        roomid  = 0;        
        roomMode= 0;
        map     = 0;           
        playerNum = 0;
        roomNum   = 0;
        money     = 0;
        gold      = 0;
        kills     = 0;
        level     = 1;
        exp       = 0;
        country   = "zz";
        vip       = 0;
        topnumber = 0;
        buytanklevel = "0;0;0;0;0;0";
        jcl       = 0;
        tdl       = 0;
        hdtime    = 4;
        tanklevel = 0;
        drivers   = string.Empty;
        weight    = 0;
        tmpl.reset();
    }

}

public class Room
{
    public int id;
    public int plyNum;
    public int maxNum;
    public int mode;
    public int map;
    public Room()
    {
    }
    /// <summary>
    /// Copies all five int fields, so the new Room changes independently of r.
    /// </summary>
    public Room(Room r)
    {
        id = r.id;
        plyNum = r.plyNum;
        maxNum = r.maxNum;
        mode = r.mode;
        map = r.map;
    }
};

public class Slot
{
    public int tmpl;
    public int num;
    public bool used;
    public float timer;
    /// <summary>
    /// life and maxLife start at -1 instead of 0.
    /// </summary>
    public float life   = -1f ;
    public float maxLife = -1;

}
[System.Serializable]
public class Item
{
    public int id;
    public int tmpl;
    public int num;
    public float day;
    public int money;
    public int level;
    public Item() { }

    /// <summary>
    /// Copies all six fields, level included.
    /// </summary>
    public Item(Item m)
    {
        id   = m.id  ;
	    tmpl = m.tmpl;
	    num  = m.num ;
	    day  = m.day ;
	    money = m.money ;
	    level = m.level ;
    }

    /// <summary>
    /// level is not set here and keeps the int default of 0.
    /// </summary>
    public Item(int i_id, int i_tmpl, int i_num, float i_day, int i_money)
    {
        id = i_id;
        tmpl = i_tmpl;
        num = i_num;
        day = i_day;
        money = i_money;
    }
}

public class SmsItem
{
	public int     tmpl = 0;
	public int     id   = 0;
	public int     rmb  = 0;
	public int     num  = 0;
	public int     money   = 0;
	public string  msg  = string.Empty;
    public SmsItem(){}

    public SmsItem(int i_tmpl, int i_id, int i_rmb, int i_num, int i_money, string s_msg)
    {
        tmpl  = i_tmpl;
        id    = i_id;
        rmb   = i_rmb;
        num   = i_num;
        money = i_money;
        msg   = s_msg;
    }
}

public class Top10Item
{
    public Texture tex;
	public int   kills;
	public string name = string.Empty;
	public string userNam = string.Empty;
	public string ramking = string.Empty;
	public string skillsNumber = string.Empty;
	public string Top= string.Empty;
	/// <summary>
	/// Each Top10Item gets its own GUIStyle instance, so changing one row's style does not affect
	/// the others.
	/// </summary>
	public GUIStyle style = new GUIStyle();
	public string  rankName =  string.Empty;
	public Texture rank;
}

public class TankLevelMoney
{
    /// <summary>
    /// Both fields start at -1 instead of 0.
    /// </summary>
    public int level = -1;

    public int money = -1;
}
