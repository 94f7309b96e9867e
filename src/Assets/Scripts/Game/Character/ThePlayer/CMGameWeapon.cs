/*
 * Creates player bullets from CMPoolManager. There is a single shot, and a spread whose bullet
 * count, bullet group and per-bullet damage come from the character's attack level. The class
 * keeps no state. Its private helpers map a weapon level to a group index of (level-1)/4 and a
 * bullet count of (level-1)%4+1.
 */
using UnityEngine;


//-------------------------------------------------------------------------------------------------------
public class CMGameWeapon
{
	public CMGameWeapon(){}

	
	//---------------------------------------------------------------------------------------------------
	public CMBulletObject CreatePlayerBullitSingle( CMCharSkyPlayerObject playerObj, CMBulletObject bulletPrefab, bool bFullLevel,
													CMDataCharDropItemInfo itemInfoPowerUp, int nCriticalAttackLevel, float fBulletSpeed )
	{
		CMBulletObject bulletObject = null;
		CMDamageInfo bulletDamageInfo = new CMDamageInfo();

		//풀에서 가져온다
		if( CMPoolManager.inst.IsLifeObjectPool( bulletPrefab ) ){
			bulletObject = CMPoolManager.inst.GetObjectPool( bulletPrefab ) as CMBulletObject;
		}else{
			bulletObject = null;
			Debug.LogError( "bullet pool over, 여기 올경우 없음, 자동증가라" );
		}


		//총알 위치
		Vector3 bulletPos = playerObj.GetColliderCenterFront();
		// Bullets spawn 0.7 units to the right of the collider's front centre.
		bulletPos.x += 0.7f;
		bulletObject.transform.position = bulletPos;

		//총알 레벨, 데미지
		float fLevelDamageRate = 0f;
		int nBulletLevel = 0;
		// The level adds 3 with a power-up item, plus the critical level and the level-wide bonus.
		// For example, power-up, critical 1 and bonus 0 give 4. The damage rate returned for it
		// scales the player's impact damage.
		if( itemInfoPowerUp != null )
			nBulletLevel += 3;
		nBulletLevel += nCriticalAttackLevel;
		nBulletLevel += CMGameLevel.m_nPlayerAddAttackLevel;
		int nLevelIndex = CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetCharLevelAttackDamage( nBulletLevel, bFullLevel, out fLevelDamageRate );
		bulletDamageInfo.SetDamage( playerObj.GetDamageInfo() );
		bulletDamageInfo.m_fImpactDamage *= fLevelDamageRate;
		bulletObject.SetBulletLevel( playerObj.GetPlayerCharCodeIndex(),
										nLevelIndex - 1,
										0f,
										1f,
										bulletDamageInfo,
										false,
										CMBulletObject.BULLET_ALIGN.NORMAL,
										0.2f,
										fBulletSpeed );
		bulletObject.InitBulletObject( playerObj, 0f, 0f, 0f );

		return bulletObject;
	}
	
