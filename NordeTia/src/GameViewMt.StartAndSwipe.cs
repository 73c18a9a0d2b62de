/*
 * Covers the startup, card checks, rewards, saving, the server list and swipes of one game view.
 * Start loads the JSON tables from Resources, reads or creates the record file, prepares SDK and
 * network objects, then starts the state and per-second coroutines. The other methods read that
 * shared state: isRovoluteReady, CheckRLeader and IsTeam read the card and team lists, ResetAward
 * and SaveRecord work on save_json, and GET_SEVER_LIST fills the server label on mUI_Second. Swipe
 * handlers are registered in OnEnable and removed in OnDisable. They route by UI state to a
 * coroutine that turns the hero turntable and refreshes labels and stars.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Checks whether the card stored under key hindex can be advanced. The result is the sum of a
    /// level error (0 or -1) and a material error (0 or -2), so it is 0, -1, -2 or -3. There are
    /// two early returns: -99 for a card with that asset index, and -3 for sub-level 3 at quality
    /// 5. A combined -3 has the same value as that early return. As side effects it resets and
    /// fills gRBCount, gCardPCount and gHeroRovoluteList, and sets gRoItems.
    /// </summary>
    int isRovoluteReady(int hindex)
    {
        int qError = 0,
            rError = 0;
        int cardid;
        int nowlevel;
        int subLevel;
        int qualityLevel;

        // The card list is keyed by strings, so the integer index is turned into its key text
        // before the lookup.
        CardData mCd = new CardData(v2_cardlist_json[string.Empty + hindex]);

        int cardIndex = mCd.cardassetindex;
        // This return comes before the counters are reset, so gRBCount and gCardPCount keep the
        // values from the previous call.
        if (cardIndex == -99)
        {
            return cardIndex;
        }

        gRBCount = 0;
        gCardPCount = 0;

        cardid = mCd.cardid;
        nowlevel = mCd.cardlevel;
        subLevel = mCd.cardsublevel;
        qualityLevel = mCd.nstar;

        // These are the minimum levels by quality: 15 for quality 1, 25 for quality 2 and 30 for
        // quality 3. Quality 4 and 5 scale with the sub-level. For example, quality 4 at sub-level
        // 2 needs level 70 (2*5+60), and quality 5 at sub-level 1 needs level 80.
        if (qualityLevel == 1 && nowlevel < 15)
        {
            qError = -1;
        }
        else if (qualityLevel == 2 && nowlevel < 25)
        {
            qError = -1;
        }
        else if (qualityLevel == 3 && nowlevel < 30)
        {
            qError = -1;
        }
        if (qualityLevel == 4)
        {
            if (nowlevel < subLevel * 5 + 60)
            {
                qError = -1;
            }
        }
        else if (qualityLevel == 5)
        {
            if (nowlevel < subLevel * 5 + 75)
            {
                qError = -1;
            }
        }

        // A negative asset index (other than -99) means the advance uses copies of hero cards. A
        // non-negative index selects a row of five item slots in setitems_json instead.
        if (cardIndex < 0)
        {
            //need struct
            gHeroRovoluteList.Clear();
            int nums = 0,
                needCardId = -1,
                offset1 = 0,
                offset2 = 0;
            // Sets how many copies are needed and which card id they must have. Sub-level 0 needs
            // 1 copy of the hero in quality[3][0], and sub-level 1 needs 2 of that hero. Sub-level
            // 2 needs 1 copy of the card itself, and sub-level 4 needs 3. At sub-level 3 the asset
            // index decides: -1 needs 1 copy of quality[3][1], and -2 needs 2 copies of itself.
            // Any other case leaves nums at 0 and needCardId at -1.
            if (subLevel == 0)
            {
                nums = 1;
                needCardId = hero_json["heros"][cardid]["quality"][3][0].AsInt;
                offset2 = 0;
            }
            else if (subLevel == 1)
            {
                nums = 2;
                needCardId = hero_json["heros"][cardid]["quality"][3][0].AsInt;
                offset2 = 0;
            }
            else if (subLevel == 2)
            {
                nums = 1;
                needCardId = cardid;
                offset2 = 0;
            }
            else if (subLevel == 3)
            {
                if (qualityLevel == 5)
                {
                    return -3; //u cant star
                }
                else
                {
                    if (cardIndex == -1)
                    {
                        nums = 1;
                        needCardId = hero_json["heros"][cardid]["quality"][3][1].AsInt;
                    }
                    else if (cardIndex == -2)
                    {
                        nums = 2;
                        needCardId = cardid;
                    }
                }
            }
            else if (subLevel == 4)
            {
                nums = 3;
                needCardId = cardid;
            }

            // Tells other code how many material slots to show for this advance.
            gRoItems = nums;

            //find teamid
            ArrayList teamIDs = new ArrayList();
            // Cards in the current team are collected so they are never offered as material.
            for (int i = 0; i < v2_teamlist_json.Count; i++)
            {
                teamIDs.Add(v2_teamlist_json[i].AsInt);
            }

            //find id in cardlist
            for (int i = 0; i < v2_cardlist_json.Count; i++)
            {
                // KeyAsInt gives the card key at position i, and the card being advanced is
                // skipped. gHeroRovoluteList stores the position i, not the key.
                int index = v2_cardlist_json.KeyAsInt(i);
                if (index != hindex)
                {
                    if (!teamIDs.Contains(index))
                    {
                        JSONNode incd = v2_cardlist_json[i];
                        CardData cd = new CardData(incd);

                        int mCardid = cd.cardid;
                        int mCardlevel = cd.cardlevel;

                        // All three sub-level branches apply the same rule. Only copies still at
                        // sub-level 0 qualify. Unprotected copies are added as material, and
                        // protected ones are only counted in gCardPCount.
                        if (mCardid == needCardId)
                        {
                            if (subLevel == 4)
                            {
                                if (cd.cardsublevel == 0)
                                {
                                    if (cd.cardprotected == 0)
                                    {
                                        gHeroRovoluteList.Add(i);
                                    }
                                    else
                                    {
                                        gCardPCount++;
                                    }
                                }
                            }
                            else if (subLevel == 2)
                            {
                                if (cd.cardsublevel == 0)
                                {
                                    if (cd.cardprotected == 0)
                                    {
                                        gHeroRovoluteList.Add(i);
                                    }
                                    else
                                    {
                                        gCardPCount++;
                                    }
                                }
                            }
                            else
                            {
                                if (cd.cardsublevel == 0)
                                {
                                    if (cd.cardprotected == 0)
                                    {
                                        gHeroRovoluteList.Add(i);
                                    }
                                    else
                                    {
                                        gCardPCount++;
                                    }
                                }
                            }

                            // This runs only at the moment the list first reaches exactly nums
                            // entries. Later matches make Count larger than nums, so it does not
                            // run again. It counts the chosen positions below hindex. For example,
                            // with nums 2, matches at positions 3 and 7, and hindex 5, gRBCount
                            // becomes 1.
                            if (gHeroRovoluteList.Count == nums && nums > 0 && (int)gHeroRovoluteList[nums - 1] == i)
                            {
                                for (int k = 0; k < gHeroRovoluteList.Count; k++)
                                {
                                    if ((int)gHeroRovoluteList[k] < hindex)
                                    {
                                        gRBCount++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Too few free, unprotected copies gives the material error. When nums is 0 this never
            // triggers.
            if (gHeroRovoluteList.Count < nums)
            {
                rError = -2;
            }
        }
        else
        {
            //-----方案
            for (int b = 0; b < 5; b++)
            {
                // Every one of the five item slots must be non-zero. A single empty slot sets the
                // material error.
                if (setitems_json[cardIndex][b].AsInt == 0)
                {
                    rError = -2; // no full
                }
            }
            gRoItems = 5;
        }

        return qError + rError;
    }
    /// <summary>
    /// Sets the claimable flag (element 2) of each reward entry in save_json by comparing a user
    /// counter with the entry's progress value (element 1). Entries 0–1 use buydiamond, 2–3 use
    /// level, 4 liandl, 5 bftimes, 6 bfwtimes, 7–8 the two task scripts, and 9–10 leidl. The flag
    /// is only ever set to 1, never cleared, and only in memory until SaveRecord writes it.
    /// </summary>
    void ResetAward()
    {
        int buydiamond = save_json["user"]["buydiamond"].AsInt;
        int level = save_json["user"]["level"].AsInt;
        int liandl = save_json["user"]["liandl"].AsInt;
        int leidl = save_json["user"]["leidl"].AsInt;
        int task0 = save_json["user"]["taskscript"][0][0].AsInt;
        int task1 = save_json["user"]["taskscript"][1][0].AsInt;
        int bftimes = save_json["user"]["bftimes"].AsInt;
        int bfwtimes = save_json["user"]["bfwtimes"].AsInt;

        for (int i = 0; i < save_json["user"]["reward"].Count; i++)
        {
            int next_index = save_json["user"]["reward"][i][1].AsInt;
            int is_award = save_json["user"]["reward"][i][2].AsInt;
            int curr = -1;
            if (i < 2)
            {
                curr = buydiamond;
            }
            else if (i < 4)
            {
                curr = level;
            }
            else if (i == 4)
            {
                curr = liandl;
            }
            else if (i == 5)
            {
                curr = bftimes;
            }
            else if (i == 6)
            {
                curr = bfwtimes;
            }
            else if (i == 7)
            {
                curr = task0;
            }
            else if (i == 8)
            {
                curr = task1;
            }
            else if (i < 11)
            {
                curr = leidl;
            }

            // Entries 0–6 look up their threshold in the gamec "awrad" table by entry and step.
            // For example, entry 2 with level 20 and a threshold of 15 becomes claimable.
            if (i <= 6)
            {
                if (is_award == 0 && curr >= gamec_json["awrad"][i][next_index][1].AsInt)
                {
                    //可以领取
                    save_json["user"]["reward"][i][2].AsInt = 1;
                }
            }
            else if (i < 9)
            {
                // Task entries need the counter to be strictly greater than the stored value,
                // while entries 9–10 accept equality.
                if (is_award == 0 && curr > next_index)
                {
                    //可以领取
                    save_json["user"]["reward"][i][2].AsInt = 1;
                }
            }
            else if (i < 11)
            {
                if (is_award == 0 && curr >= next_index)
                {
                    //可以领取
                    save_json["user"]["reward"][i][2].AsInt = 1;
                }
            }
            else if (i == 11 && is_award == 0 && next_index == 0)
            {
                //可以领取
                save_json["user"]["reward"][i][2].AsInt = 1;
            }
        }
    }

    /// <summary>
    /// Overwrites the record file with the whole record tree. The path depends on the version and
    /// is built in Start, so this must not run before Start.
    /// </summary>
    void RecordSave()
    {
        string s = record_json.ToString();
        ZoFileTools.WriteStringToFile(recordFile, s, false);
    }
    /// <summary>
    /// Same as RecordSave, but for the task tree and the task file.
    /// </summary>
    void TaskSave()
    {
        string s = task_json.ToString();
        ZoFileTools.WriteStringToFile(taskFile, s, false);
    }
    /// <summary>
    /// Returns true when the team's total leadership would exceed the limit for the player's level.
    /// The limit table is indexed by level minus one, so level 1 reads entry 0. For the hero being
    /// advanced, a clone is advanced and its leadership is counted, so the check reflects the card
    /// after the advance. Empty team slots (-1) add nothing.
    /// </summary>
    bool CheckRLeader()
    {
        int ld = 0;
        // This also stores the current limit in gLevelLeaderShip for other code to read.
        gLevelLeaderShip = gamec_json["leadership"][save_json["user"]["level"].AsInt - 1].AsInt;
        for (int i = 0; i < v2_teamlist_json.Count; i++)
        {
            CardData cd = new CardData(v2_cardlist_json[string.Empty + v2_teamlist_json[i].AsInt]);
            if (grovoluteheroid == v2_teamlist_json[i].AsInt)
            {
                CardData cdc = cd.Clone();
                cdc.RovoluteCard();
                ld += cdc.cardleader;
            }
            else
            {
                if (v2_teamlist_json[i].AsInt != -1)
                {
                    ld += cd.cardleader;
                }
            }
        }

        if (ld > gLevelLeaderShip)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports whether the hero chosen for advancing is one of the team members. It also refreshes
    /// gLevelLeaderShip the same way CheckRLeader does.
    /// </summary>
    bool IsTeam()
    {
        bool ok = false;
        gLevelLeaderShip = gamec_json["leadership"][save_json["user"]["level"].AsInt - 1].AsInt;
        for (int i = 0; i < v2_teamlist_json.Count; i++)
        {
            CardData cd = new CardData(v2_cardlist_json[string.Empty + v2_teamlist_json[i].AsInt]);
            if (grovoluteheroid == v2_teamlist_json[i].AsInt)
            {
                ok = true;
                break;
            }
        }
        return ok;
    }

    /// <summary>
    /// Does nothing in network mode. Re-parsing the serialized text makes the in-memory save tree
    /// match exactly what is written to the save file.
    /// </summary>
    void SaveRecord()
    {
        if (isUseNet)
        { return; }

        string s = save_json.ToString();
        save_json = JSONNode.Parse(s);
        ZoFileTools.WriteStringToFile(persistFile, s, false);
    }
    /// <summary>
    /// Coroutine that downloads the server list after a short delay and shows a loading text
    /// meanwhile. It picks the server remembered in PlayerPrefs, falling back to the first entry.
    /// It then shows that server's name and status, wires the label to the server-list state, and
    /// enables the start button only when the list is not empty. Errors show a floating error text.
    /// </summary>
    IEnumerator GET_SEVER_LIST(string url)
    {
        //添加延时
        yield return new WaitForSeconds(0.5f);

        WWW www = new WWW(url);
        gLabel = mUI_Second.transform.FindChild("server_sel/severname").GetComponent<UILabel>();
        gLabel.text = const_json["uitext"][162];
        yield return www;
        if (www.error != null)
        {
            NGUIDebug.Log("error is :" + www.error);
            //==========显示网络错误=========
           
            StartCoroutine(coShowText( (string) STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SERVER_LIST_ERROR"] ));
        }
        else
        {
            if (ZoLogTool.IsDebug)
            {
                Debug.Log("sever is :" + www.text);
            }
            string sever_str = www.text;
            sever_json = JSONNode.Parse(sever_str);

            // PlayerPrefs.GetInt returns 0 when the key was never saved, so a first run matches a
            // server with id 0, if there is one, and otherwise keeps entry 0.
            int severid = PlayerPrefs.GetInt("key_sever_id");

            curr_jsonsever = sever_json[0];
            int count = sever_json.Count;
            for (int i = 0; i < count; i++)
            {
                if (sever_json[i]["id"].AsInt == severid)
                {
                    curr_jsonsever = sever_json[i];
                    break;
                }
            }

            // Maps status to an NGUI color: 1 is gray, 2 bright green, 3 yellow and 4 red. Any
            // other value keeps the default dark green.
            int status = curr_jsonsever["status"].AsInt;
            string color = "008000";
            if (status == 1)
            {
                color = "808080";
            }
            else if (status == 2)
            {
                color = "33FF33";
            }
            else if (status == 3)
            {
                color = "FFFF00";
            }
            else if (status == 4)
            {
                color = "FF0000";
            }

            if (curr_jsonsever != null)
            {
                CURR_SEVER_IP = curr_jsonsever["ip"];
                CURR_SEVER_PORT = curr_jsonsever["port"].AsInt;
                ///=========对其他服务器名称进行编辑==========////
                UILabel label = mUI_Second.transform.FindChild("server_sel/severname").GetComponent<UILabel>();
                if (label != null)
                {
                    // NGUI markup: "[RRGGBB]text[-]" colors the text and "[-]" restores the
                    // previous color. The area name appears in yellow and the status text in the
                    // status color.
                    label.text = "[FFFF00]" + curr_jsonsever["area_name"] + "[-] [" + color + "]" + curr_jsonsever["status_desc"] + "[-]";

                    NGUITools.AddWidgetCollider(label.gameObject);
                }
                UIBtnAction btn_act = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "server_sel/dianjixuanqu", true);
                BtnAction act = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.EGameViewState_SeverList);
                BtnRequset requset = GTools.CreateBtnRequset(act);
                btn_act.SetBtnRequset(requset);
                NGUITools.AddWidgetCollider(btn_act.gameObject);
            }

            if (count > 0)
            {
                GameObject btn = mUI_Second.transform.FindChild("startgame").gameObject;
                if (btn != null)
                {
                    gkUtility.ActiveBoxCollider(btn, true);
                }
            }
            else 
            {
                //服务器列表问题 //服务器异常_网络异常
                StartCoroutine(coShowText( (string) STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SERVER_LIST_ERROR"] ));
            }
        }

        // Releases the request's resources on both the error and success paths.
        www.Dispose(); //释放资源  
    }


	
	// Use this for initialization
	/// <summary>
    /// 只调用一次
    /// </summary>
    void Start()
    {
		// The animation holder, the audio listener and the audio manager are created first because
		// later steps, such as the record settings, write to mAudioManager.
		aniObj = new GameObject("GAnimateObj");
        ZoLogTool.IsDebug = false;
        mAudioListener = new GameObject("mAudioListener");
        mAudioListener.AddComponent<AudioListener>();
        mAudioManager = AudioManager.Instantiate();

        // Caps the frame rate at 45 and keeps the screen from dimming while the game runs.
        Application.targetFrameRate = 45;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Keeps the camera named "2D_Camera". If several have that name, the last one found wins.
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].name == "2D_Camera")
            {
                uiCamera = Camera.allCameras[i];
            }

        }

        sUI_Root = GameObject.Find("UI_Root");
        sUI_Root.name = "UI_Root";
        sUI_Root.GetComponent<UIRoot>().minimumHeight = 200;

        _UIPanel_Main = GTools.GetGameObjectInChild(sUI_Root, "Anchor/Panel_Main");
        _UIPanel_Second = GTools.GetGameObjectInChild(sUI_Root, "Anchor/Panel_Second");
        _UIPanel_Dialog = GTools.GetGameObjectInChild(sUI_Root, "Anchor/Panel_Dialog");
        _UIPanel_Thrid = GTools.GetGameObjectInChildByPathSimple(sUI_Root, "Anchor/Panel_Thrid");
        
        _UIPanel_Guide = GTools.GetGameObjectInChildByPathSimple(sUI_Root, "Anchor/Panel_Guide");

        mUiMainTexture = GTools.GetComponentInChildByPath<UITexture>(sUI_Root, "Anchor/Panel_BG/Texture", true);
        if (mUiMainTexture != null)
        {
            mUiMainTexture.width = Screen.width;
            mUiMainTexture.height = Screen.height;
            gkUtility.ActiveGameObject(mUiMainTexture.gameObject, false);
        }

        // Clears leftovers in the second panel. Unity destroys objects at the end of the frame, so
        // the child count and indices stay valid during this loop.
        for(int i = 0; i < _UIPanel_Second.transform.GetChildCount(); i ++)
        {
            DestroyObject(_UIPanel_Second.transform.GetChild(i).gameObject);
        }

        mNGUI_2DCamera = sUI_Root.transform.FindChild("2D_Camera").GetComponent<Camera>();
        mNGUi_DialogCamera = sUI_Root.transform.FindChild("2D_Camera_Dialog").GetComponent<Camera>();
        m2D_Camera_BG = sUI_Root.transform.FindChild("2D_Camera_BG").GetComponent<Camera>();

        grid = GameObject.Find("Panel_Main").GetComponent<UIGrid>();

		JSONNode pjn = JSONNode.Parse("[0,\"\",178]");//解析
		
		//解析生成, 截取初始化 test
        hero_json = JSONNode.Parse((Resources.Load("Mt/Task/hero", typeof(TextAsset)) as TextAsset).text);
		for(int i = 0; i < hero_json["heros"].Count && i < 212; i ++){
			int temp1 = hero_json["heros"][i]["heroattr"][3].AsInt / hero_json["heros"][i]["quality"][0].AsInt;
            int temp2 = hero_json["heros"][i]["heroattr"][4].AsInt / hero_json["heros"][i]["quality"][1].AsInt;

            if (temp1 >= 19 && temp1 <= 22 && temp2 >= 19 && temp2 > 22)
            {
            }
        }

        // The configuration tables are loaded from Resources before anything reads them. The rest
        // of Start and the other methods depend on them.
        task_json = JSONNode.Parse((Resources.Load("Mt/Task/task", typeof(TextAsset)) as TextAsset).text);
        gamec_json = JSONNode.Parse((Resources.Load("Mt/Task/gamec", typeof(TextAsset)) as TextAsset).text);
        help_json = JSONNode.Parse((Resources.Load("Mt/Task/help", typeof(TextAsset)) as TextAsset).text);
        const_json = JSONNode.Parse((Resources.Load("Mt/Task/const", typeof(TextAsset)) as TextAsset).text);
        guide_json = JSONNode.Parse((Resources.Load("Mt/Task/guide", typeof(TextAsset)) as TextAsset).text);

        strings_global_json = JSONNode.Parse((Resources.Load("Strings/zhCN/GLOBAL", typeof(TextAsset)) as TextAsset).text);//读取资源文件中字符串
        STRINGS_GLUE_JSON = JSONNode.Parse((Resources.Load("Strings/zhCN/GLUE", typeof(TextAsset)) as TextAsset).text);


        guide_scenario_json = JSONNode.Parse((Resources.Load("Mt/Task/guide_scenario", typeof(TextAsset)) as TextAsset).text);



		// The version string is appended to each file name, so every game version keeps its own
		// save, record and task files.
		GAME_VERSION = const_json["version"];
		persistFile = Application.persistentDataPath + "/save" +const_json["version"];
		recordFile = Application.persistentDataPath+"/record"+const_json["version"];
		taskFile = Application.persistentDataPath+"/task"+const_json["version"];
		
        // Starts with an object whose "user" entry is an empty string until real save data
        // replaces it.
        save_json = new JSONClass();
		save_json.Add("user", string.Empty);
       
        isChangeAccount = false;
        isLoginShow = false;
		// If a record file exists, the player has run the game before, and the animation speed,
		// model setting and sound switches are restored from it. For example, Music[2] = 0 gives
		// gCardModelPNum 0.4, and 1 gives 0. Without the file, both sounds are on, the bundled
		// template is used and the login is shown.
		if(File.Exists(recordFile)){
			string rs = ZoFileTools.ReadStringFromFile(recordFile, false);
            record_json = JSONNode.Parse(rs);

            gAniSpeed = record_json["AniSpeed"].AsInt;
            gCardModelPNum = (0.4f - record_json["Music"][2].AsInt * 0.4f);
            isChangeAccount = true;
            /* 完成音乐功能  */
            mAudioManager.isBgOn = (record_json["Music"][0].AsInt == 1) ? true : false;
            mAudioManager.isYxOn = (record_json["Music"][1].AsInt == 1) ? true : false;
		}else{
            mAudioManager.isBgOn = true;
            mAudioManager.isYxOn = true;
			record_json = JSONNode.Parse((Resources.Load("Mt/Task/record", typeof(TextAsset)) as TextAsset).text);
            isLoginShow = true;
        }
        
        /// 设计low选择默认模式=》
        iPhoneGeneration itype = iPhone.generation;
        // On the older device generations listed here, the low setting Music[2] = 1 is forced and
        // saved at once.
        if (itype == iPhoneGeneration.iPhone3GS
            || itype == iPhoneGeneration.iPhone4)
        {
            record_json["Music"][2].AsInt = 1;
            RecordSave();
        }
        mDeviceModel = string.Empty + itype;
        
		// Indexes the skill entries by their element 2, so the hero loop below can look up a skill
		// by id.
		for(int i = 0; i < const_json["skills"].Count; i ++){
            mSkills.Add(const_json["skills"][i][2].AsInt, const_json["skills"][i]);
		}

        for (int i = 0; i < hero_json["heros"].Count; i++)
        {
            string name = hero_json["heros"][i]["heroname"];
            int skillIndex = hero_json["heros"][i]["skills"][1].AsInt;
            string names2 = mSkills[skillIndex][0];
            string zhu = const_json["gameinfotxt"][10];

            if (name.Contains("+") && !names2.Contains(zhu))
            {
            }

            int index = hero_json["heros"][i]["id"].AsInt;
            if (hero_json["heros"][i]["quality"][2].AsInt == -1)
            {
                if (hero_json["heros"][i]["quality"][3].Count == 1)
                {
                    int j = hero_json["heros"][i]["quality"][3][0].AsInt;
                    if (index != j + 1 && index != j - 1)
                    {
                    }
                }
                else if (hero_json["heros"][i]["quality"][3].Count == 3)
                {
                    int j = hero_json["heros"][i]["quality"][3][0].AsInt;
                    if (index != j + 1 && index != j - 1)
                    {
                    }

                    int k = hero_json["heros"][i]["quality"][3][2].AsInt;
                    if (index != k + 1 && index != k - 1)
                    {
                    }
                }
            }
            else if (hero_json["heros"][i]["quality"][2].AsInt >= 0)
            {
                int j = hero_json["heros"][i]["quality"][2].AsInt;
                if (index != j + 1 && index != j - 1)
                {
                }
            }
        }

        text_json = JSONNode.Parse(
            (Resources.Load(
                        "Mt/Task/text",
                        typeof(TextAsset)
                    ) as TextAsset).text
        );
        herodiamondaward_json = JSONNode.Parse("[]");
        herofriendaward_json = JSONNode.Parse("[]");

        // Sorts hero positions into award pools. Heroes with type up to 3 go to the friend pool,
        // and those with type 3 or more go to the diamond pool, so type 3 lands in both. Names
        // containing "+" are left out, and positions are stored as strings.
        for (int i = 0; i < hero_json["heros"].Count; i++)
        {
            int index = hero_json["heros"][i]["id"].AsInt;
            if (index != i)
            {
            }
            int type = hero_json["heros"][i]["heroattr"][1].AsInt;
            string heroname = hero_json["heros"][i]["heroname"];
            bool IsJie = heroname.Contains("+");
            if (type <= 3 && (!IsJie))
            {
                herofriendaward_json.Add(string.Empty + i);
            }

            if (type >= 3 && (!IsJie))
            {
                herodiamondaward_json.Add(string.Empty + i);
            }
        }

        // Copies the first row of the experience-card levels as string entries.
        heroexplevel_json = JSONNode.Parse("[]");
        for (int i = 0; i < gamec_json["expcardslevel"][0].Count; i++)
        {
            heroexplevel_json.Add(string.Empty + gamec_json["expcardslevel"][0][i].AsInt);
        }

        //初始化友游sdk
        GameObject GameZentenex = GameObject.Find("ZentenexLib");
        if (GameZentenex == null)
        {
            GameZentenex = new GameObject("ZentenexLib");
            GameZentenex.AddComponent<ZentenexLib>();
        }
        else
        {
            ZentenexLib.StartZentenexLib();
        }

        //初始化微信sdk
        GameObject GameWeiChat = GameObject.Find("WeiXinLib");
        if (GameWeiChat == null)
        {
            GameWeiChat = new GameObject("WeiXinLib");
            GameWeiChat.AddComponent<WeiXinLib>();
        }
        else
        {
            WeiXinLib.StartWeiXinSDKLib();
        }

        // In network mode, any open socket is closed, and the engine object is found or created,
        // with its socket also closed, so a fresh connection starts.
        if (isUseNet)
        {
            SocketTools.CloseSocket(true);

            GameObject GameNetEngine = GameObject.Find("GAME_NET_ENGINE_NAME");
            if (GameNetEngine == null)
            {
                GameNetEngine = new GameObject("GAME_NET_ENGINE_NAME");
                mGameNetEngine = GameNetEngine.AddComponent<GameNetEngineMt>();
                mGameNetEngine.CloseSocket();
            }
            else
            {
                mGameNetEngine = GameNetEngine.GetComponent<GameNetEngineMt>();
                mGameNetEngine.CloseSocket();
            }
        }

        // The state coroutine must run before GotoLoginUi queues the first state, and the
        // per-second coroutine runs alongside it.
        StartCoroutine(coGameState());
        GotoLoginUi();

        //添加每一秒，调用一次方法
        StartCoroutine(UpdateOneSecond());
    }

    /// <summary>
    /// Queues the logo state. The login screen is not opened directly, but through the state flow.
    /// </summary>
    void GotoLoginUi()
    {
        AddGameState(NordeTia.GameViewState.EGameViewStateLogo);
    }



    
    /// <summary>
    /// Pairs with OnDisable so gestures are handled only while this component is enabled and are
    /// never registered twice.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnTap += FingerGestures_OnTap;
		FingerGestures.OnFingerSwipe += FingerGestures_OnOnFingerSwipe;
    }
    void OnDisable()
    {
        FingerGestures.OnTap -= FingerGestures_OnTap;
		FingerGestures.OnFingerSwipe -= FingerGestures_OnOnFingerSwipe;
    }
    protected void FingerGestures_OnTap(Vector2 fingerPos, int tapCount)
    {
    }

	/// <summary>
	/// Only the home page and the guide hero choice react to swipes. Each needs the "my_heros"
	/// object under the second panel, and other states ignore the gesture.
	/// </summary>
	protected void FingerGestures_OnOnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
		if(mUI_Second != null && IsInUISecond(NordeTia.GameViewState.EGameViewStateHomePage)){
	        GameObject gobjHeros = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "my_heros");
	        if (gobjHeros != null)
	        {
	            StartCoroutine(coHandleSwipeDirection_MyHeros(gobjHeros, direction));
	        }
        }else if(mUI_Second != null && IsInUISecond(NordeTia.GameViewState.EGameViewStateGuideChooseHero)){
        	GameObject gobjHeros = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "my_heros");
	        if (gobjHeros != null)
	        {
	            StartCoroutine(coHandleSwipeDirection_ChooseHero(gobjHeros, direction));
	        }
        }
    }
    
    /// <summary>
    /// Left and right swipes play a sound and restart the spread animation. When no turn is
    /// running, the turntable rotates 12 steps of 10 degrees, 120 degrees in all, to the next of
    /// three heroes. The index moves opposite to the angle sign. Up or down swipes spin by 0 and
    /// keep the index. A swipe during a running turn skips the spin but still clears isMyheros and
    /// refreshes the info.
    /// </summary>
    public IEnumerator coHandleSwipeDirection_ChooseHero(GameObject gobjHeros, FingerGestures.SwipeDirection direction)
    {
        //播音效
        if (direction == FingerGestures.SwipeDirection.Left
       		|| direction == FingerGestures.SwipeDirection.Right)
       	{
            mAudioManager.Play("Mt/music/sound_change", false);

            //扩散动画
            Animation anm = GTools.GetComponentInChildByPath<Animation>(mUI_Second, "resurgence/resurgence1", true);
            anm.Stop();
            anm.Play("resurgence_1");
        }
       
        
		if(!isMyheros)
		{//开始转动
			 int i = 0, angle = 0;
            if (direction == FingerGestures.SwipeDirection.Left)
            {
                gGuideHeroIndex--;
                angle = 10;
            }
            else if (direction == FingerGestures.SwipeDirection.Right)
            {
                gGuideHeroIndex++;
                angle = -10;
            }

            // The flag is set before the spin so that overlapping swipes do not start another
            // rotation.
            isMyheros = true;
            while (i < 12)
            {
                Vector3 rot = gobjHeros.transform.rotation.eulerAngles;
                rot = new Vector3(rot.x, rot.y + angle, rot.z);
                gobjHeros.transform.rotation = Quaternion.Euler(rot);

                i++;
                yield return new WaitForSeconds(0.01f);
            }
            
            
		}
		

		
        isMyheros = false;
        
        // Wraps the index to the range 0 to 2: -1 becomes 2 and 3 becomes 0.
        if(gGuideHeroIndex < 0)
        {
            gGuideHeroIndex = 2;
        }else if(gGuideHeroIndex > 2)
        {
            gGuideHeroIndex = 0;
        }
        
        GameObject gobjInfo = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "Bottom/ui_hero_info");
        UILabel zyTxt = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "xinxi0", true);
        if (gobjInfo != null)
        {
            string info = string.Empty;
            float[] aInfo;
            if (gGuideHeroIndex == 0)
            {
                //"近防兵";
                info = "[99ffff]" + STRINGS_GLUE_JSON["GLUE_HERO_ROYAL_GUARD"] + "[-]";
                //"职业:士兵";
                zyTxt.text = STRINGS_GLUE_JSON["GLUE_PROFESSION"] + "：" + STRINGS_GLUE_JSON["GLUE_PROFESSION_SOLDIER"];
                // Star values for the three info rows, in halves. For example, 3.5 shows three
                // full stars and one half star.
                aInfo = new float[] {3.5f, 2f, 0};

                setHeroStarWithCreate(aInfo);

                // Keeps a single hero voice: a voice still playing is stopped before the new one
                // starts.
                if (create_sound == null)
                    create_sound = mAudioManager.Play("Mt/music/sound_zs", false);
                else
                {
                    if (create_sound.isPlaying)
                        create_sound.Stop();

                    create_sound = mAudioManager.Play("Mt/music/sound_zs", false);

                }

            }
            else if (gGuideHeroIndex == 1)
            {
                //"蛮王";
                info = "[99ffff]" + STRINGS_GLUE_JSON["GLUE_HERO_BLOODTHIRSTY"] + "[-]";
                //"职业:蛮王";
                zyTxt.text = STRINGS_GLUE_JSON["GLUE_PROFESSION"] + "：" + STRINGS_GLUE_JSON["GLUE_PROFESSION_SAMAN"];
                aInfo = new float[] {2, 0, 3.5f};

                setHeroStarWithCreate(aInfo);

                if (create_sound == null)
                    create_sound = mAudioManager.Play("Mt/music/sound_sm", false);
                else
                {
                    if (create_sound.isPlaying)
                        create_sound.Stop();

                    create_sound = mAudioManager.Play("Mt/music/sound_sm", false);

                }

            }
            else if (gGuideHeroIndex == 2)
            {
                //"狙神";
                info = "[99ffff]" + STRINGS_GLUE_JSON["GLUE_HERO_SNIPER_MASTER"] + "[-]";
                //"职业:猎人";
                zyTxt.text = STRINGS_GLUE_JSON["GLUE_PROFESSION"] + "：" + STRINGS_GLUE_JSON["GLUE_PROFESSION_HUNTER"];
                aInfo = new float[] {2, 3.5f, 0};

                setHeroStarWithCreate(aInfo);

                if (create_sound == null)
                    create_sound = mAudioManager.Play("Mt/music/sound_lr", false);
                else
                {
                    if (create_sound.isPlaying)
                        create_sound.Stop();

                    create_sound = mAudioManager.Play("Mt/music/sound_lr", false);

                }
            }

            UILabel txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Bottom/hero_name", true);
            txt.text = info;
        }
        
        
		// Turntable children are named 1 to 3, hence the index plus one. The loop keeps the
		// Animation of the last child not named "effect". Its pick animation plays, the coroutine
		// waits for its length, and then it switches to idle2.
		GameObject cardmodel = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"my_heros/turntable/" + (gGuideHeroIndex + 1) + "/hero/model");
        if (cardmodel != null)
        {
            Animation a = null;
            for (int i = 0; i < cardmodel.transform.GetChildCount(); i++)
            {
                Transform tsc = cardmodel.transform.GetChild(i);
                if (tsc.name != "effect")
                    a = tsc.GetComponentInChildren<Animation>();
            }

            if (a != null) a.Play("choseplayer_1");
            yield return new WaitForSeconds(a != null ? a["choseplayer_1"].length : 0f);

            if (a != null) a.Play("idle2");
        }

        yield return 0;
    }
    
    /// <summary>
    /// Fills three rows of five star sprites from the values in the array. A position below the
    /// value is a full star, unless the value minus the position minus 0.5 is below 0.0001, which
    /// makes it a half star. Positions at or beyond the value are gray. For 3.5, positions 0–2 are
    /// full, position 3 gives 0 and is half, and position 4 is gray. For 2, positions 0 and 1 are
    /// full.
    /// </summary>
    public void setHeroStarWithCreate(float[] array)
    {
        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 5; x++)
            {
                UISprite sp = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "Bottom/ui_hero_info/info" + y + "/" + x, true);
                if (x < array[y])
                {
                    if (array[y] - x - 0.5 < 0.0001f)
                    {
                        sp.spriteName = "ui_yobi_xingxing_ban";
                    }
                    else
                    {
                        sp.spriteName = "ui_yobi_xingxing";
                    }
                }
                else
                {
                    sp.spriteName = "ui_yobi_xingxing_hui";
                }
            }
        }
    }
}
