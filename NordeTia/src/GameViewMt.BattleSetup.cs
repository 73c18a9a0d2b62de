/*
 * Builds and updates a battle's per-slot state in the shared gamec_json tree: "battledown" holds
 * the player's six slots and "battleup" holds the six enemy slots. PrepareBattleNetData copies the
 * battle template, writes the lineup, script and step into it, then picks one of three builders by
 * mode: friend/PvP, hired-task when gYBTaskIndex is not -1, or the normal task builder. The
 * builders fill linesup/lineslevel and each slot's blood, attack, defend, battlestep and skills,
 * and rebuild the alive counters gmyherocount and enermy_count. ProcessNode then applies each
 * action's values to resblood, recording deaths, drops and defeat in shared fields. The rest
 * drives visuals: a camera swing, the arrow, and the slot bases and life bars.
 */
using UnityEngine;
using System.Collections;

public partial class GameViewMt : MonoBehaviour
{
	/// <summary>
	/// Applies one action node: [0] is the acting slot, [2] the list of target slots and [3] the
	/// matching values. Slots 0-5 index "battleup" directly and slots 6-11 index "battledown" at
	/// slot-6.
	/// </summary>
	private void ProcessNode(SimpleJSON.JSONNode snode)
	{
		// Reset so that a node with no death and no drop leaves both at -1; if several targets die
		// in one node, the last one written wins.
		gBattleStepCommand = -1;
		gBattleItem = -1;

		int aindex = snode [0].AsInt;

		SimpleJSON.JSONNode apos = snode [2];
		for (int i = 0; i < apos.Count; i++) {
			int tindex = apos[i].AsInt;
			int acalvalue;
			// && binds tighter than ||, so this reads (both in 0-5) or (both 6 and up): same side
			// keeps the value's sign (healing), opposite sides negate it. Example: actor 2, target
			// 8, value 30 gives -30 on battledown[2].
			if (aindex >= 0 && aindex < 6 && tindex >= 0 && tindex < 6 || aindex >= 6 && tindex >= 6) {
				acalvalue = snode [3] [i].AsInt;
			}
			else{
				acalvalue = -snode [3] [i].AsInt;
			}
			if(tindex >= 6) {
				gamec_json["battledown"][tindex-6]["resblood"].AsInt += acalvalue;
                // Player resblood is capped at its blood maximum; enemy resblood below has no cap.
                if (gamec_json["battledown"][tindex - 6]["resblood"].AsInt >= gamec_json["battledown"][tindex - 6]["blood"].AsInt)
                {
                    gamec_json["battledown"][tindex - 6]["resblood"].AsInt = gamec_json["battledown"][tindex - 6]["blood"].AsInt;
                }
                if (gamec_json["battledown"][tindex - 6]["resblood"].AsInt <= 0){

					mAudioManager.Play("Mt/music/sound_dead", false);

					gIsHeroDeaths[tindex-6] = true;
					gBattleStepCommand = 0;
					// Stores the unshifted 6-11 index, not the battledown slot.
					gBattleStepIndex = tindex;
					gmyherocount--;

					// Reaching zero living player heroes ends the battle as a loss.
					if(gmyherocount<=0){
						//battle lose
						isBattleLose = true;
						gBattleState = 0;
					}

				}

			}
			else{
				gamec_json["battleup"][tindex]["resblood"].AsInt += acalvalue;
				if(gamec_json["battleup"][tindex]["resblood"].AsInt <= 0) {

					mAudioManager.Play("Mt/music/sound_dead", false);

					int npctype = gamec_json["battleup"][tindex]["type"].AsInt;
					
					// Type 0 enemies roll a drop; any other type always drops its own hero (item
					// 1, value 1).
					if(npctype == 0){

						r = new System.Random (GetRandomSeed());
						
						// Next() is never negative, so the roll is 0-999.
						int randone = r.Next ()%1000;

						int[] randvs = new int[3];
						int acrand = 0;

						int currentScript = save_json["user"]["script"][0].AsInt;
						int currentSubScript = save_json["user"]["script"][1].AsInt;

						SimpleJSON.JSONNode tedrop = task_json["tasks"][currentScript]["subtask"][currentSubScript];
						
						// Builds cumulative thresholds from the task's drop weights, scaled by 10,
						// 10 and 3. Example: weights 5, 3, 10 give 50, 80, 110, so a roll of 60
						// picks item 1 and a roll of 200 drops nothing.
						for(int j=0;j<3;j++){
							if(j==2){
								//降低materail掉落几率
								randvs[j] = acrand + tedrop["drop"][j][1].AsInt*3;
							}
							else{
								randvs[j] = acrand + tedrop["drop"][j][1].AsInt*10;
							}
							acrand = randvs[j];
						}
						
						if(randone<randvs[0]){
							gBattleItem = 0;
							gBattleItemPos = tindex;
							gBattleItemValue1 = tedrop["drop"][0][2].AsInt;
						}
						else if(randone<randvs[1]){
							gBattleItem = 1;
							gBattleItemPos = tindex;
							gBattleItemValue1 = gamec_json["battleup"][tindex]["heroid"].AsInt;
							gBattleItemValue2 = tedrop["drop"][1][2].AsInt; 
						}
						else if(randone<randvs[2]){
							gBattleItem = 2;
							gBattleItemPos = tindex;
							// The item-2 value is split by 5. Example: 17 gives value1 3 and
							// value2 2.
							gBattleItemValue1 = tedrop["drop"][2][2].AsInt/5;
							gBattleItemValue2 = tedrop["drop"][2][2].AsInt % 5;
						}

					}
					else{
						//执行跟龄掉落

						gBattleItem = 1;
						gBattleItemPos = tindex;
						gBattleItemValue1 = gamec_json["battleup"][tindex]["heroid"].AsInt;
						gBattleItemValue2 = 1;
					}

					// Cleared only after the drop code above has read heroid; reordering would
					// drop hero -1.
					gamec_json["battleup"][tindex]["heroid"].AsInt = -1;
					enermy_count--;
				}
			}
		}

	}
	
