/*
 * Sets up the whole wings class tree. Every tier node receives the same wings type, code, index
 * and owned info, and a preview sprite is chosen from the wings index. The fourth tier node is
 * shown only for attack wings. GetWingsName maps a type and an index to the name used in the
 * preview sprite.
 */
using UnityEngine;

public class CMUiWingsClassView : MonoBehaviour {

    public UISprite m_SpritePreview;
    public CMUiWingsClassNode[] m_WingsClassNodes;

	// Use this for initialization
	void Start () {
	
	}

    public void SetClassView(gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode, int nWingsIndex, CMDataWingsNode buyCharInfo)
    {
        foreach (CMUiWingsClassNode node in m_WingsClassNodes)
        {
            node.SetClassNode(wingsType, wingsCode, nWingsIndex, buyCharInfo);
        }

        // No preview is shown for the NONE code.
        m_SpritePreview.gameObject.SetActive(!(wingsCode == gEnum.CHAR_CODE.NONE));
        
        if (wingsCode != gEnum.CHAR_CODE.NONE)
        {
            if (wingsType == gEnum.WINGS_TYPE.ATTACK)
            {
                m_SpritePreview.spriteName = "popup_wings_tree_view_" + GetWingsName(wingsType, nWingsIndex);
            }
            else
            {    
                m_SpritePreview.spriteName = "popup_wings_tree_view_" + GetWingsName(wingsType, nWingsIndex);
            }
            m_SpritePreview.MakePixelPerfect();
        }
		// Requires at least four tier nodes; the one at index 3 is hidden for buff wings.
		m_WingsClassNodes[3].gameObject.SetActive(wingsType == gEnum.WINGS_TYPE.ATTACK);
    }

    /// <summary>
    /// Attack indexes 0 to 3 and other indexes 0 to 6 have names; any other index returns an empty
    /// string, which leaves the sprite name as just the prefix.
    /// </summary>
    public static string GetWingsName(gEnum.WINGS_TYPE wingsType, int nIndex)
    {
        if (wingsType == gEnum.WINGS_TYPE.ATTACK)
        {
			switch (nIndex)
			{
				case 0: return "yellow";
				case 1: return "gold";
				case 2: return "red";
				case 3: return "dark";
				default: return string.Empty;
			}
        }
        else
        {
			switch (nIndex)
			{
				case 0: return "stars";
				case 1: return "magnets";
				case 2: return "coins";
				case 3: return "powers";
				case 4: return "shields";
				case 5: return "healths";
				case 6: return "manas";
				default: return string.Empty;
			}
        }
    }


}
