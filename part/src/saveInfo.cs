/*
 * Holds one saved entry's name, object, path, type indices and labels.
 */
using UnityEngine;

[System.Serializable]
public class saveInfo{
	public string saveName;
	public GameObject SaveObj;
	public string savePath;
	public bool ShowOpen = true;
	public int TypeIndex;
	public string[] saveLable = new string[1];
	public int[] TypeTwoIndex;
	
}
