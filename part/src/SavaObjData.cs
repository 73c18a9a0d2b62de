/*
 * Sorts a list of file paths into buckets by extension and stores each bucket in one slot of
 * ObjData. SaveData must run first: it rebuilds ObjData and the seven working arrays from scratch,
 * then totals the bucket sizes in AllLength. jiancha later removes repeated paths from every
 * filled slot.
 */
using UnityEngine;
[System.Serializable]
public class objData{
	public string[] PathName;
	
}
[System.Serializable]
public class SavaObjData : MonoBehaviour {
	
	/// <summary>
	/// Slots 0 to 6 hold FBX, jpg, png, tga, prefab, anim and mat paths in that order; SaveData
	/// creates slot 7 but never gives it paths.
	/// </summary>
	public objData[] ObjData = new objData[8];
	public UnityScript.Lang.Array array_1 = new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_2 = new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_3 = new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_4 =new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_5 =new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_6=new UnityScript.Lang.Array ();
	public UnityScript.Lang.Array array_7=new UnityScript.Lang.Array ();
	public int AllLength = 0;
	public string[] all;
	
	public virtual void  Start (){
		
	}
	public virtual void Update (){
		
	}
	public virtual void SaveData (objData SobjData){
				
		ObjData = new objData[8];
		all = SobjData.PathName;
		array_1.Clear ();
		array_2.Clear ();
		array_3.Clear ();
		array_4.Clear ();
		array_5.Clear ();
		array_6.Clear ();
		array_7.Clear ();
		for (int i = 0; i < SobjData.PathName.Length; i++) {
			if (SobjData.PathName [i].Split ('.').Length > 1) {
				// The second dot-separated piece is taken, not the last, and matching is
				// case-sensitive, so "Assets/car.FBX" goes to array_1 while "car.fbx" and
				// "a.b.png" are skipped.
				string titleName  = SobjData.PathName [i].Split ('.') [1];
				switch (titleName) {
				
				case "FBX":
					array_1.Push (SobjData.PathName [i]);
					break;
				case "jpg":
					array_2.Push (SobjData.PathName [i]);
					break;
				case "png":
					array_3.Push (SobjData.PathName [i]);
					break;
				case "tga":
					array_4.Push (SobjData.PathName [i]);
					break;
				case "prefab":
					array_5.Push (SobjData.PathName [i]);
					break;
				case "anim":
					array_6.Push (SobjData.PathName [i]);
					break;
				case "mat":
					array_7.Push (SobjData.PathName [i]);
					break;
				}
			}
		}
		for (int i_ = 0; i_ < ObjData.Length; i_++) {
			ObjData [i_] = new objData(); }
		
		// Only the FBX bucket is deduplicated here; stepping j back after RemoveAt rechecks the
		// item that slid into that index.
		for (int i = 0; i < array_1.Count; i++) {
			for (int j = i + 1; j < array_1.Count; j++) {
				
				if(object.Equals (array_1[i], array_1[j])){
					array_1.RemoveAt (j);
					j--;
				}
			}
		}
		
		ObjData [0].PathName = array_1.ToBuiltin (typeof(string)) as string[];
		ObjData [1].PathName = array_2.ToBuiltin (typeof(string)) as string[];
		ObjData [2].PathName = array_3.ToBuiltin (typeof(string)) as string[];
		ObjData [3].PathName = array_4.ToBuiltin (typeof(string)) as string[];
		ObjData [4].PathName = array_5.ToBuiltin (typeof(string)) as string[];
		ObjData [5].PathName = array_6.ToBuiltin (typeof(string)) as string[];
		ObjData [6].PathName = array_7.ToBuiltin (typeof(string)) as string[];
		AllLength = 0;
		// Stops before slot 7, whose PathName is still null, so AllLength counts only the seven
		// filled buckets.
		for (int i_ = 0; i_ < ObjData.Length-1; i_++) {
			
			AllLength += ObjData[i_].PathName.Length;
		}
	}
	//检查相同
	public virtual void jiancha(){
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (int i = 0; i < ObjData.Length; i++) {
			if (ObjData[i] == null || ObjData[i].PathName == null) continue;
			// The string array is converted to a UnityScript Array so repeats can be dropped with
			// RemoveAt, then converted back.
			array = ObjData[i].PathName;
			
			for (int j = 0; j < array.Count; j++) {
				for (int z = j+1; z < array.Count; z++) {
					
					if(object.Equals (array[j], array[z])){
						array.RemoveAt (z);
						z--;
					}
				}
			}
			ObjData[i].PathName = array.ToBuiltin (typeof(string)) as string[];
		}
	}
}
