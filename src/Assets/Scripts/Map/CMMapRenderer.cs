/*
 * Builds a destructible terrain mask from two camera captures, then answers ground, fall and
 * movement queries against it. InitMapRenderer sets up the capture, and Update waits four frames
 * before doing it. At that point it reads the tile and eraser render targets and copies the tile
 * image into m_MaskTexture. The copy routine is chosen by a width ratio of 1, 2 or 4. It then cuts
 * the eraser image out and binds both textures to the material. Afterwards DrawBomb and DrawShovel
 * lower mask alpha, and the query methods classify mask pixels by alpha into SPACE, SOFT, HARD or
 * FIXED.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMMapRenderer : MonoBehaviour
{
	public enum PIXEL_TYPE
	{
		SPACE = 0,
		SOFT = 1,
		HARD = 2,
		FIXED = 3,
	};

	/// <summary>
	/// Publishes the instance through the static inst as soon as it is constructed, so the most
	/// recently constructed renderer is the one other code reaches.
	/// </summary>
	private CMMapRenderer()
	{
		inst = this; 
	}

	/// <summary>
	/// Alpha thresholds read by IsPixelType: up to 0.2 is SPACE, up to 0.995 SOFT, up to 0.997
	/// HARD, and above that FIXED. IsPixelGround treats anything above 0.2 as ground.
	/// </summary>
	protected const float	m_fSpaceAlpha		= 0.2f;		// 여유 알파 : ( 간극 )
	protected const float	m_fSoftAlpha		= 0.995f;	// 소프트 알파
	protected const float	m_fHardAlpha		= 0.997f;	// 하드 알파
	/// <summary>
	/// World area covered by the mask, centred on the origin, so world x runs from -12 to 12 and y
	/// from -6 to 6.
	/// </summary>
	protected const int		m_nMapWorldWidth	= 24;
	protected const int		m_nMapWorldHeight	= 12;

	public static CMMapRenderer	inst	= null;

	protected bool			m_bInit			= false;
	public Camera			m_CameraMapTile;
	public Camera			m_CameraMapEraser;
	public Texture2D		m_MapTexture;
	public Texture2D		m_MaskTexture;
	public Texture2D		m_BombTexture;
	public GameObject		m_BombPrefab;
	public Texture2D		m_ShovelTexture;
	public GameObject		m_BlackObject;

	protected Rect			m_MaskValidRect;
	protected GameObject	m_RootTiles		= null;
	protected GameObject	m_RootErasers	= null;

	// Map Texture 생성 타이밍 조정
	protected int			m_nMapCaptureFrame	= 0;

	// Mask Texture
	protected int			m_nMapMaskWidth		= 1024;
	/// <summary>
	/// Defaults used until CreateMaskTexture overwrites them with the real mask size.
	/// m_MaskValidRect is computed in InitMapRenderer from these defaults.
	/// </summary>
	protected int			m_nMapMaskHeight	= 512;
	/// <summary>
	/// Width ratio of captured map to mask (1, 2 or 4), set in CreateMaskTexture.
	/// </summary>
	protected int			m_nMaskTextureRate	= 0;
	/// <summary>
	/// Pixel cache keyed by texture. GetPixels32 runs once per texture, so later edits to a source
	/// texture are not seen.
	/// </summary>
	protected Dictionary<Texture2D, Color32[]> m_DrawList = new Dictionary<Texture2D, Color32[]>();	// 유체 이펙트 그림 목록

	// Move Pixel Height
	public int				m_nMoveHeight		= 20;	// 이동 가능한 높이 ( 1 - Map Pixel 기준 )

	// Erase Shovel Pos
	public float			m_fShovelHeight		= 0.12f;// 팔의 끝 위치 시작역치
	public float			m_fShovelSize		= 0.1f;	// 지형을 파는 시작 위치 좌우 거리
	

	void Start()
	{
		// Keeps the cover object visible until Update hides it after the mask is built.
		NgObject.SetActiveRecursively(m_BlackObject, true);
	}

	/// <summary>
	/// Returns early while inactive, leaving m_bInit false, so every query stays in its
	/// pass-through branch.
	/// </summary>
	public void InitMapRenderer( GameObject instMapObj)
	{
		if (gameObject.activeSelf == false)		return;

		m_bInit	= true;

		// m_MaskValidRect 초기화
		Vector2 mapMin = WorldToMapPos(new Vector2(CMMapLayout.GetScreenWorldRect().xMin, CMMapLayout.GetScreenWorldRect().yMin));
		Vector2 mapMax = WorldToMapPos(new Vector2(CMMapLayout.GetScreenWorldRect().xMax, CMMapLayout.GetScreenWorldRect().yMax));
		m_MaskValidRect = new Rect(mapMin.x, mapMin.y, mapMax.x - mapMin.x, mapMax.y - mapMin.y);
		Debug.Log("m_MaskValidRect = " + m_MaskValidRect);

		// 캡쳐를 위한 렌더 타겟 설정
		m_RootTiles	= instMapObj.transform.FindChild("Tiles").gameObject;
		ChangeMapLayer(m_RootTiles.transform, LayerMask.NameToLayer("MapTiles"));
		NgObject.SetActiveRecursively(m_CameraMapTile.gameObject, true);

		if(instMapObj.transform.FindChild("Erasers") != null)
		{
			m_RootErasers	= instMapObj.transform.FindChild("Erasers").gameObject;
			ChangeMapLayer(m_RootErasers.transform, LayerMask.NameToLayer("MapErasers"));
			NgObject.SetActiveRecursively(m_CameraMapEraser.gameObject, true);
		}

		// 맵이 캡쳐될 프레임 설정
		m_nMapCaptureFrame	= 4;
	}


	/// <summary>
	/// Also true before InitMapRenderer, since the counter starts at zero.
	/// </summary>
	public bool IsMapCapture()
	{
		return m_nMapCaptureFrame == 0;
	}

	/// <summary>
	/// Scales by mask height over CMMapLayout's screen height, whereas WorldToMapPos uses the fixed
	/// 12-unit height. Example: 512 / 12 gives about 42.7 pixels per world unit.
	/// </summary>
	public float WorldToMaskSize( float fWorldDist )
	{
		float fWorldHeight	= CMMapLayout.GetScreenHeight();
		float fMaskHeight	= m_MaskTexture.height;
		return (fMaskHeight / fWorldHeight) * fWorldDist;
	}
	public float MaskToWorldSize( float fMaskDist )
	{
		float fWorldHeight	= CMMapLayout.GetScreenHeight();
		float fMaskHeight	= m_MaskTexture.height;
		return (fWorldHeight / fMaskHeight) * fMaskDist;
	}

	/// <summary>
	/// Centres the bomb texture on the point and clears with SOFT, so HARD and FIXED pixels only
	/// change when the brush alpha is zero. The colour lookup is cached before the on-screen check.
	/// </summary>
	public void DrawBomb(Vector3 worldPos, Texture2D srcTex, Rect srcRect)
	{ 
		if (m_bInit == false)		return;

		Color32[] srcColors	= GetDrawColors(srcTex);
		if (CMMapLayout.IsInScreenPos(worldPos) == false)	return;
		Vector3 mapPos	= WorldToMapPos(worldPos);
		Rect tarRect	= new Rect(mapPos.x - srcTex.width / 2, mapPos.y - srcTex.height / 2, srcTex.width, srcTex.height);
		UpdateMaskTexture( srcTex, srcColors, srcRect, m_MaskTexture, tarRect, PIXEL_TYPE.SOFT );
	}
	/// <summary>
	/// nDirect 0 digs straight down by m_fShovelSize. Otherwise it digs sideways by nDirect times
	/// m_fShovelSize and down by m_fShovelHeight.
	/// </summary>
	public bool DrawShovel(Vector3 worldPos, int nDirect)
	{
		if (m_bInit == false)		return false;

		Color32[] srcColors	= GetDrawColors(m_ShovelTexture);
		if (nDirect == 0)	worldPos.y -= m_fShovelSize;
		else
		{
			worldPos.x += nDirect * m_fShovelSize;
			worldPos.y -= m_fShovelHeight;
		}

		// Check MinMax
		Vector3 checkWorldPos	= worldPos;
		// Tests a point m_nMoveHeight mask pixels above the dig spot. Digging is refused when that
		// point is off screen or is HARD or FIXED.
		checkWorldPos.y += MaskToWorldSize(m_nMoveHeight);
		if (CMMapLayout.IsInScreenPos(checkWorldPos) == false)	return false;
		if (IsPixelType(checkWorldPos) >= PIXEL_TYPE.HARD)	return false;

		Vector3 mapPos			= WorldToMapPos(worldPos);
		// Centred horizontally, but the dig spot is the rectangle's bottom edge, not its centre.
		Rect tarRect			= new Rect(mapPos.x - m_ShovelTexture.width / 2, mapPos.y,  m_ShovelTexture.width, m_ShovelTexture.height);
		UpdateMaskTexture( m_ShovelTexture, srcColors, new Rect(0,0,m_ShovelTexture.width,m_ShovelTexture.height), m_MaskTexture, tarRect, PIXEL_TYPE.SOFT );
		return true;
	}

	/// <summary>
	/// Runs the one-time capture on the frame the countdown hits zero.
	/// </summary>
	void Update ()
	{
		if (m_bInit == false)		return;

		// 지형 이미지 생성
		if ( 0 < m_nMapCaptureFrame)
		{
			m_nMapCaptureFrame--;
			if (m_nMapCaptureFrame == 0)
			{
				// 지형 캡쳐 후 지워질 오브젝트 파괴
				m_MapTexture		= CreateMapTileTexture();
				Texture2D eraserTex	= CreateMapEraserTexture();

				// 지형에 raser를 적용하여 지형 생성
				m_MaskTexture		= CreateMaskTexture(m_MapTexture, eraserTex);
				GetComponent<Renderer>().material.mainTexture	= m_MapTexture;
				NgMaterial.SetMaskTexture(GetComponent<Renderer>().material, m_MaskTexture);

				// Hides the cover shown in Start now that textures are bound.
				NgObject.SetActiveRecursively( m_BlackObject, false );

				// The eraser image has already been cut into the mask and is no longer needed.
				Destroy(eraserTex);
			}
		}
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Reads the tile camera's target into the existing m_MapTexture. It then destroys the tile
	/// objects, unloads the render texture and destroys the camera, so it works once only.
	/// </summary>
	Texture2D CreateMapTileTexture()
	{
		RenderTexture renderTex	= m_CameraMapTile.targetTexture;
		Graphics.SetRenderTarget(renderTex);

		m_MapTexture.ReadPixels(new Rect(0, 0, m_CameraMapTile.targetTexture.width, m_CameraMapTile.targetTexture.height), 0, 0); 
		m_MapTexture.Apply();
		Graphics.SetRenderTarget(null);

		NgObject.SetActiveRecursively(m_CameraMapTile.gameObject, false);
		DestroyImmediate(m_RootTiles);
		m_RootTiles = null;

		Resources.UnloadAsset(renderTex);
		DestroyObject(m_CameraMapTile);

		return m_MapTexture;
	}

	Texture2D CreateMapEraserTexture()
	{
		// Same size and format as the map texture, so eraser and map pixels line up one to one.
		Texture2D eraserTex			= new Texture2D(m_MapTexture.width, m_MapTexture.height, m_MapTexture.format, false);
		RenderTexture renderTex		= m_CameraMapEraser.targetTexture;
		Graphics.SetRenderTarget(renderTex);
		eraserTex.ReadPixels(new Rect(0, 0, m_CameraMapEraser.targetTexture.width, m_CameraMapEraser.targetTexture.height), 0, 0); 
		eraserTex.Apply();
		Graphics.SetRenderTarget(null);

		NgObject.SetActiveRecursively(m_CameraMapEraser.gameObject, false);
		DestroyImmediate(m_RootErasers);
		m_RootErasers = null;

		Resources.UnloadAsset(renderTex);
		DestroyObject(m_CameraMapEraser);

		return eraserTex;
	}

	/// <summary>
	/// Example: a 2048-wide capture with a 1024-wide mask takes the CopyTextureHalf branch with
	/// rate 2. Any other ratio logs an error and returns null, which Update then assigns to
	/// m_MaskTexture. The eraser is applied pixel for pixel, not rescaled; UpdateMaskTexture trims
	/// whatever exceeds the mask's size.
	/// </summary>
	Texture2D CreateMaskTexture( Texture2D mapTexture, Texture2D eraserTexture )
	{
		m_nMapMaskWidth		= m_MaskTexture.width;
		m_nMapMaskHeight	= m_MaskTexture.height;
		if (mapTexture.width == m_MaskTexture.width)
		{
			m_nMaskTextureRate	= 1;

			// Copy Texture
			NgTexture.CopyTexture(mapTexture, m_MaskTexture);

			// Erase bomb shape
			EraserMaskTexture(eraserTexture, m_MaskTexture);

		}
		else if (mapTexture.width == m_MaskTexture.width * 2)
		{
			m_nMaskTextureRate	= 2;
			NgTexture.CopyTextureHalf(mapTexture, m_MaskTexture);
			EraserMaskTexture(eraserTexture, m_MaskTexture);
		}
		else if (mapTexture.width == m_MaskTexture.width * 4)
		{
			m_nMaskTextureRate	= 4;
			NgTexture.CopyTextureQuad(mapTexture, m_MaskTexture);
			EraserMaskTexture(eraserTexture, m_MaskTexture);
		}
		else
		{
			CMLogManager.Error("CreateMaskTexture() - Size error");
			return null;
		}

		return m_MaskTexture;
	}


	/// <summary>
	/// Adds the texture's pixels on the first request and returns the stored array afterwards.
	/// </summary>
	Color32[] GetDrawColors( Texture2D srcDrawTex )
	{
		if (m_DrawList.ContainsKey(srcDrawTex) == false)
		{
			Color32[] drawColor = srcDrawTex.GetPixels32();
			m_DrawList.Add( srcDrawTex, drawColor );
			return drawColor;
		}
		else
		{
			return m_DrawList[srcDrawTex];
		}
	}

	/// <summary>
	/// Clips the target rectangle to the texture and shrinks the source rectangle by the same
	/// amounts, so CopyMaskTexture walks both in lockstep. Example: target x -10, width 64 becomes
	/// x 0, width 54, and source x moves 10 right. Target x 1000, width 64 on a 1024 mask loses 40
	/// from both widths.
	/// </summary>
	void UpdateMaskTexture(
		Texture2D srcTex, Color32[] srcColors, Rect srcRect,
		Texture2D tarTex, Rect tarRect, PIXEL_TYPE clearType )
	{
		// ClampX
		if (tarRect.x < 0f)
		{
			srcRect.x -= tarRect.x;
			srcRect.width += tarRect.x;
			tarRect.width += tarRect.x;
			tarRect.x = 0f;
		}
		// ClampY
		if (tarRect.y < 0f)
		{
			srcRect.y -= tarRect.y;
			srcRect.height += tarRect.y;
			tarRect.height += tarRect.y;
			tarRect.y = 0f;
		}
		// ClampMax
		if (tarTex.width < tarRect.x + tarRect.width)
		{
			srcRect.width -= (tarRect.x + tarRect.width) - tarTex.width;
			tarRect.width -= (tarRect.x + tarRect.width) - tarTex.width;
		}
		if (tarTex.height < tarRect.y + tarRect.height)
		{
			srcRect.height -= (tarRect.y + tarRect.height) - tarTex.height;
			tarRect.height -= (tarRect.y + tarRect.height) - tarTex.height;
		}

		CopyMaskTexture(srcTex, srcColors, srcRect, tarTex, tarRect, clearType);
	}

	/// <summary>
	/// Copies brush alpha into the mask region row by row, with i walking the target block in the
	/// same order as the source loops. A pixel changes when the brush alpha is above zero and the
	/// target is at most SOFT, or when clearing with HARD and the target is at most HARD, or
	/// whenever clearing with FIXED.
	/// </summary>
	void CopyMaskTexture(
		Texture2D srcTex, Color32[] srcColors, Rect srcRect,
		Texture2D tarTex, Rect tarRect, PIXEL_TYPE clearType )
	{
		byte	hardAlpha	= 128;	// Max
		byte	softAlpha	= 76;	// Min

		int i=0;
		Color[] tarColors	= tarTex.GetPixels((int)tarRect.x, (int)tarRect.y, (int)tarRect.width, (int)tarRect.height);
		for(int srcY=(int)(srcRect.y);srcY<(int)(srcRect.y + srcRect.height);srcY++)
		{
			for(int srcX=(int)(srcRect.x);srcX<(int)(srcRect.x + srcRect.width);srcX++)
			{
				// Indexes the whole source texture, so srcColors must hold every pixel of srcTex,
				// as GetDrawColors and EraserMaskTexture supply.
				byte bTargetAlpha	= srcColors[ srcY * srcTex.width + srcX].a;

				if ((0 < bTargetAlpha && tarColors[i].a <= m_fSoftAlpha)
					|| (clearType == PIXEL_TYPE.HARD && tarColors[i].a <= m_fHardAlpha) 
					|| clearType == PIXEL_TYPE.FIXED )
				{

					// Brush alpha above 128 clears the pixel fully. Alpha from 77 to 128 that hits
					// ground sets a ramp (128 - a) / 52; for example, a of 102 gives 0.5. Alpha of
					// 76 or less leaves the pixel.
					if (hardAlpha < bTargetAlpha)
					{
						tarColors[i].a	= 0;
					}
					else if(m_fSpaceAlpha < tarColors[i].a)
					{

						if (softAlpha < bTargetAlpha)
						{
							// Soft Gradation
							tarColors[i].a	= (float)(hardAlpha - bTargetAlpha) / (float)(hardAlpha - softAlpha);

						}
					}
				}
				i++;
			}
		}

		// Writes the block back and uploads it on every call.
		tarTex.SetPixels( (int)tarRect.x, (int)tarRect.y, (int)tarRect.width, (int)tarRect.height, tarColors );
		tarTex.Apply();
	}

	void EraserMaskTexture(Texture2D eraserTexture, Texture2D maskTexture)
	{
		Color32[] eraserColors	= eraserTexture.GetPixels32();
		Rect srcRect			= new Rect(0, 0, eraserTexture.width, eraserTexture.height);
		UpdateMaskTexture(eraserTexture, eraserColors, srcRect, maskTexture, srcRect, PIXEL_TYPE.FIXED);
	}

	/// <summary>
	/// Recurses through every descendant so the whole hierarchy renders on the given layer.
	/// </summary>
	void ChangeMapLayer(Transform mapTrans, int layer)
	{
		mapTrans.gameObject.layer = layer;

		foreach(Transform childTrans in mapTrans)
		{
			ChangeMapLayer(childTrans, layer);
		}
	}
	/// <summary>
	/// Uses the mask width over 24 world units. Example: with 1024 columns, 1 pixel is about 0.023
	/// world units.
	/// </summary>
	public float MapToWorldDist( float fMaskMapSize )
	{
		return (m_nMapWorldWidth / (float)m_nMapMaskWidth) * fMaskMapSize;
	}
	public float WorldToMapDist( float fWorldSize )
	{
		return ((float)m_nMapMaskWidth / m_nMapWorldWidth) * fWorldSize;
	}
	/// <summary>
	/// Inverse of WorldToMapPos. Example: (512, 256) on a 1024x512 mask gives world (0, 0),
	/// returned with z of 0.
	/// </summary>
	public Vector3 MapToWorldPos( Vector2 mapPos )
	{
		Vector2 mapPercent	= new Vector2(mapPos.x / (float)m_nMapMaskWidth, mapPos.y / (float)m_nMapMaskHeight);
		Vector2 worldPos	= new Vector2( (mapPercent.x - 0.5f) * m_nMapWorldWidth, (mapPercent.y - 0.5f) * m_nMapWorldHeight);
		return worldPos;
	}

	public Vector2 WorldToMapPos( Vector2 worldPos )
	{
		// Integer halves of 12 and 6 shift the origin to the corner. Example: world (-6, 3) gives
		// (0.25, 0.75), which becomes pixel (256, 384). The int cast truncates toward zero.
		Vector2 mapPercent		= new Vector2( (worldPos.x + m_nMapWorldWidth / 2) / (float)m_nMapWorldWidth, (worldPos.y + m_nMapWorldHeight / 2) / (float)m_nMapWorldHeight );
		Vector2 mapPos			= new Vector2( (int)(mapPercent.x * m_nMapMaskWidth), (int)(mapPercent.y * m_nMapMaskHeight) );
		return mapPos;
	}

	/// <summary>
	/// Scans left to the first ground pixel and returns the column just right of it. Pixels outside
	/// m_MaskValidRect count as ground, so the scan stops at the rectangle's edge.
	/// </summary>
	public Vector3 GetSkyLeftWorldPos(Vector3 worldPos)
	{
		if (m_bInit == false)		return worldPos;

		Vector2 mapPos	= WorldToMapPos(worldPos);

		// 지형을 벗어 났는지 검사
		int cx	= (int)mapPos.x;
		int cy	= (int)mapPos.y;
		for(; 0 <= cx; cx--)
		{
			if (IsPixelGround(cx, cy))
			{
				cx++;
				break;
			}
		}

		return MapToWorldPos(new Vector2(cx, cy));
	}

	// 캐릭터가 지형 위에 있는가?
	public bool IsGroundUp(Vector3 worldPos)
	{
		// True only when the point is SPACE and the pixel directly below is ground.
		if (m_bInit == false)		return false;

		Vector2 mapPos			= WorldToMapPos(worldPos);
		return IsPixelType((int)mapPos.x, (int)mapPos.y) == PIXEL_TYPE.SPACE
			&& IsPixelGround((int)mapPos.x, (int)mapPos.y - 1) == true;
	}

	PIXEL_TYPE IsPixelType( Vector3 worldPos )
	{
		Vector2 mapPos			= WorldToMapPos(worldPos);
		int cx	= (int)mapPos.x;
		int cy	= (int)mapPos.y;

		return IsPixelType( cx, cy );
	}

	// 공중에 부유 하는지 검사
	public bool CheckCollisionVirtical(Vector3 centerWorldPos, float radius)
	{
		// Scans from the bottom of the circle up to twice the centre-to-bottom distance, which
		// covers the full diameter. It returns true at the first ground pixel.
		if (m_bInit == false)		return false;

		Vector2 mapCenterPos	= WorldToMapPos(centerWorldPos);
		Vector2 mapBottomPos	= WorldToMapPos(new Vector3(centerWorldPos.x, centerWorldPos.y - radius, centerWorldPos.z));

		// 지형을 벗어 났는지 검사
		int cx	= (int)mapBottomPos.x;
		int cy	= (int)mapBottomPos.y;
		int maxY= cy + (int)((mapCenterPos.y - mapBottomPos.y) * 2);
		for(; cy < maxY; cy++)
		{
			if (CMMapRenderer.inst.IsPixelGround(cx, cy))
			{
				return true;
			}
		}
		return false;
	}

	public Vector3 GetGroundWorldPos(Vector3 worldPos)
	{
		// Off screen, the position is clamped instead. Inside ground, it climbs to the first SPACE
		// pixel. In air, it descends to the first ground pixel and returns the one above it.
		if (m_bInit == false)		return worldPos;

		// 지형 계산 영역 이탈 검사
		if (CMMapLayout.IsInScreenPos(worldPos) == false)
		{
			return CMMapLayout.ClampValidWorldPos(worldPos, 0f);
		}

		Vector2 mapPos			= WorldToMapPos(worldPos);

		// 액션 끝났을 때 중력 방향에 따라 지형 위로 이동
		int cx	= (int)mapPos.x;
		int cy	= (int)mapPos.y;
		if (IsPixelGround(cx, cy))
		{
			for(; cy < m_nMapMaskHeight; cy++)
			{
				// 지형 체크
				if (IsPixelType(cx, cy) == PIXEL_TYPE.SPACE)
				{
					break;
				}
			}
		}
		else
		{
			for(; 0 <= cy; cy--)
			{
				// 지형 체크
				if (IsPixelGround(cx, cy))
				{
					cy++;
					break;
				}
			}

		}

		return MapToWorldPos(new Vector2(cx, cy));
	}

	/// <summary>
	/// Before InitMapRenderer, it only moves horizontally. After that, it converts the distances to
	/// mask pixels, runs the pixel stepper and updates the fall state.
	/// </summary>
	public Vector3 GetNextWorldPos(Vector3 worldPos, bool bTurnMove, bool bFixedVirtical, bool bFixedHorizontal, int nJumpState, float fMoveDist, float fMoveHeightRate, float fFallHeight, ref int nDirect, ref bool bFallState)
	{
		if (m_bInit == false)
		{
			worldPos.x += fMoveDist * nDirect;
			return worldPos;
		}
		else
		{
			// 지형 계산 영역 이탈 검사
			if (CMMapLayout.IsInScreenPos(worldPos) == false)
			{
				return CMMapLayout.ClampValidWorldPos(worldPos, 0f);
			}
		}

		// 이동 거리
		int nMapDist	= (int)WorldToMaskSize(fMoveDist);
		int nMapHeight	= (int)WorldToMaskSize(fFallHeight);
		Vector2 mapPos	= WorldToMapPos(worldPos);
		Vector2 nextPos	= GetNextMapPos((int)mapPos.x, (int)mapPos.y, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, nMapDist, fMoveHeightRate, ref nDirect);

		Vector3 nextWorldPos	= MapToWorldPos(nextPos);
		if (bFallState == true)
		{
			// 낙하가 끝났는가?
			bFallState	= IsPixelType((int)nextPos.x, (int)nextPos.y - 1) == CMMapRenderer.PIXEL_TYPE.SPACE;
		}
		else // Check fall-state
		{
			// 낙하 상태 검사
			bFallState	= CheckFallHeight((int)nextPos.x, (int)nextPos.y, nMapHeight);
		}

		return nextWorldPos;
	}

	// 맵 픽셀 위치이 지형 마우즈 범위관련하여 유효한 픽셀 검사
	bool IsVaildPixelPos(int cx, int cy)
	{
		// Rect.Contains includes the minimum edge and excludes the maximum edge.
		return m_MaskValidRect.Contains(new Vector2(cx, cy));
	}
	bool IsVaildPixelX(int cx)
	{
		// Uses the rectangle's own y so only the x range decides.
		return m_MaskValidRect.Contains(new Vector2(cx, m_MaskValidRect.y));
	}
	bool IsVaildPixelY(int cy)
	{
		return m_MaskValidRect.Contains(new Vector2(m_MaskValidRect.x, cy));
	}



	/// <summary>
	/// Positions outside the valid rectangle count as ground, acting as walls and floor.
	/// </summary>
	bool IsPixelGround(int cx, int cy)
	{
		if (IsVaildPixelPos(cx, cy) == false)
		{
			return true;
		}

		Color sampleColor	= m_MaskTexture.GetPixel(cx, cy);
		return m_fSpaceAlpha < sampleColor.a;
	}


	PIXEL_TYPE IsPixelType(int cx, int cy)
	{
		if (IsVaildPixelPos(cx, cy) == false)
		{
			// Out-of-range pixels report FIXED, so digging and climbing treat them as undiggable.
			return PIXEL_TYPE.FIXED;
		}

		Color sampleColor	= m_MaskTexture.GetPixel(cx, cy);
		if (sampleColor.a <= m_fSpaceAlpha)		return PIXEL_TYPE.SPACE;
		if (sampleColor.a <= m_fSoftAlpha)		return PIXEL_TYPE.SOFT;
		if (sampleColor.a <= m_fHardAlpha)		return PIXEL_TYPE.HARD;
		return PIXEL_TYPE.FIXED;
	}

	// 낙하 높이 검사
	bool CheckFallHeight( int cx, int cy, int nFallHeight)
	{
		for (int y = cy; cy - nFallHeight <= y; y--)
		{
			if (y < 0)	return false;
			if (IsPixelGround(cx, y))
			{
				return false;
			}
		}
		return true;
	}


	// 지형의 높이를 구함
	int GetGroundHeight(int cx, int cy, int nMaxHeight )
	{
		for (int y = cy; cy - nMaxHeight <= y; y--)
		{
			if (y < 0)	return y - cy;
			if (IsPixelGround(cx, y))
			{
				return y - cy;
			}
		}
		return nMaxHeight;
	}

	/// <summary>
	/// First un-embeds the position: when not jumping it moves up to the first SPACE pixel, and
	/// while jumping it moves down instead.
	/// </summary>
	Vector2 GetNextMapPos(int cx, int cy, bool bTurnMove, bool bFixedVirtical, bool bFixedHorizontal, int nJumpState, int nMapDist, float fMoveHeightRate, ref int nDirect)
	{
		// Check Current Pos is GROUND?
		if ( IsPixelGround(cx, cy) )
		{
			if( nJumpState <= 0 )
			{
				// Search pixel from bottom to up, find before than ground pixel position
				for(; cy < m_nMapMaskHeight; cy++)
				{
					// 지형 체크
					// Find air pixel
					if (IsPixelType(cx, cy) == PIXEL_TYPE.SPACE)
					{
						break;
					}
				}
			}
			// 벽 끼임 현상 해결
			else
			{
				// Search pixel from bottom to up, find before than ground pixel position
				for(; 0 <= cy; cy--)
				{
					// 지형 체크
					// Find air pixel
					if (IsPixelType(cx, cy) == PIXEL_TYPE.SPACE)
					{
						break;
					}
				}
			}
		}// check Current Pos Is Ground?

		Vector2 nextMapPos	= new Vector2();
		_GetNextMapPos(cx, cy, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos);
		return nextMapPos;
	}

	/// <summary>
	/// Spends one mask pixel per recursive step. The order is: stop at zero, handle the screen
	/// edge, drop when air is below, step sideways, climb, then reverse. Every path returns true,
	/// so the first recursive call reached settles the result, and direction changes flow back
	/// through nDirect.
	/// </summary>
	bool _GetNextMapPos(int cx, int cy, bool bTurnMove, bool bFixedVirtical, bool bFixedHorizontal, int nJumpState, int nMapDist, float fMoveHeightRate, ref int nDirect, ref Vector2 nextMapPos)
	{
		// return, 거리가 0일 경우는 실제 이동이 들어간다.
		if (nMapDist <= 0)
		{
			nextMapPos.x	= cx;
			nextMapPos.y	= cy;
			return true;
		}

		// 유닛이 화면 좌우 Edge에 갔을 때
		if (bFixedHorizontal == false && IsVaildPixelX(cx + nDirect) == false)
		{
			// 부딛히면 턴 무브
			if (bTurnMove == true)
			{
				nDirect = nDirect * -1;
				return _GetNextMapPos(cx, cy, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, --nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos);
			}
			// 끝에 부딛히면 정지
			else
			{
				nextMapPos.x	= cx;
				nextMapPos.y	= cy;
				return true;
			}
		}

		// Check Low Pixle, ( Fix Vertical : Check pixel under left & right sides )
		// 아래쪽 지형이 비었으면 내려간다, ( 검은색 지형 아닌 투명한 지형 사용 )
		// 수직 이동 고정이 아님, (TankUnit, CharUnit 이 사용함)
		if ( bFixedVirtical == false 
			&& 0 == nJumpState 
			&& IsVaildPixelY(cy) == true 
			&& IsPixelType(cx, cy - 1) == PIXEL_TYPE.SPACE )
		{
			if (_GetNextMapPos(cx, cy - 1, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, --nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos))
			{
				return true;
			}
		}

		// Check Next Pixle, ( Unfix Horizontal : Check pixel if next x column is air )
		if (bFixedHorizontal == false)
		{
			// MoveHeight 체크
			if (IsPixelType(cx + nDirect, cy) == PIXEL_TYPE.SPACE)
			{
				// 이동 거리 하나 줄여서 재귀 호출
				if (_GetNextMapPos(cx + nDirect, cy, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, --nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos))
				{
					return true;
				}
			}
		
			// 높이 체크 ( 전차, 캐릭터 )
			int heightDist	= 0;
			// Climbs at most m_nMoveHeight times fMoveHeightRate minus one rows. Example: a 3-row
			// wall is ground at y 1 and 2 and air at y 3, so the move lands at (cx + nDirect, cy +
			// 3) and costs 3 distance.
			for(int y=1; y<m_nMoveHeight * fMoveHeightRate; y++)
			{
				heightDist++;
				// 지상이면 계속 체크
				if (IsPixelGround(cx + nDirect, cy + y) == true)
				{
					continue;
				}
				// 공중이면 UnMove 체크
				else
				{
					// 내려갈 때 만큼 거리를 줄인다, 거리 Correction
					nMapDist	-= heightDist;
					if (_GetNextMapPos(cx + nDirect, cy + y, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos))
					{
						return true;
					}
				}
			}

			// 방향 전환
			nDirect	= nDirect * -1;
		}

		// 이동 거리 하나 줄여서 재귀 호출
		return _GetNextMapPos(cx, cy, bTurnMove, bFixedVirtical, bFixedHorizontal, nJumpState, --nMapDist, fMoveHeightRate, ref nDirect, ref nextMapPos);
	}
}
