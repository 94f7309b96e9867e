using UnityEngine;

public class CMMapBlockObject : CMMapObject
{
	public gEnum.MAPBLOCK_CODE		m_BlockCode;
	
	protected int					m_nCreatedWaveSeqIndex;

	public CMMapBlockObject()
	{
	}
	public void InitMapBlockObject(Vector3 startPos, gEnum.MAPBLOCK_CODE blockCode, float fObjArg)
	{
		InitMapObject(startPos, gEnum.OBJECT_TYPE.MAPOBJ_BLOCK);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		m_BlockCode = blockCode;
		
		m_nCreatedWaveSeqIndex = CMStageManager.inst.GetCurrentWaveSeqIndex();
		
		#if !EVENT
		if(m_BlockCode == gEnum.MAPBLOCK_CODE.STAGE_SPHERE)
		{
			ChangeStageTexture();
		}
		#endif
	}
	void ChangeStageTexture()
	{
		if(CMStageManager.inst == null || 
			CMStageManager.inst.GetCurrentStageInfo() == null || 
			CMStageManager.inst.GetCurrentStageInfo().m_BackgroundType == CMDataStageInfo.BACKGROUND_TYPE.NORMAL)
		{
			return;
		}
		
		NcSpriteAnimation spriteAni = this.GetObjectInstance().GetComponentInChildren<NcSpriteAnimation>();
		spriteAni.SetSpriteFactoryIndex((int)CMStageManager.inst.GetCurrentStageInfo().m_BackgroundType-1, true);
	}
	
	public override gEnum.OBJECT_TYPE GetObjectType()
	{
		return gEnum.OBJECT_TYPE.MAPOBJ_BLOCK;
	}
	
	public bool IsCurrentWaveObject()
	{
		return m_nCreatedWaveSeqIndex == CMStageManager.inst.GetCurrentWaveSeqIndex();
	}

	override protected void Update()
	{
		if(CMGameMain.inst == null)
		{
			return;
		}
		
		if(!IsInitObject() && !m_bInitFixedMapObject)
		{
			CMMapSystem.inst.AddFixedMapObject(this);
			m_bInitFixedMapObject = true;
		}

		base.Update();
		
		ProcessFly(CMGameTimer.GetGameDeltaTime());
	}

	internal protected override void OnStateChangeDying()
	{
		CMMapSystem.inst.CreateMapItemKillPointObject(this.transform.position, false, 0, null);
		CMMapSystem.inst.CreateMapItemStarPointObject(this.transform.position, true, 0, CMGameLevel.inst.GetObjectDiePoint(this), false, null);

		base.OnStateChangeDying();
	}

	void ProcessFly(float fElapsedTime)
	{
		if(CheckMapOut(true))
		{
			CommandDestroy();
			return;
		}
		
		Vector3 blockPos = transform.position;
		float fBlockRad = 0.15f;
		float fOverMargine = this.m_Collider.bounds.extents.x - fBlockRad;
		
		if(this.m_Collider is SphereCollider)
		{
			int nFindCount = 0;
			CMObject[] colObjs = CMMapSystem.inst.FindRangeObjects(gEnum.OBJECT_TYPE.CHAR_ENEMY, false, false, blockPos, fOverMargine - 0.01f, out nFindCount);
			ProcessSteer(blockPos, fOverMargine, colObjs, nFindCount);
			
			colObjs = CMMapSystem.inst.FindRangeObjects(gEnum.OBJECT_TYPE.MAPOBJ_ITEM, false, false, blockPos, fOverMargine - 0.01f, out nFindCount);
			ProcessSteer(blockPos, fOverMargine, colObjs, nFindCount);
		}
		else	// Capsule
		{
			int nFindCount = 0;
			CMObject[] colObjs = CMMapSystem.inst.FindBoundsIntersectObjects(gEnum.OBJECT_TYPE.CHAR_ENEMY, false, false, this.m_Collider.bounds, out nFindCount);
			ProcessCapsuleSteer(colObjs, nFindCount, 0.01f);
			
			if(CMMapSystem.inst.GetPlayerObject().IsUnsufferState())
			{
				colObjs = CMMapSystem.inst.FindBoundsIntersectObjects(gEnum.OBJECT_TYPE.CHAR_ALLY, false, false, this.m_Collider.bounds, out nFindCount);
				ProcessCapsuleSteer(colObjs, nFindCount, 0.0f);
			}
		}
	}
	
