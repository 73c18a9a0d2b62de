/*
 * Static helpers for a Unity scene: time and date text, hex color parsing, projecting screen
 * points onto a horizontal plane, orbiting the main camera around a point, and switching objects,
 * colliders and layers down a transform tree. Camera helpers share Camera.mainCamera and a cached
 * look-at distance that Start or CameraLookAtPosition fills. The write and read file streams sit
 * in static fields, so each open must come before its close.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

public class gkUtility : MonoBehaviour
{
	
	public enum enumGameState{
		GamePlaying,
	}
	
	
	public static FileStream fileStream;
	public static FileStream fileRStream;
	private static int fpos;
	private static float distance=0.0f;
	
	private static DateTime dt1970 = new DateTime(1970,1,1);
	private static DateTime dt2012 = new DateTime(2012,1,1);
	private static DateTime dt1969=new DateTime(1969,1,1);
	public static GameObject cube=null;
	
	/// <summary>
	/// Copies length bytes from tar, starting at index off, into src from index 0.
	/// </summary>
	public static void CopyByte(byte[] src,byte[] tar,int off,int length)
	{
		for(int i=0;i<length;i++)
		{
			src[i]=tar[off+i];
		}
	}
	
	/// <summary>
	/// passday counts days after 2012-01-01, and the output uses the culture's short date pattern.
	/// </summary>
	public static string IntToDate(int passday)
	{
		return dt2012.AddDays(passday).ToShortDateString().ToString();
	}
	
	/// <summary>
	/// Within 0.05 of a unit axis, +z gives 0, -x gives 1, -z gives 2 and +x gives 3; any other
	/// direction gives -1.
	/// </summary>
	public  static int getDirection(Vector3 v){
		if(Mathf.Abs(v.normalized.x+1)<0.05f)
			return 1;
		if(Mathf.Abs(v.normalized.x-1)<0.05f)
			return 3;
		if(Mathf.Abs(v.normalized.z+1)<0.05f)
			return 2;
		if(Mathf.Abs(v.normalized.z-1)<0.05f)
			return 0;
		return -1;
	}
	
	public static void MoveAbsolute(GameObject go, Vector2 mTransCenter, float offset) {
	}

	public static void MoveAbsoluteAng(GameObject go, Vector2 mTransCenter, float offset) {
	}
	
	public static IEnumerator coScale(GameObject zgo)
	{
		yield return 0;
	}
	
	public static void showTime(int time, int x, int y) {
			int m = time / 60;
			int s = time % 60;
			// Seconds are not zero-padded, so 125 shows as 2:5.
			string t=string.Empty + m + ":" + s;
		GUI.Label(new Rect(x, y, 100, 20), t);
	}
	
	/// <summary>
	/// Hours do not wrap: 3725 gives 01:02:05 and 90000 gives 25:00:00.
	/// </summary>
	public static string formatTime(int dtime)
	{
		int h=dtime/3600;
		int m=(dtime%3600)/60;
		int s=dtime%60;
		string hh=h<10?"0"+h:string.Empty+h;
		string mm=m<10?"0"+m:string.Empty+m;
		string ss=s<10?"0"+s:string.Empty+s;
		return hh+":"+mm+":"+ss;
	}
	
	
	/// <summary>
	/// Runs one step per millisecond: each step adds 6% of velocity to the distance, then scales
	/// velocity by 1 - strength/1000. Strength 100 over 0.016 s gives 16 steps at a factor of 0.9,
	/// and the new velocity returns through ref.
	/// </summary>
	public static float SpringDampen(ref float velocity,float strength,float deltaTime)
	{
		float DampenFactor = 1.0f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDelta = 0f;
		for (int i=0; i<ms;++i)
		{
			totalDelta += velocity*0.06f;
			velocity = velocity * DampenFactor;
		}
		return totalDelta;
	}
	
	
	public static int timeStamp(DateTime dt)
	{
		// Ticks are 100 ns, so dividing by 10^7 gives seconds since 1970, truncated to int.
		return (int)((dt-dt1970).Ticks/10000000L);
	}
	
	public static string timeStampToString(int time)
	{
		// time counts seconds from 1970-01-01 (UTC).
		DateTime dt=dt1970.AddSeconds(time);
		// ToLocalTime treats this unspecified-kind value as UTC, and the output is yyyy/MM/dd
		// hh:mm:ss.
		dt=dt.ToLocalTime();
		int j=dt.Year;
		string yyyy=string.Empty+j;
		j=dt.Month;
		string MM=j<10?"0"+j:string.Empty+j;
		j=dt.Day;
		string dd=j<10?"0"+j:string.Empty+j;
		j=dt.Hour;
		string hh=j<10?"0"+j:string.Empty+j;
		j=dt.Minute;
		string mm=j<10?"0"+j:string.Empty+j;
		j=dt.Second;
		string ss=j<10?"0"+j:string.Empty+j;
		return yyyy+"/"+MM+"/"+dd+" "+hh+":"+mm+":"+ss;
	}
	
	public static void createFileStream(string file)
	{
		// FileMode.Create replaces any existing file.
		fileStream=new FileStream(Application.persistentDataPath+"/"+file,FileMode.Create);
	}
	
	public static void closeFileStream()
	{
		fileStream.Close();
	}
	
	public static void closeRFileStream()
	{
		fileRStream.Close();
	}
	
	public static void readFileStream(string file)
	{
		fileRStream=new FileStream(Application.persistentDataPath+"/"+file,FileMode.Open,FileAccess.Read,FileShare.Read);
	}
	/**
	 * input screen mousepos x,z=screen x,y
	 * output world position
	 */
	public static Vector3 CameraIntersectWithPlaneY(Vector2 mousepos,float y)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(mousepos);
		Vector3 orgpoint=ray.origin;
		Vector3 direction=ray.direction;
		
		Vector3 ret= new Vector3(0,0,0);
		ret.y=0;
		// Solves origin.y + t*direction.y = y for t, and a horizontal ray divides by zero here.
		// The result keeps y at 0 whatever plane height is given.
		float scalex=((y-orgpoint.y)/direction.y);
		ret.x=orgpoint.x+scalex*direction.x;
		ret.z=orgpoint.z+scalex*direction.z;
		return ret;
	}
	/**
	 * input screen mousepos x,z=screen x,y
	 * output world position
	 */
	public static Vector3 CameraIntersectWithPlaneY(Camera camera,Vector2 mousepos,float y)
	{
		Ray ray = camera.ScreenPointToRay(mousepos);
		Vector3 orgpoint=ray.origin;
		Vector3 direction=ray.direction;
		
		Vector3 ret= new Vector3(0,0,0);
		ret.y=0;
		float scalex=((y-orgpoint.y)/direction.y);
		ret.x=orgpoint.x+scalex*direction.x;
		ret.z=orgpoint.z+scalex*direction.z;
		return ret;
	}
	
	public static Vector3 CameraLookAtPosition(Vector3 lookatpos)
	{
		// Zero means the distance has not been measured yet.
		if(distance==0.0f)
		{
			distance=CameraDistance(0.0f);
		}
		// Steps back from the target along the camera's forward axis by the cached distance.
		return lookatpos-Camera.mainCamera.transform.forward*distance;
	}
	
	public static void TrimGameObjectName(GameObject go)
	{
		// "Tree(Clone)" becomes "Tree", and names without '(' are unchanged.
		fpos=go.name.IndexOf("(");
		if(fpos>=0)
			go.name=go.name.Substring(0,fpos);
	}
	
	public static void CameraRotateInScreenCenter(float dcameraang,Vector3 worldpos)
	{
		Vector3 nxzpos = Camera.mainCamera.transform.position;
		Vector3 pz= worldpos-nxzpos;
		// Rotates the camera-to-target offset in the xz plane, so the camera orbits the point at
		// its current height.
		Vector2 dd= Vector2Rotate(pz.x, pz.z, dcameraang);
		
		pz.x=dd.x;
		pz.z=dd.y;
		Camera.mainCamera.transform.position=worldpos-pz;
		Camera.mainCamera.transform.LookAt(worldpos);
	}
	
	/// <summary>
	/// Any character that is not 0-9 or A-F is read as a lowercase hex letter.
	/// </summary>
	public static int VFromChar(int c)
	{
		if(c>=48&&c<=57)
			return c-48;
		if(c>=65&&c<=70)
			return c-65+10;
		return c-97+10;
	}
	
	public static Color ColorFromString(string colorstring)
	{
		// Reads RRGGBBAA, so "FF8000FF" gives 255, 128, 0 and 255.
		int r=VFromChar(colorstring[0])*16+VFromChar(colorstring[1]);
		int g=VFromChar(colorstring[2])*16+VFromChar(colorstring[3]);
		int b=VFromChar(colorstring[4])*16+VFromChar(colorstring[5]);
		int a=VFromChar(colorstring[6])*16+VFromChar(colorstring[7]);
		
		return new Color(r*1.0f/255.0f,g*1.0f/255.0f,b*1.0f/255.0f,a*1.0f/255.0f);
	}
	
	/// <summary>
	/// With a width of 960, x 960 maps to (960-480)/320 = 1.5, so x spans ±1.5 and y spans ±1, at z
	/// -5.
	/// </summary>
	public static Vector3 ScreenToUI(Vector3 wpos)
	{
		// UI have single size
		return new Vector3((wpos.x-Screen.width/2)/(Screen.width/3),(wpos.y-Screen.height/2)/(Screen.height/2),-5);
	}
	
	/// <summary>
	/// Covers go and every descendant.
	/// </summary>
	public static void ActiveBoxCollider(GameObject go,bool active)
	{
		if(null==go)
		{
			return;
		}
		
		BoxCollider boxcollider=go.transform.GetComponent<BoxCollider>();
		if(boxcollider)
		{
			boxcollider.enabled=active;
		}
		
		for(int i=0;i<go.transform.childCount;++i)
		{
			BoxCollider bcollider=go.transform.GetChild(i).GetComponent<BoxCollider>();
			if(bcollider)
			{
				bcollider.enabled=active;
			}
			
			ActiveBoxCollider(go.transform.GetChild(i).gameObject,active);
		}
	}
	
	public static void ActiveGameObject(GameObject go,bool active)
	{
		if(null==go)
		{
			return;
		}	
		// Sets the legacy active flag on go and on every descendant.
		go.active=active;
		
		for(int i=0;i<go.transform.childCount;++i)
		{
			go.transform.GetChild(i).gameObject.active=active;
			ActiveGameObject(go.transform.GetChild(i).gameObject,active);
		}
	}
	
	public static void ActiveGameObjectExcept(GameObject go,bool active,string name)
	{
		if(null==go)
		{
			return;
		}	
		// Skips only direct children with the given name, along with their subtrees, and go itself
		// is left alone.
		for(int i=0;i<go.transform.childCount;++i)
		{
			GameObject t_go=go.transform.GetChild(i).gameObject;
			if(t_go.name==name)
			{
				continue;
			}
			t_go.active=active;
			ActiveGameObject(go.transform.GetChild(i).gameObject,active);
		}
	}
	
	/// <summary>
	/// Like ActiveGameObject, but go's own flag is left unchanged.
	/// </summary>
	public static void ActiveGameObjectChild(GameObject go,bool active)
	{
		if(null==go)
		{
			return;
		}	
		for(int i=0;i<go.transform.childCount;++i)
		{
			go.transform.GetChild(i).gameObject.active=active;
			ActiveGameObject(go.transform.GetChild(i).gameObject,active);
		}
	}
	
	public static void SetGameObjectLayer(GameObject go,string layer)
	{
		go.layer=LayerMask.NameToLayer(layer);
		for(int i=0;i<go.transform.childCount;++i)
		{
			SetGameObjectLayer(go.transform.GetChild(i).gameObject,layer);
		}
	}
	
	public static float CameraDistance(float y)
	{
		Vector3 interpoint=CameraIntersectWithPlaneY(new Vector2(Screen.width/2,Screen.height/2),y);
		return Vector3.Distance(interpoint,Camera.mainCamera.transform.position);
	}

	public static Vector2 CameraScreenPos(Transform trans)
	{
		Vector2 result=Camera.mainCamera.WorldToScreenPoint(trans.position);
		// Flips y to a top-left origin, which GUI coordinates use.
		result.y=Screen.height-result.y;
		return result;
	}

	public static void CameraRotateOverlook(float dy,Vector3 worldpos)
	{
		Vector3 nxzpos = Camera.mainCamera.transform.position;
		Vector3 pz= worldpos-nxzpos;
		float pzlen=pz.magnitude;
		// Changing y and then restoring the length moves the camera on a sphere around worldpos,
		// so pitch changes but distance does not.
		pz.y-=dy;
		
		Camera.mainCamera.transform.position=worldpos-pz.normalized*pzlen;
		Camera.mainCamera.transform.LookAt(worldpos);
	}
	
	public static Vector2 Vector2Rotate(float x,float y,float angle)
	{
		Vector2 result=new Vector2(0,0);
		// Rotates counterclockwise by degrees, so (1,0) at 90 gives about (0,1).
		float ang=angle*3.1415927f/180;
		float cosang=Mathf.Cos(ang);
		float sinang=Mathf.Sin(ang);
		result.x=x*cosang-y*sinang;
		result.y=x*sinang+y*cosang;
		return result;
	}
	
	public static void DrawTexture(Texture texture,int x,int y)
	{
	}
	
	public static void DrawInt(int v,int x,int y)
	{
	}
	
	public static void DrawString600(string str,int x,int y)
	{
	}
	
	public static void DrawString(string str,int x,int y)
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		// Primes the cached distance for CameraLookAtPosition.
		distance=CameraDistance(0.0f);
	}
	
	void Update ()
	{	
	}
}
