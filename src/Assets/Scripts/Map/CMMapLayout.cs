/*
 * Maps the play area onto horizontal lanes in world space: the screen height is split into nine
 * equal lines, and the middle seven form the valid band where objects are placed and clamped.
 * SetMapLayout stores the camera's world rectangle and derives the valid band from it. Until it is
 * called, the getters fall back to a default 16×9 rectangle centred on the origin. Spawn, appear
 * and threshold positions are given as rates of the half screen width: 0 is the centre, 1 is the
 * right edge, and values above 1 lie off screen.
 */
using UnityEngine;

public class CMMapLayout : MonoBehaviour
{
    public static int m_nScreenHalfWidth = 8;

    static int m_nTotalSkyLineCount = 9;
    static int m_nValidSkyLineCount = 7;
    /// <summary>
    /// World rectangle the camera sees. Lane positions are computed from this rectangle, not from
    /// the valid one.
    /// </summary>
    protected static Rect m_ScreenWorldRect;

    /// <summary>
    /// Band of the seven middle lines. Only the clamp methods read it directly.
    /// </summary>
    protected static Rect m_ValidWorldRect;

    /// <summary>
    /// Stays 0 until SetMapLayout runs.
    /// </summary>
    protected static float m_fFullScreenHeight = 0.0f;

    protected static float m_fDesignMapWaveDist;

    //! ===================================================================
    public static void SetMapLayout(Rect worldScreenRect)
    {
        // Example: a height of 9 gives a valid band of 7 with y = -3.5, so one line is cut from
        // the top and one from the bottom.
        m_ScreenWorldRect = worldScreenRect;

        //! Validずれはカメラパース使用により若干ずれるため、再計算する

        m_fFullScreenHeight = worldScreenRect.width / ((float)Screen.width / Screen.height);

        // Copying first keeps x and width, so only the vertical extent changes.
        m_ValidWorldRect = m_ScreenWorldRect;
        m_ValidWorldRect.y = ((worldScreenRect.height * m_nValidSkyLineCount) / m_nTotalSkyLineCount) / -2.0f;
        m_ValidWorldRect.height = (worldScreenRect.height * m_nValidSkyLineCount) / m_nTotalSkyLineCount;
    }

    public static Rect GetScreenWorldRect()
    {
        if (m_ScreenWorldRect.width == 0.0f)
        {
            // Default rectangle is (-8, -4.5, 16, 9).
            m_ScreenWorldRect = new Rect(-m_nScreenHalfWidth, m_nTotalSkyLineCount / -2.0f, m_nScreenHalfWidth * 2, m_nTotalSkyLineCount);
        }
        return m_ScreenWorldRect;
    }

    public static Rect GetValidWorldRect()
    {
        if (m_ValidWorldRect.width == 0.0f)
        {
            // Default rectangle is (-8, -3.5, 16, 7).
            m_ValidWorldRect = new Rect(-m_nScreenHalfWidth, m_nValidSkyLineCount / -2.0f, m_nScreenHalfWidth * 2, m_nValidSkyLineCount);
        }
        return m_ValidWorldRect;
    }

    public static float GetDesignMapStartPos()
    {
        // Example: width 16 and a wave distance of 0.5 give 24.
        return GetScreenWorldRect().width + GetScreenWorldRect().width * m_fDesignMapWaveDist;
    }

    public static float GetScreenWidth()
    {
        // A constant 16; it ignores the rectangle passed to SetMapLayout.
        return (m_nScreenHalfWidth * 2);
    }

    public static float GetScreenHeight()
    {
        return m_fFullScreenHeight;
    }

    public static float GetValidHeight()
    {
        return m_nValidSkyLineCount;
    }

    public static Vector3 ClampValidWorldPos(Vector3 worldPos, float fInMargine)
    {
        if (m_ValidWorldRect.width == 0.0f)
        {
            // This only logs; the clamp still runs against the zero rectangle.
            Debug.LogError("not set size");
        }

        if (worldPos.x < m_ValidWorldRect.xMin + fInMargine)
        {
            worldPos.x = m_ValidWorldRect.xMin + fInMargine;
        }

        // The test uses <=, so the result is pushed 0.01 below the limit and lands strictly
        // inside. Example: xMax 8 and margin 1 with x = 9 give 6.99.
        if (m_ValidWorldRect.xMax - fInMargine <= worldPos.x)
        {
            //! 補正しても1回で補正しきれない場合の為に微調整
            worldPos.x = m_ValidWorldRect.xMax - 0.01f - fInMargine;
        }

        if (worldPos.y < m_ValidWorldRect.yMin + fInMargine)
        {
            worldPos.y = m_ValidWorldRect.yMin + fInMargine;
        }

        if (m_ValidWorldRect.yMax - fInMargine <= worldPos.y)
        {
            worldPos.y = m_ValidWorldRect.yMax - 0.01f - fInMargine;
        }

        return worldPos;

    }

