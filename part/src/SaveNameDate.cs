/*
 * Keeps a growable list of saveInfo entries and rebuilds the array through a UnityScript Array on
 * each add or removal. It also remembers the TypeIndex of the entry added last.
 */
using UnityEngine;

[System.Serializable]

public class SaveNameDate : MonoBehaviour {
	public saveInfo[] SaveInfo;
	public int OldSaveType = 0;
	public virtual void  Add ( saveInfo saveInfo_){
		UnityScript.Lang.Array array = new UnityScript.Lang.Array ();
		array = SaveInfo;
		saveInfo saveInfo_2 = new saveInfo ();
		saveInfo_2 = saveInfo_;
		// A null list gets a new one-element array instead of a push.
		if (SaveInfo == null) {
			SaveInfo = new saveInfo[1];
			SaveInfo [0] = new saveInfo ();
		SaveInfo [0] = saveInfo_;	}
		else {
		array.Push (saveInfo_2);
			SaveInfo = array.ToBuiltin (typeof(saveInfo)) as saveInfo[];}
				OldSaveType = saveInfo_.TypeIndex;
		}
		
		public virtual void  dele (){SaveInfo = null;}
		public virtual void  coRemoveAt ( int removeAtId ){
		UnityScript.Lang.Array array = new UnityScript.Lang.Array ();
		array = SaveInfo;
		array.RemoveAt (removeAtId);
		SaveInfo=array.ToBuiltin (typeof(saveInfo)) as saveInfo[];}
		public virtual void  Jiancha ( int Id ){
		string ass = null;
		for (int i = 0; i < SaveInfo[Id].saveLable.Length; i++) {
		if(i == SaveInfo[Id].saveLable.Length-1)
				ass+=SaveInfo[Id].saveLable[i];
				else
				{ass+=SaveInfo[Id].saveLable[i]+",";}
		}
		// Joining with commas and splitting again breaks any label that contains a comma into
		// separate entries, so ["a","b,c"] becomes ["a","b","c"].
		SaveInfo[Id].saveLable = ass.Split (","[0]);}
		}