	/// <summary>
	/// Copies the battle template and fills it for the chosen builder. Parsing the serialized text
	/// yields a separate tree, so edits here leave gamec_json["battle"] untouched.
	/// </summary>
	private void PrepareBattleNetData(){

		SimpleJSON.JSONNode battledataout = SimpleJSON.JSONNode.Parse(gamec_json ["battle"].ToString());
		for (int i=0; i<6; i++) {
			// Only real card indices (>=0) and the -2 outside-hero marker are written; other slots
			// keep the template's value.
			if(lineupteam[i]>=0 || lineupteam[i] == -2){
				battledataout["Lineup"][i].AsInt = lineupteam[i];
			}
			
		}
		for (int i=0; i<2; i++) {
			battledataout["Script"][i].AsInt = save_json["user"]["script"][i].AsInt;
		}
		
		// Script holds the two save-file script indices followed by gss as an int.
		battledataout["Script"][2].AsInt = (int)gss;
		battledataout["BS"].AsInt = gBattleStep;
		
		// Friend and PvP take both lineups from gBattleData; otherwise a set gYBTaskIndex selects
		// the hired-task builder.
		if (mBattleState == NordeTia.BattleState.EBattleFriend ||
			mBattleState == NordeTia.BattleState.EBattlePvp) {
			PrepareBattleFriendBaseData (battledataout);
		} else {
			if(gYBTaskIndex!=-1){
				PrepareBattleBaseYongBingData (battledataout);
			}
			else{
				PrepareBattleBaseData (battledataout);
			}

		}

	}
	
	/// <summary>
	/// Fills linesup/lineslevel from lineupteam without touching gamec_json. A -2 slot uses the
	/// fixed hero 202 at level 1 during guide steps 0 and 1 and the herofriend values otherwise.
	/// Other negative slots become -1 and keep their old lineslevel.
	/// </summary>
	private void PrepareLinesup(){
		
		for (int i=0; i<6; i++) {
			int thisup = lineupteam[i];
			int thisupId = -1;
			int thisupLevel = -1;
			int thisupLevelEx = -1;
			int thisupSkillLevel = -1;

			if(thisup == -2){
				thisupId = 0;
				if( gIsInGuide) {

					if(gBattleStep == 0 || gBattleStep == 1) {
						thisupLevel = 202;
						thisupLevelEx = 1;
						thisupSkillLevel = 1;
					}else {
						thisupLevel = herofriendindex;
						thisupLevelEx = herofriendlevel;
						thisupSkillLevel = herofriendsublevel;
					}

				} else {
					thisupLevel = herofriendindex;
					thisupLevelEx = herofriendlevel;
					thisupSkillLevel = herofriendsublevel;				
				}

			}
			else{
				thisupId = thisup;
				if(thisupId>=0) {
					// The card list is keyed by the card index as a string.
					GameViewMt.CardData tcard = new GameViewMt.CardData (v2_cardlist_json [""+thisup]);
					thisupLevel = tcard.cardid;
					thisupLevelEx = tcard.cardlevel;
					thisupSkillLevel = tcard.cardsublevel;

				}
			}

			if(thisupId>=0){
				linesup[i] = thisupLevel;
				lineslevel[i] = thisupLevelEx;
			}
			else {
				linesup[i] = -1;	
			}
		}
		
	}

