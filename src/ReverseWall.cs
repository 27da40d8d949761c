using UnityEngine;


/// <summary>
/// Wall that turns the runner around and may shift a ground object and swap which objects are
/// shown; everything is restored when the game ends.
/// </summary>
public class ReverseWall : MonoBehaviour
{
    [Header("Ground")]
    public Transform moveObject;
    public Vector3 moveOffset;

    [Header("Active")]
    public GameObject[] arrObjActive;
    [Header("Deactive")]
    public GameObject[] arrObjDeactive;

    private Vector3 moveObjectOriginPos;

    void Start()
    {
        if(moveObject != null)
        {
            // The start position is saved so SetMoveObjectOriginPosition can undo every offset.
            moveObjectOriginPos = moveObject.position;
        }
        
        if(arrObjActive.Length > 0)
        {
            for(int i=0;i<arrObjActive.Length;i++)
            {
                arrObjActive[i].SetActive(false);
            }            
        }

        GameManager.instance.eventGameEnd += GameEnd;        
    }

    // Player 또는 중력이 닿으면
    // - moveObject(Ground)가 있다면 - 예외 있음. (색상 / 이동 / 아이템 스킵만 변화할 Area라면 ground가 없음)
    // 해당 오브젝트와 그에 해당하는 Wall의 각 포지션에 Offset을 더 해줌.
    //
    // - InActive 배열이 있다면 해당 수동으로 지정해둔 배열을 다 꺼줌. (혀재 작전식 라인에 적용)
    // - active 배열이 있디면 켜줌. (뒷편에 존재해서 게임 플레이를 방해하는 요소가 있을 경우 Active GameObject에 넣어줌)
    private void OnCollisionEnter(Collision other)
    {
        // A skipping runner passes the wall without turning.
        if(other.gameObject.CompareTag("Player") && GameManager.instance.playerController.isSkipping == false)
        {
            GameManager.instance.playerController.ReverseBool();

            if(moveObject != null)
            {   
                // The offset stacks on every hit until the position is reset.
                moveObject.position += moveOffset;
            }

            if(arrObjDeactive.Length > 0)
            {
                for(int i=0;i<arrObjDeactive.Length;i++)
                {
                    arrObjDeactive[i].SetActive(false);
                }
            }

            if(arrObjActive.Length > 0)
            {
                for(int i=0;i<arrObjActive.Length;i++)
                {
                    arrObjActive[i].SetActive(true);
                }
            }
            
        }
    }

    public void GameEnd()
    {
        SetMoveObjectOriginPosition();
    }
    public void LineEnd()
    {
        if(moveObject != null)
        {
            // The reset is delayed 0.15 s after the line ends.
            Invoke("SetMoveObjectOriginPosition", 0.15f);
        }
    }

    public void SetMoveObjectOriginPosition()
    {
        if(moveObject != null)
        {
            moveObject.position = moveObjectOriginPos;
        }
        
        if(arrObjDeactive.Length > 0)
        {
            for(int i=0;i<arrObjDeactive.Length;i++)
            {
                // Objects named "Active" are not switched back on here.
                if(arrObjDeactive[i].name !=  "Active")
                {
                    arrObjDeactive[i].SetActive(true);
                }
                    
            }
        }

        if(arrObjActive.Length > 0)
        {
            for(int i=0;i<arrObjActive.Length;i++)
            {
                arrObjActive[i].SetActive(false);
            }
        }
    }
}
