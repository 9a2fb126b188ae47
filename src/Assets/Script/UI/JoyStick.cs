using UnityEngine;

///这是一个摇杆控件，你可以根据这个控件开发自己项目全新的控件
///The joy stick is a UIELement,and you can base on this UIElement to make your own UIElement
public class JoyStick : UIElement {

    //摇杆的三张贴地UITexure
    //The Three Texture to  describle the joy stick graphic
    public Texture	normalTex = null;
    public Texture 	hoverTex = null;
    public Texture	backTex = null;
    protected Texture mFrontTex = null;
	
	//根据摇杆输入的摇杆运动值，每帧保持数据
	//The joy stick data for every frame
    public Vector2	touchMoved = Vector2.zero;
	
	//内部参数
	//inner data
    protected Vector2 	mCenter = Vector2.zero;		//摇杆Texrure图的中心点坐标 The center of joy stick background texture
    protected Vector2  	mFrontCenter = Vector2.zero;//摇杆Texture图的中心点坐标 The center of joy stick thumb texture
    protected bool		mHasTouched = false;		//一个标识，表示是否被使用 
    protected int		mHasTouchedFinger;			//触发摇杆的指针ID The finger ID that uses the joy stick
    protected float		mRadius;					//最大移动半径 The max move radius

    /// <summary>
    /// JoyStick is an immediate-mode GUI control driven by touches. One finger owns it from a touch
    /// that begins inside its rect until that finger ends, and touchMoved holds the thumb's offset
    /// from the centre: clamped to mRadius, with a dead zone on each axis.
    /// </summary>
    public JoyStick()
    {
        rect = new Rect(0, 0, 1, 1);		//布局矩形，为了方便你可以参考UIElement.setLayout()函数
		touchMoved = Vector2.zero;			//摇杆数据清零
		// normalTex is usually still unset at construction, so setLayout and every release assign
		// mFrontTex again.
		mFrontTex = normalTex;	//前景摇杆图标识
		mCenter = Vector2.zero;				//摇杆中心点
		mFrontCenter = Vector2.zero;		//摇杆图中心点
		mHasTouched = false;				//都没有被触发
		mRadius = 0.0f;						//最大移动半径
		// -1 means no finger owns the stick. usedID() returns this value, so callers can tell an
		// idle stick from a held one.
		mHasTouchedFinger = -1;				//默认没有指针ID，有触屏时，设置成触发摇杆的指针ID
	}
	
	///布局函数
	///The layout function
	///x:UI控件的横坐标位置。The position of x
	///y：UI控件的纵坐标位置。The position of y
	///w：UI控件的宽度，具体请参考UIElement.setLayout()。The width of the UI
	///h: UI控件的高度，具体请参考UIElement.setLayout()。The height of the UI
	///a：x,y的坐标原点，具体请参考UIElement.setLayout()。The origin of the (x,y)
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {

        // Only the size is scaled before layout, not x and y. The rect, mCenter and mRadius are
        // therefore all in scaled screen pixels.
        w *= DataMgr.uiSclX;	//横坐标的缩放比例
        h *= DataMgr.uiSclY;	//纵坐标的缩放比例
        base.setLayout(x, y, w, h, a);	//布局这个摇杆
        //记录摇杆的中心点
        mCenter.x = rect.x + rect.width * 0.5f;
        mCenter.y = rect.y + rect.height * 0.5f;
        //设置摇杆的默认游标图
        mFrontTex = normalTex;	
        mFrontCenter = mCenter;
        // The radius is half the shorter side, so the thumb stays inside the rect. For example, a
        // 200x120 rect gives a radius of 60.
        mRadius = (rect.width) > (rect.height) ? (rect.height) : (rect.width);
		//这里的摇杆中心点和最大移动半径必须要计算正确，不然你将无法触发摇杆控件
        mRadius *= 0.5f;
    }
	
	///获取使用摇杆的ID
	///take really Finger ID
	///return：默认情况是-1，当使用时，返回一个产生此摇杆的指针ID
    public int usedID()
	{
		return mHasTouchedFinger;
	}
    