	/// <summary>
	/// Same as PrepareLinesup, except that the -2 slot records its position in gHsIndex and uses
	/// the task's first npctarget at level 1.
	/// </summary>
	private void PrepareHsLinesup(){
		
		for (int i=0; i<6; i++) {
			int thisup = lineupteam[i];
			int thisupId = -1;
			int thisupLevel = -1;
			int thisupLevelEx = -1;
			int thisupSkillLevel = -1;

			if(thisup == -2){
				gHsIndex = i;
				thisupId = 0;
				thisupLevel = gYongBingTask_json["npctarget"][0].AsInt;
				thisupLevelEx = 1;
				thisupSkillLevel = 0;
			}
			else{
				thisupId = thisup;
				if(thisupId>=0) {
					GameViewMt.CardData tcard = new GameViewMt.CardData (v2_cardlist_json [""+thisup]);
					thisupLevel = tcard.cardid;
					thisupLevelEx = tcard.cardlevel;
					thisupSkillLevel = tcard.cardsublevel;
				}
			}

			if(thisupId>=0){
				linesup[i] = thisupLevel;
				lineslevel[i] = thisupLevelEx;
			}
			else {
				linesup[i] = -1;	
			}
		}
		
	}

	/// <summary>
	/// Player side of a hired-task battle; enemy slots come straight from gBattleData["H"].
	/// </summary>
	private void PrepareBattleBaseYongBingData(SimpleJSON.JSONNode battleData){

		r = new System.Random (GetRandomSeed());
		gmyherocount = 0;
		gBattleCard = 0;
		gBattleSuit = 0;

		int battleStep = battleData["BS"].AsInt;

		for (int i=0; i<6; i++) {
			int thisup = battleData["Lineup"][i].AsInt;
			int thisupId = -1;
			int heroId = -1;
			int heroLevel = -1;
			int heroSubLevel = -1;

			if(thisup == -2){
				// In a mem task the -2 slot takes the hero triple from gBattleData["F"]. For the
				// four listed task types the slot stays empty. Otherwise it uses npctarget[0] and
				// keeps heroLevel at -1, which then goes into lineslevel.
				if(IsMemTask(DataResponse_HeroList)){
					thisupId = 0;
					gHsIndex = i;
					heroId = gBattleData["F"][0].AsInt;
					heroLevel = gBattleData["F"][1].AsInt;
					heroSubLevel = gBattleData["F"][2].AsInt;
					Debug.LogError("mem hid........");
				}
				else{
					string taskType = gYongBingTask_json["type"];
					if(taskType == "救援" || taskType == "拦截" || taskType == "坚守" || taskType == "速攻"){
						Debug.LogError("拦截 -------1");
						thisupId = -1;
						heroId = 0;
						heroLevel = 0;
						heroSubLevel = 0;
					}
					else{
						thisupId = 0;
						SimpleJSON.JSONNode npctarget = gYongBingTask_json["npctarget"];
						heroId = npctarget[0].AsInt;
					}
				}
			}
			else{
				thisupId = thisup;
				if(thisupId>=0){
					GameViewMt.CardData tcard = new GameViewMt.CardData (v2_cardlist_json [""+thisup]);
					heroId = tcard.cardid;
					heroLevel = tcard.cardlevel;
					heroSubLevel = tcard.cardsublevel;
				}
			}

			// Both checks are needed because the listed task types set heroId 0 with thisupId -1.
			if(thisupId>=0 && heroId>=0){
				SimpleJSON.JSONNode heroNode = hero_json["heros"][heroId];

				linesup[i] = heroId;
				lineslevel[i] = heroLevel;

				gamec_json["battledown"][i]["heroid"].AsInt = heroId;
				gamec_json["battledown"][i]["theroid"].AsInt = heroId;
				// Blood and attack come from the server's "bl" pairs, not from hero_json.
				gamec_json["battledown"][i]["blood"].AsInt = gBattleData["bl"][i][0].AsInt;
				gamec_json["battledown"][i]["attack"].AsInt = gBattleData["bl"][i][1].AsInt;
				gamec_json["battledown"][i]["level"][1].AsInt = linesskilllevel[i];

				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["defend"][k].AsInt = heroNode["defend"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["battlestep"][k].AsInt = heroNode["battlestep"][k].AsInt;
				}

				// resblood starts equal to blood, so the slot begins at full health.
				gamec_json["battledown"][i]["resblood"].AsInt = gamec_json["battledown"][i]["blood"].AsInt;

				for(int k=0;k<3;k++){
					gamec_json["battledown"][i]["skills"][k] = heroNode["skills"][k];
				}

				// Slots flagged dead by an earlier ProcessNode stay filled but are not counted as
				// living.
				if(!gIsHeroDeaths[i]){
					gmyherocount++;
				}
			}
			else{
				linesup[i] = -1;
				gamec_json["battledown"][i]["heroid"].AsInt = -1;
			}
		}

		// gBattleStep is updated only after the player loop, so the steps above read the incoming
		// BS value instead.
		gBattleStep = battleStep;

		for (int i=0; i<6; i++) {
			// Each non-empty H entry is [heroid, blood, attack]; an empty entry leaves the enemy
			// slot empty.
			if(gBattleData["H"][i].Count > 0){
				gamec_json["battleup"][i]["heroid"].AsInt = gBattleData["H"][i][0].AsInt;
				gamec_json["battleup"][i]["theroid"].AsInt = gamec_json["battleup"][i]["heroid"].AsInt;
				gamec_json["battleup"][i]["blood"].AsInt = gBattleData["H"][i][1].AsInt;
				gamec_json["battleup"][i]["resblood"].AsInt = gBattleData["H"][i][1].AsInt;
				gamec_json["battleup"][i]["attack"].AsInt = gBattleData["H"][i][2].AsInt;
			}
			else{
				gamec_json["battleup"][i]["heroid"].AsInt = -1;
				gamec_json["battleup"][i]["theroid"].AsInt = -1;
			}
		}
	}

