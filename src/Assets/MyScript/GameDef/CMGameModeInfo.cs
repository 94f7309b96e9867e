using UnityEngine;

//-------------------------------------------------------------------------------------------------------------//
// 클 래 스 명: CMGameModeInfo
//
// 기    능: 각  모드 인포
//-------------------------------------------------------------------------------------------------------------//

public class CMGameModeInfo : MonoBehaviour {
	/// <summary>
	/// Per-mode switches, set on the component and read to turn game features on or off for
	/// m_GameMode.
	/// </summary>
	public gEnum.GAME_MODE m_GameMode;

	// Load 부분
	public bool m_Load_AllStage;					//* 0001 : 전체 스테이지 로드 여부

    // System 설정 부분
    public bool m_System_MonsterCombo;          // 몬스터 콤보
    /// <summary>
    /// Each flag enables one feature for this mode. False leaves it off.
    /// </summary>
    public bool m_System_DistProgress;          // 스테이지 진행 비율

	// Drop 정보 부분
	public bool m_Drop_StarPoint;				//* 별 포인트 드롭 여부
	public bool m_Drop_Coin;					//* 코인 드롭 여부
	public bool m_Drop_Item;					//* 아이템 드롭 여부
	public bool m_Drop_Key;						//* 별쇼를 열기 위한 열쇠 드롭 여부
	public bool m_Drop_Egg;						//* 테마 선택용 알 드롭 여부
	// 보스
	public bool m_Boss_SlowDie;					//* 보스 슬로우 다이 여부
	public bool m_Boss_TimeOut;					//* 보스 타임 아웃 여부
	// UI 정보 부분
	public bool m_Ui_CoinCount;					//* UI 코인 카운트 여부
	public bool m_Ui_PointCount;				//* UI 포인트 카운트 여부
	public bool m_Ui_UseItems;					//* 인게임 UI에서 아이템 슬롯 사용 여부
}
