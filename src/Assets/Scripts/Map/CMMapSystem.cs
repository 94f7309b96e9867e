/*
 * Runs the play map: it builds the map from a prefab, cross-fades to a new map, fades the
 * background brightness and sets the background scroll speed. It also spawns and registers
 * characters, items, blocks, effects, bullets and buffs, taking each from the pool manager when
 * its pool is alive and instantiating it otherwise. Every registered object goes into a live list
 * chosen by its object type, and the range, distance, raycast and bounds queries below search
 * those lists. CreateMapSystem must run first, because it sets the static inst and InitMapSystem
 * allocates the live lists. Several queries return shared scratch buffers that the next query
 * overwrites, so read their results before making another query.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CMMapSystem : MonoBehaviour
{
/// <summary>
/// Set by CreateAllyObject when the character type is CONTROL and returned by GetPlayerObject. It
/// stays null until then, and GetPlayerObjectPos falls back to a fixed point in that case.
/// </summary>
protected   CMCharSkyPlayerObject m_ControlCharObj;

[HideInInspector] public static int m_nLayerEnemy;
[HideInInspector] public static int m_nLayerAlly;
[HideInInspector] public static int m_nLayerTerrain;
/// <summary>
/// Holds a bit mask, not a layer index: SetLayerValue stores 1 shifted left by the layer number, so
/// the roof and ground values can be OR-ed into the raycast mask used by CheckLandscapeIntersect.
/// </summary>
[HideInInspector] public static int m_nLayerLandscapeRoof;
[HideInInspector] public static int m_nLayerLandscapeGround;

    /// <summary>
    /// Parent given to InitMapSystem; each map instance and the four container objects below are
    /// created under it.
    /// </summary>
    protected   Transform m_BuildRoot;
    protected   Transform m_BuildAllyList;
    protected   Transform m_BuildEnemyList;
    protected   Transform m_BuildEffectList;
    protected   Transform m_BuildMapObjList;

    /// <summary>
    /// m_instMap is the current map. m_instOldMap keeps the previous map alive during a
    /// ChangeMapSystem cross-fade until Update destroys it.
    /// </summary>
    public      GameObject m_instMap;
    public      GameObject m_instOldMap;

//background
    protected   GameObject m_BrightTarget;
    protected   int m_nBrightStack;
    /// <summary>
    /// Direction of the running brightness fade, read each frame by Update: true fades toward 1.0
    /// and false fades toward 0.4.
    /// </summary>
    protected   bool m_bMapToBright;
    /// <summary>
    /// Last speed given to SetMapBagroundSpeed, before the CGLayout scaling factor is applied.
    /// </summary>
    protected   float m_fCurrentMapSpeed;

    /// <summary>
    /// Shared hit result written by every collider raycast below and read right after each call.
    /// </summary>
    protected   RaycastHit m_CheckHit;

//Kill Count
    protected   int m_nKilledBossCount;
    protected   int m_nKilledMonCount;
                /// <summary>
                /// Last boss code that was counted; AddKilledBossCount uses it to skip a repeat of
                /// the same code.
                /// </summary>
                gEnum.CHAR_CODE m_nKilledBossCode;

/// <summary>
/// One list per object type, indexed by the enum value cast to int. The array has 8 slots, and
/// InitMapSystem creates a list in each, so any type value of 8 or more would index past the end.
/// </summary>
[HideInInspector] protected   List<CMObject>[] m_LiveObjectListArray = new List<CMObject>[8];
                      /// <summary>
                      /// Set true when a sky player object is registered and false when a control
                      /// object is deleted.
                      /// </summary>
                      protected   bool m_bLiveInputChar = true;
                      /// <summary>
                      /// Blocks added through AddFixedMapObject. They are searched only by
                      /// FindBoundsIntersectObject when bCheckFixedMapBlock is set, and no unsuffer
                      /// filter is applied to them.
                      /// </summary>
                      protected   List<CMMapBlockObject> m_FixedMapObjectList = new List<CMMapBlockObject>();
                      /// <summary>
                      /// Live count per character group. The position in this list is the group
                      /// index handed out by AddCharLiveGroup, and entries are never removed.
                      /// </summary>
                      protected   List<int> m_CharGroupLiveCount = new List<int>();

                      /// <summary>
                      /// Times the map cross-fade. ChangeMapSystem starts it and Update reads its
                      /// elapsed rate.
                      /// </summary>
                      protected   NcRepeatTimer m_OverlapTimer = new NcRepeatTimer();

                      protected   NcRepeatTimer m_BrightTimer = new NcRepeatTimer();
                      /// <summary>
                      /// m_fBrightCurrentRate is the brightness last applied. m_fBrightLastRate is
                      /// the start point of the current fade, fixed when SetMapBright is called.
                      /// </summary>
                      protected   float m_fBrightCurrentRate = 1.0f;
                      protected   float m_fBrightLastRate = 1.0f;

                      /// <summary>
                      /// Carries the from and to scroll speeds. While it is enabled, Update feeds
                      /// its current value into SetMapBagroundSpeed each frame.
                      /// </summary>
                      protected   NcFromToTimer m_MapSpeedTimer = new NcFromToTimer();

                      /// <summary>
                      /// Ray and position reused by the raycast helpers, so that each call does not
                      /// build new ones.
                      /// </summary>
                      protected   Ray m_CheckRay = new Ray();
                      protected   Vector3 m_CheckPos = new Vector3();

                      /// <summary>
                      /// Shared result buffer of 50 slots, filled and returned by FindRangeObjects,
                      /// FindBoundsIntersectObjects and the item FindDistanceObject. Only the first
                      /// nFindCount entries belong to the current call; later slots hold objects
                      /// left from earlier calls.
                      /// </summary>
                      protected   CMObject[] m_RetFindObjs = new CMObject[50];
                      /// <summary>
                      /// Scratch array for the batch CreateEnemyObject, which can create at most as
                      /// many enemies as this array has slots.
                      /// </summary>
                      protected   CMCharObject[] m_CreateChars = new CMCharObject[10]; //MAX COUNT
                      /// <summary>
                      /// Distance-keyed result of FindDistanceObjectsWithSort. It is cleared at the
                      /// start of each call, so callers must not hold on to it.
                      /// </summary>
                      protected   System.Collections.Generic.SortedList<float, CMObject> m_RetSortObjs = new System.Collections.Generic.SortedList<float, CMObject>();

public static CMMapSystem inst;

    /// <summary>
    /// Returns the live list itself, so anything a caller adds or removes changes the registry.
    /// </summary>
    public List<CMObject> GetLiveObjectList(gEnum.OBJECT_TYPE tarObjType) { return m_LiveObjectListArray[(int)tarObjType]; }
    /// <summary>
    /// Appends without checking for duplicates.
    /// </summary>
    public void AddFixedMapObject(CMMapBlockObject addObj) { m_FixedMapObjectList.Add(addObj); }

    /// <summary>
    /// Registers an object in the live list for its type. Every Create and Register method below
    /// ends by calling this, which makes the object visible to the searches.
    /// </summary>
    protected void AddLiveObject(CMObject addObj)
    {
        // Bullet and buff types are skipped here and in DeleteLiveObject, so no search method ever
        // returns them.
        if (addObj.GetObjectType() == gEnum.OBJECT_TYPE.BULLET_CHAR || addObj.GetObjectType() == gEnum.OBJECT_TYPE.BULLET_BUFF) { return; }

        // Any sky player object sets the flag, while DeleteLiveObject clears it based on
        // IsControlObject instead.
        if (addObj is CMCharSkyPlayerObject)
        {
            m_bLiveInputChar = true;
        }
        m_LiveObjectListArray[(int)addObj.GetObjectType()].Add(addObj);
    }

    public void DeleteLiveObject(CMObject delObj) 
    {
        if (delObj.GetObjectType() == gEnum.OBJECT_TYPE.BULLET_CHAR || delObj.GetObjectType() == gEnum.OBJECT_TYPE.BULLET_BUFF) { return; }

        if (delObj.IsControlObject())
        {
            m_bLiveInputChar = false;
        }
        // List.Remove drops the first matching entry and does nothing if the object is not
        // registered.
        GetLiveObjectList(delObj.GetObjectType()).Remove(delObj);
    }

    /// <summary>
    /// Counts the boss objects still in the enemy list. During a BOSS wave it also adds the wave's
    /// remaining map event objects; for example, 1 live boss plus 2 remaining event objects gives
    /// 3.
    /// </summary>
    public int GetLiveBossCount()
    {
        int nCount = 0;
        List<CMObject> liveObjList = inst.GetLiveObjectList(gEnum.OBJECT_TYPE.CHAR_ENEMY);
        foreach (CMObject liveObj in liveObjList)
        {
            if (liveObj is CMCharSkyBossObject)
            {
                nCount++;
            }
        }
        if (CMStageManager.inst.GetCurrentWaveInfo().m_WaveType == CMMapWaveInfo.WAVE_TYPE.BOSS)
        {
            nCount += CMStageManager.inst.GetCurrentWaveMapEventsRemainObjectCount();
        }
        return nCount;
    }

    /// <summary>
    /// Counts live enemies whose m_bStageMon flag is false. Each entry in the enemy list is cast to
    /// CMCharObject, so only characters are expected in that list.
    /// </summary>
    public int GetLiveEnemyCount()
    {
        int nCount = 0;
        List<CMObject> liveObjList = inst.GetLiveObjectList(gEnum.OBJECT_TYPE.CHAR_ENEMY);
        foreach (CMObject liveObj in liveObjList)
        {
            if (!(liveObj as CMCharObject).m_bStageMon) { nCount++; }
        }
        return nCount;
    }

    public bool IsLiveInputChar() { return m_bLiveInputChar; }

    /// <summary>
    /// A repeat of the same code right after itself is not counted again. For example, kills with
    /// codes A, A gives 1, and A, B, A gives 3.
    /// </summary>
    public void AddKilledBossCount(gEnum.CHAR_CODE bossCode)
    { 
        if (m_nKilledBossCode == bossCode) { return; }
        m_nKilledBossCode = bossCode;
        m_nKilledBossCount += 1;
    }

    public int GetKilledBossCount() { return m_nKilledBossCount; }

    public void AddKilledMonCount() { m_nKilledMonCount += 1; }
    public int GetKilledMonCount() { return m_nKilledMonCount; }
    /// <summary>
    /// Adds the component to GameRoot and stores it in the static inst before initializing it. The
    /// map prefab becomes the first map, and GameRoot also becomes the build root.
    /// </summary>
    public static CMMapSystem CreateMapSystem(Transform GameRoot, GameObject mapPrefab)
    {
        inst = (CMMapSystem)NgObject.CreateComponent(GameRoot, typeof(CMMapSystem));

        inst.InitMapSystem(GameRoot, mapPrefab);
        return inst;
    }

    /// <summary>
    /// Order matters: the live lists must exist before anything is registered, and the layer masks
    /// must be set before any landscape check. CreateMap is called with false, so CMMapRenderer is
    /// not initialized here.
    /// </summary>
    public void InitMapSystem(Transform buildRoot, GameObject mapPrefab)
    {
        m_BuildRoot = buildRoot;
        
        // Fills all 8 slots, so GetLiveObjectList does not return null after initialization.
        for (int i = 0; i < m_LiveObjectListArray.Length; i++) { m_LiveObjectListArray[i] = new List<CMObject>(); }

        SetLayerValue();

        CreateMap(mapPrefab, false);

        // Containers for spawned objects: uses of m_BuildAllyList, m_BuildMapObjList and
        // m_BuildEffectList below depend on these being created here.
        m_BuildAllyList = NgObject.CreateGameObject(m_BuildRoot, "AllyList").transform;
        m_BuildEnemyList = NgObject.CreateGameObject(m_BuildRoot, "EnemyList").transform;
        m_BuildEffectList = NgObject.CreateGameObject(m_BuildRoot, "EffectList").transform;
        m_BuildMapObjList = NgObject.CreateGameObject(m_BuildRoot, "MapObjList").transform;
    }

    /// <summary>
    /// Starts a cross-fade to a new map. If an older fade still holds a previous map, that map is
    /// destroyed first. The current map then becomes the old one, the new map is built, and Update
    /// fades between them over fChangeTime seconds.
    /// </summary>
    public void ChangeMapSystem(GameObject mapPrefab, float fChangeTime)
    {
        if (m_instOldMap != null) { DestroyObject(m_instOldMap); }
        m_instOldMap = m_instMap;
        CreateMap(mapPrefab, false);
        m_OverlapTimer.SetRelTimer(fChangeTime);
    }

	protected void SetLayerValue()
	{
        // Both values are bit masks built from the named physics layers and are used by the
        // landscape raycasts.
        m_nLayerLandscapeRoof = 1 << LayerMask.NameToLayer("landscapeRoof");
        m_nLayerLandscapeGround = 1 << LayerMask.NameToLayer("landscapeGround");
	}

    /// <summary>
    /// Instantiates the map prefab under the build root and prepares it. The Collisions child is
    /// moved to z 0, attached prefabs are updated, the marker children are removed, and then the
    /// map size is read.
    /// </summary>
    protected void CreateMap(GameObject mapPrefab, bool bInitMapRederer)
    {
        m_instMap = NgObject.CreateGameObject(m_BuildRoot, mapPrefab);

        Transform tCollisions = m_instMap.transform.FindChild("Collisions");
        if (tCollisions != null)
        {
            // Only z is changed; the x and y of the Collisions child stay as placed in the prefab.
            Vector3 pos = tCollisions.position;
            pos.z = 0.0f;
            tCollisions.position = pos;
        }

        // Each NcAttachPrefab in the new map is asked to update immediately, before the marker
        // children below are deleted.
        NcAttachPrefab[] attachPrefabs = m_instMap.GetComponentsInChildren<NcAttachPrefab>();
        foreach (NcAttachPrefab attachPrefab in attachPrefabs)
        {
            attachPrefab.UpdateImmediately();
        }

        //PosItem, PosAlly, PosEnemy - Delete
        Transform findTrans;
        // DestroyImmediate removes the PosItem, PosAlly and PosEnemy markers in this same frame,
        // so later lookups on the map cannot find them; Destroy would only remove them at the end
        // of the frame.
        findTrans = NgObject.FindTransform(m_instMap.transform, "PosItem");
        if (findTrans != null) { DestroyImmediate(findTrans.gameObject); }
        findTrans = NgObject.FindTransform(m_instMap.transform, "PosAlly");
        if (findTrans != null) { DestroyImmediate(findTrans.gameObject); }
        findTrans = NgObject.FindTransform(m_instMap.transform, "PosEnemy");
        if (findTrans != null) { DestroyImmediate(findTrans.gameObject); }

        // CalMapSize needs a direct child named MapRect in the prefab, because it reads
        // .gameObject from the FindChild result without a null check.
        CalMapSize();

        if (bInitMapRederer)
        {
            CMMapRenderer.inst.InitMapRenderer(m_instMap);
        }
    }

    /// <summary>
    /// Reads the playable world rectangle from the MapRect child's position and world scale,
    /// treating the scale as its size. x is position.x minus half the width, and y works out to
    /// position.y minus half the height. For example, position (0, 1) and scale (20, 10) give x
    /// -10, y -4, width 20, height 10. The marker is then destroyed and the rectangle is passed to
    /// CMMapLayout.
    /// </summary>
    private void CalMapSize()
    {
        //MapRect
        GameObject goMapRect = m_instMap.transform.FindChild("MapRect").gameObject;
        Transform tMapRect = goMapRect.transform;
        Rect validWorldRect = new Rect(tMapRect.position.x - tMapRect.lossyScale.x / 2.0f, -(tMapRect.lossyScale.y / 2.0f - tMapRect.position.y), tMapRect.lossyScale.x, tMapRect.lossyScale.y);
        Debug.Log("m_WorldValidRect = " + validWorldRect);

        DestroyImmediate(goMapRect);

        CMMapLayout.SetMapLayout(validWorldRect);
    }

    /// <summary>
    /// Sets scroll speed on the current map's NcUvAnimation components that are named gback,
    /// gfront, front or back; animations with other names keep their speed. The stored speed is the
    /// raw value. The applied speed is first multiplied by CGLayout.m_fBackgroundSpeed, then gback
    /// and gfront get 4 times it, front half of it and back a quarter of it. For example, speed 1
    /// with factor 2 gives 8, 8, 1 and 0.5.
    /// </summary>
    public void SetMapBagroundSpeed(float fSpeed)
    {
        NcUvAnimation[] arrAnim;
        // Only m_instMap is searched, so during a cross-fade the old map keeps its scroll speed.
        arrAnim = m_instMap.GetComponentsInChildren<NcUvAnimation>();

        m_fCurrentMapSpeed = fSpeed;
        fSpeed *= CGLayout.m_fBackgroundSpeed;
        for (int i = 0; i < arrAnim.Length; i++)
        {

            if (arrAnim[i].name == "gback")
            {
                arrAnim[i].m_fScrollSpeedX = fSpeed * 4;
                continue;
            }
            if (arrAnim[i].name == "gfront")
            {
                arrAnim[i].m_fScrollSpeedX = fSpeed * 4;
                continue;
            }
            if (arrAnim[i].name == "front")
            {
                arrAnim[i].m_fScrollSpeedX = fSpeed / 2;
                continue;
            }
            if (arrAnim[i].name == "back")
            {
                arrAnim[i].m_fScrollSpeedX = fSpeed / 4;
                continue;
            }
        }
    }

    /// <summary>
    /// Starts the from-to timer and applies its current value at once; after that, Update keeps
    /// applying the timer's value while it is enabled.
    /// </summary>
    public void SetMapBagroundSpeed(float fTime, float fFromSpeed, float fToSpeed)
    {
        m_MapSpeedTimer.StartRelayTimer(fTime, fFromSpeed, fToSpeed);
        SetMapBagroundSpeed(m_MapSpeedTimer.GetElapsedValue());
    }

    /// <summary>
    /// Starts a 0.4 second fade of the map's background object, toward full brightness 1.0 or
    /// toward the dim level 0.4. The start point is the current rate held inside that range. For
    /// example, a current rate of 0.7 darkens from 0.7 to 0.4, while a current rate below 0.4
    /// brightens from 0.4.
    /// </summary>
    public void SetMapBright(bool bToBright)
    {
        m_bMapToBright = bToBright;

        m_BrightTimer.SetRelTimer(0.4f);
        // Expects a transform named background somewhere under the current map; Update applies the
        // brightness to this object.
        m_BrightTarget = NgObject.FindTransform(m_instMap.transform, "background").gameObject;

        float rate = 0.4f;
        if (bToBright)
        {
            m_fBrightLastRate = Mathf.Max(m_fBrightCurrentRate, rate);
        }
        else
        {
            m_fBrightLastRate = Mathf.Min(m_fBrightCurrentRate, 1.0f);
        }
    }
    
    /// <summary>
    /// Advances three independent effects each frame: the map cross-fade, the brightness fade and
    /// the background speed ramp.
    /// </summary>
    void Update()
    {
        if (m_instOldMap != null && m_OverlapTimer != null && m_OverlapTimer.IsEnable())
        {
            // The code treats a false return from UpdateTimer as still running and a true return
            // as finished.
            if (m_OverlapTimer.UpdateTimer() == false)
            {
                // The new map's alpha follows the elapsed rate and the old map gets the rest. For
                // example, rate 0.25 gives the new map 0.25 and the old map 0.75.
                float fAlpha = m_OverlapTimer.GetElapsedRate();
                CGUtil.SetMeshAlpha(m_instMap, fAlpha);
                CGUtil.SetMeshAlpha(m_instOldMap, 1.0f - fAlpha);
            }
            else
            {
                CGUtil.SetMeshAlpha(m_instMap, 1.0f);
                // DestroyObject destroys the old map at the end of the frame. After that, the
                // Unity null check on m_instOldMap fails, so this block stops running.
                DestroyObject(m_instOldMap);
            }
        }

        if (m_BrightTimer != null && m_BrightTimer.IsEnable())
        {
            // The dim level, matching the 0.4 used in SetMapBright.
            float rate = 0.4f;

            if (m_BrightTimer.UpdateTimer() == false)
            {
                float fRate = m_BrightTimer.GetElapsedRate();
                if (m_bMapToBright)
                {
                    // Clamp01 keeps the result between the start rate and the target if the
                    // elapsed rate goes past 1.
                    m_fBrightCurrentRate = Mathf.Lerp(m_fBrightLastRate, 1.0f, Mathf.Clamp01(fRate));
                }
                else
                {
                    m_fBrightCurrentRate = Mathf.Lerp(m_fBrightLastRate, rate, Mathf.Clamp01(fRate));
                }
                CGUtil.SetMeshBright(m_BrightTarget, m_fBrightCurrentRate);
            }
            else
            {
                // When the timer ends, the brightness snaps to the exact target, 1.0 or 0.4.
                m_fBrightCurrentRate = (m_bMapToBright) ? 1.0f : rate;
                CGUtil.SetMeshBright(m_BrightTarget, m_fBrightCurrentRate);
            }
        }

        if (m_MapSpeedTimer.IsEnable())
        {
            SetMapBagroundSpeed(m_MapSpeedTimer.GetElapsedValue());
        }
    }

    /// <summary>
    /// Appends a live count and returns its index, which the caller keeps as the group index. For
    /// example, the first call with 3 returns index 0 holding 3.
    /// </summary>
    public int AddCharLiveGroup(int nElementCount)
    {
        m_CharGroupLiveCount.Add(nElementCount);
        return m_CharGroupLiveCount.Count - 1;
    }
    /// <summary>
    /// Increments the count and returns the new value. The index must come from AddCharLiveGroup,
    /// because there is no range check.
    /// </summary>
    public int AddCharLiveGroupElement(int nGroupIndex)
    {
        m_CharGroupLiveCount[nGroupIndex]++;
        return m_CharGroupLiveCount[nGroupIndex];
    }
    /// <summary>
    /// Decrements the count and returns the new value, so callers can see when a group reaches 0.
    /// For example, a group of 3 returns 2, 1, then 0.
    /// </summary>
    public int DeleteCharLiveGroupElement(int nGroupIndex)
    {
        m_CharGroupLiveCount[nGroupIndex]--;
        return m_CharGroupLiveCount[nGroupIndex];
    }

    /// <summary>
    /// Does nothing when curveAnimation is null. Otherwise it logs an error, clears any
    /// NcCurveAnimation already on the instance (adding one if missing), and copies over the given
    /// curve infos and delay time. The copied component is left disabled with auto destruct off.
    /// </summary>
    void ResetObjectAnimation(GameObject instObject, NcCurveAnimation curveAnimation)
    {
        if(curveAnimation != null)
        {
            Debug.LogError("용도 모름, 사용한 오젝 확인용망");
        }
        else
        {
            return;
        }

        // A pooled instance may still carry curves from its last use, so they are cleared before
        // the new ones are copied in.
        NcCurveAnimation addCurve = instObject.GetComponent<NcCurveAnimation>();
        if (addCurve != null)
        {
            addCurve.ClearAllCurveInfo();
        }
        if (curveAnimation)
        {
            if (addCurve == null)
            {
                addCurve = instObject.AddComponent<NcCurveAnimation>();
            }
            for (int i = 0; i < curveAnimation.GetCurveInfoCount(); ++i)
            {
                addCurve.AddCurveInfo(curveAnimation.GetCurveInfo(i));
            }
            addCurve.m_fDelayTime = curveAnimation.m_fDelayTime;
            addCurve.m_bAutoDestruct = false;
            addCurve.enabled = false;
        }
    }

    /// <summary>
    /// Looks up the prefab for the code and takes an instance from its pool when that pool is
    /// alive, clearing any curve infos left on it. Otherwise it instantiates a new one. In both
    /// cases the object is activated recursively before it is returned.
    /// </summary>
    public CMCharObject GetPoolCharObject(gEnum.CHAR_CODE charCode)
    {
        CMCharObject charByPrefab = CMPrefabManager.inst.GetCharInfo(charCode);
        CMCharObject charObj;
        if (CMPoolManager.inst.IsLifeObjectPool(charByPrefab))
        {
            charObj = CMPoolManager.inst.GetObjectPool(charByPrefab) as CMCharObject;
            NcCurveAnimation ncCurve = charObj.GetComponent<NcCurveAnimation>();
            if (ncCurve != null)
            {
                ncCurve.ClearAllCurveInfo();
            }
        }
        else
        {
            // Characters created outside the pool are placed under the AllyList container whatever
            // side they will play on.
            charObj = NgObject.CreateGameObject(m_BuildAllyList, charByPrefab.gameObject).GetComponent<CMCharObject>();
        }
        NgObject.SetActiveRecursively(charObj.gameObject, true);

        return charObj;
    }

    /// <summary>
    /// Same pool-or-create path for map blocks, with new ones placed under MapObjList. Unlike the
    /// character and item versions, curve infos are not cleared here.
    /// </summary>
    public CMMapObject GetPoolMapBlockObject(gEnum.MAPBLOCK_CODE blockCode)
    {
        CMMapObject mapObjByPrefab = CMPrefabManager.inst.GetMapBlockInfo(blockCode);
        CMMapObject mapObj;
        if (CMPoolManager.inst.IsLifeObjectPool(mapObjByPrefab))
        {
            mapObj = CMPoolManager.inst.GetObjectPool(mapObjByPrefab) as CMMapObject;
        }
        else
        {
            mapObj = NgObject.CreateGameObject(m_BuildMapObjList, mapObjByPrefab.gameObject).GetComponent<CMMapObject>();
        }
        NgObject.SetActiveRecursively(mapObj.gameObject, true);
        return mapObj;
    }

    /// <summary>
    /// Item version of the pool-or-create path. Like GetPoolCharObject, it clears leftover curve
    /// infos on pooled instances.
    /// </summary>
    public CMMapItemObject GetPoolMapItemObject(gEnum.MAPITEM_CODE itemCode)
    {
        CMMapItemObject mapItemObjByPrefab = CMPrefabManager.inst.GetMapItemInfo(itemCode);
        CMMapItemObject mapObj;
        if (CMPoolManager.inst.IsLifeObjectPool(mapItemObjByPrefab))
        {
            mapObj = CMPoolManager.inst.GetObjectPool(mapItemObjByPrefab) as CMMapItemObject;

            NcCurveAnimation ncCurve = mapObj.GetComponent<NcCurveAnimation>();
            if (ncCurve != null)
            {
                ncCurve.ClearAllCurveInfo();
            }
        }
        else
        {
            mapObj = NgObject.CreateGameObject(m_BuildMapObjList, mapItemObjByPrefab.gameObject).GetComponent<CMMapItemObject>();
        }
        NgObject.SetActiveRecursively(mapObj.gameObject, true);
        return mapObj;
    }

    /// <summary>
    /// Effect version of the pool-or-create path. Map effects come from the prefab manager's effect
    /// table but use the same MapObjList container as blocks.
    /// </summary>
    public CMMapObject GetPoolMapEffectObject(gEnum.MAPEFFECT_CODE effectCode)
    {
        CMMapObject mapObjByPrefab = CMPrefabManager.inst.GetMapEffectInfo(effectCode);
        CMMapObject mapObj;
        if (CMPoolManager.inst.IsLifeObjectPool(mapObjByPrefab))
        {
            mapObj = CMPoolManager.inst.GetObjectPool(mapObjByPrefab) as CMMapObject;
        }
        else
        {
            mapObj = NgObject.CreateGameObject(m_BuildMapObjList, mapObjByPrefab.gameObject).GetComponent<CMMapObject>();
        }
        NgObject.SetActiveRecursively(mapObj.gameObject, true);
        return mapObj;
    }

    public CMCharObject CreateAllyObject(bool bMyChar, Transform basePos, gEnum.CHAR_CODE charCode, gEnum.CHAR_TYPE charType, CMMatchPlayerInfo matchPlayerInfo, CMNetServerPlayer matchPlayerSession)
    {
        // A null basePos gives the origin and direction 1.0. Otherwise the transform's position is
        // used, and its local Y euler angle becomes the direction; for example, a marker turned
        // 180 degrees gives 180.
        return CreateAllyObject(bMyChar, basePos != null ? basePos.position : Vector3.zero, basePos != null ? basePos.localEulerAngles.y : 1.0f, charCode, charType, matchPlayerInfo, matchPlayerSession);
    }
    /// <summary>
    /// The order is fixed: take the object, run OnInitMatch, record it as the control character if
    /// requested, initialize it as player or ally, register it, then run OnInitPlayer. When
    /// matchPlayerInfo is set or the type is CONTROL, the prefab must be a CMCharSkyPlayerObject or
    /// the casts throw.
    /// </summary>
    public CMCharObject CreateAllyObject(bool bMyChar, Vector3 pos, float fDirect, gEnum.CHAR_CODE charCode, gEnum.CHAR_TYPE charType, CMMatchPlayerInfo matchPlayerInfo, CMNetServerPlayer matchPlayerSession)
    {
        CMCharObject charObj = GetPoolCharObject(charCode);

        if(matchPlayerInfo != null) { matchPlayerInfo.OnInitMatch((CMCharSkyPlayerObject)charObj, matchPlayerSession); }

        if (charType == gEnum.CHAR_TYPE.CONTROL)
        {
            m_ControlCharObj = (CMCharSkyPlayerObject)charObj;
        }

        charObj.InitCharObject(pos, fDirect, bMyChar ? gEnum.OBJECT_TYPE.CHAR_PLAYER : gEnum.OBJECT_TYPE.CHAR_ALLY, charType, CMObjectFsm.MOVE_TYPE.NONE, -1, null);
        AddLiveObject(charObj);

        if(matchPlayerInfo != null) { matchPlayerInfo.OnInitPlayer((CMCharSkyPlayerObject)charObj, matchPlayerSession); }

        // Input movement is bound only when the new object is the current control object, which is
        // the case right after a CONTROL spawn.
        if (charObj == inst.GetPlayerObject())
        {
            CMInputManager.inst.SetInputMoveSky(inst.GetPlayerObject() as CMCharSkyObject);
        }
        return charObj;
    }
    /// <summary>
    /// Converts the character code to its wings code, takes that object from the pool, and
    /// initializes it as an ally with no group. The prefab for the converted code must be a
    /// CMCharSkyWingsObject for the cast to succeed.
    /// </summary>
    public CMCharSkyWingsObject CreateWingsObject(CMDataWingsNode wingsNode, int nCharLevel, Vector3 pos, float fDirect, gEnum.CHAR_CODE charCode, gEnum.CHAR_TYPE charType)
    {
        gEnum.CHAR_CODE _charCode = CMGameData.ConvertToWingsCode(charCode);
        CMCharSkyWingsObject charObj = (CMCharSkyWingsObject)GetPoolCharObject(_charCode);

        charObj.InitWingsObject(wingsNode, nCharLevel, pos, fDirect, gEnum.OBJECT_TYPE.CHAR_ALLY, charType, CMObjectFsm.MOVE_TYPE.NONE, -1, null);
        AddLiveObject(charObj);

        // Input is bound here only if the wings object is itself the current control object.
        if (charObj == inst.GetPlayerObject())
        {
            CMInputManager.inst.SetInputMoveSky(inst.GetPlayerObject() as CMCharSkyObject);
        }
        return charObj;
    }

    public CMCharSkyPlayerObject GetPlayerObject()
    {
        return m_ControlCharObj;
    }

    /// <summary>
    /// Without a control character this returns (-100, 0, 0).
    /// </summary>
    public Vector3 GetPlayerObjectPos()
    {
        CMCharObject playerChar = inst.GetPlayerObject();
        if(playerChar != null) { return playerChar.transform.position; }
        return Vector3.left * 100.0f; 
    }

    /// <summary>
    /// Registers an enemy that already exists in the scene, initializing it at its own position
    /// with direction -1 and the given group, then applying stage attributes with no extra
    /// attribute data.
    /// </summary>
    public CMCharObject RegisterEnemyObject(CMCharObject newObj, int nCharGroupIndex)
    {
        newObj.InitCharObject(newObj.transform.position, -1.0f, gEnum.OBJECT_TYPE.CHAR_ENEMY, gEnum.CHAR_TYPE.ENEMY, CMObjectFsm.MOVE_TYPE.NONE, nCharGroupIndex, null);

        CMStageManager.inst.SetInitAddAttr(newObj, null);

        AddLiveObject(newObj);
        return newObj;
    }

    /// <summary>
    /// Single enemy spawn. The curve animation is copied onto the object before InitCharObject
    /// runs, and stage attributes are applied before the object is registered.
    /// </summary>
    public CMCharObject CreateEnemyObject(Vector3 startPos, gEnum.CHAR_CODE charCode, int nCharGroupIndex, NcCurveAnimation curveAnimation)
    {
        CMCharObject charObj = GetPoolCharObject(charCode);
        ResetObjectAnimation(charObj.gameObject, curveAnimation);
        charObj.InitCharObject(startPos, -1.0f, gEnum.OBJECT_TYPE.CHAR_ENEMY, gEnum.CHAR_TYPE.ENEMY, CMObjectFsm.MOVE_TYPE.NONE, nCharGroupIndex, null);

        CMStageManager.inst.SetInitAddAttr(charObj, null);

        AddLiveObject(charObj);
        return charObj;
    }

    /// <summary>
    /// Spawns one enemy for each group position of monEvent around basePos. A live group is created
    /// only when there is more than one position, so a single spawn gets group -1. For example, 3
    /// positions give a group of 3 and create 3 enemies. With more positions than m_CreateChars has
    /// slots (10), an error is logged and only the first 10 are created. The return value is the
    /// number created.
    /// </summary>
    public int CreateEnemyObject(Transform basePos, gEnum.CHAR_CODE charCode, CMMapMonEvent monEvent, bool bStageMon)
    {
        Vector3[] posArr = monEvent.GetGroupElementPositions(basePos);
        int nCharGroupIndex = posArr.Length > 1 ? AddCharLiveGroup(posArr.Length) : -1;
        int nCreateCount = Mathf.Min(m_CreateChars.Length, posArr.Length);

        if (m_CreateChars.Length < posArr.Length)
        {
            Debug.LogError("CreateEnemyObject - Buff over");
        }

        for (int i = 0; i < nCreateCount; ++i)
        {
            CMCharObject charObj = GetPoolCharObject(charCode);
            charObj.InitCharObject(posArr[i], -1.0f, gEnum.OBJECT_TYPE.CHAR_ENEMY, gEnum.CHAR_TYPE.ENEMY, CMObjectFsm.MOVE_TYPE.NONE, nCharGroupIndex, monEvent);

            // The stage monster flag is set after InitCharObject, and GetLiveEnemyCount reads it
            // to leave these enemies out.
            charObj.m_bStageMon = bStageMon;

            AddLiveObject(charObj);
            m_CreateChars[i] = charObj;
        }

        // The shared array is passed together with nCreateCount; slots past that count still hold
        // enemies from earlier batches.
        CMStageManager.inst.SetInitAddAttr(m_CreateChars, nCreateCount, monEvent.m_ObjectAttr);

        return nCreateCount;
    }

    /// <summary>
    /// Spawns a summoned enemy of type SUMMON, with the integer direction converted to float.
    /// monEvent is used only for its attribute data and is not passed to InitCharObject.
    /// </summary>
    public CMCharObject CreateSummonChildObject(Vector3 startPos, int nDirect, gEnum.CHAR_CODE childCharCode, int nCharGroupIndex, CMMapMonEvent monEvent)
    {
        CMCharObject charObj = GetPoolCharObject(childCharCode);
        charObj.InitCharObject(startPos, nDirect, gEnum.OBJECT_TYPE.CHAR_ENEMY, gEnum.CHAR_TYPE.SUMMON, CMObjectFsm.MOVE_TYPE.NONE, nCharGroupIndex, null);

        CMStageManager.inst.SetInitAddAttr(charObj, monEvent == null ? null : monEvent.m_ObjectAttr);

        AddLiveObject(charObj);
        return charObj;
    }

    /// <summary>
    /// Registers a block that already exists in the scene, using its own position and block code,
    /// with 0 as the block index.
    /// </summary>
    public CMMapBlockObject RegisterMapBlockObject(CMMapBlockObject blockCom)
    {
        blockCom.InitMapBlockObject(blockCom.transform.position, blockCom.m_BlockCode, 0.0f);

        CMStageManager.inst.SetInitAddAttr(blockCom, null);

        AddLiveObject(blockCom);

        return blockCom;
    }

    /// <summary>
    /// Spawns a block from the pool at startPos. Any given curve animation is copied onto it before
    /// it is initialized and registered.
    /// </summary>
    public CMMapBlockObject CreateMapBlockObject(Vector3 startPos, gEnum.MAPBLOCK_CODE blockCode, int nMapBlockIndex = 0, NcCurveAnimation curveAnimation = null)
    {
        CMMapObject mapObj = GetPoolMapBlockObject(blockCode);
        CMMapBlockObject blockObj = mapObj as CMMapBlockObject;
        ResetObjectAnimation(blockObj.gameObject, curveAnimation);
        blockObj.InitMapBlockObject(startPos, blockCode, nMapBlockIndex);

        CMStageManager.inst.SetInitAddAttr(blockObj, null);

        AddLiveObject(blockObj);
        return blockObj;
    }

    /// <summary>
    /// Spawns a block at the map event's create position. If the block has its own
    /// NcCurveAnimation, the curve is reset and its elapsed time is moved forward within twice the
    /// curve duration. The offset comes from the event's random value when the event provides one,
    /// and from Random.Range otherwise. For example, a duration of 1.5 with a random value of 0.5
    /// starts the curve 1.5 seconds in.
    /// </summary>
    public CMMapBlockObject CreateMapBlockObject(CMMapEvent mapEvent, gEnum.MAPBLOCK_CODE blockCode, int nMapBlockIndex = 0)
    {
        CMMapObject mapObj = GetPoolMapBlockObject(blockCode);
        CMMapBlockObject blockObj = mapObj as CMMapBlockObject;
        NcCurveAnimation curve = blockObj.GetComponent<NcCurveAnimation>();

        blockObj.InitMapBlockObject(mapEvent.GetCreatePos(), blockCode, nMapBlockIndex);

        CMStageManager.inst.SetInitAddAttr(blockObj, null);

        AddLiveObject(blockObj);

        if (curve)
        {
            curve.ResetPosition();
            curve.ResetAnimation();

            //랜덤값 기획자 선택사항
            if (mapEvent && mapEvent.IsRandomValue())
            {
                curve.AdjustfElapsedTime(mapEvent.GetRandomValue() * curve.m_fDurationTime * 2.0f);
            }
            else
            {
                curve.AdjustfElapsedTime(UnityEngine.Random.Range(0.0f, curve.m_fDurationTime * 2.0f));
            }
        }

        return blockObj;
    }

    /// <summary>
    /// Registers an effect that already exists in the scene, using its own position and effect
    /// code, with 0.0 as the third init argument.
    /// </summary>
    public CMMapEffectObject RegisterMapEffectObject(CMMapEffectObject effectCom)
    {
        effectCom.InitMapEffectObject(effectCom.transform.position, effectCom.m_EffectCode, 0.0f);

        CMStageManager.inst.SetInitAddAttr(effectCom, null);

        AddLiveObject(effectCom);
        return effectCom;
    }

    /// <summary>
    /// Registers an item character that already exists in the scene, at its own position and with
    /// the given drop code.
    /// </summary>
    public CMMapItemCharObject RegisterMapItemCharObject(CMMapItemCharObject mapItemCharCom, gEnum.DROPITEM_CODE itemCode)
    {
        mapItemCharCom.InitItemCharObject(mapItemCharCom.transform.position, itemCode);

        CMStageManager.inst.SetInitAddAttr(mapItemCharCom, null);

        AddLiveObject(mapItemCharCom);

        return mapItemCharCom;
    }

    /// <summary>
    /// Skipped entirely when the current game mode disables item drops; nothing is returned in
    /// either case.
    /// </summary>
    public void CreateMapItemCharObject(Vector3 startPos, gEnum.DROPITEM_CODE itemCode = gEnum.DROPITEM_CODE.NONE, NcCurveAnimation curveAnimation = null)
    {
        if (CMApp.inst.GetCurrentGameModeInfo().m_Drop_Item == false) { return; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.CHARITEM);
        CMMapItemCharObject itemCharObj = itemObj as CMMapItemCharObject;
        ResetObjectAnimation(itemCharObj.gameObject, curveAnimation);
        itemCharObj.InitItemCharObject(startPos, itemCode);

        CMStageManager.inst.SetInitAddAttr(itemCharObj, null);

        AddLiveObject(itemCharObj);
    }

    /// <summary>
    /// Registers a money item that already exists in the scene, reusing the money value the object
    /// already holds.
    /// </summary>
    public CMMapItemMoneyObject RegisterMapItemMoneyObject(CMMapItemMoneyObject mapItemMoneyCom, bool bDropDirect)
    {
        mapItemMoneyCom.InitItemMoneyObject(mapItemMoneyCom.transform.position, bDropDirect, mapItemMoneyCom.GetMoney());

        CMStageManager.inst.SetInitAddAttr(mapItemMoneyCom, null);

        AddLiveObject(mapItemMoneyCom);

        return mapItemMoneyCom;
    }

    /// <summary>
    /// Returns null when the amount is not positive or the game mode disables coin drops; otherwise
    /// it returns the spawned object.
    /// </summary>
    public CMMapItemMoneyObject CreateMapItemMoneyObject(Vector3 startPos, bool bDropDirect, int nMoney, NcCurveAnimation curveAnimation = null)
    {
        if (nMoney <= 0) { return null; }
        if (CMApp.inst.GetCurrentGameModeInfo().m_Drop_Coin == false) { return null; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.MONEY);
        CMMapItemMoneyObject itemMoneyObj = itemObj as CMMapItemMoneyObject;
        ResetObjectAnimation(itemMoneyObj.gameObject, curveAnimation);
        itemMoneyObj.InitItemMoneyObject(startPos, bDropDirect, nMoney);

        CMStageManager.inst.SetInitAddAttr(itemMoneyObj, null);

        AddLiveObject(itemMoneyObj);
        return itemMoneyObj;
    }

    public CMMapItemPointObject RegisterMapItemPointObject(CMMapItemPointObject mapItemPointCom, bool bDropDirect, int nPointLevel, int nOriPoint)
    {
        // A positive level with no positive point value gets 5 points per level; for example,
        // level 3 gives 15.
        if (0 < nPointLevel && nOriPoint <= 0) { nOriPoint = nPointLevel * 5; }
        mapItemPointCom.InitItemPointObject(mapItemPointCom.transform.position, bDropDirect, nPointLevel, nOriPoint);

        CMStageManager.inst.SetInitAddAttr(mapItemPointCom, null);

        AddLiveObject(mapItemPointCom);

        return mapItemPointCom;
    }

    /// <summary>
    /// Skipped when nPoint is not positive. When the mode disables star point drops, it still
    /// spawns if bEventDrop is true.
    /// </summary>
    public void CreateMapItemStarPointObject(Vector3 startPos, bool bDropDirect, int nPointLevel, int nPoint, bool bEventDrop = false, NcCurveAnimation curveAnimation = null)
    {
        if (nPoint <= 0) { return; }
        if (CMApp.inst.GetCurrentGameModeInfo().m_Drop_StarPoint == false && bEventDrop == false) { return; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.POINT);
        CMMapItemPointObject itemPointObj = itemObj as CMMapItemPointObject;
        ResetObjectAnimation(itemPointObj.gameObject, curveAnimation);
        itemPointObj.InitItemPointObject(startPos, bDropDirect, nPointLevel, nPoint);

        CMStageManager.inst.SetInitAddAttr(itemPointObj, null);

        AddLiveObject(itemPointObj);
    }

    /// <summary>
    /// Spawns only when the game mode enables the monster combo system.
    /// </summary>
    public void CreateMapItemKillPointObject(Vector3 startPos, bool bDropDirect, int nPoint, NcCurveAnimation curveAnimation)
    { 
        if (CMApp.inst.GetCurrentGameModeInfo().m_System_MonsterCombo == false) { return; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.KILLP);
        CMMapItemKillpObject itemKillpObj = itemObj as CMMapItemKillpObject;
        ResetObjectAnimation(itemKillpObj.gameObject, curveAnimation);
        itemKillpObj.InitItemKillpObject(startPos, bDropDirect);

        CMStageManager.inst.SetInitAddAttr(itemKillpObj, null);

        AddLiveObject(itemKillpObj);
    }

    /// <summary>
    /// Spawns only when the game mode enables key drops.
    /// </summary>
    public void CreateMapItemKeyObject(Vector3 startPos, bool bDropDirect, int nPoint, NcCurveAnimation curveAnimation)
    {
        if (CMApp.inst.GetCurrentGameModeInfo().m_Drop_Key == false) { return; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.KEY);
        CMMapItemKeyObject itemKeyObj = itemObj as CMMapItemKeyObject;
        ResetObjectAnimation(itemKeyObj.gameObject, curveAnimation);
        itemKeyObj.InitItemKeyObject(startPos, bDropDirect);

        CMStageManager.inst.SetInitAddAttr(itemKeyObj, null);

        AddLiveObject(itemKeyObj);
    }

    /// <summary>
    /// Registers an egg item that already exists in the scene, using its own character code and
    /// level.
    /// </summary>
    public CMMapItemEggObject RegisterMapItemEggObject(CMMapItemEggObject mapItemCom)
    {
        mapItemCom.InitItemEggObject(mapItemCom.transform.position, mapItemCom.m_CharCode, mapItemCom.m_nCharLevel);

        CMStageManager.inst.SetInitAddAttr(mapItemCom, null);

        AddLiveObject(mapItemCom);

        return mapItemCom;
    }

    /// <summary>
    /// Spawns only when the game mode enables egg drops. towerCode is passed as the egg's character
    /// code.
    /// </summary>
    public void CreateMapItemEggObject(Vector3 startPos, gEnum.CHAR_CODE towerCode, int nCharLevel, NcCurveAnimation curveAnimation = null)
    {
        if (CMApp.inst.GetCurrentGameModeInfo().m_Drop_Egg == false) { return; }
        CMMapItemObject itemObj = GetPoolMapItemObject(gEnum.MAPITEM_CODE.EGG);
        CMMapItemEggObject itemEggObj = itemObj as CMMapItemEggObject;
        ResetObjectAnimation(itemEggObj.gameObject, curveAnimation);
        itemEggObj.InitItemEggObject(startPos, towerCode, nCharLevel);

        CMStageManager.inst.SetInitAddAttr(itemEggObj, null);

        AddLiveObject(itemEggObj);
    }

    /// <summary>
    /// Bullets are not pooled: each one is instantiated at worldPos under the effect container and
    /// initialized with its owner. An error is logged when the prefab has no CMBulletObject
    /// component.
    /// </summary>
    public CMBulletObject CreateBulletObject(CMCharObject owner, GameObject bulletPrefab, Vector3 worldPos)
    {
        GameObject instObj = NgObject.CreateGameObject(m_BuildEffectList, bulletPrefab, worldPos, Quaternion.identity);
        CMBulletObject bulletObj = instObj != null ? instObj.GetComponent<CMBulletObject>() : null;
        if (bulletObj == null) { CMLogManager.Error("오류"); }
        else { bulletObj.InitBulletObject(owner); }

        AddLiveObject(bulletObj);
        return bulletObj;
    }

    /// <summary>
    /// Same as CreateBulletObject but for buffs: the buff is instantiated under the effect
    /// container at the prefab's own placement and initialized with its owner, wings info and
    /// target.
    /// </summary>
    public CMBuffObject CreateBuffObject(CMCharObject owner, GameObject buffPrefab, CMDataWingsNode buffWingsInfo, CMObject targetObj)
    {
        GameObject instObj = NgObject.CreateGameObject(m_BuildEffectList, buffPrefab);
        CMBuffObject buffObj = instObj != null ? instObj.GetComponent<CMBuffObject>() : null;
        if (buffObj == null) { CMLogManager.Error("오류"); }
        else { buffObj.InitBuffObject(owner, buffWingsInfo, targetObj); }

        AddLiveObject(buffObj);
        return buffObj;
    }

    /// <summary>
    /// Defaults to no target object and a pool limit of 0.
    /// </summary>
    public GameObject CreatePoolAttachEffect(NcAttachPrefab ncAttachPrefab)
    {
        return CreatePoolAttachEffect(ncAttachPrefab, null);
    }
    
    public GameObject CreatePoolAttachEffect(NcAttachPrefab ncAttachPrefab, GameObject targetObj)
    {
        return CreatePoolAttachEffect(ncAttachPrefab, targetObj, 0);
    }

    /// <summary>
    /// Takes the attach prefab's effect from the pool, sized by maxCount, and lines it up with the
    /// NcAttachPrefab. It copies the position plus m_AddStartPos and the rotation, scales
    /// curve-animated effects, and sets a life time, a sprite index and a target to follow when
    /// each is configured. Returns null when the pool supplies nothing.
    /// </summary>
    public GameObject CreatePoolAttachEffect(NcAttachPrefab ncAttachPrefab, GameObject targetObj, int maxCount)
    {
        GameObject effect = CMPoolManager.inst.GetPrefabPool(ncAttachPrefab.m_AttachPrefab, maxCount);
        if (effect)
        {
            effect.transform.position = ncAttachPrefab.transform.position + ncAttachPrefab.m_AddStartPos;
            effect.transform.rotation = Quaternion.Euler(ncAttachPrefab.transform.rotation.eulerAngles);

            NcCurveAnimation ncCurveAnimation = effect.GetComponent<NcCurveAnimation>();
            if (ncCurveAnimation)
            {
                // The effect's local scale is multiplied by the attach point's world scale; for
                // example, (1, 1, 1) times (2, 2, 1) gives (2, 2, 1). The SCALE curves then get
                // this as their start value, so the animation runs from the new size.
                Vector3 scaleVector = Vector3.Scale(effect.transform.localScale, ncAttachPrefab.transform.lossyScale);
                effect.transform.localScale = scaleVector;
                foreach (NcCurveAnimation.NcInfoCurve ncInfoCurve in ncCurveAnimation.m_CurveInfoList)
                {
                    if (ncInfoCurve.m_ApplyType == NcCurveAnimation.NcInfoCurve.APPLY_TYPE.SCALE)
                    {
                        ncInfoCurve.m_OriginalValue = scaleVector;
                        ncInfoCurve.m_BeforeValue = ncInfoCurve.m_OriginalValue;
                    }
                }
            }

            // A positive life time adds or reuses NcAutoDestruct. OnSetReplayState is called on it
            // before the life time is written.
            if (0.0f < ncAttachPrefab.m_fPrefabLifeTime)
            {
                NcAutoDestruct autoDestruct = effect.GetComponent<NcAutoDestruct>();
                if (autoDestruct == null)
                {
                    autoDestruct = effect.AddComponent<NcAutoDestruct>();
                }
                autoDestruct.OnSetReplayState();
                autoDestruct.m_fLifeTime = ncAttachPrefab.m_fPrefabLifeTime;
            }

            // A negative sprite index means the effect's sprite is left as it is.
            if (0 <= ncAttachPrefab.m_nSpriteFactoryIndex)
            {
                NcSpriteFactory ncSpriteFactory = effect.GetComponent<NcSpriteFactory>();
                if (ncSpriteFactory)
                {
                    ncSpriteFactory.SetSprite(ncAttachPrefab.m_nSpriteFactoryIndex, false);
                }
            }

            // With a target, the effect follows the target's position through NcTransrateTarget
            // with a z offset of -0.1.
            if (targetObj)
            {
                NcTransrateTarget transrateTarget = effect.GetComponent<NcTransrateTarget>();
                if (transrateTarget == null)
                {
                    transrateTarget = effect.AddComponent<NcTransrateTarget>();
                }
                transrateTarget.SetTransrateTargetWithAutoDeactive(targetObj.transform, NcTransrateTarget.TRANS_TYPE.POS, new Vector3(0, 0, -0.1f));
            }
        }
        return effect;
    }

    /// <summary>
    /// Takes a pooled instance and places it at pos with z forced to -0.1. pos is a copy, so the
    /// caller's vector is unchanged.
    /// </summary>
    public GameObject CreatePoolPrefabEffect(GameObject prefab, Vector3 pos)
    {
        GameObject effect = CMPoolManager.inst.GetPrefabPool(prefab);

        pos.z = -0.1f;
	    effect.transform.position = pos;
        return effect;
    }

    /// <summary>
    /// Takes a pooled instance and makes it follow targetObj through NcTransrateTarget, adding the
    /// component if needed, with the chosen transform type and the offset's z forced to -0.1.
    /// </summary>
    public GameObject CreatePoolPrefabEffect(GameObject prefab, GameObject targetObj, NcTransrateTarget.TRANS_TYPE transType, Vector3 center)
    {
        GameObject effect = CMPoolManager.inst.GetPrefabPool(prefab);
        NcTransrateTarget transrateTarget = effect.GetComponent<NcTransrateTarget>();
        if (transrateTarget == null)
        {
            transrateTarget = effect.AddComponent<NcTransrateTarget>();
        }
        center.z = -0.1f;
        transrateTarget.SetTransrateTargetWithAutoDeactive(targetObj.transform, transType, center);
        return effect;
    }

    /// <summary>
    /// The CreateObject overloads instantiate without the pool under the effect container, by
    /// prefab name through CMPrefabManager or from a given object, and activate the result
    /// recursively.
    /// </summary>
    public GameObject CreateObject(string prefabName)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, CMPrefabManager.inst.GetPrefab(prefabName));
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }
    
    public GameObject CreateObject(string prefabName, Vector3 pos)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, CMPrefabManager.inst.GetPrefab(prefabName), pos, Quaternion.identity);
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }
    public GameObject CreateObject(string prefabName, Vector3 pos, Quaternion rot)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, CMPrefabManager.inst.GetPrefab(prefabName), pos, rot);
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }
    public GameObject CreateObject(GameObject effect)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, effect);
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }
    
    public GameObject CreateObject(GameObject effect, Vector3 pos)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, effect, pos, Quaternion.identity);
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }

    public GameObject CreateObject(GameObject effect, Vector3 pos, Quaternion rot)
    {
        GameObject newObject = NgObject.CreateGameObject(m_BuildEffectList, effect, pos, rot);
        NgObject.SetActiveRecursively(newObject, true);
        return newObject;
    }

    /// <summary>
    /// Before showing a new message, every NcAutoDestruct under the effect container whose object
    /// name contains helpMpEmpty or spriteItemMessage is told to auto destruct.
    /// GetComponentsInChildren by default skips inactive objects.
    /// </summary>
    public GameObject CreateMpOrItemMessageObject(GameObject effect, Vector3 pos)
    {
        NcAutoDestruct[] list = m_BuildEffectList.GetComponentsInChildren<NcAutoDestruct>();
        for (int i = 0; i < list.Length; i++)
        {
            string name = list[i].name;
            if (name.Contains("helpMpEmpty") || name.Contains("spriteItemMessage"))
            { 
                list[i].AutoDestruct();
            }
        }

        return CreateObject(effect, pos);
    }

    /// <summary>
    /// Returns the first item in live-list order, not the nearest, that allows player pickup and
    /// whose center is within half the owner's collider height plus half the item's. For example,
    /// an owner height of 2 and an item height of 1 give a reach of 1.5. Returns null when nothing
    /// matches.
    /// </summary>
    public CMObject PickupItemObject(CMCharObject owner)
    {
        Vector3 pos_owner = owner.GetCenterPos();
        float owner_height_half = owner.GetColliderHeight() / 2.0f;

        List<CMObject> mapitemList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_ITEM);
        foreach (CMObject mapitemObj in mapitemList)
        {
            // Entries of the item list that are not CMMapItemObject are skipped here, unlike in
            // the item search methods below.
            if (mapitemObj is CMMapItemObject == false) { continue; }
            if ((mapitemObj as CMMapItemObject).m_bPlayerPickingItem == false) { continue; }
            if (Vector3.Distance(mapitemObj.GetCenterPos(), pos_owner) <= owner_height_half + mapitemObj.GetColliderHeight() / 2.0f)
            { 
                return mapitemObj; 
            }
        }
        return null;
    }

    /// <summary>
    /// Hits every live object of the type whose center lies within the radius plus half its
    /// collider width, with no attacker and a fixed damage info. Unlike the other overloads, it has
    /// no unsuffer filter. Each hit gets the next index, 0, 1, 2 and so on.
    /// </summary>
    public void SendRangeDamage(gEnum.OBJECT_TYPE tarObjType, Vector3 attackCenterPos, float fAttackRadius)
    {
        int nHitCount = 0;
        List<CMObject> tarObjList = GetLiveObjectList(tarObjType);
        foreach (CMObject tarObj in tarObjList)
        {
            if (Vector3.Distance(tarObj.GetCenterPos(), attackCenterPos) <= fAttackRadius + tarObj.GetColliderWidth() / 2.0f)
            {
                tarObj.ProcessSuffer(null, new CMDamageInfo(1.0f, 1.0f, 3.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0), tarObj.transform.position, true, attackCenterPos, nHitCount++);
            }
        }
    }

    /// <summary>
    /// Damages the objects that FindRangeObjects returns, skipping unsuffering ones and leaving out
    /// map blocks, using the attacker's own damage info. It returns the number hit. The results sit
    /// in the shared buffer, so they are consumed here before any other search runs.
    /// </summary>
    public int SendRangeDamage(CMObject attackObject, gEnum.OBJECT_TYPE tarObjType, Vector3 attackCenterPos, float fAttackRadius)
    {
        int nHitCount = 0;
        int nFindCount;
        CMObject[] retList = FindRangeObjects(tarObjType, true, false, attackCenterPos, fAttackRadius, out nFindCount);
        for (int i = 0; i < nFindCount; ++i)
        {
            retList[i].ProcessSuffer(attackObject, attackObject.GetDamageInfo(), retList[i].transform.position, true, attackCenterPos, nHitCount++);
        }
        return nHitCount;
    }

    /// <summary>
    /// Bounds version of the range damage. The attack origin passed to ProcessSuffer is the
    /// attacker's position rather than a chosen center.
    /// </summary>
    public int SendRangeDamage(CMObject attackObject, gEnum.OBJECT_TYPE tarObjType, Bounds bounds)
    {
        int nHitCount = 0;
        int nFindCount;
        CMObject[] retList = FindBoundsIntersectObjects(tarObjType, true, false, bounds, out nFindCount);
        for (int i = 0; i < nFindCount; ++i)
        {
            retList[i].ProcessSuffer(attackObject, attackObject.GetDamageInfo(), retList[i].transform.position, true, attackObject.transform.position, nHitCount++);
        }
        return nHitCount;
    }

    /// <summary>
    /// Collects objects of the type, then map blocks when bCheckMapBlock is set, whose center lies
    /// within the radius plus half their collider height, stopping when the 50-slot buffer is full.
    /// For example, a radius of 2 and a height of 1 accept centers up to 2.5 away. The count comes
    /// back through nFindCount, and the shared buffer is returned.
    /// </summary>
    public CMObject[] FindRangeObjects(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, bool bCheckMapBlock, Vector3 centerWorldPos, float fFindRadius, out int nFindCount)
    {
        nFindCount = 0;
        List<CMObject> tarObjList;
        // The loop test on nFindCount also stops the map block pass once the type pass has filled
        // the buffer.
        for (int n = 0; n < (bCheckMapBlock ? 2 : 1) && nFindCount < m_RetFindObjs.Length; ++n)
        {
            if (n == 0) { tarObjList = GetLiveObjectList(tarObjType); }
            else { tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_BLOCK); }

            foreach (CMObject tarObj in tarObjList)
            {
                if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }

                if (Vector3.Distance(tarObj.GetCenterPos(), centerWorldPos) <= fFindRadius + tarObj.GetColliderHeight() / 2.0f)
                {
                    m_RetFindObjs[nFindCount++] = tarObj;
                    if (m_RetFindObjs.Length <= nFindCount) { break; }
                }
            }
        }
        return m_RetFindObjs;
    }
    /// <summary>
    /// Same radius test on live items with the given item code. Every entry of the item list is
    /// cast to CMMapItemObject before its code is read.
    /// </summary>
    public CMObject[] FindRangeObjects(gEnum.MAPITEM_CODE itemCode, Vector3 centerWorldPos, float fFindRadius, out int nFindCount)
    {
        List<CMObject> tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_ITEM);
        nFindCount = 0;
        foreach (CMObject tarObj in tarObjList)
        {
            if ((tarObj as CMMapItemObject).m_ItemCode != itemCode) { continue; }
            if (Vector3.Distance(tarObj.GetCenterPos(), centerWorldPos) <= fFindRadius + tarObj.GetColliderHeight() / 2.0f)
            {
                m_RetFindObjs[nFindCount++] = tarObj;
                if (m_RetFindObjs.Length <= nFindCount) { break; }
            }
        }
        return m_RetFindObjs;
    }

    /// <summary>
    /// Returns the nearest object of the type, or null if none qualifies. Distance is measured
    /// between positions, minus half the collider width. A positive fMinXDist keeps only targets at
    /// least that far to the right of srcWorldPos, a negative one keeps only targets at least that
    /// far to the left, and 0 applies no side filter. For example, with fMinXDist 1 and src x 0, a
    /// target at x 0.5 is skipped and one at x 3 is kept.
    /// </summary>
    public CMObject FindDistanceObject(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, Vector3 srcWorldPos, float fMinXDist)
    {
        List<CMObject> tarObjList = GetLiveObjectList(tarObjType);
        float dist;
        float minDist = -1.0f;
        CMObject minObject = null;

        foreach (CMObject tarObj in tarObjList)
        {
            if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }
            if (fMinXDist != 0.0f)
            {
                if ((0.0f < fMinXDist && tarObj.transform.position.x - srcWorldPos.x < fMinXDist)
                    || (fMinXDist < 0.0f && fMinXDist < tarObj.transform.position.x - srcWorldPos.x))
                {
                    continue;
                }
            }
            dist = Vector3.Distance(tarObj.transform.position, srcWorldPos) - tarObj.GetColliderWidth() / 2.0f;
            if (minDist < 0.0f || dist < minDist)
            {
                minObject = tarObj;
                minDist = dist;
            }
        }
        return minObject;
    }

    /// <summary>
    /// Picks a random matching item from the first 5 found in list order, or returns null when none
    /// match. With a positive fMinXDist, the x offset must be strictly between fMinXDist and
    /// fMaxXDist; for example, 2 and 8 accept offsets in (2, 8). With a negative fMinXDist,
    /// fMaxXDist is the farther bound; for example, -2 and -8 accept offsets in (-8, -2).
    /// </summary>
    public CMObject FindDistanceObject(gEnum.MAPITEM_CODE itemCode, Vector3 srcWorldPos, float fMinXDist, float fMaxXDist)
    {
        List<CMObject> tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_ITEM);
        int nMaxSearchCount = 5;
        int nSearchCount = 0;
        foreach (CMObject tarObj in tarObjList)
        {
            if ((tarObj as CMMapItemObject).m_ItemCode != itemCode) { continue; }
            if (fMinXDist != 0.0f)
            {
                if (0.0f < fMinXDist)
                {
                    if (!(fMinXDist < tarObj.transform.position.x - srcWorldPos.x && tarObj.transform.position.x - srcWorldPos.x < fMaxXDist))
                    {
                        continue;
                    }
                }
                else
                {
                    if (!(tarObj.transform.position.x - srcWorldPos.x < fMinXDist && fMaxXDist < tarObj.transform.position.x - srcWorldPos.x))
                    {
                        continue;
                    }
                }
            }

            m_RetFindObjs[nSearchCount++] = tarObj;
            if (nMaxSearchCount <= nSearchCount) { break; }
        }
        if (nSearchCount <= 0) { return null; }

        // The int Random.Range excludes its upper bound, so the index stays below nSearchCount.
        return m_RetFindObjs[UnityEngine.Random.Range(0, nSearchCount)];
    }

    /// <summary>
    /// Same side filter and distance as FindDistanceObject, but returns every qualifying object
    /// sorted by distance in the shared m_RetSortObjs.
    /// </summary>
    public System.Collections.Generic.SortedList<float, CMObject> FindDistanceObjectsWithSort(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, Vector3 srcWorldPos, float fMinXDist)
    {
        List<CMObject> tarObjList = GetLiveObjectList(tarObjType);
        m_RetSortObjs.Clear();

        float dist;
        foreach (CMObject tarObj in tarObjList)
        {
            if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }
            if (fMinXDist != 0.0f)
            {
                if ((0.0f < fMinXDist && tarObj.transform.position.x - srcWorldPos.x < fMinXDist)
                    || (fMinXDist < 0.0f && fMinXDist < tarObj.transform.position.x - srcWorldPos.x))
                {
                    continue;
                }
            }
            dist = Vector3.Distance(tarObj.transform.position, srcWorldPos) - tarObj.GetColliderWidth() / 2.0f;

            // SortedList keys must be unique, so equal distances are nudged upward in steps of
            // 0.01; two objects at 3.0 become 3.0 and 3.01.
            while (m_RetSortObjs.ContainsKey(dist))
            {
                dist += 0.01f;
            }

                m_RetSortObjs.Add(dist, tarObj);
        }
        return m_RetSortObjs;
    }

    /// <summary>
    /// Casts from startPos toward the center of the target's collider bounds, limited to the
    /// distance to that center. On a hit it returns the distance from startPos to the hit point and
    /// sets impactPos. A zero direction or a miss returns 0 with impactPos at the origin.
    /// </summary>
    public float FindRaycastPoint(CMObject tarObj, Vector3 startPos, out Vector3 impactPos)
    {
        float fDist = Vector3.Distance(startPos, tarObj.collider.bounds.center);
        m_CheckRay.origin = startPos;
        m_CheckRay.direction = tarObj.collider.bounds.center - startPos;
        impactPos = Vector3.zero;

        // Starting exactly at the bounds center gives a zero direction, which is treated as no
        // hit.
        if (m_CheckRay.direction == Vector3.zero) { return 0.0f; }
        if (tarObj.collider.Raycast(m_CheckRay, out m_CheckHit, Mathf.Abs(fDist)) == true)
        {
            float retDist = Vector3.Distance(m_CheckHit.point, startPos);
            impactPos = m_CheckHit.point;
            return retDist;
        }
        return 0.0f;
    }

    /// <summary>
    /// Tests the segment from startPos to endPos against the single target's collider, setting
    /// impactPos on a hit.
    /// </summary>
    public bool FindRaycastPoint(CMObject tarObj, Vector3 startPos, Vector3 endPos, out Vector3 impactPos)
    {
        float fDist = Vector3.Distance(startPos, endPos);
        m_CheckRay.origin = startPos;
        m_CheckRay.direction = endPos - startPos;
        impactPos = Vector3.zero;

        if (m_CheckRay.direction == Vector3.zero) { return false; }
        if (tarObj.collider.Raycast(m_CheckRay, out m_CheckHit, Mathf.Abs(fDist)) == true)
        {
            impactPos = m_CheckHit.point;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts the segment from startPos to endPos against each candidate's collider, then against
    /// map blocks when bCheckMapBlock is set. It returns the object with the closest hit and sets
    /// impactPos to that hit, or returns null with impactPos at the origin. Because
    /// Collider.Raycast tests only the collider it is called on, physics layers play no part here.
    /// </summary>
    public CMObject FindRaycastObject(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, bool bCheckMapBlock, Vector3 startPos, Vector3 endPos, out Vector3 impactPos)
    {
        float fDist = Vector3.Distance(startPos, endPos);
        m_CheckRay.origin = startPos;
        m_CheckRay.direction = endPos - startPos;

        float retDist = -1.0f;
        CMObject retObj = null;
        List<CMObject> tarObjList = null;

        impactPos = Vector3.zero;

        for (int n = 0; n < (bCheckMapBlock ? 2 : 1); ++n)
        {
            if (n == 0) { tarObjList = GetLiveObjectList(tarObjType); }
            else { tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_BLOCK); }

            for (int i = 0; i < tarObjList.Count; ++i)
            {
                CMObject tarObj = tarObjList[i];
                if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }
                if (tarObj.collider.Raycast(m_CheckRay, out m_CheckHit, Mathf.Abs(fDist)) == false) { continue; }
                float nextDist = Vector3.Distance(m_CheckHit.point, startPos);
                if (retDist < 0.0f || nextDist < retDist)
                {
                    impactPos = m_CheckHit.point;
                    retObj = tarObj;
                    retDist = nextDist;
                }
            }
        }
        return retObj;
    }

    /// <summary>
    /// Collects objects whose collider bounds intersect the given bounds, following the same
    /// two-pass, 50-slot and shared-buffer rules as FindRangeObjects.
    /// </summary>
    public CMObject[] FindBoundsIntersectObjects(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, bool bCheckMapBlock, Bounds bounds, out int nFindCount)
    {
        nFindCount = 0;
        List<CMObject> tarObjList;
        for (int n = 0; n < (bCheckMapBlock ? 2 : 1) && nFindCount < m_RetFindObjs.Length; ++n)
        {
            if (n == 0) { tarObjList = GetLiveObjectList(tarObjType); }
            else { tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_BLOCK); }

            foreach (CMObject tarObj in tarObjList)
            {
                if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }

                Bounds tarObjBounds = tarObj.collider.bounds;
                if (tarObjBounds.Intersects(bounds))
                {
                    m_RetFindObjs[nFindCount++] = tarObj;
                    if (m_RetFindObjs.Length <= nFindCount) { break; }
                }
            }
        }
        return m_RetFindObjs;
    }

    /// <summary>
    /// Returns the intersecting object nearest to srcWorldPos, measured as distance minus half its
    /// collider width, across the type list and optionally the map blocks. Fixed map blocks are
    /// included when bCheckFixedMapBlock is set, and they are not filtered for unsuffer state.
    /// </summary>
    public CMObject FindBoundsIntersectObject(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, bool bCheckMapBlock, bool bCheckFixedMapBlock, Vector3 srcWorldPos, Bounds bounds)
    {
        float dist;
        float minDist = -1.0f;
        CMObject minObject = null;

        List<CMObject> tarObjList = null;
        for (int n = 0; n < (bCheckMapBlock ? 2 : 1); ++n)
        {
            if (n == 0) { tarObjList = GetLiveObjectList(tarObjType); }
            else { tarObjList = GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_BLOCK); }

            for (int i = 0; i < tarObjList.Count; ++i)
            {
                CMObject tarObj = tarObjList[i];
                if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }
                if (tarObj.collider.bounds.Intersects(bounds))
                {
                    dist = Vector3.Distance(tarObj.transform.position, srcWorldPos) - tarObj.GetColliderWidth() / 2.0f;
                    if (minDist < 0.0f || dist < minDist)
                    {
                        minObject = tarObj;
                        minDist = dist;
                    }
                }
            }
        }

        if (bCheckFixedMapBlock)
        {
            for (int i = 0; i < m_FixedMapObjectList.Count; ++i)
            {
                CMObject tarObj = m_FixedMapObjectList[i];
                if (tarObj.collider.bounds.Intersects(bounds))
                {
                    dist = Vector3.Distance(tarObj.transform.position, srcWorldPos) - tarObj.GetColliderWidth() / 2.0f;
                    if (minDist < 0.0f || dist < minDist)
                    {
                        minObject = tarObj;
                        minDist = dist;
                    }
                }
            }
        }
        return minObject;
    }

    /// <summary>
    /// Stops at the first intersecting object of the type that passes the unsuffer filter.
    /// </summary>
    public bool IsBoundsIntersectObject(gEnum.OBJECT_TYPE tarObjType, bool bCheckUnsuffer, Bounds bounds)
    {
        List<CMObject> tarObjList = GetLiveObjectList(tarObjType);
        foreach (CMObject tarObj in tarObjList)
        {
            if (bCheckUnsuffer && tarObj.IsUnsufferState()) { continue; }

            Bounds tarObjBounds = tarObj.collider.bounds;
            if (tarObjBounds.Intersects(bounds))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports the first roof or ground landscape hit along the move from vOldPos to vNewPos and
    /// sets collPos to it. It returns false when the stage has no landscapes or the move has zero
    /// length.
    /// </summary>
    public bool CheckLandscapeIntersect(Vector3 vOldPos, Vector3 vNewPos, out Vector3 collPos)
    {
        collPos = Vector3.zero;

        if (CMStageManager.inst.GetCurrentLandscapeList().Count <= 0) { return false; }

        //check portrait terrain collision
        Vector3 direct = vNewPos - vOldPos;
        float maxDist = direct.magnitude;

        RaycastHit hit;
        if (0.0f < maxDist && Physics.Raycast(vOldPos, direct, out hit, maxDist, m_nLayerLandscapeRoof | m_nLayerLandscapeGround))
        {
            collPos = hit.point;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Corrects a height against the landscape. A downward ray from y equal to half the valid rect
    /// height finds the ground. With bCheckOnlyGround the position is placed srcHeight above the
    /// ground; otherwise it is lifted only when its bottom is below the ground. For example, ground
    /// at -3, srcHeight 0.5 and y -3.2 give y -2.5. Only when the ground check changes nothing does
    /// an upward ray from minus half that height find the roof, pushing y down when its top is
    /// above the roof. For example, roof at 4 and y 3.8 give y 3.5. newPos stays equal to srcPos
    /// whenever the method returns false.
    /// </summary>
    public bool CheckLandscapeHeight(bool bCheckOnlyGround, Vector3 srcPos, float srcHeight, out Vector3 newPos)
    {
        newPos = srcPos;

        if (CMStageManager.inst.GetCurrentLandscapeList().Count <= 0) { return false; }

        float mapHeight = CMMapLayout.GetValidWorldRect().height / 2.0f;
        RaycastHit hit;

        //check portrait terrain collision
        m_CheckPos.Set(newPos.x, mapHeight, newPos.z);
        m_CheckRay.origin = m_CheckPos;
        m_CheckRay.direction = -Vector3.up;
        // Both landscape rays reach at most 100 units from their start point.
        if (Physics.Raycast(m_CheckRay, out hit, 100.0f, m_nLayerLandscapeGround))
        {
            if (bCheckOnlyGround)
            {
                newPos.y = hit.point.y + srcHeight;
                return true;
            }
            else 
                if (newPos.y - srcHeight < hit.point.y)
                {
                    newPos.y = hit.point.y + srcHeight;
                    return true;
                }
        }

        if (bCheckOnlyGround) { return false; }

        m_CheckPos.Set(newPos.x, -mapHeight, newPos.z);
        m_CheckRay.origin = m_CheckPos;
        m_CheckRay.direction = Vector3.up;
        if (Physics.Raycast(m_CheckRay, out hit, 100.0f, m_nLayerLandscapeRoof))
        {
            if (hit.point.y < newPos.y + srcHeight)
            {
                newPos.y = hit.point.y - srcHeight;
                return true;
            }
        }
        return false;
    }
}
