using System;
using System.Collections.Generic;
using System.Reflection;
using gEnum;
using UnityEngine;

namespace CMGame.Tests
{
	// what the scenes hold (scenes and prefabs are not written): the design data, the prefabs, the stage tree, the screens
	public static class GameScene
	{
		// a screen with its widgets: every empty widget field gets a child object, as the scene's editor wiring does
		public static T Wired<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
		{
			// wiring comes before setup, so setup can reach and change the child widgets
			return GameHost.SceneObject<T>(name, c => { Wire(c, 3); if (setup != null) setup(c); }, parent);
		}

		static void Wire(Component owner, int depth)
		{
			// the walk stops at MonoBehaviour, so Unity's own fields are left alone; DeclaredOnly
			// visits each field once, on the type that declares it
			for (Type t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (ft.IsArray && Wirable(ft.GetElementType()))
					{
						// an unset array gets five slots; a set array keeps its length and only
						// its empty slots are filled, each named as the field with the index
						// appended
						Array array = (Array)f.GetValue(owner) ?? Array.CreateInstance(ft.GetElementType(), 5);
						for (int i = 0; i < array.Length; i++) if (array.GetValue(i) == null) array.SetValue(Widget(owner, f.Name + i, ft.GetElementType(), depth), i);
						f.SetValue(owner, array);
					}
					else if (f.GetValue(owner) == null && Wirable(ft)) f.SetValue(owner, Widget(owner, f.Name, ft, depth));
				}
		}

		// scene objects, not prefab holders, a second one of a singleton, or what a run creates
		static bool Wirable(Type t)
		{
			// GameObject fields are always filled
			if (t == typeof(GameObject)) return true;
			if (t == typeof(CMGameSystem) || t == typeof(CMMapSystem) || t == typeof(CMNetCloudConnect) || t == typeof(CMNetServerConnect)) return false;
			FieldInfo inst = t.GetField("inst", BindingFlags.Static | BindingFlags.Public);
			// a singleton whose inst is already set is skipped, so wiring never makes a second
			// one; abstract types cannot be added as components
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(NcAttachPrefab) && (inst == null || inst.GetValue(null) as UnityEngine.Object == null);
		}

		static object Widget(Component owner, string name, Type type, int depth)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = owner.transform;
			// added before the field's own component, so a field typed AudioSource gets this one
			// rather than a second
			go.AddComponent<AudioSource>();
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			Component c = go.GetComponent(type) ?? go.AddComponent(type);
			if (c is CMLocalizationText) go.AddComponent<UILabel>();
			if (c is UISpriteAnimation) go.AddComponent<UISprite>();
			// depth bounds the recursion: Wired starts at 3, so a screen gets at most four levels
			// of children, and a widget type that holds a field of its own type stops there
			if (0 < depth && c is MonoBehaviour) Wire(c, depth - 1);
			return c;
		}

		public static GameObject Child(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go;
		}

