/*
 * Builds the paged screen for picking material cards to evolve a hero card, and the paged list of
 * heroes that can be evolved. OnShowUISecond_EvolveCaiLiao clears the shared selection state
 * (cailiaolist, newcailiaolist, removecailiaolist, nownum, iscailiao, isfirstselectcailiao) and
 * opens the screen. It counts owned cards whose cardid equals gItemHeroId to size the page list
 * and its selection limit, then fills the first page. AddItem_ChooseCailiao fills one page at a
 * time, choosing rows by the target card's cardsublevel and preselecting unprotected materials on
 * the first fill. OnItemSelectChange_CaiLiao records each toggle and enables confirm only when the
 * selection count matches what the sublevel needs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public partial class GameViewMt : MonoBehaviour 
{
	/// <summary>
	/// Page-turn handler for the material list: rows are built only when the page list reports the
	/// page has not been populated yet, SetHeroIsFull runs on the list, and the page is then shown.
	/// </summary>
	void OnPageChooseCaiLiao(UIPageList upl)
	{
		mAudioManager.Play("Mt/music/sound_nextpage",false);		
		if(upl.IsNeedToAddAnsy()){
			AddItem_ChooseCailiao(upl);					
		}
		SetHeroIsFull(upl);
		upl.ShowCurPageAnsy();		
	}
	/// <summary>
	/// Fills the current page of the material list; which rows appear depends on the cardsublevel
	/// of the card stored under oldgrovoluteheroid, and the first fill may write preselected keys
	/// into cailiaolist.
	/// </summary>
	public void AddItem_ChooseCailiao(UIPageList upl){
		// Index of the first item on the current page, counted from a 1-based page index: page 2
		// with numPerPage 6 gives start 6.
		int start=(upl.GetCurPageIndex()-1)*upl.numPerPage;
		// The card being evolved; its cardsublevel picks every branch below and also sets
		// RovoluteItems.
		CardData card_data=new CardData(v2_cardlist_json[""+oldgrovoluteheroid]);
		JSONNode json_card_hero = hero_json["heros"][card_data.cardid];
		RovoluteItems=card_data.cardsublevel;
		GameObject gopage=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"pageview/pagelist");
		ArrayList list=new ArrayList();
		string heroinfostring=null;
		// Collects the key of every owned card whose cardid matches gItemHeroId; heroinfostring
		// ends up holding the last matching key and is used for placeholder row names.
		for(int i=0;i<v2_cardlist_json.Count;i++){
			CardData card=new CardData(v2_cardlist_json[i]);
			if(card.cardid==gItemHeroId){
				heroinfostring=v2_cardlist_json.KeyAsInt(i).ToString();
				list.Add(v2_cardlist_json.KeyAsInt(i));
			}
		}
		// Bubble sort of the candidate keys by ascending cardlevel; swapped entries are stored
		// back as strings, so later code reads every entry through ToString or string
		// concatenation, which gives the same key either way.
		for(int k=0;k<list.Count-1;k++){
			for(int j=0;j<list.Count-k-1;j++)
			{
				CardData cardone=new CardData(v2_cardlist_json[""+list[j]]);
				CardData cardtwo=new CardData(v2_cardlist_json[""+list[j+1]]);
				if(cardone.cardlevel>cardtwo.cardlevel){
					string temp=list[j+1].ToString();
					list[j+1]=list[j];
					list[j]=temp;
				}
			}
		}
		// Sublevels 0 and 1 draw their rows directly from the sorted candidate list.
		if(card_data.cardsublevel<2){
			RovoluteItems=card_data.cardsublevel;
			// With no candidates, every slot on the page becomes a placeholder built from the
			// hero's base data at level 1, marked with the full_cailiaobuzu background and added
			// unselected and disabled; iscailiao is set so confirm is disabled below.
			if(list.Count==0){
				iscailiao=true;
				for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
					GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");		
					GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
					GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_cailiaobuzu");
					gkUtility.ActiveGameObject(gofullbg,true);
					UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
					
					JSONNode json_hero = hero_json["heros"][gItemHeroId];
					if(heroinfostring!=null){
						CardData cardd=new CardData(v2_cardlist_json[""+heroinfostring]);
						uiname.text=""+cardd.cardname;
					}else{
						uiname.text=""+(string)json_hero["heroname"];
					}
					
					UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
					uilevel.text=""+1;
					
					UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
					uiatk.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_ATTACK].AsInt;
					
					UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
					uiblood.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_BLOOD].AsInt;
					
					NGUISetHeroCard(gItemHeroId,gohero,"3DItem");
					upl.AddToCurPageAnsy(go,false,true);
					
					// Placeholder info buttons send the hero id with havenot=1 to the strategy
					// hero-info state, while real cards send their own key to BTN_MyHeroInfo.
					JSONNode json_send = new JSONClass();
					json_send["hero_id"].AsInt = gItemHeroId;
					json_send["havenot"].AsInt=1;
					GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
					GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.EGameViewStateStrategyHeroInfo, json_send.ToString());
					
				}
			}else{
				// Number of materials the sublevel consumes: one for sublevel 0, two for sublevel
				// 1.
				int needitem=0;
				if(card_data.cardsublevel==0){
					needitem=1;
				}else if(card_data.cardsublevel==1){
					needitem=2;
				}
				
				int itemnum=0;
				// With sublevel 1 and a single candidate, the page was sized to two items in
				// OnShowUISecond_EvolveCaiLiao, so one slot is left for the placeholder appended
				// after the loop: itemnum becomes 2 - 1 = 1 real row.
				if(list.Count==1 && card_data.cardsublevel==1){
					itemnum=upl.GetItemCountInCurPage(upl.GetCurPageIndex())-1;
				}else{
					itemnum=upl.GetItemCountInCurPage(upl.GetCurPageIndex());
				}
				
				
				// Candidate keys on this page that also appear in v2_teamlist_json; team entries
				// stringify as quoted JSON strings, so the key is wrapped in quotes before
				// comparing.
				ArrayList teamcard=new ArrayList();
				
				for(int i=start;i<start+itemnum;i++){
					for(int j=0;j<v2_teamlist_json.Count;j++){
						if(v2_teamlist_json[j].ToString().Equals("\""+list[i].ToString()+"\"")){
							teamcard.Add(list[i].ToString());
							break;
						}
					}
				}
				for(int i=start;i<start+itemnum;i++){
					JSONNode json_hero = hero_json["heros"][gItemHeroId];
					CardData card=new CardData(v2_cardlist_json[""+list[i]]);
					
					GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");
					GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
					GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_zaiduiwuzhong");
					GameObject golocking=GTools.GetGameObjectInChildByPathSimple(gohero,"locking");
					UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
					uiname.text=""+card.cardname;
					
					UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
					uilevel.text=""+card.cardlevel;
					
					UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
					uiatk.text=""+card.attack;
					
					UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
					uiblood.text=""+card.blood;
					
					// state is whether the row starts selected; disable is whether the user can
					// toggle it.
					bool state=false;
					bool disable=false;
					// A key already in cailiaolist from an earlier fill shows as selected again on
					// rebuilt pages.
					if(cailiaolist.Contains(int.Parse(list[i].ToString()))){
						state=true;
					}
					// Cards found in the team list show the full_zaiduiwuzhong background and are
					// disabled. Otherwise an unprotected card uses up one of the needed slots, but
					// it is only added to cailiaolist and preselected while isfirstselectcailiao
					// is false. The flag is set once needitem reaches 0, so later fills and other
					// pages do not preselect again.
					if(teamcard.Contains(list[i].ToString())){
						gkUtility.ActiveGameObject(gofullbg,true);
						disable=true;
					}else if(card.cardprotected==0&&needitem!=0){
						needitem--;
						if(!isfirstselectcailiao){
							if(!cailiaolist.Contains(int.Parse(list[i].ToString()))){
								cailiaolist.Add(int.Parse(list[i].ToString()));
							}
							if(needitem==0){
								isfirstselectcailiao=true;
							}
							state=true;
						}
					}
					// The row keeps its card key in a DataCache so OnItemSelectChange_CaiLiao can
					// read it back when the row is toggled.
					DataCache data_cache = go.AddComponent<DataCache>();
					data_cache.data = int.Parse(list[i].ToString());
					// Protected cards are disabled and show the lock icon; this check runs after
					// the preselection step, which already skips protected cards.
					if(card.cardprotected==1){
						disable=true;
						gkUtility.ActiveGameObject(golocking,true);
					}
					
					NGUISetHeroCard(card.cardid,gohero,"3DItem");
					upl.AddToCurPageAnsy(go,state,disable);
					JSONNode json_send = new JSONClass();
					json_send["heroinfoindex"].AsInt = int.Parse(list[i].ToString());
					json_send["hero_id"].AsInt = card.cardid;
					GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
					GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyHeroInfo, json_send.ToString());
				}
				// Appends the reserved placeholder slot for the one-candidate sublevel 1 case; it
				// is parented to the last child of the page list object rather than to the page
				// list itself.
				if(list.Count==1 && card_data.cardsublevel==1){
					iscailiao=true;
					GameObject gopageitem=gopage.transform.GetChild(gopage.transform.childCount-1).gameObject;
					
					GameObject go=GTools.AddNGUIChild(gopageitem,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");		
					GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
					GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_cailiaobuzu");
					gkUtility.ActiveGameObject(gofullbg,true);
					UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
					
					JSONNode json_hero = hero_json["heros"][gItemHeroId];
					if(heroinfostring!=null){
						CardData cardd=new CardData(v2_cardlist_json[""+heroinfostring]);
						uiname.text=""+cardd.cardname;
					}else{
						uiname.text=""+(string)json_hero["heroname"];
					}
					
					UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
					uilevel.text=""+1;
					
					UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
					uiatk.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_ATTACK].AsInt;
					
					UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
					uiblood.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_BLOOD].AsInt;
					
					NGUISetHeroCard(gItemHeroId,gohero,"3DItem");
					upl.AddToCurPageAnsy(go,false,true);
					
					JSONNode json_send = new JSONClass();
					json_send["hero_id"].AsInt = gItemHeroId;
					json_send["havenot"].AsInt=1;
					GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
					GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.EGameViewStateStrategyHeroInfo, json_send.ToString());
					
				}
			}
		}else{
			// Sublevel 2 uses only candidates whose own cardsublevel is 0, collected into protect
			// with needitem counting them.
			if(card_data.cardsublevel==2){
				int needitem=0;
				ArrayList protect=new ArrayList();
				for(int i=0;i<list.Count;i++){
					CardData heroinfo=new CardData(v2_cardlist_json[""+list[i]]);
					if(heroinfo.cardsublevel==0){
						protect.Add(list[i]);
						needitem++;
					}
				}
				// No sublevel-0 candidate: a single placeholder row is shown and confirm is
				// disabled.
				if(needitem==0){
					iscailiao=true;
					
					GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");		
					GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
					GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_cailiaobuzu");
					gkUtility.ActiveGameObject(gofullbg,true);
					UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
					
					JSONNode json_hero = hero_json["heros"][gItemHeroId];
					uiname.text=""+(string)json_hero["heroname"];
					
					UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
					uilevel.text=""+1;
					
					UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
					uiatk.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_ATTACK].AsInt;
					
					UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
					uiblood.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_BLOOD].AsInt;
					
					NGUISetHeroCard(gItemHeroId,gohero,"3DItem");
					upl.AddToCurPageAnsy(go,false,true);
					
					JSONNode json_send = new JSONClass();
					json_send["hero_id"].AsInt = gItemHeroId;
					json_send["havenot"].AsInt=1;
					GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
					GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.EGameViewStateStrategyHeroInfo, json_send.ToString());
				}else{
					
					// Only one material is preselected at this sublevel; protect is indexed from
					// start over the page item count, which OnShowUISecond_EvolveCaiLiao sized
					// from the same sublevel-0 count.
					int needitem2=1;
					ArrayList teamcard=new ArrayList();
					
					for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
						for(int j=0;j<v2_teamlist_json.Count;j++){
							if(v2_teamlist_json[j].ToString().Equals("\""+protect[i].ToString()+"\"")){
								teamcard.Add(protect[i].ToString());
								break;
							}
						}
					}
					for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
						CardData card=new CardData(v2_cardlist_json[""+protect[i]]);
						if(card.cardsublevel==0){
							
							GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");
							GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
							GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_zaiduiwuzhong");
							GameObject golocking=GTools.GetGameObjectInChildByPathSimple(gohero,"locking");
							UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
							uiname.text=""+card.cardname;
							
							UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
							uilevel.text=""+card.cardlevel;
							
							UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
							uiatk.text=""+card.attack;
							
							UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
							uiblood.text=""+card.blood;
							
							bool state=false;
							bool disable=false;
							if(cailiaolist.Contains(int.Parse(protect[i].ToString()))){
								state=true;
							}
							if(teamcard.Contains(protect[i].ToString())){
								gkUtility.ActiveGameObject(gofullbg,true);
								disable=true;
							}else if(card.cardprotected==0&&needitem2!=0){
								needitem2--;
								if(!isfirstselectcailiao){
									if(!cailiaolist.Contains(int.Parse(protect[i].ToString()))){
										cailiaolist.Add(int.Parse(protect[i].ToString()));
									}
									isfirstselectcailiao=true;
									state=true;
								}
							}
							DataCache data_cache = go.AddComponent<DataCache>();
							data_cache.data = int.Parse(protect[i].ToString());
							if(card.cardprotected==1){
								disable=true;
								gkUtility.ActiveGameObject(golocking,true);
							}
							
							NGUISetHeroCard(card.cardid,gohero,"3DItem");
							upl.AddToCurPageAnsy(go,state,disable);
							JSONNode json_send = new JSONClass();
							json_send["heroinfoindex"].AsInt = int.Parse(protect[i].ToString());
							json_send["hero_id"].AsInt = card.cardid;
							GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
							GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyHeroInfo, json_send.ToString());
						}
					}
				}
			}else if(card_data.cardsublevel==3){
				// Sublevel 3 keeps candidates with the same cardid and cardsublevel 0; since the
				// list is already filtered by cardid, the result matches the sublevel 2 selection.
				int needitem=0;
				ArrayList cardinfo=new ArrayList();
				for(int i=0;i<list.Count;i++){
					CardData heroinfo=new CardData(v2_cardlist_json[""+list[i]]);
					if(heroinfo.cardid==gItemHeroId && heroinfo.cardsublevel==0){
						cardinfo.Add(list[i]);
						needitem++;
					}
				}
				if(needitem==0){
					iscailiao=true;
					
					GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");		
					GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
					GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_cailiaobuzu");
					gkUtility.ActiveGameObject(gofullbg,true);
					UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
					
					JSONNode json_hero = hero_json["heros"][gItemHeroId];
					uiname.text=""+(string)json_hero["heroname"];
					
					UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
					uilevel.text=""+1;
					
					UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
					uiatk.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_ATTACK].AsInt;
					
					UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
					uiblood.text=""+json_hero["heroattr"][(int)EHeroAttributeType.HATTR_BLOOD].AsInt;
					
					NGUISetHeroCard(gItemHeroId,gohero,"3DItem");
					upl.AddToCurPageAnsy(go,false,true);
					
					JSONNode json_send = new JSONClass();
					json_send["hero_id"].AsInt = gItemHeroId;
					json_send["havenot"].AsInt=1;
					GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
					GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.EGameViewStateStrategyHeroInfo, json_send.ToString());
				}else{
					
					// Same single-preselection rules as sublevel 2, applied to cardinfo.
					int needitem2=1;
					ArrayList teamcard=new ArrayList();
					
					for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
						for(int j=0;j<v2_teamlist_json.Count;j++){
							if(v2_teamlist_json[j].ToString().Equals("\""+cardinfo[i].ToString()+"\"")){
								teamcard.Add(cardinfo[i].ToString());
								break;
							}
						}
					}
					for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
						CardData card=new CardData(v2_cardlist_json[""+cardinfo[i]]);
						if(card.cardsublevel==0){
							
							GameObject go=GTools.AddNGUIChild(gopage,"Mt/2DUI/GameNGUI/ListItem/evolvecailiao_item");
							GameObject gohero=GTools.GetGameObjectInChildByPathSimple(go,"heroitem");
							GameObject gofullbg=GTools.GetGameObjectInChildByPathSimple(go,"cailaio_bg/full_zaiduiwuzhong");
							GameObject golocking=GTools.GetGameObjectInChildByPathSimple(gohero,"locking");
							UILabel uiname=GTools.GetComponentInChildByPath<UILabel>(go,"txt_heroname",true);
							uiname.text=""+card.cardname;
							
							UILabel uilevel=GTools.GetComponentInChildByPath<UILabel>(go,"leader/leader_txt",true);
							uilevel.text=""+card.cardlevel;
							
							UILabel uiatk=GTools.GetComponentInChildByPath<UILabel>(go,"atk/atk_txt",true);
							uiatk.text=""+card.attack;
							
							UILabel uiblood=GTools.GetComponentInChildByPath<UILabel>(go,"blood/blood_txt",true);
							uiblood.text=""+card.blood;
							
							bool state=false;
							bool disable=false;
							if(cailiaolist.Contains(int.Parse(cardinfo[i].ToString()))){
								state=true;
							}
							if(teamcard.Contains(cardinfo[i].ToString())){
								gkUtility.ActiveGameObject(gofullbg,true);
								disable=true;
							}else if(card.cardprotected==0&&needitem2!=0){
								needitem2--;
								if(!isfirstselectcailiao){
									if(!cailiaolist.Contains(int.Parse(cardinfo[i].ToString()))){
										cailiaolist.Add(int.Parse(cardinfo[i].ToString()));
									}
									isfirstselectcailiao=true;
									state=true;
								}
							}
							DataCache data_cache = go.AddComponent<DataCache>();
							data_cache.data = int.Parse(cardinfo[i].ToString());
							if(card.cardprotected==1){
								disable=true;
								gkUtility.ActiveGameObject(golocking,true);
							}
							
							NGUISetHeroCard(card.cardid,gohero,"3DItem");
							upl.AddToCurPageAnsy(go,state,disable);
							JSONNode json_send = new JSONClass();
							json_send["heroinfoindex"].AsInt = int.Parse(cardinfo[i].ToString());
							json_send["hero_id"].AsInt = card.cardid;
							GameObject tmp=GTools.GetGameObjectInChildByPathSimple(go,"btn_search");
							GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyHeroInfo, json_send.ToString());
						}
					}
				}
			}
		}
		// Confirm is first disabled when a placeholder path set iscailiao, then the cailiaolist
		// count check runs and decides the final state. Sublevel 1 needs two keys and every other
		// sublevel needs one, so one preselected key at sublevel 1 leaves confirm disabled.
		GameObject btn_confirm=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"btn_confirm");
		if(iscailiao){			
			NGuiSetButtonDisable(btn_confirm);
		}
		if (card_data.cardsublevel == 1) 
		{				
			if (cailiaolist.Count < 2) 
			{
				NGuiSetButtonDisable(btn_confirm);		
			}else{
				NGuiSetButtonEnable(btn_confirm);			
			}
		} 
		else 
		{
			if (cailiaolist.Count < 1) 
			{
				NGuiSetButtonDisable(btn_confirm);			
			}else{
				NGuiSetButtonEnable(btn_confirm);			
			}
		}
	}
	/// <summary>
	/// Selection-change callback for material rows: it plays a sound, starts a visual coroutine on
	/// the row and updates the selection lists, then recomputes whether confirm is enabled.
	/// </summary>
	public void OnItemSelectChange_CaiLiao(UIPageList upl,GameObject gobjTaget,bool isselect)
	{	
		
		CardData card_data=new CardData(v2_cardlist_json[""+oldgrovoluteheroid]);		
		DataCache tmp_cache = gobjTaget.GetComponent<DataCache>();	
		int value=(int)tmp_cache.data;
		// Selecting increments nownum and records the key in newcailiaolist only when it is in
		// neither list, so preselected keys are not recorded twice.
		if(isselect){
			nownum++;
			mAudioManager.Play("Mt/music/sound_choice",false);
			StartCoroutine(ChangeDiZuo(gobjTaget, "3DItem"));			
			if(!cailiaolist.Contains(value)&&!newcailiaolist.Contains(value)){
				newcailiaolist.Add(value);
			}
			
		}else{
			// Deselecting drops the key from newcailiaolist and, if it had been preselected, moves
			// it from cailiaolist to removecailiaolist so the removal is tracked separately.
			nownum--;
			mAudioManager.Play("Mt/music/sound_unchoice",false);
			StartCoroutine(ChangeCard(gobjTaget));
			if(newcailiaolist.Contains(value)){
				newcailiaolist.Remove(value);
			}
			if(cailiaolist.Contains(value)&&!removecailiaolist.Contains(value)){
				cailiaolist.Remove(value);
				removecailiaolist.Add(value);
			}
			
		}
		GameObject btn_confirm=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"btn_confirm");
		
		GameObject gogrid=gobjTaget.transform.parent.parent.gameObject;
		
		// Confirm is enabled only when nownum equals the required count exactly (2 at sublevel 1,
		// otherwise 1), so selecting too many also disables it.
		int needitem=1;
		if(card_data.cardsublevel==1){		
			needitem=2;
		}
		if(needitem==nownum){
			NGuiSetButtonEnable(btn_confirm);		
		}else{
			NGuiSetButtonDisable(btn_confirm);		
		}
	}
	/// <summary>
	/// Opens the material screen; the selection state is reset before the view is shown, so it is
	/// cleared even when General_ShowView_UISecond returns false.
	/// </summary>
	public void OnShowUISecond_EvolveCaiLiao()
	{
		newcailiaolist.Clear();
		removecailiaolist.Clear();
		iscailiao=false;
		isfirstselectcailiao=false;
		cailiaolist.Clear();
		nownum=0;
		if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_evolvecailiao")){
			SetUILabel(mUI_Second,"btn_cancel/txt","GLOBAL_BUTTON_BACK");
			SetUILabel(mUI_Second,"btn_confirm/txt","GLOBAL_BUTTON_CONFIRM");
			
			GameObject gotmp=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"btn_cancel");
			GTools.AddBtnAction(gotmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_EvolveCaiLiao_Cancel, (string)null);
			
			gotmp=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"btn_confirm");
			GTools.AddBtnAction(gotmp,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_EvolveCaiLiao_Confirm, (string)null);
			
			CardData card_data=new CardData(v2_cardlist_json[""+oldgrovoluteheroid]);
			// maxCount is the total number of rows in the page list and maxselect is how many rows
			// may be selected at once.
			int maxCount=0;
			int maxselect=1;
			ArrayList list=new ArrayList();
			for(int i=0;i<v2_cardlist_json.Count;i++){
				CardData card=new CardData(v2_cardlist_json[i]);
				if(card.cardid==gItemHeroId){
					list.Add(v2_cardlist_json.KeyAsInt(i));
				}
			}
			// Below sublevel 2, zero or one candidate gives one slot at sublevel 0, or two slots
			// with two selectable at sublevel 1, which leaves room for the placeholder. More
			// candidates give one slot each, with two selectable at sublevel 1.
			if(card_data.cardsublevel<2){
				if(list.Count==0 || list.Count==1){
					if(card_data.cardsublevel==0){
						maxCount=1;
					}else{
						maxCount=2;
						maxselect=2;
					}
				}else if(list.Count>1){
					maxCount=list.Count;
					if(card_data.cardsublevel==1){					
						maxselect=2;
					}
				}
			}else if(card_data.cardsublevel==2){
				// Sublevels 2 and 3 count only the candidates AddItem_ChooseCailiao will show, so
				// page indexing matches the filtered lists there.
				if(list.Count==0){
					maxCount=1;
				}else{
					for(int i=0;i<list.Count;i++){
						CardData card=new CardData(v2_cardlist_json[""+list[i]]);
						if(card.cardsublevel==0){
							maxCount++;
						}
					}
				}
			}else if(card_data.cardsublevel==3){
				if(list.Count==0){
					maxCount=1;
				}else{
					for(int i=0;i<list.Count;i++){
						CardData card=new CardData(v2_cardlist_json[""+list[i]]);
						if(card.cardid==gItemHeroId && card.cardsublevel==0){
							maxCount++;
						}
					}
				}
			}
			// At least one slot is always reserved: at sublevel 2 with three candidates that are
			// all above sublevel 0, maxCount is 0 and becomes 1, which holds the single
			// placeholder row.
			if(maxCount==0)
				maxCount=1;
			UIPageList mCurPageList=GTools.GetComponentInChildByPath<UIPageList>(mUI_Second,"pageview/pagelist",true);
			mCurPageList.maxSelect=maxselect;
			mCurPageList.Init_Ansy(6,maxCount,200);
			// All four page-turn delegates route to OnPageChooseCaiLiao, so later pages are built
			// lazily when first visited.
			mCurPageList.OnPageDownAnsy=new UIPageList.DelegateOnPageUp(OnPageChooseCaiLiao);
			mCurPageList.OnPageDownQuickAnsy=new UIPageList.DelegateOnPageUpQuick(OnPageChooseCaiLiao);	
			mCurPageList.OnPageUpAnsy=new UIPageList.DelegateOnPageUp(OnPageChooseCaiLiao);
			mCurPageList.OnPageUpQuickAnsy=new UIPageList.DelegateOnPageUpQuick(OnPageChooseCaiLiao);
			mCurPageList.OnItemChangeSelect=new UIPageList.DelegateOnChangeSelect(OnItemSelectChange_CaiLiao);	
			// The first page is built directly here because no page-turn event fires for it.
			AddItem_ChooseCailiao(mCurPageList);
			mCurPageList.ShowCurPageAnsy();	
		}		
	}
	
	/// <summary>
	/// Page-turn handler for the hero list, using the same lazy pattern as the material list but
	/// without SetHeroIsFull.
	/// </summary>
	public void OnPageChange_RovoluteSelectHero(UIPageList upl)
	{
		mAudioManager.Play("Mt/music/sound_nextpage",false);		
		if(upl.IsNeedToAddAnsy()){
			AddItem_RovoluteSelectHero(upl);					
		}
		upl.ShowCurPageAnsy();		
	}
	/// <summary>
	/// Builds one selectable row per entry of gHeroIfList on the current page, each showing the
	/// hero card, stats, level/max level and an evolution status label.
	/// </summary>
	public void AddItem_RovoluteSelectHero(UIPageList upl){
		int start=(upl.GetCurPageIndex()-1)*upl.numPerPage;
		int count=upl.GetItemCountInCurPage(upl.GetCurPageIndex());
		for(int i=start;i<start+upl.GetItemCountInCurPage(upl.GetCurPageIndex());i++){
			CardData cardData=new CardData(v2_cardlist_json[""+(int)gHeroIfList[i]]);
			
			GameObject gochild=GTools.AddNGUIChild(mUI_Second,"Mt/2DUI/GameNGUI/ListItem/cardui_select_hero_rovolute");
			SetUILabel(gochild,"condition","GLOBAL_LABEL_NONE_MATERIAL");
			// Appending the list index gives each row a distinct object name.
			gochild.name += i.ToString();
			GameObject gohero=GTools.GetGameObjectInChildByPathSimple(gochild,"heroitem");			
			NGUISetHeroCard(cardData.cardid,gohero,"3DItem");
			UILabel tmpUILabel=GTools.GetComponentInChildByPath<UILabel>(gochild,"condition",true);	
			// isRovoluteReady's result selects the status text from const_json["rovolute"]: -1
			// uses entry 0 with the default colour, -2 entry 1 in magenta, -3 entry 3 in yellow,
			// and any other value entry 2 in green.
			int rovolute=isRovoluteReady((int)gHeroIfList[i]);
			if(rovolute==-1){
				tmpUILabel.text=(string)const_json["rovolute"][0];
			}else if(rovolute==-2){
				tmpUILabel.color=Color.magenta;
				tmpUILabel.text=(string)const_json["rovolute"][1];
			}else if(rovolute==-3){
				tmpUILabel.color=Color.yellow;
				tmpUILabel.text=(string)const_json["rovolute"][3];
			}else{
				tmpUILabel.color=Color.green;
				tmpUILabel.text=(string)const_json["rovolute"][2];
			}
			
			tmpUILabel=GTools.GetComponentInChildByPath<UILabel>(gochild,"maxlevel",true);	
			if(cardData.cardsublevel!=0){
				tmpUILabel.text=""+cardData.cardlevel+"/"+cardData.cardmaxlevel;
			}else{
				tmpUILabel.text=""+cardData.cardlevel+"/"+cardData.cardmaxlevel;
			}
			tmpUILabel=GTools.GetComponentInChildByPath<UILabel>(gochild,"heroname",true);	
			tmpUILabel.text=cardData.cardname;
			tmpUILabel=GTools.GetComponentInChildByPath<UILabel>(gochild,"blood",true);	
			tmpUILabel.text=""+cardData.blood;
			tmpUILabel=GTools.GetComponentInChildByPath<UILabel>(gochild,"attack",true);	
			tmpUILabel.text=""+cardData.attack;
			
			// The payload carries the global list index i, not the card key; the same payload goes
			// to both the row select action and its info button.
			JSONNode json_send = new JSONClass();
			json_send["index"].AsInt = i;
			GTools.AddBtnAction(gochild,EBtnType.BTN_TYPE_LOCAL,(int)NordeTia.GameViewState.BTN_MyHeroSelect, json_send.ToString());		
			GameObject tmp=GTools.GetGameObjectInChildByPathSimple(gochild,"btn_search");
			GTools.AddBtnAction(tmp,EBtnType.BTN_TYPE_LOCAL,(int)NordeTia.GameViewState.BTN_MyHeroInfo, json_send.ToString());
			upl.AddToCurPageAnsy(gochild);		
		}
	}
}