	///在OnGUI()时更新函数
	///The update of the joy stick in OnGUI()
	///style：摇杆使用的GUI控件样式。The GUIStyle which will use.
    public void onGUI(GUIStyle style)
    {
        // Releasing on hide stops touchMoved from holding its last value while the stick cannot be
        // seen or touched.
        if (!visible)	//不可见的时候，重置为默认状态
        {
			if(mHasTouched)
			{
				mHasTouched = false;
				mHasTouchedFinger = -1;
	            mFrontTex = normalTex;
	            mFrontCenter = mCenter;
	            touchMoved = Vector2.zero;
			}		
            return;
        }
		//判断是否是GUI渲染阶段，100%的时间段是渲染阶段，MOUSE DOWN,MOUSE UP过程你是无法渲染GUI，GUITexture之类的东西的
		//因为各平台的渲染接口都被封装为了一个渲染状态
        if (Event.current.type == EventType.Repaint)
        {
            // Drawing happens only on Repaint, and draw() also updates the thumb. Position
            // tracking therefore runs once per repaint, not once per event.
            draw(style);
        }
        else if (Event.current.type == EventType.MouseDown)
        {
            // Mouse down and mouse up are only used to claim and release the finger. The touches
            // themselves are read from Input.touches.
            onPressedDown(Event.current.button);
        }
        else if (Event.current.type == EventType.MouseUp)
        {
            onPressedUp(Event.current.button);
        }
    }
	
	///保持数据(这个是用来保持摇杆的移动数据的，MonoBehaviour类的Mono消息函数，LateUpdate(),FixedUpdate(),Update()都是可以用的)
	///This function is for holding the joy Stick Moved Data,You can use FixedUpdate(),LateUpdate() or Update() instead Instead.
    public void onDraw()
    {
        if (!mHasTouched)
            return;
        // If no touches remain, the finger has left without a matching mouse-up being handled, so
        // the stick is reset here.
        if (Input.touchCount <= 0)
        {
            mHasTouched = false;
            mHasTouchedFinger = -1;
            mFrontTex = normalTex;
            mFrontCenter = mCenter;
            touchMoved = Vector2.zero;
            return;
        }
        Vector2 v = Vector2.zero;
        bool hasTouch = false;
		//下面的方法就是，逐个检测是否为使用的触摸ID，并且标记断定
        foreach (Touch t in Input.touches)
        {
            if (t.fingerId == mHasTouchedFinger)
            {
                // Only a Moved touch updates the value. A stationary finger returns early below,
                // so touchMoved keeps its previous reading instead of dropping to zero.
                if (t.phase == TouchPhase.Moved)
                {
                    hasTouch = true;
                    v = t.position;
                }
            }
        }
		//下面两种情况返回；1，当touch的指针没有发现匹配的ID时，2，当摇杆标识的Touch的指针没有移动时
        if (!hasTouch )
        {
            return;
        }
        mHasTouched = true;
        mFrontTex = hoverTex;

        mFrontCenter.x = v.x;
        // Touch positions start at the bottom left and GUI positions at the top left, so y is
        // flipped. For example, with a screen height of 720, a touch at y=100 becomes GUI y=620.
        mFrontCenter.y = Screen.height - v.y;
        // Squared lengths are compared to avoid a square root. A point outside the circle is
        // pulled back onto its edge along the same direction.
        if ((mFrontCenter - mCenter).sqrMagnitude > (mRadius * mRadius))
        {
            mFrontCenter = mCenter + (mFrontCenter - mCenter).normalized * mRadius;
        }

        touchMoved.x = mFrontCenter.x - mCenter.x;
        touchMoved.y = mFrontCenter.y - mCenter.y;
		// Dead zone: an axis reads 0 while its offset is within mRadius/5. With a radius of 60,
		// offsets of up to 12 pixels on either axis are ignored.
		touchMoved.x = Mathf.Abs(touchMoved.x * 5.0f) <= mRadius ? 0 : touchMoved.x;
		touchMoved.y = Mathf.Abs(touchMoved.y * 5.0f) <= mRadius ? 0 : touchMoved.y;
    }
	