		// prefabs are kept under an inactive root, so they do not run; their copies do
		static Transform s_Prefabs;
		public static T Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			// Unity's null check also holds for a destroyed root, so the root is made again after
			// a restart; it is made inactive before any prefab is added to it
			if (s_Prefabs == null || s_Prefabs.gameObject == null) { s_Prefabs = new GameObject("prefabs").transform; s_Prefabs.gameObject.SetActive(false); }
			T c = Child(s_Prefabs, name).AddComponent<T>();
			if (c is CMObject) Child(c.transform, "Controls").AddComponent<CMControlMoveFly>();
			if (setup != null) setup(c);
			return c;
		}

		/// <summary>
		/// the episodes, the stage records and the stage tree all use this count; no stage after it
		/// exists
		/// </summary>
		public const int StageCount = 2;

		// the design data: catalogues, attributes, game modes, the episode, quest and stage records
		public static void Data()
		{
			GameObject attrs = new GameObject("attrs");
			// each call makes new data objects; Game calls this again after the app has loaded
			GameHost.SceneObject<CMGameData>("CMGameData", data =>
			{
				data.m_AttachAttrRoot = attrs;
				data.m_CharAttrList = data.gameObject.AddComponent<CMCharAttrList>();
				foreach (CHARATTR_CODE code in Enum.GetValues(typeof(CHARATTR_CODE)))
					data.m_CharAttrList.m_AttrInfoList.Add(new CMCharAttrInfo { m_AttrCode = code, m_fLevelValues = new float[] { 1, 1.5f, 2, 2.5f, 3 } });
				data.m_PlayerCharList = data.gameObject.AddComponent<CMDataPlayerCharList>();
				data.m_PlayerCharList.m_DataInfoList = new List<CMDataPlayerCharInfo>();
				foreach (CHAR_CODE code in new[] { CHAR_CODE.SKP_BLUE, CHAR_CODE.sunny, Lusi })
					data.m_PlayerCharList.m_DataInfoList.Add(new CMDataPlayerCharInfo { m_Code = code, m_ReadyIconNameSkill = "skill_" + code });
				data.m_PlayerCharList.m_ReadyIconNameHp = "ready_hp";
				data.m_PlayerWandList = data.gameObject.AddComponent<CMDataPlayerWandList>();
				data.m_PlayerWandList.m_DataInfoList = new List<CMDataPlayerWandInfo>();
				foreach (WAND_CODE code in new[] { WAND_CODE.AIR_STICK, WAND_CODE.NIMBLE_STICK })
				{
					// the cost is 50 times the code value, so a value of 2 costs 100
					CMDataPlayerWandInfo wand = new CMDataPlayerWandInfo { m_nBuyCost = 50 * (int)code };
					wand.SetCodeInfo(code);
					data.m_PlayerWandList.m_DataInfoList.Add(wand);
				}
				data.m_PlayerWingsList = data.gameObject.AddComponent<CMDataPlayerWingsList>();
				data.m_PlayerWingsList.m_DataInfoList = new List<CMDataPlayerWingsInfo>();
				foreach (CHAR_CODE code in WingsCodes)
				{
					// codes below 1300 are attack wings and the rest are buff wings, the same
					// split as in Prefabs; there is one buy cost per class
					CMDataPlayerWingsInfo wings = new CMDataPlayerWingsInfo { m_WingsType = (int)code < 1300 ? WINGS_TYPE.ATTACK : WINGS_TYPE.BUFF, m_nBuyCosts = new[] { 0, 10, 20, 30, 40 } };
					wings.SetCodeInfo(code);
					data.m_PlayerWingsList.m_DataInfoList.Add(wings);
				}
				data.m_CharItemDropList = data.gameObject.AddComponent<CMDataCharDropItemList>();
				data.m_CharItemDropList.m_DataInfoList.Add(new CMDataCharDropItemInfo { m_Code = (DROPITEM_CODE)1 });
				data.m_CharItemShopList = data.gameObject.AddComponent<CMDataCharShopItemList>();
				foreach (SHOPITEM_CODE code in Enum.GetValues(typeof(SHOPITEM_CODE)))
					data.m_CharItemShopList.m_DataInfoList.Add(new CMDataCharShopItemInfo { m_Code = code, m_nCost = 100 * (int)code, m_fValue = 1 });
				foreach (GAME_MODE mode in new[] { GAME_MODE.SINGLE_RANK, GAME_MODE.SINGLE_QUEST, GAME_MODE.SINGLE_STAGE, GAME_MODE.MULIT_MATCH })
				{
					CMGameModeInfo info = Child(data.transform, mode.ToString()).AddComponent<CMGameModeInfo>();
					info.m_GameMode = mode;
					info.m_Load_AllStage = info.m_Drop_Coin = info.m_Drop_StarPoint = info.m_Drop_Item = info.m_Drop_Key = info.m_Drop_Egg = true;
					info.m_System_MonsterCombo = info.m_System_DistProgress = info.m_Boss_TimeOut = true;
					info.m_Ui_CoinCount = info.m_Ui_PointCount = info.m_Ui_UseItems = true;
				}
			});

			GameHost.SceneObject<CMDataEpisodeManager>("episodes", m => m.m_EpisodeDataList = Child(m.transform, "list").AddComponent<CMDataEpisodeList>());
			// two episodes, so ending episode 1 can open episode 2
			CMDataEpisodeManager.inst.m_EpisodeDataList.m_DataInfoList = new List<CMDataEpisodeInfo>
			{
				new CMDataEpisodeInfo { m_nEpisodeNum = 1, m_nStageCount = StageCount }, new CMDataEpisodeInfo { m_nEpisodeNum = 2, m_nStageCount = StageCount }
			};
			GameHost.SceneObject<CMDataQuestManager>("quests", m =>
			{
				m.m_QuestModeInfoList = new List<CMDataQuestModeInfo>();
				foreach (QUEST_MODE mode in Enum.GetValues(typeof(QUEST_MODE)))
					m.m_QuestModeInfoList.Add(new CMDataQuestModeInfo { m_QuestMode = mode, m_fStarRates = new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f } });
				CMDataQuestList list = Child(m.transform, "group1").AddComponent<CMDataQuestList>();
				list.m_nGroupNum = 1;
				list.m_DataInfoList = new List<CMDataQuestInfo>();
				for (int i = 1; i <= 3; i++)
				{
					// three quests in group 1, each with a target of 100 and an item count of 1000
					CMDataQuestInfo quest = new CMDataQuestInfo { m_nQuestNum = i, m_nQuestTargetScore = 100, m_QuestItemCount = 1000 };
					quest.SetQuestMode(QUEST_MODE.QUEST_STAR);
					list.m_DataInfoList.Add(quest);
				}
			});
			GameHost.SceneObject<CMDataStageManager>("stages", m =>
			{
				m.m_StageModeInfoList = new List<CMDataStageModeInfo>();
				foreach (STAGE_MODE mode in Enum.GetValues(typeof(STAGE_MODE)))
					m.m_StageModeInfoList.Add(new CMDataStageModeInfo { m_StageMode = mode, m_fStarRates = new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f } });
				CMDataStageList list = Child(m.transform, "group1").AddComponent<CMDataStageList>();
				list.m_nGroupNum = 1;
				list.m_DataInfoList = new List<CMDataStageInfo>();
				// stage records 1 to StageCount, matching the stage tree
				for (int i = 1; i <= StageCount; i++)
				{
					CMDataStageInfo stage = new CMDataStageInfo { m_nStageNum = i, m_nStageTargetScore = 100 };
					stage.SetStageMode(STAGE_MODE.STAGE_STAR);
					list.m_DataInfoList.Add(stage);
				}
			});
		}

		public const CHAR_CODE Monster = (CHAR_CODE)2001;
		public const CHAR_CODE Boss = (CHAR_CODE)2101;
		public const CHAR_CODE Lusi = (CHAR_CODE)1102;
		/// <summary>
		/// shared by the wings records and the wings prefabs, so each record has a prefab
		/// </summary>
		static readonly CHAR_CODE[] WingsCodes = { CHAR_CODE.SKW_YELLOW, CHAR_CODE.SKW_GOLD, CHAR_CODE.SKW_RED, CHAR_CODE.SKW_DARK, CHAR_CODE.SKH_STARS, CHAR_CODE.SKH_MAGNETS, CHAR_CODE.SKH_COINS, CHAR_CODE.SKH_POWERS, CHAR_CODE.SKH_SHIELDS };

		// the game scene, run until the first wave has started
		public static void Playing(GAME_MODE mode, int nStageNum = 1)
		{
			Game(mode, nStageNum);
			// twice the default frame limit
			GameHost.RunUntil(() => CMGameSystem.inst != null && CMGameSystem.inst.m_StageState == CMGameSystem.STAGE_STATE_TYPE.WAVE_START, 600);
		}

		// the game scene (4_Game) as CMApp.LoadGame leaves it: stage tree, prefabs, screens and CMGameMain; then its first frames
		public static CMGameMain Game(GAME_MODE mode, int nStageNum = 1, Action<CMStageManager> stageTree = null, int nGroupNum = 1)
		{
			CMApp app = CMApp.inst;
			CMApp.playerData.SkipAllTutorial();
			app.SetGameMode(mode);
			app.LoadGame(true, nGroupNum, nStageNum);
			CMGameMain main = Wired<CMGameMain>("CMGameMain");
			Data();
			Prefabs();
			GameHost.SceneObject<CMStageManager>("CMStageManager", m =>
			{
				// one list for each GAME_MODE value from 0 to 3; stages go only under the current
				// mode's list, so the mode must be below 4
				m.m_GroupLists = new Transform[4];
				m.m_BackgroundSounds = new GameObject[0];
				m.m_BackgroundMusic = new AudioClip[] { null, null };
				m.m_BackgroundMusicRoot = Child(m.transform, "music");
				m.m_BackgroundMusicSource = m.m_BackgroundMusicRoot.AddComponent<AudioSource>();
				for (int i = 0; i < 4; i++) m.m_GroupLists[i] = Child(m.transform, ((GAME_MODE)i).ToString()).transform;
				for (int g = 1; g <= nGroupNum; g++)
				{
					CMMapGroupInfo group = Child(m.m_GroupLists[(int)mode], g.ToString()).AddComponent<CMMapGroupInfo>();
					for (int s = 1; s <= StageCount; s++) Stage(group.transform, s.ToString());
				}
				// runs after the default stages are made, so the hook can add to them or change
				// them
				if (stageTree != null) stageTree(m);
			});
			Wired<CMUiGameManager>("CMUiGameManager", ui =>
			{
				for (int i = 0; i < 3; i++) ui.m_PopupTouchFlyingNPC.gameObject.AddComponent<AudioSource>();
				Wire(ui.m_StageTitle.m_BossNode.AddComponent<CMUiStageTitleNode>(), 1);
				// these popups start hidden
				foreach (Component popup in new Component[] { ui.m_PopupTouchFlying, ui.m_PopupTouchRevive }) popup.gameObject.SetActive(false);
				ui.m_ResultManager.m_Background.SetActive(false);
				ui.m_spriteItemSlots = new NcSpriteAnimation[3];
				for (int i = 0; i < 3; i++) (ui.m_spriteItemSlots[i] = Child(ui.transform, "slot" + i).AddComponent<NcSpriteAnimation>()).gameObject.AddComponent<NcCurveAnimation>();
			});
			GameHost.SceneObject<CMCloudManager>("CMCloudManager");
			GameHost.SceneObject<CMGameManager>("CMGameManager", m =>
			{
				m.m_MsgComboPrefab = Prefab<CMMsgCombo>("msgCombo", p => Wire(p, 2));
				m.m_MsgNumberPrefab = Prefab<CMMsgNumber>("msgNumber", p =>
				{
					p.m_NumObjs = new NcSpriteTexture[6];
					for (int i = 0; i < 6; i++) p.m_NumObjs[i] = Child(p.transform, "n" + i).AddComponent<NcSpriteTexture>();
					p.gameObject.AddComponent<NcCurveAnimation>();
					Wire(p, 2);
				});
				m.m_MsgProgressPrefab = Prefab<CMMsgProgress>("msgProgress", p => Wire(p, 2));
				// runs after the prefab fields are set, since Wire fills only empty fields and
				// would otherwise put plain widgets there
				Wire(m, 2);
			});
			Wired<CMInputManager>("CMInputManager", m =>
			{
				foreach (NcJoystick pad in new[] { m.m_ncJoyFire, m.m_ncJoyJump, m.m_ncJoyAppear, m.m_ncJoyMoveWingz, m.m_ncJoyMoveSky }) pad.gameObject.AddComponent<GUITexture>();
				// set in setup, after Wired has made both widgets
				m.m_ScreenSmoothFollow.m_Target = m.m_ScreenMovePos.gameObject;
			});
			return main;
		}

		// a stage: its map, a wave of monsters with a map event of coins, then a boss wave
		public static CMMapStageInfo Stage(Transform group, string name)
		{
			CMMapStageInfo stage = Child(group, name).AddComponent<CMMapStageInfo>();
			// NcAttachPrefab is never wired, so it is added here
			stage.gameObject.AddComponent<NcAttachPrefab>();
			stage.m_MapPrefab = Prefab<Transform>("map").gameObject;
			Child(stage.m_MapPrefab.transform, "MapRect").transform.localScale = new Vector3(16, 9, 1);
			Child(stage.m_MapPrefab.transform, "background");
			CMMapWaveInfo wave = Child(stage.transform, "1").AddComponent<CMMapWaveInfo>();
			CMMapMonEvent monsters = wave.gameObject.AddComponent<CMMapMonEvent>();
			// two groups of monsters, the first 0.1 s after the wave starts and the next 0.1 s
			// later
			monsters.m_CharCode = Monster; monsters.m_nGroupCount = 2; monsters.m_fWaveStartDelayTime = 0.1f; monsters.m_fGroupIntervalTime = 0.1f;
			CMMapItemEvent coins = wave.gameObject.AddComponent<CMMapItemEvent>();
			// at most one money item, with an interval of one second
			coins.m_ItemCode = MAPITEM_CODE.MONEY; coins.m_nMaxCreateCount = 1; coins.m_fItemArg = 5; coins.m_fIntervalTime = 1;
			CMMapWaveInfo bossWave = Child(stage.transform, "2").AddComponent<CMMapWaveInfo>();
			// the second wave is the boss wave
			bossWave.m_WaveType = CMMapWaveInfo.WAVE_TYPE.BOSS;
			CMMapMonEvent boss = bossWave.gameObject.AddComponent<CMMapMonEvent>();
			boss.m_CharCode = Boss; boss.m_nGroupCount = 1; boss.m_fWaveStartDelayTime = 0.1f;
			return stage;
		}

		// the prefab lists of CMPrefabManager, pooled by CMPoolManager
		static void Prefabs()
		{
			GameHost.SceneObject<CMPoolManager>("CMPoolManager", m => m.m_ObjectPoolMaxCount = 20);
			GameHost.SceneObject<CMPrefabManager>("CMPrefabManager", m =>
			{
				m.m_PrefabList = Child(m.transform, "PrefabList").transform;
				// the bullet pools up to five and is also listed in PoolList
				CMBulletObject bullet = Prefab<CMBulletObject>("bullet", b => { b.m_Collider = b.gameObject.AddComponent<BoxCollider>(); b.m_nMaxPoolCount = 5; });
				// pool counts are 0 for players, 4 for the monster and 1 for the boss
				List<CMObject> chars = new List<CMObject>
				{
					Character<CMCharSkyPlayerObject>(CHAR_CODE.SKP_BLUE, 10, 0, c => c.m_BulletPrefab = bullet),
					Character<CMCharSkyPlayerObject>(Lusi, 10, 0, c => c.m_BulletPrefab = bullet),
					Character<CMCharSkyMonObject>(Monster, 3, 4),
					Character<CMCharSkyBossObject>(Boss, 30, 1),
				};
				foreach (CHAR_CODE code in WingsCodes)
					chars.Add((int)code < 1300 ? (CMObject)Character<CMCharSkyWingsObject>(code, 10, 0) : Character<CMCharSkyBufWingsObject>(code, 10, 0));
				List<CMObject> items = new List<CMObject>
				{
					Prefab<CMMapItemMoneyObject>("money", i => { i.m_ItemCode = MAPITEM_CODE.MONEY; i.m_nMoney = 1; }),
					Prefab<CMMapItemPointObject>("point", i => i.m_ItemCode = MAPITEM_CODE.POINT),
					Prefab<CMMapItemKeyObject>("key", i => i.m_ItemCode = MAPITEM_CODE.KEY),
					Prefab<CMMapItemEggObject>("egg", i => { i.m_ItemCode = MAPITEM_CODE.EGG; i.m_nCharEggTextureIndexs = new[] { 0, 1, 2, 3 }; i.gameObject.AddComponent<NcAttachPrefab>().m_AttachPrefab = Prefab<NcSpriteAnimation>("eggSprite").gameObject; }),
					Prefab<CMMapItemCharObject>("charitem", i => i.m_ItemCode = MAPITEM_CODE.CHARITEM),
					Prefab<CMMapItemKillpObject>("killp", i => i.m_ItemCode = MAPITEM_CODE.KILLP),
				};
				// map items get no pool and are wired one level deep
				foreach (CMObject item in items) { item.m_Collider = item.gameObject.AddComponent<BoxCollider>(); item.m_nMaxPoolCount = 0; Wire(item, 1); }
				((CMMapItemMoneyObject)items[0]).m_GetParticles = new[] { Child(items[0].transform, "p0"), Child(items[0].transform, "p1"), Child(items[0].transform, "p2") };
				List<CMObject> blocks = new List<CMObject> { Prefab<CMMapBlockObject>("block", b => { b.m_BlockCode = MAPBLOCK_CODE.NONE; b.m_nMaxPoolCount = 0; b.m_Collider = b.gameObject.AddComponent<SphereCollider>(); b.transform.localScale = Vector3.one * 4; }) };
				Child(m.m_PrefabList, "CharList").AddComponent<CMListCMObject>().m_Objects = chars.ToArray();
				Child(m.m_PrefabList, "MapItemList").AddComponent<CMListCMObject>().m_Objects = items.ToArray();
				Child(m.m_PrefabList, "MapBlockList").AddComponent<CMListCMObject>().m_Objects = blocks.ToArray();
				Child(m.m_PrefabList, "MapEffectList").AddComponent<CMListCMObject>().m_Objects = new CMObject[0];
				Child(m.m_PrefabList, "PoolList").AddComponent<CMListCMObject>().m_Objects = new CMObject[] { bullet };
				List<GameObject> objects = new List<GameObject>();
				foreach (string name in new[] { "helpControl2", "helpItem", "spriteStageWarring", "spriteStageBonus", "spriteStageTimeout" })
					objects.Add(Prefab<Transform>(name).gameObject);
				Child(m.m_PrefabList, "_Objects").AddComponent<CMListGameObject>().m_Objects = objects.ToArray();
			});
		}

		/// <summary>
		/// the prefab is named after the code's enum name
		/// </summary>
		static T Character<T>(CHAR_CODE code, float fMaxHp, int nPoolCount, Action<T> setup = null) where T : CMCharObject
		{
			return Prefab<T>(code.ToString(), c =>
			{
				c.m_CharCode = code; c.m_fMaxHp = fMaxHp; c.m_nMaxPoolCount = nPoolCount;
				c.m_Collider = c.gameObject.AddComponent<BoxCollider>();
				if (setup != null) setup(c);
			});
		}

		// the main scene (1_Main) as CMApp.LoadSceneMain leaves it
		public static CMUiMainManager Main(Action<CMUiMainManager> setup = null)
		{
			Data();
			return Wired<CMUiMainManager>("CMUiMainManager", m =>
			{
				foreach (FieldInfo f in typeof(CMUiMainManager).GetFields())
					if ((f.Name.StartsWith("m_Dialog") || f.Name.StartsWith("m_Popup")) && f.GetValue(m) is Component) ((Component)f.GetValue(m)).gameObject.SetActive(false);
				// the tweens are added disabled; unlocking a slot enables them
				foreach (GameObject locked in m.m_MainPlayerSlot.m_AttackWingLock) { locked.AddComponent<TweenAlpha>().enabled = false; locked.AddComponent<TweenScale>().enabled = false; }
				// one curve, so the roulette animation has a curve to play
				m.m_PopupRoulette.m_RouletteAnimation.AddCurveInfo(new NcCurveAnimation.NcInfoCurve());
				// runs after the hiding, so setup may show or change any of them
				if (setup != null) setup(m);
			});
		}
	}
}