	/// <summary>
	/// Normal task battle: the player side works as in the hired-task builder, and the enemy side
	/// is decoded from the task's lineup strings.
	/// </summary>
	private void PrepareBattleBaseData(SimpleJSON.JSONNode battleData){

		r = new System.Random (GetRandomSeed());
		gmyherocount = 0;
		gBattleCard = 0;
		gBattleSuit = 0;

		int battleStep = battleData["BS"].AsInt;

		for (int i=0; i<6; i++) {
			int thisup = battleData["Lineup"][i].AsInt;
			int thisupId = -1;
			int heroId = -1;
			int heroLevel = -1;
			int heroSubLevel = -1;

			if(thisup == -2){
				thisupId = 0;
				// In guide steps 0 and 1 the -2 slot is forced to hero 202 at level 1; otherwise
				// it uses the server's F triple.
				if(gIsInGuide){
					if(battleStep == 0 || battleStep == 1){
						heroId = 202;
						heroLevel = 1;
						heroSubLevel = 1;
					}
					else{
						heroId = gBattleData["F"][0].AsInt;
						heroLevel = gBattleData["F"][1].AsInt;
						heroSubLevel = gBattleData["F"][2].AsInt;
					}
				}
				else{
					heroId = gBattleData["F"][0].AsInt;
					heroLevel = gBattleData["F"][1].AsInt;
					heroSubLevel = gBattleData["F"][2].AsInt;
				}
			}
			else{
				thisupId = thisup;
				if(thisupId>=0){
					GameViewMt.CardData tcard = new GameViewMt.CardData (v2_cardlist_json [""+thisup]);
					heroId = tcard.cardid;
					heroLevel = tcard.cardlevel;
					heroSubLevel = tcard.cardsublevel;
				}
			}

			// Unlike the hired-task builder, only thisupId is checked here.
			if(thisupId>=0){
				SimpleJSON.JSONNode heroNode = hero_json["heros"][heroId];

				linesup[i] = heroId;
				lineslevel[i] = heroLevel;

				gamec_json["battledown"][i]["heroid"].AsInt = heroId;
				gamec_json["battledown"][i]["blood"].AsInt = gBattleData["bl"][i][0].AsInt;
				gamec_json["battledown"][i]["attack"].AsInt = gBattleData["bl"][i][1].AsInt;
				gamec_json["battledown"][i]["level"][1].AsInt = linesskilllevel[i];

				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["defend"][k].AsInt = heroNode["defend"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["battlestep"][k].AsInt = heroNode["battlestep"][k].AsInt;
				}

				gamec_json["battledown"][i]["resblood"].AsInt = gamec_json["battledown"][i]["blood"].AsInt;

				for(int k=0;k<3;k++){
					gamec_json["battledown"][i]["skills"][k] = heroNode["skills"][k];
				}

				if(!gIsHeroDeaths[i]){
					gmyherocount++;
				}
			}
			else{
				linesup[i] = -1;
				gamec_json["battledown"][i]["heroid"].AsInt = -1;
			}
		}

		gBattleStep = battleStep;

		SimpleJSON.JSONNode taskNode = gBattleData["task"];
		SimpleJSON.JSONNode taskLineup = taskNode["lineup"];
		// The lineup entry for this step is a decimal string, one digit per enemy slot. Step 2
		// also reads a parallel digit string from entry 3.
		int lineupCode = System.Convert.ToInt32((string)taskLineup[battleStep]);
		int specialCode = 0;
		if(battleStep == 2){
			specialCode = System.Convert.ToInt32((string)taskLineup[3]);
		}
		int digitBase = 10;
		enermy_count = 0;
		int taskType = taskNode["type"].AsInt;
		int netHeroIndex = 0;

		// Digits are taken from the least significant end, so the last character fills slot 5 and
		// the first fills slot 0. Example: "102030" leaves slot 5 empty, puts hero index 2 in slot
		// 4, and so on; a lost leading zero still reads as 0 and leaves the slot empty.
		for (int i=0; i<6; i++) {
			int digit = lineupCode % digitBase;
			int pos = 5 - i;
			// type is reset each slot; only the step-2 type-1 path marks it 1.
			gamec_json["battleup"][pos]["type"].AsInt = 0;

			if(digit > 0){
				if(battleStep == 2){
					SimpleJSON.JSONNode specials = taskNode["special"];
					// Type 0 on step 2 leaves the slot at -1 unless a special entry [pos, heroid,
					// blood, attack] names this slot; a later matching entry overwrites an earlier
					// one.
					if(taskType == 0){
						gamec_json["battleup"][pos]["heroid"].AsInt = -1;
						for(int k=0;k<specials.Count;k++){
							int specialPos = specials[k][0].AsInt;
							if(pos == specialPos){
								gamec_json["battleup"][pos]["heroid"].AsInt = specials[k][1].AsInt;
								lineslevele[pos] = 3;
								gamec_json["battleup"][pos]["blood"].AsInt = specials[k][2].AsInt;
								gamec_json["battleup"][pos]["attack"].AsInt = specials[k][3].AsInt;
							}
						}
					}
					else if(taskType == 1){
						int specialDigit = specialCode % digitBase;
						// Each filled slot consumes the next H index in slot order 5 down to 0. A
						// special digit of 1 reads [heroid, blood, attack] from "special", any
						// other digit reads from "hero".
						int heroIndex = gBattleData["H"][netHeroIndex].AsInt;
						netHeroIndex++;
						int eblood, eattack;
						if(specialDigit == 1){
							eblood = taskNode["special"][heroIndex][1].AsInt;
							eattack = taskNode["special"][heroIndex][2].AsInt;
							gamec_json["battleup"][pos]["heroid"].AsInt = taskNode["special"][heroIndex][0].AsInt;
						}
						else{
							linesupe[pos] = taskNode["hero"][heroIndex][0].AsInt;
							lineslevele[pos] = 3;
							eblood = taskNode["hero"][heroIndex][1].AsInt;
							eattack = taskNode["hero"][heroIndex][2].AsInt;
							gamec_json["battleup"][pos]["heroid"].AsInt = linesupe[pos];
						}
						gamec_json["battleup"][pos]["type"].AsInt = 1;
						gamec_json["battleup"][pos]["blood"].AsInt = eblood;
						gamec_json["battleup"][pos]["attack"].AsInt = eattack;
					}
				}
				else{
					int heroIndex = -1;
					// Type 1 takes indices from H only when isUseNet is set; otherwise the index
					// stays -1 and falls back to 0 below. Other types use digit-1, so digit 3
					// picks hero[2].
					if(taskType == 1){
						if(isUseNet){
							heroIndex = gBattleData["H"][netHeroIndex].AsInt;
							netHeroIndex++;
						}
					}
					else{
						heroIndex = digit - 1;
					}
					if(heroIndex == -1){
						heroIndex = 0;
					}
					linesupe[pos] = taskNode["hero"][heroIndex][0].AsInt;
					lineslevele[pos] = 3;
					int eblood = taskNode["hero"][heroIndex][1].AsInt;
					int eattack = taskNode["hero"][heroIndex][2].AsInt;
					gamec_json["battleup"][pos]["heroid"].AsInt = linesupe[pos];
					gamec_json["battleup"][pos]["blood"].AsInt = eblood;
					gamec_json["battleup"][pos]["attack"].AsInt = eattack;
				}

				// Whichever path ran, the enemy's skills, defend and battlestep come from
				// hero_json for the heroid just written. Only two skills are copied, while the
				// player side copies three nodes.
				SimpleJSON.JSONNode enemyNode = hero_json["heros"][gamec_json["battleup"][pos]["heroid"].AsInt];
				for(int k=0;k<2;k++){
					gamec_json["battleup"][pos]["skills"][k].AsInt = enemyNode["skills"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battleup"][pos]["defend"][k].AsInt = enemyNode["defend"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battleup"][pos]["battlestep"][k].AsInt = enemyNode["battlestep"][k].AsInt;
				}
				gamec_json["battleup"][pos]["resblood"].AsInt = gamec_json["battleup"][pos]["blood"].AsInt;
				enermy_count++;
			}
			else{
				gamec_json["battleup"][pos]["heroid"].AsInt = -1;
				linesupe[pos] = -1;
			}

			// specialCode is shifted too, keeping its digits aligned with lineupCode; outside step
			// 2 it stays 0.
			lineupCode /= 10;
			specialCode /= 10;
		}
	}