    public static Vector3 ClampValidWorldYPos(Vector3 worldPos, float fInMargine)
    {
        if (m_ValidWorldRect.width == 0.0f)
        {
            Debug.LogError("not set size");
        }

        // Only y is clamped, against the band's own edges; x passes through unchanged.
        if (worldPos.y < m_ValidWorldRect.yMin)
        {
            worldPos.y = m_ValidWorldRect.yMin;
        }

        if (m_ValidWorldRect.yMax <= worldPos.y)
        {
            worldPos.y = m_ValidWorldRect.yMax - 0.01f;
        }

        return worldPos;

    }

    public static int GetValidLineCount()
    {
        return m_nValidSkyLineCount;
    }

    public static int GetValidLineCenter()
    {
        // Integer division: 7 / 2 = 3.
        return m_nValidSkyLineCount / 2;
    }

    public static int GetValidLineRandomIndex()
    {
        // The integer overload excludes its maximum, so the result is 0..6.
        return Random.Range(0, m_nValidSkyLineCount);
    }

    public static Vector3 GetValidLineRandomPos(float fXScreenRate)
    {
        return GetValidLineWorldPos(Random.Range(0, m_nValidSkyLineCount), fXScreenRate);
    }

    public static float GetScreenLinesHeight()
    {
        return GetScreenWorldRect().height / m_nTotalSkyLineCount;
    }

    public static float GetValidLinesHeight()
    {
        return m_nValidSkyLineCount * (GetScreenWorldRect().height / m_nTotalSkyLineCount);
    }

    public static bool IsInScreenPos(Vector2 worldPos)
    {
        return GetScreenWorldRect().Contains(worldPos);
    }

    public static bool IsInPosRateObjectCreate(float worldXPos)
    {
        Vector3 worldPos = GetValidCenterLineWorldPos(m_fPosRateObjectCreate);
        // True while the x is at or left of the threshold. With width 16, the create threshold is
        // 12, operate is 10.4, and boss is 5.76.
        return (worldXPos <= worldPos.x);
    }

    public static bool IsInPosRateObjectOperate(float worldXPos)
    {
        Vector3 worldPos = GetValidCenterLineWorldPos(m_fPosRateObjectOperate);
        return (worldXPos <= worldPos.x);
    }

    public static bool IsInPosRateScreen(float worldXPos)
    {
        return (worldXPos <= GetScreenWorldRect().xMax);
    }

    public static bool IsInPosRateBossAppear(float worldXPos)
    {
        Vector3 worldPos = GetValidCenterLineWorldPos(m_fPosRateBossAppear);
        return (worldXPos <= worldPos.x);
    }

    public static float GetAnimationTimeAdjust()
    {
        // Distance from the left screen edge to the operate line, which is width × (rate + 1) / 2
        // = 16 × 1.15 = 18.4, divided by the game's move time scale.
        return GetScreenWorldRect().width * ((m_fPosRateObjectOperate + 1.0f) / 2.0f) / CMGameMain.inst.m_fMoveTimeScale;
    }

    public static float GetPlayerAppearX()
    {
        // With width 16, match mode places the player at x = -1.6; other modes place it at x =
        // -5.2.
        if (CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH)
        {
            return m_fPosRatePlayerAppearMatch;
        }
        return m_fPosRatePlayerAppear;
    }

    public static Vector3 GetPosObjectCreate(bool bRandomLine)
    {
        if (bRandomLine)
        {
            return GetValidLineRandomPos(m_fPosRateObjectCreate);
        }
        else
        {
            return GetValidCenterLineWorldPos(m_fPosRateObjectCreate);
        }
    }

    public static Vector3 GetPosPlayerAppear(bool bRandomLine)
    {
        if (bRandomLine)
        {
            return GetValidLineRandomPos(GetPlayerAppearX());
        }
        else
        {
            return GetValidCenterLineWorldPos(GetPlayerAppearX());
        }
    }

    public static Vector3 GetPosBossAppear(bool bRandomLine)
    {
        if (bRandomLine)
        {
            return GetValidLineRandomPos(m_fPosRateBossAppear);
        }
        else
        {
            return GetValidCenterLineWorldPos(m_fPosRateBossAppear);
        }
    }

    protected static float m_fPosRateObjectCreate = 1.5f;
    protected static float m_fPosRateObjectOperate = 1.3f;

    protected static float m_fPosRateBuffCoin = 0.72f;

    protected static float m_fPosRateBossAppear = 0.72f;

