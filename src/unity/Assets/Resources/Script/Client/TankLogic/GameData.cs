/*
 * Keeps one tank's combat stats in `template`, applies damage, healing and timed auras to them,
 * and reports each change through `GameMaster.Instance.onPlayerStatsChanged`. The `auras` array
 * has one `GameAura` per type, indexed by the type's value. `onAura` applies an aura's effect only
 * when its slot has no time left, and `onAuraDead` reverses that effect; `Start` registers
 * `onAuraDead` as each aura's callback, and `delAura` also calls it. On the visual side, fades
 * swap the tank's materials to a transparent shader, and `resetBodyAlpha` restores the shaders
 * that `onBodyChanged` cached. A fade runs as an `InvokeRepeating` loop that calls a callback once
 * alpha reaches its bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// 坦克游戏数据
[AddComponentMenu("TankLogic/GameData")]
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Index 1 plays when the last digit of the second component aura's `used_id` is 6 or 8,
    /// otherwise index 0 plays, so at least two clips are needed.
    /// </summary>
    public AudioClip[] openFireSound ;
	public bool dead = false;
	
    /// <summary>
    /// Holds the live health, armor, damage and speed; the damage, heal and aura code in this class
    /// changes these values rather than the float fields below.
    /// </summary>
    public PlayerTmpl template = new PlayerTmpl();
    public int playerID;	// 玩家ID
	public Transform auraBoard; //坦克效果对象读取表
	public Transform damageSmoke; // 受伤的冒烟效果
    public Transform fireEffect;  //开炮时候的效果
	/// <summary>
	/// While detached (parent null), `Update` moves it to the tank's x/z at height 0 each frame;
	/// `fadeOutWhenDeath` and `onPlayerDestroy` reattach it to the tank.
	/// </summary>
	public Transform unrotates;	// 不受坦克转动的影响
	public TextMesh charName;
	public Transform charRank;
	
	// 可用的BUFF
	public GameAura[]			 auras;
    
	/// <summary>
	/// `Start` resets these four fields, but the combat methods in this class read and write
	/// `template` instead.
	/// </summary>
	public float	 maxHealth = 100;		// 最大生命;
    public float	 curHealth = 100;		// 当前生命;

    public float	 baseArmor = 10;    	// 基本防御
    public float	 currArmor = 10;		// 当前防御

    public float	 baseDamage = 40f;		// 基本攻击
    public float	 currDamage = 40f;		// 当前攻击

    public float     baseSpeed = 4f;			// 基础速度
	
	/// <summary>
	/// `hasAura` uses this list outside single games; stealth adds and removes its entry, and
	/// `resetAuraEffect` clears it.
	/// </summary>
	public List<GameAura.Type> gameAuras = new List<GameAura.Type>();//存储现在拥有的持续Aure

    /// <summary>
    /// Rises on each `rendererVisible` call and falls on each `rendererInvisible` call, so any
    /// positive value means at least one child renderer was last reported on screen.
    /// </summary>
    protected int		mRenderCounter;
    protected Transform mTankBody;
    protected Shader	mTransparentShader;
    private bool		effectPlaying;
    /// <summary>
    /// Runs from 1 (opaque) to 0 (transparent) and moves in steps of 0.02 per fade tick.
    /// </summary>
    protected float		mCurFadeAlpha = 1.0f;
    /// <summary>
    /// Maps a body material's name to the shader it had before any transparency swap;
    /// `onBodyChanged` fills it and `resetBodyAlpha` reads it.
    /// </summary>
    protected Dictionary<string, Shader> mShaderCaches = new Dictionary<string, Shader>();
    protected event Action mFadeOutCallback;
    protected event Action mFadeInCallback;
	
    void Start ()
    {
		gameObject.AddComponent("CollitionDetect");
		// 玩家初始化
		maxHealth		 = 100f;
		curHealth		 = 100f;
        baseArmor		 = 10f;
        currArmor		 = 10f;
		dead			 = false;
		
		// 给坦克添加Aura
		auras = new GameAura[(int)GameAura.Type.Max];
        // The array index equals the aura type, which `auras[(int)type]` lookups elsewhere rely
        // on; the callback lets each aura trigger `onAuraDead` when it ends.
        for (int i = 0; i < auras.Length; i++)
        {
            auras[i]		= new GameAura();
            auras[i].type	= (GameAura.Type)i;
            auras[i].callback += onAuraDead;
        }
		gameAuras.Clear();
        
		// 给可见形象添加渲染回调
		mRenderCounter = 0;
		foreach (var r in GetComponentsInChildren<Renderer>())
		{
			r.gameObject.AddComponent<RenderEvent>();
		}
		
		// 寻找shader
		mTransparentShader = Shader.Find("GarvoTia/Mobile/ColoredAlpha");//找到具有此名的shader返回

		// 坦克碰撞盒调整
		SetTankCollider();
    }
	
	/// <summary>
	/// 坦克碰撞盒调整
	/// </summary>
	public void SetTankCollider()
	{
		// 坦克碰撞盒调整
		BoxCollider oldBox = transform.Find("body/Body").gameObject.GetComponent<BoxCollider>();
		// Builds the root box from the child box's size: x shrinks by 0.2 and z by 0.8, height
		// stays, and the center is raised by half the height so the bottom sits at the root
		// origin. For example, size (3, 1.5, 5) becomes (2.8, 1.5, 4.2) with center (0, 0.75, 0).
		Vector3 scaleNum = oldBox.size;
		Vector3 oldBoxCenter = oldBox.center;
		BoxCollider cld = gameObject.GetComponent<BoxCollider>();
		scaleNum = new Vector3(scaleNum.x - 0.2f, scaleNum.y, scaleNum.z - 0.8f);
		cld.size = scaleNum;
		cld.center = new Vector3(0f, scaleNum.y / 2, 0f);
		
		// Removes the child box so only the adjusted root collider remains.
		Destroy(oldBox);
	}
	
	/// <summary>
	/// 帧刷新
	/// </summary>
    void Update ()
    {
        // Each aura advances its own timer here.
        foreach (var i in auras)
        {
            i.update();
        }
		
		// 保证坦克上的标签始终始终是正对摄影机的
		if (unrotates.parent == null)
		{
			unrotates.position = new Vector3(transform.position.x, 0f, transform.position.z);
		}
    }

    void OnCollisionEnter(Collision col)
    {

    }

    void rendererVisible(Transform trans)
    {
        ++mRenderCounter;
    }

    void rendererInvisible(Transform trans)
    {
        --mRenderCounter;
    }
	
	/// <summary>
	/// 坦克是否正在渲染 ( 粗略判断 )
	/// </summary>
	/// <returns></returns>
    public bool isRendering()
    {
        // Rough check that is true while any child renderer was last reported visible.
        return mRenderCounter > 0;
    }
	
	/// <summary>
	/// 模板数据被改变
	/// </summary>
	/// <param name="t"></param>
    public void onDataChanged(PlayerTmpl t)
    {
		template = t;
		// At 30 health or less the damage smoke starts; above that it stops.
		if (template.health <= 30)
		{
			playDamageEffect(true);
		}
		else
		{
			playDamageEffect(false);
		}
		// 两种情况都需要stats重新设置
        GameMaster.Instance.onPlayerStatsChanged(this.transform);
    }

	/// <summary>
	/// 生命值由于受到某种因素影响发生改变
	/// </summary>
	/// <param name="h"></param>
    public void onHealthChanged(float h)
    {
        template.health = h;
        onDataChanged(template);
    }
	
	/// <summary>
	/// 受伤
	/// </summary>
	/// <param name="att"></param>
	/// <param name="dmg"></param>
    public void onDamaged(Transform att, float dmg)
    {
        // A hit that does not exceed armor is ignored entirely; otherwise health falls by the
        // excess. For example, with armor 10 a 40-damage hit removes 30, while Invincible's +100
        // armor makes that same hit do nothing.
        if(dmg <= template.armor)
        {
            return;
        }
		
        template.health -= dmg - template.armor;
		// Only the local player's camera plays the hit effect.
		if(transform == GameMaster.Instance.getMainPlayer() ){
			CameraMessage cm = Camera.main.gameObject.GetComponent<CameraMessage>() as CameraMessage;
			cm.SendPlayShottedEffectMSG();
			Debug.Log("(Camera.main.gameObject.GetComponent<CameraMessage>() as CameraMessage).SendPlayShottedEffectMSG()");
		}
		
        // Death is checked first; a killing hit clamps health to 0, sets `dead` and notifies
        // `GameMaster` without touching the smoke effect.
        if(template.health <= 0)
        {
            template.health = 0;
			dead = true;
			// 主控坦克已死亡
            GameMaster.Instance.onPlayerDead(att, this.transform);
        }
        else if(template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
		else if (template.health <= 30)
		{
			playDamageEffect(true);
		}
		else
		{
			playDamageEffect(false);
		}
        GameMaster.Instance.onPlayerStatsChanged(this.transform);
    }
	
	/// <summary>
	/// 加血OR掉血
	/// </summary>
	/// <param name="hp"></param>
	public void onHealth(float hp)
	{
		// Once dead, no heal or drain is applied until `onPlayerRespawn` clears the flag.
		if (dead)				//已经死亡了，就不能加血OR掉血了
		{
			return;	
		}
		
		// A negative `hp` drains health; reaching 0 only clamps it here and, unlike `onDamaged`,
		// does not set `dead` or report a death.
		template.health += hp;	//加血OR掉血
		
        if(template.health <= 0)	
        {
            template.health = 0;
        }
        else if(template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
		else if (template.health <= 30)
		{
			playDamageEffect(true);
		}
		else
		{
			playDamageEffect(false);
		}
        GameMaster.Instance.onPlayerStatsChanged(this.transform);
	}

	/// <summary>
	/// Raises the aura event.
	/// </summary>
	/// <param name="aura">Aura.</param>
    public void onAura(GameAura aura)
    {
        // `Empty`, `Max` and any value outside them are rejected, so the array index below stays
        // in range.
        if(aura.type <= GameAura.Type.Empty || aura.type >= GameAura.Type.Max)
        {
            return;
        }
        int i = (int)aura.type;
        // The effect is applied only when the slot was idle, so a repeated aura refreshes its time
        // and caster without stacking +100 damage or doubling speed again.
        if(auras[i].remain <= 0)
        {
            onAuraStart(aura);
        }
        auras[i].remain = aura.remain;
        auras[i].caster = aura.caster;
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }
	
    public bool hasAura(GameAura.Type auraType)
    {
        if (GameMaster.Instance.singleGame)
        {
            // Single games read the aura timers; other games read `gameAuras`. Before `Start`,
            // `auras` is null, and this branch returns false in that case.
            return auras != null && auras[(int)auraType].remain > 0f;
        }
        return gameAuras.Contains(auraType);
    }
	
	/// <summary>
	/// 删除一个Aura
	/// </summary>
	/// <param name="auraType"></param>
	/// <returns></returns>
    public bool delAura(GameAura.Type auraType)
    {
        GameAura rightAura = auras[(int)auraType];
        // Returning false for an expired aura means the reversal in `onAuraDead` runs at most once
        // per activation.
        if (rightAura.remain <= 0)//如果buffer结束了，返回false
        {
            return false;
        }

        rightAura.remain = 0f;
        onAuraDead(rightAura);
        return true;
    }
	
	/// <summary>
	/// Auras the start.
	/// </summary>
	/// <param name="aura">Aura.</param>
    private void onAuraStart(GameAura aura)
    {
        // Each case except `Restore` is undone by the matching case in `onAuraDead`: +100 damage,
        // +100 armor and doubled speed are all reverted; `Restore` is a one-off heal of 100.
        switch (aura.type)
        {
            case GameAura.Type.Restore:
                {
                    onHealth(100);
                }
                break;
            case GameAura.Type.Powerful:
                {
					transform.localScale = Vector3.one;
                    template.damage += 100;
                }
                break;
            case GameAura.Type.Invincible:
                {
                    template.armor += 100;
                    showAuraEffect(GameAura.Type.Invincible);
                }
                break;
            case GameAura.Type.SpeedUp:
                {
                    template.speed *= 2;
                }
                break;
            case GameAura.Type.Shotx3:
                {
                    GetComponent<FireCtrl>().setMissileType(Missile.Type.Shoot3);
                }
                break;
            case GameAura.Type.Stealth:
                {
                    stealthAuraEffect(true);
                }
                break;
        }
    }
	
	/// <summary>
	/// Auras the dead.
	/// </summary>
	/// <param name="aura">Aura.</param>
	private void onAuraDead(GameAura aura)
	{
		// `Restore` needs no undo because its heal was applied once at start.
		switch(aura.type)
		{
		case GameAura.Type.Restore://加血Aura
			break;
		case GameAura.Type.Powerful://力量Aura-增加攻击力
				transform.localScale = Vector3.one;
				template.damage -= 100;
			break;
		case GameAura.Type.Invincible://无敌Aura，增加防御力
				template.armor -= 100;
				hideAuraEffect();
			break;
		case GameAura.Type.SpeedUp://加速Aura，增加速度
				template.speed /= 2;
			break;
		case GameAura.Type.Shotx3://增加射击力Aura
				GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
			break;
		case GameAura.Type.Stealth://隐形Aura
				stealthAuraEffect(false);
			break;
		}
		
        GameMaster.Instance.onPlayerStatsChanged(this.transform);
        Debug.Log(transform.name + " remove buffer " + aura.type.ToString());
	}

	/// <summary>
	/// 玩家死亡
	/// </summary>
	public void onPlayerDead()
	{
		// `dead` is set first so later `onHealth` calls are ignored; `onHealthChanged(0)` then
		// pushes the zero health out through the stats update.
		dead = true;
		
		onHealthChanged(0f);
		resetAuraEffect();
		if (auras == null)
		{
			return;	
		}
		
		foreach (GameAura i in auras)
		{
			i.remain = 0;
			i.caster = null;
		}
	}

	/// <summary>
	/// 玩家死亡后变为幽灵
	/// </summary>
	public void onPlayerGhost()
	{
		// Replaces any stealth callback so the end of this fade runs the death cleanup in
		// `fadeOutWhenDeath`.
		mCurFadeAlpha = 1f;//初始化
		mFadeOutCallback = null;
		mFadeOutCallback += fadeOutWhenDeath;
		
		fadeOut();
	}

	/// <summary>
	/// 玩家重生了
	/// </summary>
	public void onPlayerRespawn()
	{
		dead = false;
		
		// Stops any fade still running from the death or stealth sequence.
		CancelInvoke("fadeOutImpl");//取消回调
		CancelInvoke("fadeInImpl");
		
		showTankBody();//把尸体显示出来
		resetAuraEffect();
	}

	/// <summary>
	/// 玩家摧毁
	/// </summary>
	public void onPlayerDestroy()
	{
        CancelInvoke("fadeOutImpl");
        CancelInvoke("fadeInImpl");
		
		// Reattaches the label holder if it was detached, so it moves with the tank again.
		if (unrotates.parent == null)
		{
			unrotates.parent = transform;	
		}
	}
	
	/// <summary>
	/// 重置Aura
	/// </summary>
	public void resetAuraEffect()
	{
		hideAuraEffect();		
		transform.localScale = Vector3.one;		
		gameAuras.Clear();
	}
	
	/// <summary>
	/// 显示坦克车身
	/// </summary>
	public void showTankBody()
	{
		LodChecker[] lods = GetComponentsInChildren<LodChecker>();
		foreach (var i in lods)
		{
			i.visible = true;
		}		
	}
	
	/// <summary>
	/// 隐藏坦克车身
	/// </summary>
	public void hideTankBody()
	{
		LodChecker[] lods = GetComponentsInChildren<LodChecker>();
		foreach (var i in lods)
		{
			i.visible = false;
		}
	}
	
	/// <summary>
	/// 停止所有的效果
	/// </summary>
	public void stopAllEffect()
	{
		ParticleEmitter[] parts = GetComponentsInChildren<ParticleEmitter>();
		foreach (var i in parts)
		{
			i.emit = false;
		}
	}
	
	/// <summary>
	/// 隐藏Aura效果
	/// </summary>
	public void hideAuraEffect()
	{
		LodChecker[] lods = auraBoard.GetComponentsInChildren<LodChecker>();
		foreach (var i in lods)
		{
			i.visible = false;
		}
	}
	
	/// <summary>
	/// 显示Aura效果
	/// </summary>
	/// <param name="type"></param>
	public void showAuraEffect(GameAura.Type type)
	{
		LodChecker[] lods = auraBoard.GetComponentsInChildren<LodChecker>();
		foreach (var i in lods)
		{
			i.visible = true;
		}			
	}
	
	/// <summary>
	/// 坦克受到伤害之后的动画效果
	/// </summary>
	/// <param name="visible"></param>
	public void playDamageEffect(bool visible)
	{
		// `DontRequireReceiver` lets children without `changeEffectEmitting` ignore the message
		// without an error.
		damageSmoke.BroadcastMessage("changeEffectEmitting", visible, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 炮口火焰和发射声音
	/// </summary>
	/// <param name="pos"></param>
    public void playFireEffect(Vector3 pos)
	{
		// No muzzle flash or sound is played for a tank that is not on screen.
		if (mRenderCounter <= 0)
		{
			return;
		}
        //开炮时候的效果器
		fireEffect.position = pos;
        fireEffect.particleEmitter.Emit();
        // The sound choice uses the last decimal digit of the id: 1236 gives 6 and plays the
        // second clip, while 1235 gives 5 and plays the first.
        int soundKind = template.mCmptAura[1].used_id % 10;
        if (transform == GameMaster.Instance.getMainPlayer())
        {
            Debug.Log("=============================== Begin ==============================");
            Debug.Log(GameServer.i.myPlyData.tmpl.mCmptAura[1].used_id + "\t\t" + soundKind);
            Debug.Log("=============================== End ==============================");
        }
        if (soundKind == 6 || soundKind == 8)
        {
            fireEffect.audio.clip = openFireSound[1];
        }
        else
        {
            fireEffect.audio.clip = openFireSound[0];
        }
        fireEffect.audio.Play();	
	}

    /// <summary>
    /// 标签position校正
    /// </summary>
    public void fixRankPosition()
    {
        // Turns the label holder to face -z, then places the rank icon right of the name by the
        // name's half width plus 0.55 of the icon's half width. For example, extents of 1.0 and
        // 0.4 give x = 1.22.
        charRank.parent.forward = Vector3.forward * -1;
        Vector3 pos = charRank.localPosition;
		pos.x = charName.renderer.bounds.extents.x + charRank.renderer.bounds.extents.x * 0.55f;
		charRank.localPosition = pos;
    }
	
	/// <summary>
	/// 显示名字
	/// </summary>
	/// <param name="visible"></param>
	/// <param name="col"></param>
	public void showCharName(bool visible, Color col)
	{
		charName.renderer.material.color	= col;
		charName.renderer.enabled			= visible;
		charRank.renderer.enabled			= charName.renderer.enabled;
	}
	
	public void showCharName(string name, int team, int mode, int rank)
	{
		GameServer gsvr = GameMaster.Instance.gameServer;
		PlayerTeam pt	= GameMaster.Instance.checkPlayerTeam(transform);
		
		// `friend` is true for every tank except the local one, so the local tank's own name stays
		// hidden.
		bool friend				= pt != PlayerTeam.Self;
		bool teamFriend			= pt == PlayerTeam.Friend;	
		bool isAlive			= template.health > 0f;
		// For teammates, visibility follows the server's `teamName` setting; for all other tanks
		// it is always allowed.
		bool teamAlwaysVisible	= teamFriend ? gsvr.cfg.teamName : true;
		
		charName.text			 = name;
		charName.characterSize	 = 0.4f;
		
		charName.font							= gsvr.lan.strFont(name);
		charName.renderer.material.mainTexture	= charName.font.material.mainTexture;
		charName.renderer.enabled				= friend && isAlive && teamAlwaysVisible;
		// The name is red in mode 2 or for any non-teammate, and green otherwise.
		charName.renderer.material.color		= (mode == 2 || !teamFriend) ? Color.red : Color.green;
        
        fixRankPosition();
		//rank
		charRank.renderer.enabled 	= charName.renderer.enabled;
		// Integer division groups ranks in threes: ranks 1–3 load level0, ranks 4–6 load level1,
		// and so on.
		int level					= (rank - 1) / 3;
		charRank.renderer.material.mainTexture	= Resources.Load("ranks/level" + level) as Texture2D;
    }

	/// <summary>
	/// 当真正的买包步的阵亡的时候调用
	/// </summary>
	private void fadeOutWhenDeath()
	{
        // Hides both labels and parks the holder at the tank's origin, so `Update` stops
        // repositioning it.
        charName.renderer.enabled   = false;
        charRank.renderer.enabled   = charName.renderer.enabled;
		unrotates.parent			= transform;
		unrotates.localPosition		= Vector3.zero;
		unrotates.localRotation		= Quaternion.identity;
		unrotates.localScale		= Vector3.one;
		
		hideTankBody();
		stopAllEffect();
		resetAuraEffect();
	}
	
	/// <summary>
	/// 阵亡的时候为假阵亡
	/// </summary>
	private void fadeOutWhenHide()
	{
		// Same cleanup as a real death, but the name labels and their holder are left alone.
		hideTankBody();
		stopAllEffect();
		resetAuraEffect();
	}
	
	/// <summary>
	/// 买包步复活淡入
	/// </summary>
	private void fadeInAfterDeath()
	{
		resetBodyAlpha();
		showTankBody();
		resetAuraEffect();
	}

	/// <summary>
	/// 复活淡入
	/// </summary>
	private void fadeInAfterHide()
	{
		resetBodyAlpha();
		showTankBody();
	}

    /// <summary>
    /// 淡出
    /// </summary>
    private void fadeOutImpl()
    {
		// Each call removes 0.02 every 0.1 s, so a fade from 1 to 0 takes 50 ticks, about 5 s; the
		// callback runs once, after the repeat is cancelled.
		mCurFadeAlpha -= 0.02f;
		mCurFadeAlpha  = Mathf.Max(0f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);

		if ( mCurFadeAlpha <= 0f ){
			mCurFadeAlpha = 0f;
			CancelInvoke("fadeOutImpl");
			if (mFadeOutCallback != null)
			{
				mFadeOutCallback();
			}
		}		
    }

    /// <summary>
    /// 淡入
    /// </summary>
    private void fadeInImpl()
    {
		// Mirror of `fadeOutImpl`, stepping back up to 1.
		mCurFadeAlpha += 0.02f;
		mCurFadeAlpha  = Mathf.Min(1f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);

		if ( mCurFadeAlpha >= 1f ){
			mCurFadeAlpha = 1f;			
			CancelInvoke("fadeInImpl");
			if (mFadeInCallback != null)
			{
				mFadeInCallback();
			}
		}		
    }

    /// <summary>
    /// 开始透明动画
    /// </summary>
    public void fadeOut()
    {
		// Cancels the opposite fade so two loops do not fight over `mCurFadeAlpha`.
		CancelInvoke("fadeInImpl");
        InvokeRepeating("fadeOutImpl", 0f, 0.1f);
    }

    /// <summary>
    /// 开始出现动画
    /// </summary>
    public void fadeIn()
    {
		CancelInvoke("fadeOutImpl");
        InvokeRepeating("fadeInImpl", 0f, 0.1f);
    }

	/// <summary>
	/// 完全透明( 直接设置 )
	/// </summary>
	public void stealthAtOnce()
	{
        // Stops both fade loops, then goes straight to alpha 0 and runs the hide cleanup with no
        // animation.
        CancelInvoke("fadeInImpl");
		CancelInvoke("fadeOutImpl");
		mCurFadeAlpha = 0f;
		setBodyAlpha(mCurFadeAlpha);
		fadeOutWhenHide();
	}
	
    public void stealthAuraEffect(bool enable)
    {
        if (enable)
        {
            gameAuras.Add(GameAura.Type.Stealth);
            // Enemies fade out completely and are then hidden; the local tank and its teammates
            // stay visible at alpha 0.4.
            if (GameMaster.Instance.checkPlayerTeam(base.transform) == PlayerTeam.Enemy)
            {
                mFadeOutCallback = null;
                mFadeOutCallback += fadeOutWhenHide;
                fadeOut();
            }
            else
            {
                setBodyAlpha(0.4f);
            }
            Color nameColor = charName.renderer.material.GetColor("_Color");
            nameColor.a = 0f;
            charName.renderer.enabled = false;
            // Clearing `_BlendColor` makes the rank icon transparent while stealthed.
            charRank.renderer.material.SetColor("_BlendColor", Color.clear);
        }
        else
        {
            gameAuras.Remove(GameAura.Type.Stealth);
            // Stops a stealth fade that may still be running before restoring the materials.
            CancelInvoke("fadeOutImpl");
            resetBodyAlpha();
            showTankBody();
            Color nameColor = charName.renderer.material.GetColor("_Color");
            nameColor.a = 1f;
            if (base.transform != GameMaster.Instance.getMainPlayer())
			{
                // Non-local tanks get their name back; the local tank's name stays hidden.
                charName.renderer.enabled = true;
            }
            else
            {
                charName.renderer.enabled = false;
            }
            charRank.renderer.material.SetColor("_BlendColor", Color.white);

            // The aura board is shared with the Invincible effect, so it stays visible while
            // Invincible is active.
            if (!hasAura(GameAura.Type.Invincible))
            {
                hideAuraEffect();
            }
        }
    }
	
	/// <summary>
	/// 设置车身的透明度
	/// </summary>
	/// <param name="alpha"></param>
    public void setBodyAlpha(float alpha)
    {
		mCurFadeAlpha	= alpha;		
        // Looks up `body` on every call; only materials whose names start with "tank"
        // (case-insensitive) are switched to the transparent shader and given a white
        // `_BlendColor` with the requested alpha.
        mTankBody		= transform.FindChild("body");
		
		foreach (var i in mTankBody.GetComponentsInChildren<MeshRenderer>())
        {
			foreach (Material mat in i.materials)
            {
				if (!mat.name.ToLower().StartsWith("tank"))
				{
					continue;
				}

				// 换shader
				if (!mat.shader.name.Equals(mTransparentShader.name))
				{
					mat.shader = mTransparentShader;
				}
				
				// 设置Alpha
				Color c	= Color.white;
				c.a		= alpha;
				mat.SetColor("_BlendColor", c);
            }
        }
    }

	/// <summary>
	/// 当外形发生变化的时候调用，缓存当前外形的shader
	/// </summary>
    public void onBodyChanged()
    {
        // Rebuilds the cache from scratch; materials that share a name keep the shader of the last
        // one visited.
        mShaderCaches.Clear();
        mTankBody = transform.FindChild("body");

        foreach (var i in mTankBody.GetComponentsInChildren<MeshRenderer>())
        {
            foreach (Material mat in i.materials)
            {
                mShaderCaches[mat.name] = mat.shader;
            }
        }
    }

    /// <summary>
    /// 取消原样
    /// </summary>
    public void resetBodyAlpha()
    {
		mCurFadeAlpha = 1.0f;

        // Needs `mTankBody` already set by `setBodyAlpha` or `onBodyChanged`; the lookup throws if
        // a "tank" material's name was not cached by `onBodyChanged`.
        foreach (var i in mTankBody.GetComponentsInChildren<MeshRenderer>())
        {
            foreach (Material mat in i.materials)
            {
				if (!mat.name.ToLower().StartsWith("tank"))
				{
					continue;
				}
				mat.shader = mShaderCaches[mat.name];
            }
        }
    }
	
	///////////////////////// 坦克受到伤害之后的效果
	/// <summary>
	/// 位置效果记录
	/// </summary>
	public class PositionEfx
	{
		/// <summary>
		/// Describes a short jolt: `target` is pushed by `impulse` and held there for `time`
		/// seconds, 0.2 by default.
		/// </summary>
		public Transform	target		= null;
		public Vector3		impulse		= Vector3.zero;
		public float		time		= 0.2f;
		
		public PositionEfx()
		{
			
		}
		
		public PositionEfx(Vector3 ip, Transform tar)
		{
			impulse		= ip;
			target		= tar;
			time		= 0.2f;
		}
		
		public PositionEfx(Vector3 ip, Transform tar, float t)
		{
			impulse		= ip;
			target		= tar;
			time		= t;	
		}
	}
	
	/// <summary>
	/// 开始位置效果
	/// </summary>
	/// <param name="pe"></param>
	/// <returns></returns>
	IEnumerator startPositionEfx(PositionEfx pe)
	{
		effectPlaying = true;
		// Pushes the target back by the impulse in world space; after the wait it snaps to local
		// zero, unless the target was destroyed in the meantime.
		pe.target.position -= pe.impulse;
		
		yield return new WaitForSeconds(pe.time);
		
		if (pe.target != null)
		{
			pe.target.localPosition = Vector3.zero;
		}
		
		effectPlaying = false;
	}
	
	/// <summary>
	/// 位置效果播放
	/// </summary>
	/// <param name="pe"></param>
	public void playPositionEfx(PositionEfx pe)
	{
		// Does nothing for a dead tank or while another effect holds `effectPlaying`.
		if (template.health <= 0 || effectPlaying == true)
		{
			return;	
		}
		
		StartCoroutine(startPositionEfx(pe));
	}
	
	/// <summary>
	/// 坦克出于不受自己控制的特殊状态
	/// </summary>
	/// <param name="impluse"></param>
	/// <param name="pos"></param>
	public void playImpulseEfx(Vector3 impluse, Vector3 pos)
	{
		if (template.health <= 0 || effectPlaying == true)
		{
			return;	
		}
		
		// Applies the push at the nearest point on the tank's bounds; `VelocityChange` changes
		// velocity directly, regardless of mass.
		pos = rigidbody.ClosestPointOnBounds(pos);
		
		transform.rigidbody.AddForceAtPosition(impluse * 1.0f, pos, ForceMode.VelocityChange);
	}
	
	IEnumerator stratOutOfCtrl(float time)
	{
		effectPlaying		= true;
		// Takes movement away from `MoveCtrl` for a fixed 0.2 s and blocks other effects for the
		// same time.
		GetComponent<MoveCtrl>().outOfControl	= true;
		
		yield return new WaitForSeconds(0.2f);
		
		GetComponent<MoveCtrl>().outOfControl	= false;
		effectPlaying		= false;
	}
}