	/// <summary>
	/// Friend/PvP battle: both sides come from gBattleData lineup "dh" and "uh" as [heroid, level,
	/// sublevel] triples, and stats are computed from hero_json.
	/// </summary>
	private void PrepareBattleFriendBaseData(SimpleJSON.JSONNode battleData){

		r = new System.Random (GetRandomSeed());
		gmyherocount = 0;
		gBattleMoney = 0;
		gBattleCard = 0;
		gBattleSuit = 0;

		SimpleJSON.JSONNode downHeros = gBattleData["lineup"]["dh"]["h"];
		for (int i=0; i<6; i++) {
			int heroId = downHeros[i][0].AsInt;
			int heroLevel = downHeros[i][1].AsInt;
			int heroSubLevel = downHeros[i][2].AsInt;

			if(heroId>=0){
				SimpleJSON.JSONNode heroNode = hero_json["heros"][heroId];
				int heroStar = heroNode["heroattr"][1].AsInt;

				linesup[i] = heroId;
				lineslevel[i] = heroLevel;

				gamec_json["battledown"][i]["heroid"].AsInt = heroId;
				// Stats grow linearly with level. Example: heroattr 500, quality 20, level 11
				// gives 500 + 10*20 = 700 blood.
				gamec_json["battledown"][i]["blood"].AsInt = heroNode["heroattr"][3].AsInt + (heroLevel - 1) * heroNode["quality"][0].AsInt;
				gamec_json["battledown"][i]["attack"].AsInt = heroNode["heroattr"][4].AsInt + (heroLevel - 1) * heroNode["quality"][1].AsInt;

				// Sublevels scale by a percentage from suba4 for 4-star heroes and suba5 for any
				// other star. Example: 700 at 120 gives 840; integer division truncates after the
				// multiply.
				if(heroSubLevel > 0){
					int scale = 0;
					if(heroStar == 4){
						scale = suba4[heroSubLevel];
					}
					else{
						scale = suba5[heroSubLevel];
					}
					gamec_json["battledown"][i]["blood"].AsInt = gamec_json["battledown"][i]["blood"].AsInt * scale / 100;
					gamec_json["battledown"][i]["attack"].AsInt = gamec_json["battledown"][i]["attack"].AsInt * scale / 100;
				}

				gamec_json["battledown"][i]["level"][1].AsInt = linesskilllevel[i];

				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["defend"][k].AsInt = heroNode["defend"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battledown"][i]["battlestep"][k].AsInt = heroNode["battlestep"][k].AsInt;
				}

				gamec_json["battledown"][i]["resblood"].AsInt = gamec_json["battledown"][i]["blood"].AsInt;

				for(int k=0;k<3;k++){
					gamec_json["battledown"][i]["skills"][k] = heroNode["skills"][k];
				}

				// Counted without checking gIsHeroDeaths, unlike the task builders.
				gmyherocount++;
			}
			else{
				linesup[i] = -1;
				gamec_json["battledown"][i]["heroid"].AsInt = -1;
			}
		}

		SimpleJSON.JSONNode upHeros = gBattleData["lineup"]["uh"]["h"];
		for (int i=0; i<6; i++) {
			int heroId = upHeros[i][0].AsInt;
			int heroLevel = upHeros[i][1].AsInt;
			int heroSubLevel = upHeros[i][2].AsInt;

			if(heroId>=0){
				SimpleJSON.JSONNode heroNode = hero_json["heros"][heroId];
				int heroStar = heroNode["heroattr"][1].AsInt;

				gamec_json["battleup"][i]["heroid"].AsInt = heroId;
				gamec_json["battleup"][i]["blood"].AsInt = heroNode["heroattr"][3].AsInt + (heroLevel - 1) * heroNode["quality"][0].AsInt;
				gamec_json["battleup"][i]["attack"].AsInt = heroNode["heroattr"][4].AsInt + (heroLevel - 1) * heroNode["quality"][1].AsInt;

				if(heroSubLevel > 0){
					int scale = 0;
					if(heroStar == 4){
						scale = suba4[heroSubLevel];
					}
					else{
						scale = suba5[heroSubLevel];
					}
					gamec_json["battleup"][i]["blood"].AsInt = gamec_json["battleup"][i]["blood"].AsInt * scale / 100;
					gamec_json["battleup"][i]["attack"].AsInt = gamec_json["battleup"][i]["attack"].AsInt * scale / 100;
				}

				// The enemy slot reads the player's linesskilllevel at the same index.
				gamec_json["battleup"][i]["level"][1].AsInt = linesskilllevel[i];

				for(int k=0;k<2;k++){
					gamec_json["battleup"][i]["defend"][k].AsInt = heroNode["defend"][k].AsInt;
				}
				for(int k=0;k<2;k++){
					gamec_json["battleup"][i]["battlestep"][k].AsInt = heroNode["battlestep"][k].AsInt;
				}

				gamec_json["battleup"][i]["resblood"].AsInt = gamec_json["battleup"][i]["blood"].AsInt;

				for(int k=0;k<3;k++){
					gamec_json["battleup"][i]["skills"][k] = heroNode["skills"][k];
				}

				enermy_count++;
			}
			else{
				gamec_json["battleup"][i]["heroid"].AsInt = -1;
			}
		}
	}