	//----------------------------------------------------------------------------------------------
	public CMBulletObject CreatePlayerBullitMulti( CMCharSkyPlayerObject playerObj, CMBulletObject bulletPrefab,
													CMDataCharDropItemInfo itemInfoPowerUp, int nCriticalAttackLevel, 
													float fBullitMultiShotDist, float fBullitMultiShotAngle )
	{
		CMBulletObject bulletObject = null;
		int nBulletGroupIndex;
		CMDamageInfo bulletDamageInfo = new CMDamageInfo();

		
		//얼마짜리 총알일까, 총알을 몇발정도 보내어주어야 하나
		float fLevelDamageRate = 0f;
		// The level comes from the attack-damage attribute plus the critical level. Levels 1 to 4
		// give 1 to 4 bullets, and level 5 gives 1 bullet again in group 1. Level 0 gives a count
		// of 0, so no bullets are created and null is returned.
		int nLevelIndex = CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetCharLevelWithAttachAttr( gEnum.CHARATTR_CODE.LEVEL_ATTACK_DAMAGE, out fLevelDamageRate );
		nLevelIndex += nCriticalAttackLevel;
		int nBulletCount = GetPlayerWeaponMultiBulletCount( fLevelDamageRate, nLevelIndex );



		//총일 한방을 얼마짜리 한방과 같게 할까
		float fBulletScale = 1.6f;
		float fBulletScaleSide = 1.0f;
		float fBulletShot = - 0.3f;

		
		
		//총알 배치를 바꾸어 주애햐 하는 경우
		int nSideNumber;
		bool bDoubleBullet = false;
		bool bOffset = false;
		int nLoopCount;
		// Counts of 2 and 4 are fired as 1 and 3 bullets with the offset flag set; counts of 1 and
		// 3 fire as they are.
		if( nBulletCount == 2 )
		{
			bOffset = true;
			bDoubleBullet = false;
			nLoopCount = 1;
		}
		else if( nBulletCount == 4 )
		{
			bOffset = true;
			bDoubleBullet = false;
			nLoopCount = 3;
		}
		else
		{
			nLoopCount = nBulletCount;
		}




		//총알을 배치하고 격는 루프
		for( int i = 0; i < nLoopCount; i++ )
		{
			//중앙이냐 양쪽이냐
			bool bBorderCenter = ( nLoopCount / 2 == i );

			
			//총알을 가자온다
			if( CMPoolManager.inst.IsLifeObjectPool( bulletPrefab ) ){
				bulletObject = CMPoolManager.inst.GetObjectPool( bulletPrefab ) as CMBulletObject;
			}else{
				bulletObject = null;
				Debug.LogError( "bullet pool over, 여기 올경우 없음, 자동증가라" );
			}
			
			
			//총알을 초기화
			Vector3 bulletPos = playerObj.GetColliderCenterFront();
			bulletPos.x += 0.7f;
			bulletObject.transform.position = bulletPos;
			if( bBorderCenter ){
				GetPlayerWeaponCenterLevel( playerObj.GetDamageInfo(),
											nLoopCount,
											fLevelDamageRate,
											nLevelIndex,
											out nBulletGroupIndex,
											ref bulletDamageInfo );
				nSideNumber = 0;
			}else{
				GetPlayerWeaponSideLevel(	playerObj.GetDamageInfo(),
											nLoopCount,
											bDoubleBullet,
											fLevelDamageRate,
											nLevelIndex,
											out nBulletGroupIndex,
											ref bulletDamageInfo );
				// For 3 bullets, indexes 0 and 2 both give 1, so each side bullet gets -0.3 as its
				// shot offset and the centre gets 0.
				nSideNumber = ( nLoopCount / 2 ) - ( ( ( nLoopCount / 2 ) < i ) ? ( nLoopCount - i - 1 ) : i  );
			}
			
			if( bBorderCenter ){
				bulletObject.SetBulletLevel( playerObj.GetPlayerCharCodeIndex(),
												nBulletGroupIndex,
												0f,
												fBulletScale,
												bulletDamageInfo,
												bOffset,
												CMBulletObject.BULLET_ALIGN.NORMAL,
												0.2f, 0f );
			}else{
				bulletObject.SetBulletLevel( playerObj.GetPlayerCharCodeIndex(),
												nBulletGroupIndex,
												0f,
												fBulletScale * fBulletScaleSide,
												bulletDamageInfo,
												bDoubleBullet,
												( i == 0 ) ? CMBulletObject.BULLET_ALIGN.LEFT : CMBulletObject.BULLET_ALIGN.RIGHT,
												0.3f, 0f );
			}
			// Distance and angle scale with i - n/2 + 0.5. That gives -1, 0 and 1 for three
			// bullets and 0 for one. The distance is widened by 1.4 when the offset flag is set.
			float fBullitShotDist = fBullitMultiShotDist * ( bOffset ? 1.4f : 1f );
			bulletObject.InitBulletObject( playerObj,
											fBulletShot * nSideNumber,
											fBullitShotDist * ( i - ( nLoopCount / 2f ) + 0.5f ),
											fBullitMultiShotAngle * ( i - ( nLoopCount / 2f ) + 0.5f )  );
		}
		
		// Returns only the last bullet created in the loop.
		return bulletObject;
	}

	
	//-----------------------------------------------------------------------------------------------
	
	//전후방, 상하로 발사되는 총알의 수량을 결정하자.
	private int GetPlayerWeaponMultiBulletCount( float fDamageRate, int nWeaponLevel )
	{
		return GetPlayerWeaponBulletLevelIndex( nWeaponLevel ) + 1;
	}
	
	//좌우 2개앞에 뽑아주는 center의 총알레벨 및 데미지를 결정하자.
	private void GetPlayerWeaponCenterLevel(	CMDamageInfo		charDamageInfo, int nBulletCount, float fDamageRate, int nWeaponLevel,
												out int 			nBulletGroupIndex,
												ref CMDamageInfo 	bulletDamageInfo )
	{
		nBulletGroupIndex = GetPlayerWeaponBulletGroupIndex( nWeaponLevel );
		
		
		bulletDamageInfo.SetDamage( charDamageInfo );
		// The impact damage is shared across the bullets fired. For example, a rate of 3 over 3
		// bullets leaves each bullet at the character's base impact damage.
		bulletDamageInfo.m_fImpactDamage *= fDamageRate / nBulletCount;
	}

	
	//좌우 2개앞에 뽑아주는 side의 총알레벨 및 데미지를 결정하자.
	private void GetPlayerWeaponSideLevel(		CMDamageInfo		charDamageInfo, int nBulletCount, bool bDoubleBullet,
												float fDamageRate, int nWeaponLevel,
												out int				nBulletGroupIndex,
												ref CMDamageInfo	bulletDamageInfo )
	{
		nBulletGroupIndex = GetPlayerWeaponBulletGroupIndex( nWeaponLevel );
		
		bulletDamageInfo.SetDamage( charDamageInfo );
		// Same split as the centre bullet, doubled when bDoubleBullet is set.
		bulletDamageInfo.m_fImpactDamage *= fDamageRate / nBulletCount * (bDoubleBullet ? 2 : 1 );
	}



	private int GetPlayerWeaponBulletGroupIndex( int nWeaponLevel ){
		nWeaponLevel--;				//level 1부터 시작하니까 짤짤짤
		// Level 1 to 4 map to group 0 and 5 to 8 to group 1, while level 0 also gives 0 because
		// integer division truncates.
		return ( nWeaponLevel / 4 );
	}
	
	private int GetPlayerWeaponBulletLevelIndex( int nWeaponLevel ){
		nWeaponLevel--;				//level 1부터 시작하니까 짤짤짤
		// Level 1 gives 0 and level 4 gives 3; level 0 gives -1.
		return ( nWeaponLevel % 4 );
	}
}