    protected static float m_fPosRateMonsterAttackRangeStart = -0.3f;
    protected static float m_fPosRateMonsterAttackRangeEnd = -0.6f;

    protected static float m_fPosRatePlayerAppear = -0.65f;
    protected static float m_fPosRatePlayerAppearMatch = -0.2f;

    public static Vector3 GetPosBuffCoin()
    {
        return GetValidLineRandomPos(m_fPosRateBuffCoin);
    }

    public static float GetPosRandomMonsterAttack()
    {        
        // The float overload of Random.Range is used. With width 16, the result falls between -4.8
        // and -2.4.
        return Random.Range(GetValidWorldPos(m_fPosRateMonsterAttackRangeEnd), GetValidWorldPos(m_fPosRateMonsterAttackRangeStart));
    }

    public static Vector3 GetPosObjectCreateCenter()
    {
        return GetValidCenterLineWorldPos(m_fPosRateObjectCreate);
    }

    public static Vector3 GetPosObjectCreateByWorld(float fHeightWorldPos)
    {
        // Same x as the other create positions (12 at width 16), but y comes from the caller
        // instead of a lane.
        return new Vector3(GetScreenWorldRect().width / 2.0f * m_fPosRateObjectCreate,
            fHeightWorldPos, 0);
    }

    public static Vector3 GetPosObjectCreate(int nLineIndex)
    {
        return GetValidLineWorldPos(nLineIndex, m_fPosRateObjectCreate);
    }

    public static Vector3 GetPosObjectCreate(int nLineIndex, float fAddXDist)
    {
        return GetValidLineWorldPos(nLineIndex, m_fPosRateObjectCreate, fAddXDist);
    }

    public static Vector3 GetPosPlayerAppear(int nLineIndex)
    {
        return GetValidLineWorldPos(nLineIndex, GetPlayerAppearX());
    }

    public static Vector3 GetPosBossAppear(int nLineIndex)
    {
        return GetValidLineWorldPos(nLineIndex, m_fPosRateBossAppear);
    }

    public static Vector3 GetValidCenterLineWorldPos(float fXScreenRate)
    {
        // Middle index for both odd and even counts: 7 gives 3 + 1 - 1 = 3, and 6 gives 3 + 0 - 1
        // = 2.
        int nHeightIndex = GetValidLineCount() / 2 + (GetValidLineCount() % 2) - 1;
        return GetValidLineWorldPos(nHeightIndex, fXScreenRate);
    }

    public static float GetValidWorldPos(float fXScreenRate)
    {              
        return GetValidLineWorldPos(0, fXScreenRate).x;
    }

    public static float GetValidWidthRate(float fXPos)
    {        
        // Inverse of the x mapping. Example: x = 12 at width 16 gives 1.5.
        return fXPos / (GetScreenWorldRect().width / 2.0f);
    }

    public static float GetValidHeightRate(float fYPos)
    {
        float fValidHeight = GetScreenWorldRect().height / m_nTotalSkyLineCount * m_nValidSkyLineCount;
        // Example: a band height of 7 and y = 3 give about 0.857.
        return fYPos / (fValidHeight / 2.0f);
    }

    public static Vector3 GetValidLineWorldPos(int nHeightIndex, float fXScreenRate, float fAddXDist)
    {       
        Vector3 pos = GetValidLineWorldPos(nHeightIndex, fXScreenRate);
        pos.x += fAddXDist;

        return pos;
    }

    public static Vector3 GetValidLineWorldPos(int nHeightIndex, float fXScreenRate)
    {
        // Out-of-range indices are clamped to 0..6, so callers may pass any int.
        if (nHeightIndex < 0)
        {
            nHeightIndex = 0;
        }

        if (m_nValidSkyLineCount <= nHeightIndex)
        {
            nHeightIndex = m_nValidSkyLineCount - 1;
        }

        if (nHeightIndex < m_nValidSkyLineCount)
        {
            // Number of hidden lines; half of them sit below lane 0.
            float y = m_nTotalSkyLineCount - m_nValidSkyLineCount;
            // Each lane sits at the centre of its line. With height 9 (line height 1): index 0
            // gives 1 + 0 + 0.5 - 4.5 = -3, index 3 gives 0, and index 6 gives 3.
            return new Vector3(
                (GetScreenWorldRect().width / 2.0f) * fXScreenRate,
                ((y * GetScreenLinesHeight()) / 2.0f) + (nHeightIndex * GetScreenLinesHeight()) + (GetScreenLinesHeight() / 2.0f) - (GetScreenWorldRect().height / 2.0f),
                0);
        }

        CMLogManager.Error("index over");
        return new Vector3();
    }
}
