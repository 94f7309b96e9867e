/*
 * Keeps one player's counters for a single run of a game mode (highest combo, money and keys),
 * sends combo and money to the game UI as they change, and defines the init, ready and end hooks
 * that the mode subclasses extend. Every entry point compares the mode this object was built for
 * with the app's current mode. On a mismatch it only logs a warning and carries on.
 * OnReadyGameMode must run before a run starts, because that is where the counters go back to
 * zero.
 */
using UnityEngine;

public class CMMyDataModeInfos {
    //============================================================
    // Member Variable.

	protected gEnum.GAME_MODE m_GameMode;	
	
    protected int m_nCurrentMaxCombo;
    protected int m_nCurrentMoney;
    protected int m_nCurrentKey;

    //============================================================
    // Initialize & Release.

    public CMMyDataModeInfos() {
    }
    public float gameSetComboCount ( CMObject killedObj, int nComboCount ) {
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode ) );
		}
		// Keeps the best combo of the run, not the latest one: a combo of 7 followed by one of 3
		// leaves 7 stored and shown. The killed object is not read.
		m_nCurrentMaxCombo = Mathf.Max( m_nCurrentMaxCombo,nComboCount );
		CMUiGameManager.inst.SetComboCount ( m_nCurrentMaxCombo );
		return m_nCurrentMaxCombo;
    }
    public float gameIncMoney ( int nMoney ) {
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode ) );
		}
		// No floor or cap is applied, so a negative amount lowers the running total.
		m_nCurrentMoney += nMoney;
		CMUiGameManager.inst.SetMoney ( m_nCurrentMoney );
		return m_nCurrentMoney;
    }
    public float gameIncKeyCount () {
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode ) );
		}

        // Unlike combo and money, the key count is not pushed to the UI here.
        m_nCurrentKey++;

        return m_nCurrentKey;
    }

    //============================================================
    // OnFunc.

    public virtual void OnInitGameMode () {
        Debug.Log ( "CMMyDataModeInfos.OnInitGameMode" );
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "CurrentGameMode != ", m_GameMode ) );
		}
    }
    public virtual void OnReadyGameMode () {
        Debug.Log ( "CMMyDataModeInfos.OnReadyGameMode" );
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "CurrentGameMode != ", m_GameMode ) );
		}

        // Clearing here rather than in the constructor lets one instance be reused across many
        // runs.
        m_nCurrentMaxCombo = 0;
        m_nCurrentMoney = 0;
        m_nCurrentKey = 0;
    }
    public virtual void OnEndGameMode ( bool bPlayerDied, float fEndHpRatio ) {
        Debug.Log ( "CMMyDataModeInfos.OnEndGameMode" );
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "CurrentGameMode != ", m_GameMode ) );
		}
    }
}
