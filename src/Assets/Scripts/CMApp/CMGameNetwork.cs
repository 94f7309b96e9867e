using UnityEngine;
using gEnum;

public class CMGameNetwork : MonoBehaviour
{
    static public CMGameNetwork inst;

    private CMGameNetwork()
    {
        inst = this;
    }

    public float            m_fAttackAdjustDist = 1.0f;

    public float            m_fFillHpRate = 0.04f;
    public float            m_fFillMpRate = 0.02f;

    public float            m_fReviveTime = 1.0f;
   

    private void Awake() 
    {
    }

    //가정-> 발신시간과 수신시간은 서로 동일하다.

    //1.모든 네트워크 통신의 기본은 발신시각이다.
    //2.물체는 시간과 속도의 조합으로만 좌표를 급변경 할 수 있으며, 이종 간에도 통신이 가능하다.
    //(시간과 속도가 결정되면 거리가 결정된다.)
    //좌표는 오직 이동으로 변경될 수 있으며, 이동은 동일속도, 가속도이여야 한다.
    //3.게임에서 발신자는 강력하여야 하고, 수신자는 약하여 여도 된다.
    //네트워크통신자체가 불안정 할 수 있기 때문에, 부정확한 신호에 대한 보정이 필요하다.


    //입력되는 fMapPos는 모두 기록된 패킷의 값이다.

    //어떤 물체를 수신자의 공간에 표현하고자 할 때 사용되는 기능 그에 따른 기능 분류 정리 필요
    public Vector2 MapPosToWorldPos(float fMapPosX, float fMapPosY)
    {
        // World x is map x minus the distance scrolled so far; y is unchanged. Map x 120 after 100
        // scrolled gives world x 20.
        return new Vector2(fMapPosX - CMGameSystem.inst.GetGameElapsedDistance(), fMapPosY);
    }

    //SampleRemoteAttack 대체용
    public Vector2 MapPosToWorldPosRemote(float fMapPosX, float fMapPosY)
    {
        // The same as above, shifted by m_fAttackAdjustDist. With the default 1.0, map x 120 after
        // 100 scrolled gives 21.
        return new Vector2(fMapPosX - CMGameSystem.inst.GetGameElapsedDistance() + m_fAttackAdjustDist, fMapPosY);
    }
} 
