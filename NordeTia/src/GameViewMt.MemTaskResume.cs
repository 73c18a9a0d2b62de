/*
 * Resumes a saved battle from the user's memtask entry. It restores the script position, battle
 * step, lineup and death flags, rebuilds items and money from finished steps, then enters the
 * battle state. It returns false, changing nothing, when memtask is empty.
 */
using UnityEngine;
using SimpleJSON;

public partial class GameViewMt:MonoBehaviour
{
	private bool ActionMemTask (JSONNode data)
	{
		if (save_json ["user"] ["memtask"].Count != 0) {
			
			mAudioManager.StopBG();
			save_json ["user"] ["memyb"] = save_json ["user"] ["memtask"] [4] ["memyb"];
			gIsLastTask = IfLastTask ();
			
			// Memtask holds script indices at 0–2, the battle step at 3 and battle data at 4.
			gBattleData = save_json ["user"] ["memtask"] [4];
			save_json ["user"] ["script"] [0].AsInt = save_json ["user"] ["memtask"] [0].AsInt;
			save_json ["user"] ["script"] [1].AsInt = save_json ["user"] ["memtask"] [1].AsInt;
			save_json ["user"] ["script"] [2].AsInt = save_json ["user"] ["memtask"] [2].AsInt;
			gBattleStep = save_json ["user"] ["memtask"] [3].AsInt;
			gLoadBattleRes = false;
			gss = (GameScriptState)save_json ["user"] ["script"] [2].AsInt;
		
			herofriendid = gBattleData ["FID"].AsInt;
		
			for (int i=0; i<6; i++) {
				lineupteam [i] = gBattleData ["lineupteam"] [i].AsInt;
				gIsHeroDeaths [i] = gBattleData ["IsDeath"] [i].AsInt == 1;
			}
			
			// Items restart from the itemsnull template, so each replayed record is added once.
			items_json=JSONNode.Parse(gamec_json["itemsnull"].ToString());
			gBattleMoney=0;
		
			for(int i=0;i<gBattleStep;i++){
				int ebegin=3;
				int ecount=gBattleData["battleitem"][i][2].AsInt;
				// A step record has money at 1, the hero pair count at 2 and pairs from 3; with
				// count 2, pairs sit at 3–6 and the suit count at 7.
				for(int j=ebegin;j<ebegin+ecount*2;j+=2){
					JSONNode ob=JSONNode.Parse("[]");
					ob.Add(""+gBattleData["battleitem"][i][j]);
					ob.Add(""+gBattleData["battleitem"][i][j+1]);
					items_json["hero"].Add(ob);
				}
				int scount_pos=3+ecount*2;
				int scount=gBattleData["battleitem"][i][scount_pos].AsInt;
				for(int j=scount_pos+1;j<scount_pos+1+scount*2;j+=2){
					JSONNode ob=JSONNode.Parse("[]");
					ob.Add(""+gBattleData["battleitem"][i][j]);
					ob.Add(""+gBattleData["battleitem"][i][j+1]);
					items_json["suit"].Add(ob);
				}
				gBattleMoney+=gBattleData["battleitem"][i][1].AsInt;
			}
			
			PrepareBattleNetData ();
			isMemBattle=true;
			gbattleContinue = true;
			AddGameState (NordeTia.GameViewState.EGameViewStateBattle);
			return true;
		}
		return false;
	}
}
