/*
 * Draws a crosshair of radial tick marks with GL after the camera renders, centred where the gun
 * barrel's forward ray hits something. There are two rings, and each tick is a line from an inner
 * radius to an outer radius. The inner radius is the outer radius minus space, recomputed every
 * Update so inspector edits take effect at once. OnPostRender first looks up the GunMain transform
 * under the main player and skips the frame until it is found. Radii are in pixels and are divided
 * by the screen size to fit the 0-1 space set up by GL.LoadOrtho.
 */
using UnityEngine;

//普通准心
//type=1时使用
public class SightBead : MonoBehaviour {
	
	//使用的材质
	public Material mat;

	//GUI线的颜色
	public Color glColor=Color.red;

	public Color matColor=Color.red;

	//半径配置
	//外圆半径
	public float outterRadius = 100;
	//与内圆的半径差
	public float space = 10;
	
	//外圆半径
	public float outterRadius2 = 9;
	//与内圆的半径差
	public float space2 = 6;
	
	//绘制线的级数
	public float step=0.7f;

	//中心点
	public float centerX=0.5f;
	public float centerY=0.5f;

	
	//内侧半径
	//外部和内部的半径都是我们自己指定的
	//而实际的半径则在Start和Update方法中计算的
	private float innerRadius;
	
	//外圆周x坐标
	private float outterX;
	//外圆周y坐标
	private float outterY;
	//内圆周x坐标
	private float innerX;
	//内圆周y坐标
	private float innerY;


	//内侧半径
	private float innerRadius2;
	//外圆周x坐标
	private float outterX2;
	//外圆周y坐标
	private float outterY2;
	//内圆周x坐标
	private float innerX2;
	//内圆周y坐标
	private float innerY2;


	//深度
	public float depth;


	private Transform gunMain;
	
	private Vector3 worldPos;
	private Vector3 viewPos;



	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		
		//计算内侧半径
		innerRadius = outterRadius - space;
		innerRadius2 = outterRadius2 - space2;
		//创建材质
		if (!mat)
			mat = new Material(Shader.Find("Transparent/Diffuse"));
		mat.color = Color.red;
		gunMain=GameMaster.Instance.getMainPlayer().Find("body/Turret/GunMain");

    }
	
	void Update () {

		innerRadius = outterRadius - space;
		innerRadius2 = outterRadius2 - space2;
				
	}


	void OnPostRender() {

		if (!gunMain) {
			gunMain=GameMaster.Instance.getMainPlayer().Find("body/Turret/GunMain");
			return;
		}
	
		if (!mat) {
			Debug.LogError ("Please Assign a material on the inspector");
			return;
		}
		
		worldPos=gunMain.position;

		mat.color=matColor;
		RaycastHit hit ;
		// When the ray hits within 3000 units, the hit point's screen position, divided by screen
		// size, becomes the centre; on a miss the previous centre is kept.
		if(Physics.Raycast(worldPos,gunMain.forward,out hit, 3000)){

			viewPos=Camera.main.WorldToScreenPoint(hit.point);
			centerX=viewPos.x/Screen.width;
			centerY=viewPos.y/Screen.height;
		}

		Debug.DrawRay (worldPos, gunMain.forward*1000, Color.red);
		
		GL.PushMatrix ();
		//对材质进行设置
		mat.SetPass (0);
		//载入投影矩阵
		GL.LoadOrtho ();
		//开始绘制图形
		GL.Begin (GL.LINES);
		//设置绘制时的颜色
		GL.Color (glColor);
		
		// The angle runs from 0 up to about 2π in steps of step radians. With step 0.7 the angles
		// are 0, 0.7, … 5.6, which gives nine ticks per ring.
		for(float i=0;i<=6.283f;i+=step){
			outterX=Mathf.Cos(i)*outterRadius;
			innerX=Mathf.Cos(i)*innerRadius;
			
			outterY=Mathf.Sin(i)*outterRadius;
			innerY=Mathf.Sin(i)*innerRadius;
			
			
			// Example: with outterRadius 100 and space 10 on a 1000-pixel-wide screen, the tick at
			// angle 0 runs from centerX + 0.09 to centerX + 0.1.
			GL.Vertex(new Vector3(innerX/Screen.width+centerX,innerY/Screen.height+centerY,depth));
			GL.Vertex(new Vector3(outterX/Screen.width+centerX,outterY/Screen.height+centerY,depth));

			outterX2=Mathf.Cos(i)*outterRadius2;
			innerX2=Mathf.Cos(i)*innerRadius2;
			
			outterY2=Mathf.Sin(i)*outterRadius2;
			innerY2=Mathf.Sin(i)*innerRadius2;
			
			
			GL.Vertex(new Vector3(innerX2/Screen.width+centerX,innerY2/Screen.height+centerY,depth));
			GL.Vertex(new Vector3(outterX2/Screen.width+centerX,outterY2/Screen.height+centerY,depth));
		}
		GL.End ();
		//set our quad rendering
		GL.Begin (GL.QUADS);
		// After the ticks, a quad covering the whole 0-1 ortho space is drawn at depth 0.1 with
		// the same material pass.
		GL.TexCoord2 (0, 0); GL.Vertex3 (0, 0, 0.1f);
		GL.TexCoord2 (1, 0); GL.Vertex3 (1, 0, 0.1f);
		GL.TexCoord2 (1, 1); GL.Vertex3 (1, 1, 0.1f);
		GL.TexCoord2 (0, 1); GL.Vertex3 (0, 1, 0.1f);
		
		GL.End ();
		GL.PopMatrix ();
	}
}
