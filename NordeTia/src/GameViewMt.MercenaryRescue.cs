/*
 * Builds the six-slot rescued-mercenary lineup under the battle UI's "up" node from the
 * gYongBingHero_json segments, then animates it. The coroutine places each model on a 3x2 grid,
 * waits for gbattleContinue, plays the run animation, spins the models half a turn and moves them
 * toward negative z. gYongBingWalk stays false until that walk-in ends. The shared field ts is
 * reused as the current slot in every loop. GetHuizCount separately sums counts from items_json.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;

// 佣兵营救-游戏界面
public partial class GameViewMt : MonoBehaviour {

	private IEnumerator coRescueModel() {
		gYongBingWalk = false;
		Transform tsup = ui_battle.transform.FindChild("up");
		int[] ups = new int[]{1, 2, 3, 4, 5, 6};
		for(int i = 0; i < 6; ++i)
		{
			ts = tsup.transform.FindChild("lineup_member" + ups[i]);
			if(ts != null)
			{
				DestroyObject(ts.gameObject);
			}
			GameObject linemember = new GameObject("lineup_member" + ups[i]);

			linemember.transform.parent = ui_battle.transform.FindChild("up");
			ts = linemember.transform;
			int iindex = i;
			int heroid;
			// An empty segment marks an empty slot. Otherwise element 0 is the hero id, 3 is the
			// label text and 4 is the size flag.
			if (gYongBingHero_json["segments"][i].Count == 0) {
				heroid = -1;
			} else {
				heroid = gYongBingHero_json["segments"][i][0].AsInt;
			}
			if (heroid != -1) {
				JSONNode hero = hero_json["heros"][heroid];
				GameObject cardmodel = CreateCardModel(linemember, iindex, hero, gameCamera, gameuiCamera, false, true);
				cardmodel.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
				// Column is i % 3 and row is 1 - i / 3. For example, i = 4 gives x = battle_dx +
				// battle_x and z = battle_y2, while i = 0..2 add battle_dy.
				ts.transform.position = new Vector3(
					iindex % 3 * battle_dx + battle_x,
					gBattleModelY,
					(1 - i / 3) * battle_dy + battle_y2
					);
				// 坦克个头大些
				Vector3 ls = linemember.transform.localScale;
				GameObject glife = ts.FindChild("life").gameObject;
				if (gYongBingHero_json["segments"][i][4].AsInt == 1) {
					linemember.transform.localScale = new Vector3(
						ls.x * cardscale * 1.5f,
						ls.y * cardscale * 1.5f,
						ls.z * cardscale * 1.5f
						);
					// Dividing by 1.5 offsets the extra 1.5 parent scale on this local offset.
					glife.transform.localPosition = new Vector3(0, blood_y2 / 1.5f, 0);
				} else {
					linemember.transform.localScale = new Vector3(
						ls.x * cardscale,
						ls.y * cardscale,
						ls.z * cardscale
						);
					glife.transform.localPosition = new Vector3(0, blood_y2, 0);
				}
				TrailList tl = ts.GetComponentInChildren<TrailList>();
				tl.cardinfo.transform.FindChild("Label").GetComponent<UILabel>().text = (string)gYongBingHero_json["segments"][i][3];
				// Cancels the cardscale factor applied to the parent.
				cardmodel.transform.localScale = Vector3.one / cardscale;
				glife.transform.localScale = Vector3.one * 2;

				gkUtility.SetGameObjectLayer(linemember, "3DBattleF");
			} else {
				ts.transform.position = new Vector3(
					iindex % 3 * battle_dx + battle_x,
					gBattleModelY,
					(1 - i / 3) * battle_dy + battle_y2
					);
				gkUtility.ActiveGameObject(ts.gameObject, false);
				// The empty slot is hidden but not destroyed, so the later lookups by name still
				// find it.
				linesupe[iindex] = -1;
			}
		}


		while(!gbattleContinue) {
			yield return 0;
		}
		for(int i = 0; i < 6; ++i)
		{
			ts = tsup.transform.FindChild("lineup_member" + ups[i]);
			PlayRun(ts);
		}
		float stime = 0;
		while(stime < 0.5f) {
			stime += Time.deltaTime;
			for(int i = 0; i < 6; ++i)
			{
				ts = tsup.transform.FindChild("lineup_member" + ups[i]);
				TrailList tl = ts.GetComponentInChildren<TrailList>();
				if (tl != null) {
					// stime 0 to 0.5 turns y from 180 to 360, e.g. 270 at 0.25.
					tl.cardmodel.transform.localEulerAngles = new Vector3(0f, 180f + 180f * stime / 0.5f, 0f);
				}
			}
			yield return 0;
		}
		for(int i = 0; i < 6; ++i)
		{
			ts = tsup.transform.FindChild("lineup_member" + ups[i]);
			TrailList tl = ts.GetComponentInChildren<TrailList>();
			if (tl != null) {
				// Snapping to 0 removes any overshoot from the last frame.
				tl.cardmodel.transform.localEulerAngles = new Vector3(0, 0, 0f);
			}
		}
		// stime is not reset, so this runs about 1.5 s at 3 units per second.
		while(stime < 2f) {
			stime += Time.deltaTime;
			for(int i = 0; i < 6; ++i)
			{
				ts = tsup.transform.FindChild("lineup_member" + ups[i]);
				ts.transform.position = ts.transform.position + new Vector3(0f, 0, -3f) * Time.deltaTime;
			}
			yield return 0;
		}
		gYongBingWalk = true;
	}

	/// <summary>
	/// Sums element 0 of every "suit" entry, or returns 0 when there is none.
	/// </summary>
	private int GetHuizCount(){
		var count = 0;
		for(int x=0;x<items_json["suit"].Count;x++)
		{
			count+=items_json["suit"][x][0].AsInt;
		}
		return count;
	}
}