	/// <summary>
	/// Swings the battle camera's parent yaw linearly over 0.8 s, alternating direction on each
	/// call, for example from -45 to 45 and back. Example: halfway through, t is 0.5 and the yaw is
	/// 0.
	/// </summary>
	private IEnumerator coBattleCamera(){
		if (!isBattleCameraMoving && gBattle3DCamera != null) {

			float froma1, froma2;
			Vector3 v1, v2;

			if (gCameraAngState == 1) {
				froma1 = -45;
				froma2 = 45;
				v1 = new Vector3 (0.25f, 0.44f, 0);
				v2 = new Vector3 (0.25f, 0.44f, 0);
			} else {
				froma1 = 45;
				froma2 = -45;
				v2 = new Vector3 (0.25f, 0.44f, 0);
				v1 = new Vector3 (0.25f, 0.44f, 0);
			}

			// Flips the state between 0 and 1, so the next call swings the other way.
			gCameraAngState = 1 - gCameraAngState;

			float stime = 0.8f;

			float ftime = 0;
			// The x and z angles are captured once, so only yaw changes during the swing.
			float angx = gBattle3DCamera.transform.parent.localEulerAngles.x;
			float angz = gBattle3DCamera.transform.parent.localEulerAngles.z;

			// The loop exits before t reaches 1, so the last yaw set falls just short of froma2.
			while (ftime < stime) {
				float t = ftime / stime;

				float angy = froma1 * (1 - t) + froma2 * t;

				gBattle3DCamera.transform.parent.localEulerAngles = new Vector3 (angx, angy, angz);
				// v1 and v2 are equal, so the position stays at (0.25, 0.44, 0).
				gBattle3DCamera.transform.parent.localPosition = v1 * (1 - t) + v2 * t;
				
				ftime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Adds the offset to the current depth of each child UISprite; calling it twice adds twice.
	/// The parameterless GetComponentsInChildren skips inactive children.
	/// </summary>
	private void SetNGUISpriteDepth(GameObject go, int depth){
		UISprite[] tsps = go.GetComponentsInChildren<UISprite> ();
		for (int i=0;i<tsps.Length;i++) {
			tsps [i].depth = tsps [i].depth + depth;
		}
	}

	/// <summary>
	/// Outside a mem battle this loads the arrow, places it for friend mode, stores its collider
	/// size, disables the collider while the PvP confirm dialog is open, then waits for the arrow
	/// effect. A mem battle instead drops the card bases. Either way isMemBattle is cleared
	/// afterwards.
	/// </summary>
	private IEnumerator coBattleShowArrow() {
		

		if (!isMemBattle) {
			garrow = GTools.LoadResourcesGameObject ("Mt/Gamescenes/Prefab/arrow");

			if (garrow != null && mBattleState == NordeTia.BattleState.EBattleFriend) {
				garrow.transform.position = new Vector3 (0, 0, -5);
			}
			garrowBcSize = garrow.GetComponentInChildren<BoxCollider> ().size;

			if (IsInUIDialog (NordeTia.GameViewState.BTN_Pvp_Ok)) {
				gkUtility.ActiveBoxCollider (garrow, false);
			}

			gkUtility.SetGameObjectLayer (garrow, "3DBattleF");

			yield return StartCoroutine (coEffectArrow (garrow, "jiantou", true));
		} else {
			Object.DestroyObject (gbattlecard_bk);
			gbattlecard_bk = null;
		}
		
		isMemBattle = false;
	}
	
	/// <summary>
	/// Rebuilds the player slot bases under a fresh root and enables drops. Each base sits on its
	/// lineup_member slot at fixed height 0.02, and each life bar is doubled in size and raised to
	/// blood_y.
	/// </summary>
	private void CreateBattleCardBk(float blood_y){

		gCanDrop = true;

		// The previous root is destroyed first so repeated calls do not stack bases.
		Object.DestroyObject (gbattlecard_bk);
		Transform down_parent = ui_battle.transform.FindChild ("down");
		Transform up_parent = ui_battle.transform.FindChild ("up");

		gkUtility.SetGameObjectLayer (down_parent.gameObject, "3DBattleF");

		gbattlecard_bk = new GameObject ("battle_cardk");
		
		for (int i = 0; i < 6; i++) {

			GameObject tmbase = GTools.LoadResourcesGameObject("Mt/Gamescenes/Prefab/formationbase");  
			tmbase.transform.parent = gbattlecard_bk.transform;
			tmbase.name = "card_btk" + (i + 1);
			
			Transform tpos = down_parent.transform.FindChild ("lineup_member" + (i + 1));
			
			Vector3 spos = tpos.position;
			tmbase.transform.position = new Vector3 (spos.x, 0.02f, spos.z);
			
			GameObject life = null;
			
			Transform thelifet = tpos.FindChild ("life");

			if (thelifet != null) {
				life = thelifet.gameObject;
				TrailList tempenergy = tpos.GetComponentInChildren (typeof(TrailList)) as TrailList;
				life.transform.localScale = Vector3.one*2;
				life.transform.localPosition = new Vector3 (0, blood_y, 0);
				// Card info is shown only for heroes not marked dead.
				if(gIsHeroDeaths[i] == false){
					gkUtility.ActiveGameObject (tempenergy.cardinfo, true);
					SetObjectUiSprite(tempenergy.cardinfo, 1.0f);
				}
			}
		}
		
		gbattlecard_bk.transform.parent = aniObj.transform;

		gkUtility.SetGameObjectLayer (gbattlecard_bk, "3DBattleF");

		
		// With the PvP confirm dialog open, the new root is destroyed at once and the field keeps
		// the destroyed object.
		if(IsInUIDialog(NordeTia.GameViewState.BTN_Pvp_Ok)){
			Object.DestroyImmediate (gbattlecard_bk);
		}
	}

	/// <summary>
	/// Prepares the enemy-side life bars: it moves the "up" group to the battle layer and doubles
	/// each slot's life bar. Card info is shown for every slot with a life object, with no death
	/// check and no height change.
	/// </summary>
	private void CreateBattleEnemyLife(){

		Transform upr = ui_battle.transform.FindChild ("up");

		gkUtility.SetGameObjectLayer (upr.gameObject, "3DBattleF");

		for (int i = 0; i < 6; i++) {
			Transform tpos = upr.transform.FindChild ("lineup_member" + (i + 1));
			GameObject life = null;
			Transform thelifet = tpos.FindChild ("life");
			if (thelifet != null) {

				life = thelifet.gameObject;

				TrailList tempenergy = tpos.GetComponentInChildren (typeof(TrailList)) as TrailList;
				life.transform.localScale = Vector3.one*2; 
				gkUtility.ActiveGameObject (tempenergy.cardinfo, true);
				SetObjectUiSprite(tempenergy.cardinfo, 1.0f);

			}
		}


	}

}
