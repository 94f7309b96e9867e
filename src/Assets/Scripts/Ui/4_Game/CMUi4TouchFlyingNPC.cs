/*
 * Plays a short scripted intro for a preset flying partner, then hands control back.
 * ShowNPCWithPlayer mutes the background music, sets the character's sprite, text and voice, and
 * starts the tweens and the wing sound. Two coroutines time the rest: the character voice after
 * 1.1 seconds and the close after 4.4 seconds. The close restores the music volume and runs the
 * caller's callback once.
 */
using UnityEngine;
using System.Collections;

using BRIVABEX;

public class CMUi4TouchFlyingNPC : MonoBehaviour 
{
    public UISprite     m_char;
    public UILabel      m_text;
    public AudioClip    m_clip1101;
    public AudioClip    m_clip1102;
    public AudioClip    m_clip1103;
    public NcChangeAlpha        m_BgAnima;

    /// <summary>
    /// Set by Prepare and cleared after its single call in WaitForEnd.
    /// </summary>
    System.Action       callback;

    private float bgVolumn;

    private CMUi4TouchFlying.TouchFlyingPlayer player;
    private AudioSource wingSource;
    private AudioSource charSource;
    private AudioSource touchFlyingSource;

    /// <summary>
    /// The object must carry three AudioSources, in this order: wing, character voice, flying
    /// sound.
    /// </summary>
    void Awake()
    {
        AudioSource[] sources = GetComponents<AudioSource>();
        wingSource = sources[0];
        charSource = sources[1];
        touchFlyingSource = sources[2];
    }

    public void ShowNPCWithPlayer(CMUi4TouchFlying.TouchFlyingPlayer player, System.Action callback)
    {
        CMUiGameManager.inst.SetScreenBottom(false);
        Prepare (player, callback);
        

        // The background fade lasts 2 seconds; sounds play only when the music option is on.
        NgObject.SetActiveRecursively (m_BgAnima.gameObject, true);
        m_BgAnima.SetChangeTime (0, 2, 0, 0.2f);

        if (CMApp.playerData.m_bOptionMusic)	wingSource.Play ();

        foreach (UITweener tween in m_char.GetComponents<UITweener>())
        {
            tween.enabled = true;
        }
        foreach (UITweener tween in m_text.transform.parent.GetComponents<UITweener>())
        {
            tween.enabled = true;
        }
        StartCoroutine (PlayCharSound (1.1f));
        StartCoroutine (WaitForEnd (4.4f));
    }

    /// <summary>
    /// Stores the current music volume before muting it, so WaitForEnd can restore it. A CharCode
    /// other than 1101, 1102 or 1103 logs an error and keeps the previous sprite, text and clip.
    /// </summary>
    private void Prepare(CMUi4TouchFlying.TouchFlyingPlayer player, System.Action callback)
    {
        this.player = player;
        bgVolumn = CMStageManager.inst.m_BackgroundMusicSource.volume;
        this.callback = callback;
        CMStageManager.inst.m_BackgroundMusicSource.volume = 0f;
        if (player.CharCode == 1101)
        {
            m_char.spriteName = "char_1101";
            m_text.text = "你所面对的，是纯净萌萌的力量！";
            charSource.clip = m_clip1101;
        }
        else if (player.CharCode == 1102)
        {
            m_char.spriteName = "char_1102";
            m_text.text = "好好享受你的最后一次呼吸吧！";
            charSource.clip = m_clip1102;
        }
        else if (player.CharCode == 1103)
        {
            m_char.spriteName = "char_1103";
            m_text.text = "想攻击我，先试试和影子玩拳击吧！";
            charSource.clip = m_clip1103;
        }
        else
        {
            Debug.LogError ("error touch flying NPC: " + player.CharCode);
        }

        // Start poses for the tweens enabled afterwards: the character off to the left at x =
        // -1200 and the speech bubble flattened to zero height.
        Vector3 pos = m_char.transform.localPosition;
        pos.x = -1200;
        m_char.transform.localPosition = pos;

        m_text.transform.parent.localScale = new Vector3 (1, 0, 1);
        transform.position = Vector3.zero;
        gameObject.SetActive(true);
    }

    private IEnumerator PlayCharSound(float time)
    {
        yield return StartCoroutine (CMUtils.WaitForRealSeconds (time));
        if (CMApp.playerData.m_bOptionMusic)
        {
            touchFlyingSource.Play();
            charSource.Play ();
        }
    }

    /// <summary>
    /// Closes the popup and restores the screen bottom, background and music before it calls the
    /// callback.
    /// </summary>
    private IEnumerator WaitForEnd(float time)
    {
        yield return StartCoroutine (CMUtils.WaitForRealSeconds (time));
        CMUiGameManager.inst.SetScreenBottom(true);
        gameObject.SetActive(false);
        NgObject.SetActiveRecursively (m_BgAnima.gameObject, false);
        CMStageManager.inst.m_BackgroundMusicSource.volume = bgVolumn;
        if (callback != null)
        {
            callback ();
            callback = null;
        }
    }
}
