/*
 * Keeps a renderer's texture tiling in proportion to its object's world scale so the texture is
 * not stretched. Start applies the configured tiling and offset and registers the material, Update
 * reapplies the tiling whenever the lossy scale changes, and OnUpdateToolData records the current
 * tiling as the base that scaling starts from.
 */
using UnityEngine;

public class CMTilingTexture : NcEffectBehaviour 
{
	public enum KEEP_AXIS { X, Y }

    public float m_fTilingX = 2.0f;
    public float m_fTilingY = 2.0f;
	public float m_fOffsetX = 0.0f;
	public float m_fOffsetY = 0.0f;

	public KEEP_AXIS m_bKeepAxis = KEEP_AXIS.X;

	protected Vector3 m_lastLossyScale;
	protected Vector2 m_OriginalTiling = new Vector2 ();

	// Use this for initialization
	void Start()
	{
		if (renderer != null && renderer.material != null)
		{
		    renderer.material.mainTextureScale = new Vector2(m_fTilingX, m_fTilingY);
		    // Only the fractional part of each offset is used; for example, 2.25 becomes 0.25.
		    renderer.material.mainTextureOffset = new Vector2(m_fOffsetX - (int)m_fOffsetX, m_fOffsetY - (int)m_fOffsetY);
			AddRuntimeMaterial(renderer.material);
			UpdateTextureScale();
		}
		else
		{
			// Without a renderer or material, the component disables itself so Update never runs.
			enabled = false;
		}
	}

	void Update()
	{
		if( m_lastLossyScale != transform.lossyScale )
		{
			UpdateTextureScale();
		}
	}

	void UpdateTextureScale()
	{
		if(m_bKeepAxis == KEEP_AXIS.Y)
		{
			// Example: keeping Y with base tiling (2,2) and scale (4,2) gives tiling (4,2); the X
			// tiling follows the X/Y scale ratio.
			m_fTilingX = m_OriginalTiling.x * (transform.lossyScale.x/transform.lossyScale.y);
			m_fTilingY = m_OriginalTiling.y;
		}
		if(m_bKeepAxis == KEEP_AXIS.X)
		{
			m_fTilingX = m_OriginalTiling.x;
			m_fTilingY = m_OriginalTiling.y * (transform.lossyScale.y/transform.lossyScale.x);
		}
		renderer.material.mainTextureScale = new Vector2(m_fTilingX, m_fTilingY);
		m_lastLossyScale = transform.lossyScale;
	}

	public override void OnUpdateToolData()
	{
		m_OriginalTiling.x = m_fTilingX;
		m_OriginalTiling.y = m_fTilingY;
	}
}