	void ProcessCapsuleSteer(CMObject[] colObjs, int nFindCount, float fOverMargine)
	{
		Bounds blockBounds = this.m_Collider.bounds;

		if(0 < nFindCount)
		{
			for(int i=0 ; i<nFindCount ; i++)
			{
				CMObject obj = colObjs[i];
				if(obj.m_MapBlockSteerType == CMObject.STEER_TYPE.PASS)
				{
					continue;
				}
				
				if(obj.m_MapBlockSteerType == CMObject.STEER_TYPE.DIE)
				{
					if(obj is CMCharObject)
					{
						(obj as CMCharObject).CommandDie();
					}
					else
					{
						Debug.LogError("m_MapBlockSteerType == STEER_TYPE.DIE 인데... 캐릭터아님");
					}
					
					continue;
				}
				
				Vector3 vtObjectPos = obj.transform.position;
				Vector3 vtOverPos = blockBounds.center;
				float halfBlockRad, xOverTop, yOverTop, xOverBottom, yOverBottom, fHeightRate;
				
				halfBlockRad = blockBounds.extents.x + fOverMargine;
				if(blockBounds.center.y < obj.transform.position.y)
				{
					vtOverPos.y = vtObjectPos.y = blockBounds.center.y + blockBounds.extents.y;
					if(this.m_Collider is CapsuleCollider)
					{
						xOverTop = vtObjectPos.x - vtOverPos.x;
						yOverTop = Mathf.Sqrt(Mathf.Pow(halfBlockRad + obj.GetColliderWidth() / 2.0f, 2.0f) - Mathf.Pow(xOverTop, 2.0f));
						
						vtObjectPos.y = vtOverPos.y + yOverTop;
					}
					else	// Sphere
					{
						vtObjectPos.y += obj.GetColliderWidth() / 2.0f;
					}
				}
				else
				{
					vtOverPos.y = vtObjectPos.y = blockBounds.center.y - blockBounds.extents.y;
					if(this.m_Collider is CapsuleCollider)
					{
						xOverBottom = vtOverPos.x - vtObjectPos.x;
						yOverBottom = Mathf.Sqrt(Mathf.Pow(halfBlockRad + obj.GetColliderWidth() / 2.0f, 2.0f) - Mathf.Pow(xOverBottom, 2.0f));
						
						vtObjectPos.y = vtOverPos.y - yOverBottom;
					}
					else	// Sphere
					{
						vtObjectPos.y -= obj.GetColliderWidth() / 2.0f;
					}
				}
				
				if(obj is CMCharSkyMonObject)
				{
					fHeightRate = CMMapLayout.GetValidHeightRate(vtObjectPos.y);
					if(1.1f < Mathf.Abs(fHeightRate))
					{
						(obj as CMCharObject).CommandDie();
						continue;
					}
					
					obj.transform.position = vtObjectPos;
					continue;
				}
				
				obj.MovePosition(vtObjectPos);
			}
		}
	}
	void ProcessSteer(Vector3 blockPos, float fBlockRad, CMObject[] colObjs, int nFindCount)
	{
		if(0 < nFindCount)
		{
			for(int i=0 ; i<nFindCount ; i++)
			{
				CMObject obj = colObjs[i];
				if(obj.m_MapBlockSteerType == CMObject.STEER_TYPE.PASS)
				{
					continue;
				}
				
				if(obj.m_MapBlockSteerType == CMObject.STEER_TYPE.DIE)
				{
					if(obj is CMCharObject)
					{
						(obj as CMCharObject).CommandDie();
					}
					else
					{
						Debug.LogError("m_MapBlockSteerType == STEER_TYPE.DIE 인데... 캐릭터아님");
					}
					
					continue;
				}
				
				Vector3 vtObjectPos = obj.transform.position;
				
				float xOver = blockPos.x < vtObjectPos.x ? vtObjectPos.x - blockPos.x : blockPos.x - vtObjectPos.x;
				float yOver = Mathf.Sqrt(Mathf.Pow(fBlockRad + obj.GetColliderWidth() / 2.0f, 2.0f) - Mathf.Pow(xOver, 2.0f));
				
				vtObjectPos.y = blockPos.y + yOver * (blockPos.y < vtObjectPos.y ? 1 : -1);
				
				if(obj is CMCharSkyMonObject)
				{
					float fHeightRate = CMMapLayout.GetValidHeightRate(vtObjectPos.y);
					if(1.1f < Mathf.Abs(fHeightRate))
					{
						(obj as CMCharObject).CommandDie();
						continue;
					}
					
					obj.transform.position = vtObjectPos;
					continue;
				}
				
				obj.MovePosition(vtObjectPos);
			}
		}
	}
}
