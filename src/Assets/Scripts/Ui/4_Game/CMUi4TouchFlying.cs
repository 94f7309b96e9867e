/*
 * Runs the tap-to-fly prompt: ShowTouchFlying opens it, and the player either taps the character
 * or lets the countdown run out, which closes it through HideResult. A tap uses an item through
 * the server and picks a flying partner with GetTouchFlyingPlayer. That partner is a preset from
 * the high or middle tables, which Awake loads once into static arrays, or one of the player's own
 * other characters. Own characters start flying at once; presets first play the NPC popup with the
 * game paused. The FirstTouchFlying flag controls both paths: the first time, the prompt shows a
 * tip instead of a countdown and the partner is a fixed preset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleJson;

using BRIVABEX;


public class CMUi4TouchFlying : MonoBehaviour 
{
    /// <summary>
    /// Self marks a partner built from the player's own characters; Middle and High mark entries
    /// read from the matching arrays of the JSON file.
    /// </summary>
    public enum TouchFlyingPlayerType
    {
        Self = 0,
        Middle = 1,
        High = 2,
    }

    public UIButton		m_buttonChar;	
    public UISlider m_countDown;
    public GameObject m_first_tip;
    /// <summary>
    /// Full countdown length, used as the divisor for the slider; zero means no countdown is
    /// running.
    /// </summary>
    protected float m_fTimeout;
    private float m_fTimeLeft;
    private bool m_bShowCountDown;

    public bool IsShow()
    {
        return gameObject.activeInHierarchy;
    }

    public void ShowTouchFlying(float fTimeout)
    {
        // On the first flight there is no countdown, so the tip stays up until the player taps,
        // and the game pauses 0.4 seconds after opening.
        m_fTimeLeft = m_fTimeout = fTimeout;
        m_bShowCountDown = !CMApp.playerData.FirstTouchFlying;
        m_countDown.gameObject.SetActive(m_bShowCountDown);
        m_first_tip.SetActive(!m_bShowCountDown);
        CMUiGameManager.inst.ShowSkillButton(false);
        if (!m_bShowCountDown)	
        {
            Invoke ("PauseGame" , 0.4f);
        }

        transform.position = Vector3.zero;
        gameObject.SetActive(true);
        CMMapSystem.inst.SetMapBright(false);
    }

    private void PauseGame()
    {
        CMUiGameManager.inst.SetPauseGame (true, false);
    }

    /// <summary>
    /// Zeroing the timers stops Update from counting, and the skill button is shown again even when
    /// the panel is already hidden.
    /// </summary>
    public void HideResult()
    {
        m_fTimeLeft = m_fTimeout = 0;
        CMUiGameManager.inst.ShowSkillButton(true);
        if (!gameObject.activeSelf) return;
        gameObject.SetActive(false);
        CMMapSystem.inst.SetMapBright(true);
    }

    /// <summary>
    /// One flying partner; for Self entries only PlayerType and CharCode are set and every other
    /// field stays 0.
    /// </summary>
    public class TouchFlyingPlayer
    {
        public TouchFlyingPlayerType PlayerType{ get; set;}

        public int CharCode{ get; set;}
        public int PlayerAttrLevel{ get; set;}
        public int PlayerSkillLevel{ get; set;}
        public int PlayerHpLevel{ get; set;}
        public int PlayerMpLevel{ get; set;}

        public int WandCode{ get; set;}

        public int AttrWing1Code{ get; set;}
        public int AttrWing1Level{ get; set;}
        public int AttrWing1Class{ get; set;}

        public int AttrWing2Code{ get; set;}
        public int AttrWing2Level{ get; set;}
        public int AttrWing2Class{ get; set;}

        public int AttrWing3Code{ get; set;}
        public int AttrWing3Level{ get; set;}
        public int AttrWing3Class{ get; set;}

        public int BuffWingCode{ get; set;}
        public int BuffWingLevel{ get; set;}
        public int BuffWingClass { get; set;}

        /// <summary>
        /// Gives the stats and wand, then the three attribute wings and the buff wing inside
        /// brackets, each as code, level and class; PlayerType is left out.
        /// </summary>
        public override string ToString()
        {
            return   CharCode + ", "
                +PlayerAttrLevel + ", "
                +PlayerSkillLevel + ", "
                +PlayerHpLevel + ", "
                +PlayerMpLevel + ", "
                +WandCode + "["
                +AttrWing1Code + ","
                +AttrWing1Level + ","
                +AttrWing1Class + ","
                +AttrWing2Code + ","
                +AttrWing2Level + ","
                +AttrWing2Class + ","
                +AttrWing3Code + ","
                +AttrWing3Level + ","
                +AttrWing3Class + ","
                +BuffWingCode + ","
                +BuffWingLevel + ","
                +BuffWingClass + "]";
        }
    }

    /// <summary>
    /// Static so that every instance shares the tables and the file is parsed only once, by the
    /// first Awake.
    /// </summary>
    private static TouchFlyingPlayer[] HighPlayers;
    private static TouchFlyingPlayer[] MiddlePlayers;

    /// <summary>
    /// The file must hold "high" and "middle" arrays, each entry in the layout fromJsonObject
    /// reads.
    /// </summary>
    void Awake()
    {
        if (HighPlayers == null)
        {
            JsonObject json = CMUtils.ReadJSONFromFile ("txt/touch_flying");
            JsonArray array = (JsonArray)json ["high"];
            HighPlayers = new TouchFlyingPlayer[array.Count];
            for (int i = 0; i < array.Count; i++) 
            {
                HighPlayers[i] = fromJsonObject((JsonObject) array[i], TouchFlyingPlayerType.High);
            }

            array = (JsonArray)json ["middle"];
            MiddlePlayers = new TouchFlyingPlayer[array.Count];
            for (int i = 0; i < array.Count; i++) 
            {
                MiddlePlayers[i] = fromJsonObject((JsonObject) array[i], TouchFlyingPlayerType.Middle);
            }
        }
    }

    void Update()
    {
        // Only runs while a countdown is shown and time remains, so the first-time tip never times
        // out by itself.
        if (m_bShowCountDown && m_fTimeLeft > 0)
        {
            // Time stands still while the game is paused. The slider shows the remaining fraction
            // minus 0.05: with a timeout of 5 and 2.5 left it reads 0.45.
            if (!(CMUiGameManager.inst.IsPauseGame()))	m_fTimeLeft -= RealTime.deltaTime;
            if (m_fTimeLeft < 0)	HideResult();
            else m_countDown.value = m_fTimeLeft/m_fTimeout -0.05f;
        }
    }

    /// <summary>
    /// Tap handler: it chooses the partner before the request goes out, so the first-flight flag is
    /// already cleared by then.
    /// </summary>
    void OnClickChar()
    {
        CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("new_first_touchflying");

        TouchFlyingPlayer player = GetTouchFlyingPlayer();
        // The reply is handled asynchronously; on success it stores the coin count, item count and
        // timestamp from the server and saves the profile. The panel closes and flight starts
        // without waiting for it.
        NetworkManager.inst.req_use_item (CMApp.playerData.m_UserID, 
                                          3,
                                          0, delegate(JsonObject result) {
            RespUseItem resp = RespUseItem.Deserialize(result);
            Debug.Log(resp.GetFullDis ());
            if (resp.IsSuccess ())
            {
                CMApp.playerData.m_MyUserInfos.profileSaveCoin (resp.data.COUNT_COIN, true);
                CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount ( (gEnum.SHOPITEM_CODE)resp.data.ITEM_CODE, resp.data.ITEM_COUNT);
                CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = resp.data.LAST_TIME;
                CMApp.inst.SaveProfile();
            }
            return;
        });

        // Closes the prompt before the flight starts so the skill button and map brightness come
        // back.
        HideResult();

        if (player.PlayerType == TouchFlyingPlayerType.Self)
        {
            CMGameSystem.inst.StartTouchFlying(player);
        }
        else
        {
            CMUiGameManager.inst.SetPauseGame (true, false);
            // The game stays paused while the popup plays, and its callback starts the flight and
            // then unpauses.
            CMUiGameManager.inst.m_PopupTouchFlyingNPC.ShowNPCWithPlayer(player, delegate() 
            {
                CMGameSystem.inst.StartTouchFlying(player);
                CMUiGameManager.inst.SetPauseGame (false, false);
            });
        }
    }

    /// <summary>
    /// Returns the partner for this flight. The first call returns the high entry with CharCode
    /// 1102, or the first high entry if none has it. Later calls draw an integer from 1 to 99: 1–6
    /// (6 of 99) takes a random high entry, 7–20 (14 of 99) a random middle entry, and 21–99 one of
    /// the player's own characters.
    /// </summary>
    private TouchFlyingPlayer GetTouchFlyingPlayer()
    {
        bool first = CMApp.playerData.FirstTouchFlying;
        if (first)
        {
            // Clearing the flag here makes every later call use the random path.
            CMApp.playerData.FirstTouchFlying = false;
            for (int i = 0; i < HighPlayers.Length; i++)
            {
                if (HighPlayers[i].CharCode == 1102)
                {
                    return HighPlayers[i];
                }
            }
            Debug.LogError("no lusi in high");
            return HighPlayers[0];
        }

        int rand = UnityEngine.Random.Range (1, 100);
        if (rand <= 6)
        {
            return HighPlayers[UnityEngine.Random.Range (0, HighPlayers.Length)];
        }
        else if (rand <= 20)
        {
            return MiddlePlayers[UnityEngine.Random.Range (0, MiddlePlayers.Length)];
        }

        // Candidates are all owned characters except the one currently in play.
        List<CMDataPlayerCharNode> charNodes = CMApp.playerData.m_MyPlayerCharInfos.GetPlayerCharList();

        List<CMDataPlayerCharNode> charTouchList = new List<CMDataPlayerCharNode>();
        for (int i = 0; i < charNodes.Count; i++)
        {
            if (charNodes[i].m_Code != CMApp.playerData.m_MyUserInfos.m_CurrentCharCode)
            {
                charTouchList.Add(charNodes[i]);
            }
        }

        // If the player owns only the current character, a middle entry is used instead.
        if (charTouchList.Count == 0)
        {
            Debug.LogError ("WTF, player does not have character to touch fly, use a middle one ?");
            return MiddlePlayers[UnityEngine.Random.Range (0, MiddlePlayers.Length)];
        }            

        CMDataPlayerCharNode touchCharNode = charTouchList[UnityEngine.Random.Range (0, charTouchList.Count)];
        return TouchFlyingPlayerByUserSelfCharNode(touchCharNode);
    }

    /// <summary>
    /// Wraps an owned character as a Self partner that carries just its code.
    /// </summary>
    private TouchFlyingPlayer TouchFlyingPlayerByUserSelfCharNode(CMDataPlayerCharNode node)
    {
        TouchFlyingPlayer player = new TouchFlyingPlayer ();
        player.PlayerType = TouchFlyingPlayerType.Self;
        player.CharCode = (int)node.m_Code;
        return player;
    }

    /// <summary>
    /// Reads one table entry. "attr_wings" must have at least three objects, of which only the
    /// first three are read, and "buff_wing" is a single object; each wing gives "wing_code", "lvl"
    /// and "class".
    /// </summary>
    private static TouchFlyingPlayer fromJsonObject(JsonObject obj, TouchFlyingPlayerType type)
    {
        TouchFlyingPlayer player = new TouchFlyingPlayer ();
        player.PlayerType = type;

        player.CharCode = Convert.ToInt32 (obj ["char_code"]);
        player.PlayerAttrLevel = Convert.ToInt32 (obj ["attr_lvl"]);
        player.PlayerSkillLevel = Convert.ToInt32 (obj ["skill_lvl"]);
        player.PlayerHpLevel = Convert.ToInt32 (obj ["hp_lvl"]);
        player.PlayerMpLevel = Convert.ToInt32 (obj ["mp_lvl"]);
        player.WandCode = Convert.ToInt32 (obj ["wand_code"]);

        JsonArray array = (JsonArray)obj ["attr_wings"];
        JsonObject wingObj = (JsonObject)array[0];
        player.AttrWing1Code = Convert.ToInt32 (wingObj ["wing_code"]);
        player.AttrWing1Level = Convert.ToInt32 (wingObj ["lvl"]);
        player.AttrWing1Class = Convert.ToInt32 (wingObj ["class"]);

        wingObj = (JsonObject)array[1];
        player.AttrWing2Code = Convert.ToInt32 (wingObj ["wing_code"]);
        player.AttrWing2Level = Convert.ToInt32 (wingObj ["lvl"]);
        player.AttrWing2Class = Convert.ToInt32 (wingObj ["class"]);

        wingObj = (JsonObject)array[2];
        player.AttrWing3Code = Convert.ToInt32 (wingObj ["wing_code"]);
        player.AttrWing3Level = Convert.ToInt32 (wingObj ["lvl"]);
        player.AttrWing3Class = Convert.ToInt32 (wingObj ["class"]);

        wingObj = (JsonObject)obj ["buff_wing"];
        player.BuffWingCode = Convert.ToInt32 (wingObj ["wing_code"]);
        player.BuffWingLevel = Convert.ToInt32 (wingObj ["lvl"]);
        player.BuffWingClass = Convert.ToInt32 (wingObj ["class"]);

        return player;
    }
}
