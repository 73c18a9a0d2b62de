using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{
	#region GameState
	/// <summary>
	/// Queues a state for coGameState, which hands one a frame to Switch_Local_GameState, in order.
	/// data is the state's payload, null when it has none.
	/// </summary>
	public void AddGameState(NordeTia.GameViewState state)
	{
		AddGameState(state, null);
	}

	public void AddGameState(NordeTia.GameViewState state, JSONNode data)
	{
		gameStateQueue.Enqueue(new GameStateObj((int)state, data));
	}
	#endregion

	#region BattleViewMt
	/// <summary>
	/// The stage of the running battle: 0 to 2 in a normal one, 2 being the boss.
	/// </summary>
	public int gBattleStep
	{
		get { return _gBattleStep; }
		set { _gBattleStep = value; }
	}

	/// <summary>
	/// Cleared while a stage waits (for the player in manual mode, for the data of a PvP fight);
	/// setting it lets the stage go on.
	/// </summary>
	public bool gbattleContinue
	{
		get { return _gbattleContinue; }
		set { _gbattleContinue = value; }
	}

	/// <summary>
	/// How many of the player's heroes are still standing; the battle is lost at 0.
	/// </summary>
	public int gmyherocount
	{
		get { return _gmyherocount; }
		set { _gmyherocount = value; }
	}

	/// <summary>
	/// Every skill but the plain attack and the melee skills strikes from afar: its target flinches
	/// when the missile or spell reaches it (coEffectPaticaleFar), not when the attack starts.
	/// </summary>
	bool isFarAttack()
	{
		switch (gHeroSkill)
		{
			case GameHeroSkill.EHeroSkillNone:
			case GameHeroSkill.EHeroSkillPuTongGongJi:
			case GameHeroSkill.EHeroSkillBeiCi:
			case GameHeroSkill.EHeroSkillGaoJiBeiCi:
			case GameHeroSkill.EHeroSkillBaoNuJi:
			case GameHeroSkill.EHeroSkillGaoJiBaoNuji:
				return false;
			default:
				return true;
		}
	}

	/// <summary>
	/// The hit of a skill that strikes from afar, on target i of coAttack. A missile flies from
	/// attackpos to the target: the boomerang (which goes on from the first target to the others),
	/// or Mt/Effect/new/&lt;skill&gt;_attack, the skill's name without its grade. The area skills,
	/// whose effect AttackHuiXuanEffect played on the first target, give the others their hit alone.
	/// coEffectPaticaleFar then plays the hit effect, the sound, the text and the damage. A skill
	/// that is not far returns false and leaves the hit to AttackNearEffect.
	/// </summary>
	bool AttackFlyEffect(Vector3 orgpos, Vector3 attackpos, Transform ts, GameObject subblood, GameObject attacked, int daidx, JSONNode snode, int i)
	{
		if (!isFarAttack())
		{
			return false;
		}
		GameObject paticleobj = null;
		string hitname = "new/hit";
		Vector3 dpos = Vector3.zero;
		switch (gHeroSkill)
		{
			case GameHeroSkill.EHeroSkillHuiXuan:
			case GameHeroSkill.EHeroSkillGaoJiHuiXuan:
				paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/boomerang_attack_one");
				hitname = "new/boomerang_hit";
				break;
			case GameHeroSkill.EHeroSkillShanDianMao:
			case GameHeroSkill.EHeroSkillGaoJiShanDianMao:
				// The spear falls on the target as on the first one, so it does not move.
				GameObject spear = GTools.LoadResourcesGameObject("Mt/Effect/new/lightningspear_hit");
				if (spear != null)
				{
					spear.transform.position = new Vector3(orgpos.x, 0.2f, 0) + nscene_dz * (gBattleStep + 1);
					if (!isDownAttack)
					{
						SetParticleScale(spear, 1, true, true);
					}
				}
				StartCoroutine(coEffectPaticaleFar(spear, Vector3.zero, 1.2f, subblood, attacked, ts, "new/lightstrikecircle_hit_halo", orgpos, daidx, snode, i, orgpos, null));
				return true;
			case GameHeroSkill.EHeroSkillLuoLeiZheng:
			case GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng:
				hitname = "new/lightstrikecircle_hit_halo";
				break;
			case GameHeroSkill.EHeroSkillLiuXingYu:
			case GameHeroSkill.EHeroSKillGaoJiLiuXingYu:
				hitname = "new/meteorshower_hit_halo";
				break;
			case GameHeroSkill.EHeroSkillNuQiBaoFa:
			case GameHeroSkill.EHeroSkillSnowStorm:
			case GameHeroSkill.EHeroSkillShengGuangPuZhao:
				hitname = string.Empty;
				break;
			default:
				string skillname = gHeroSkill.ToString().Substring("EHeroSkill".Length).Replace("GaoJi", string.Empty).ToLower();
				paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/" + skillname + "_attack");
				break;
		}
		if (paticleobj != null)
		{
			paticleobj.transform.position = attackpos;
			dpos = orgpos - attackpos;
		}
		StartCoroutine(coEffectPaticaleFar(paticleobj, dpos, 0.5f, subblood, attacked, ts, hitname, orgpos, daidx, snode, i, orgpos, null));
		return true;
	}

	/// <summary>
	/// The hit of a melee skill (BeiCi, BaoNuJi and their higher grades): the blow lands where the
	/// attacker stands, so nothing flies, and coEffectPaticaleFar plays the skill's sound, the
	/// target's hit, the common hit effect and the damage. Other skills return false, and coAttack
	/// shows a plain hit.
	/// </summary>
	bool AttackNearEffect(Vector3 orgpos, Vector3 attackpos, Transform ts, GameObject subblood, GameObject attacked, int daidx, JSONNode snode, int i)
	{
		switch (gHeroSkill)
		{
			case GameHeroSkill.EHeroSkillBeiCi:
			case GameHeroSkill.EHeroSkillGaoJiBeiCi:
			case GameHeroSkill.EHeroSkillBaoNuJi:
			case GameHeroSkill.EHeroSkillGaoJiBaoNuji:
				StartCoroutine(coEffectPaticaleFar(null, Vector3.zero, 0f, subblood, attacked, ts, string.Empty, orgpos, daidx, snode, i, orgpos, null));
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// The result screen of a won battle (EGameViewStateBattleEnd): the player's level and
	/// experience, the money and the cards picked up in it (gBattleMoney, items_json), and the
	/// button to what follows: BTN_ZDAddFriendYB after a mercenary task, BTN_ZDAddFriend (the
	/// friend screens) otherwise. Its label pulses until that button is pressed.
	/// </summary>
	void BattleEndView()
	{
		if (!General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_battle/cardui_battleend"))
		{
			return;
		}
		SetUILabel(mUI_Second, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
		SetUILabel(mUI_Second, "levelup/txt_level_tip", "GLOBAL_LABEL_PLAYER_LEVEL");
		SetUILabel(mUI_Second, "levelup/txt_exp_tip", "GLOBAL_LABEL_EXPERIENCE");
		SetUILabel(mUI_Second, "item/money/txt_tip", "GLOBAL_LABEL_CASH");

		// The account as the server's answer to 9 (gBattleData) leaves it: money, level, experience and progress.
		JSONNode user = save_json["user"];
		foreach (string key in new[] { "money", "exp", "level", "taskscript" })
		{
			user[key] = gBattleData[key];
		}
		UpdateMenuUser();
		int exp = user["exp"].AsInt;
		int maxExp = user["max_exp"].AsInt;
		GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "levelup/txt_level").text = "" + user["level"].AsInt;
		GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "levelup/txt_exp").text = exp + "/" + maxExp;
		GTools.GetComponentInChildByPath<UISlider>(mUI_Second, "levelup/probar").value = maxExp > 0 ? exp * 1f / maxExp : 0f;

		GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "item/money/value").text = "" + gBattleMoney;
		GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "item/bluecard/value").text = "" + items_json["suit"].Count;
		// Each card picked up ([heroid, level]) is shown as a hero item.
		DeleteObjList(gBattleItemList);
		GameObject grid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item/grid");
		for (int i = 0; i < items_json["hero"].Count; i++)
		{
			GameObject card = GTools.AddNGUIChild(grid, IPathNGUI_2DUiListItem + "rewardhero_item");
			NGUISetHeroCard(items_json["hero"][i][0].AsInt, GTools.GetGameObjectInChildByPathSimple(card, "heroitem"), "3DItem", false);
			gBattleItemList.Add(card);
		}
		grid.GetComponent<UIGrid>().Reposition();

		GameObject btn_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
		GTools.AddBtnAction(btn_ok, EBtnType.BTN_TYPE_LOCAL, gYBTaskIndex != -1 ? GameViewState.BTN_ZDAddFriendYB : GameViewState.BTN_ZDAddFriend);
		gBattleEndFlash = true;
		StartCoroutine(coBattleEndFlash(GTools.GetComponentInChildByPath<UILabel>(btn_ok, "txt")));
	}

	IEnumerator coBattleEndFlash(UILabel txt)
	{
		while (gBattleEndFlash && txt != null)
		{
			txt.alpha = txt.alpha < 1f ? 1f : 0.4f;
			yield return new WaitForSeconds(0.5f);
		}
		if (txt != null)
		{
			txt.alpha = 1f;
		}
	}

	/// <summary>
	/// The recommended power of a stage in the chapter list: that of its strongest enemy wave,
	/// weighted as the player's own power (UpdateMenuUser_Leadership). Each of the three codes of
	/// task["lineup"] puts hero entry d-1 ([heroid, blood, attack]) in the slot of each digit d;
	/// in the boss wave of a type 0 task a slot holds the "special" entry ([pos, heroid, blood,
	/// attack]) that names it, as PrepareBattleNetData builds them.
	/// </summary>
	int GetScriptPower(JSONNode task, int fubenProg, int idx, GameScriptState state)
	{
		JSONNode heros = task["hero"];
		JSONNode specials = task["special"];
		int best = 0;
		for (int step = 0; step < 3 && step < task["lineup"].Count; step++)
		{
			int code;
			int.TryParse((string)task["lineup"][step], out code);
			float blood = 0, attack = 0;
			for (int pos = 5; pos >= 0 && code > 0; pos--, code /= 10)
			{
				int digit = code % 10;
				if (digit == 0)
				{
					continue;
				}
				if (step == 2 && task["type"].AsInt == 0)
				{
					for (int k = 0; k < specials.Count; k++)
					{
						if (specials[k][0].AsInt == pos)
						{
							blood += specials[k][2].AsInt;
							attack += specials[k][3].AsInt;
						}
					}
				}
				else if (heros.Count > 0)
				{
					JSONNode hero = heros[Math.Min(digit, heros.Count) - 1];
					blood += hero[1].AsInt;
					attack += hero[2].AsInt;
				}
			}
			best = Math.Max(best, (int)((blood * 0.115f + attack * 0.385f) * 1.145f));
		}
		return best;
	}
	#endregion

	#region Task
	/// <summary>
	/// Runs after login settled on a task table (the server's, or the cached task file). A table
	/// without chapters in one of its parts (tasks, tasksj, activity), as a lost or broken cache
	/// gives, is replaced by the one bundled with the game, and its version is reset to 0 so that
	/// the next login takes the server's table again.
	/// </summary>
	void CheckTaskJson()
	{
		if (task_json != null && task_json["tasks"].Count > 0 && task_json["tasksj"].Count > 0 && task_json["activity"].Count > 0)
		{
			return;
		}
		task_json = JSONNode.Parse((Resources.Load("Mt/Task/task", typeof(TextAsset)) as TextAsset).text);
		record_json["TaskVersion"].AsInt = 0;
		RecordSave();
		TaskSave();
	}
	#endregion

	#region Friend
	/// <summary>
	/// The fight record in the friend detail view: one line per fight with this friend, from the
	/// friend data of command 30 (gMyFriendData["record"]). A line asks the server for that fight
	/// (command 31, whose reply replays it); with no record the "none" label stays.
	/// </summary>
	void ShowBattleRecord()
	{
		JSONNode records = gMyFriendData == null ? null : gMyFriendData["record"];
		int count = records == null ? 0 : records.Count;
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "listview/Label"), count == 0);
		GameObject grid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "listview/grid");
		for (int i = 0; i < count; i++)
		{
			GameObject item = GTools.AddNGUIChild(grid, IPathNGUI_2DUiListItem + "battlerecord_item");
			GTools.GetComponentInChildByPath<UILabel>(item, "txt").text = records[i];
			JSONNode request = new JSONClass();
			request.Add("ID", "" + userID);
			request.Add("FID", "" + gFriendID);
			request.Add("RI", "" + i);
			GTools.AddBtnAction(item, EBtnType.BTN_TYPE_SERVER, (int)GameSendCommand.ESendCommandBattleRecord, request.ToString());
		}
		grid.GetComponent<UIGrid>().Reposition();
	}
	#endregion

	#region Hero
	/// <summary>
	/// The colour of a hero's name by its rarity (heroattr[1]), after the card names: white for 1
	/// and 2, green for 3, blue for 4, purple for 5.
	/// </summary>
	Color GetNameColor(int quality)
	{
		switch (quality)
		{
			case 3:
				return Color.green;
			case 4:
				return Color.blue;
			case 5:
				return new Color(0.63f, 0.13f, 0.94f);
			default:
				return Color.white;
		}
	}
	#endregion

	#region Mall
	/// <summary>
	/// The mall's card draw result (Response_Mall_TakeCard): as coAward, the draw effect of the type
	/// plays for 3 seconds; then the heroes drawn (heroawardresult_json) show in
	/// GGobjMallTakeCardResult, beside the hidden mall. A hero opens its info, OK goes back to the
	/// mall (MallTakeCardResultOk), and "again" draws the same item (BTN_TakeCardStart, with the
	/// payload of the mall's own draw button).
	/// </summary>
	IEnumerator coAwardNew(LuckyType type, MallItemTakeCard item)
	{
		gLuckyType = type;
		if (gIsInGuide)
		{
			gIsFingerFade = true;
		}
		General_CloseView_UIDialog();
		General_SetUISecondActive(false);
		HideUIMain();
		if (GGobjMallTakeCardResult != null)
		{
			UnityEngine.Object.DestroyObject(GGobjMallTakeCardResult);
		}

		string effect = type == LuckyType.ELuckyD1 ? "lottery_diamond_one" : type == LuckyType.ELuckyD10 ? "lottery_diamond_ten"
			: type == LuckyType.ELuckyF1 ? "Lottery_friend_one" : "Lottery_friend_ten";
		GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/" + effect);
		if (paticleobj != null)
		{
			paticleobj.transform.parent = aniObj.transform;
		}
		yield return new WaitForSeconds(3f);
		mAudioManager.Play("Mt/music/sound_drawcard2", false);
		if (paticleobj != null)
		{
			UnityEngine.Object.DestroyObject(paticleobj);
		}

		bool ten = heroawardresult_json.Count > 1;
		GGobjMallTakeCardResult = GTools.AddNGUIChild(_UIPanel_Second, IPathNGUI_2DUiDlg + (ten ? "cardui_rewardresulttendlg" : "cardui_rewardresultdlg"));
		SetUILabel(GGobjMallTakeCardResult, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
		SetUILabel(GGobjMallTakeCardResult, "btn_again/txt", "GLOBAL_BUTTON_TRY_AGAIN");
		GameObject grid = GTools.GetGameObjectInChildByPathSimple(GGobjMallTakeCardResult, "grid");
		for (int i = 0; i < heroawardresult_json.Count; i++)
		{
			GameObject gobjHeroItem = GTools.AddNGUIChild(grid, IPathNGUI_2DUiListItem + "rewardhero_item");
			GTools.AddNGUIChild(GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem/model"), IPathNGUI_2DUiListItem + "rewardhero_Effect");
			NGUISetHeroCard(heroawardresult_json[i].AsInt, GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem"), "3DItem", false);
			JSONNode jd = new JSONClass();
			jd["i"].AsInt = i;
			GTools.AddBtnAction(gobjHeroItem, EBtnType.BTN_TYPE_LOCAL, ten ? GameViewState.BTN_HeroAwardResultTen : GameViewState.BTN_HeroAwardResultOne, jd.ToString());
		}
		grid.GetComponent<UIGrid>().Reposition();

		GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(GGobjMallTakeCardResult, "btn_ok"), EBtnType.BTN_TYPE_LOCAL, GameViewState.MallTakeCardResultOk);
		JSONNode again = new JSONClass();
		again["s_id"].AsInt = item.id;
		again["T"].AsInt = item.takecardType;
		again["V"].AsInt = item.isTen ? 0 : 1;
		again["typesub"].AsInt = item.subType;
		again["times"].AsInt = item.times;
		again["price"].AsInt = item.price;
		again["vip_need"].AsInt = item.vip_need;
		GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(GGobjMallTakeCardResult, "btn_again"), EBtnType.BTN_TYPE_LOCAL, GameViewState.BTN_TakeCardStart, again.ToString());
		// As in coAward, the guide's diamond draw (step 69) and friend draw (step 75) move on once the result shows.
		if (gIsInGuide && gGuideSection == 1 && (type == LuckyType.ELuckyD1 && gGuideStep == 69 || type == LuckyType.ELuckyF1 && gGuideStep == 75))
		{
			GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
		}
	}
	#endregion
}
