/*
 * Loading screen that shows a random character sprite and tip, frees unused assets, then opens the
 * scene chosen in CMApp.SceneLoadingTo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMUi5Space : MonoBehaviour 
{
    public UISprite         charSprite;
    public UILabel          m_tips;

    // Use this for initialization
    void Start () 
    {
        // The integer Random.Range excludes its upper bound, so this picks p1, p2 or p3.
        charSprite.spriteName = "p" + Random.Range (1, 4);

        List<string> lines = BRIVABEX.CMUtils.ReadLinesInFile ("txt/tips");
        // The tips file needs at least one line, or indexing fails.
        m_tips.text = lines[Random.Range (0, lines.Count)];

        StartCoroutine (StartUnload ());
    }

    void LoadingGame()
    {
        CMApp.inst.LoadGame (true, CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum);
    }

    void LoadingRoomRank()
    {
        CMApp.inst.LoadSceneMain (gEnum.UIMAIN_PAGE.ROOM_RANK);
    }

    void LoadingRoomQuest()
    {
        CMApp.inst.LoadSceneMain (gEnum.UIMAIN_PAGE.ROOM_QUEST);
    }

    void LoadingLobby()
    {
        CMApp.inst.LoadSceneMain (gEnum.UIMAIN_PAGE.LOBBY);
    }

    /// <summary>
    /// Waits until both the asset unload has finished and a destination is set. A destination
    /// outside the four cases loads nothing.
    /// </summary>
    IEnumerator StartUnload()
    {
        AsyncOperation unloader = Resources.UnloadUnusedAssets ();
        while (!unloader.isDone || CMApp.SceneLoadingTo == CMApp.LOADING_TO.NULL) yield return null;

        switch (CMApp.SceneLoadingTo) 
        {
        case CMApp.LOADING_TO.GAME:
            LoadingGame ();
            break;
        case CMApp.LOADING_TO.ROOM_RANK:
            LoadingRoomRank ();
            break;
        case CMApp.LOADING_TO.ROOM_QUEST:
            LoadingRoomQuest ();
            break;
        case CMApp.LOADING_TO.LOBBY:
            LoadingLobby ();
            break;
        }
    }
}