	///下面的两个函数内容，一样的含义，具体可以参考上面的函数内容，这里不在解释
	///The two function has the same meanings,so just read the descriptions for the avover above one
    public void onPressedDown(int btn)
    {
        bool found = false;
        Vector2 v = Vector3.zero;
        foreach (Touch t in Input.touches)
        {
            // A touch can claim the stick only when it has just begun, lies inside the rect and no
            // finger already owns the stick. The found flag keeps the first such touch in the
            // list.
            if (t.phase == TouchPhase.Began &&
                !mHasTouched &&
                !found &&
                contains(t.position))
            {
                mHasTouchedFinger = t.fingerId;
                found = true;
                v = t.position;
            }
        }
        if (found)
        {
            mHasTouched = true;
            mFrontTex = hoverTex;
			
			mFrontCenter.x = v.x;
            mFrontCenter.y = Screen.height - v.y;
            if ((mFrontCenter - mCenter).sqrMagnitude > (mRadius * mRadius))
            {
                mFrontCenter = mCenter + (mFrontCenter - mCenter).normalized * mRadius;
            }

            touchMoved.x = mFrontCenter.x - mCenter.x;
            touchMoved.y = mFrontCenter.y - mCenter.y;
			touchMoved.x = Mathf.Abs(touchMoved.x * 5.0f) <= mRadius ? 0 : touchMoved.x;
			touchMoved.y = Mathf.Abs(touchMoved.y * 5.0f) <= mRadius ? 0 : touchMoved.y;
        }
    }
	
	///下面的两个函数，和上面有共通点，是为了区分MouseDown,MouseUp，因为MouseDown,MouseUP里面不能渲染，
	///所以只能再额外做一层用来逻辑运算，尤其是摇杆控件
	///下面的函数建议逐行学习，用来延伸自己的控件库，你会发现，只需要稍微改改成员就可以实现一个按钮了
	///The two function is similar to above,Just for the differnet between MouseDown and MouseUp.because you can not
	///draw anything when trigger the MouseDown Event or MuseUp Event，so you can use the following code to add the
	///logic code ,especially for joystick UI control
	///Suggest you read the functions one by one ,and try to read each codes ,and finally to get yourself's UI library
	///If you read the codes, you will find out if you extends the above code to add some other member, you can build
	///a button very easily
    public void onPressedUp(int btn)
    {
        // Zero touches also count as a release, so the stick cannot stay held if the owner's Ended
        // or Canceled phase was missed.
        bool valid = Input.touchCount == 0;
        foreach (Touch t in Input.touches)
        {
            if (t.fingerId == mHasTouchedFinger &&
                (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
            {
                valid = true;
                break;
            }
        }
        if (!valid)
        {
            return;
        }
        mHasTouched = false;
        mHasTouchedFinger = -1;
        mFrontTex = normalTex;
        mFrontCenter = mCenter;
        touchMoved = Vector2.zero;

    }
	
	///绘图函数 The draw function
    public void draw(GUIStyle style)
    {
        onDraw();
        if (backTex)
        {
            GUI.DrawTexture
            (
                new Rect
                (
                    mCenter.x - backTex.width * 0.5f * DataMgr.uiSclX,
                    mCenter.y - backTex.height * 0.5f * DataMgr.uiSclY,
                    backTex.width * DataMgr.uiSclX,
                    backTex.height * DataMgr.uiSclY
                ),
                backTex
            );
        }
        if (mFrontTex)
        {
            // The thumb is always drawn 128x128 (scaled) around mFrontCenter, whatever the
            // texture's size. The background uses its own texture dimensions instead.
            GUI.DrawTexture
            (
                new Rect
                (
                    mFrontCenter.x - 64f * DataMgr.uiSclX,
                    mFrontCenter.y - 64f * DataMgr.uiSclY,
                    128f * DataMgr.uiSclX,
                    128f * DataMgr.uiSclY
                ),
                mFrontTex
            );
        }
    }
    
}
