/*
 * Drives the player's Rigidbody in two input modes. Mode 0 jumps on a fixed timer and steps toward
 * the touched half of the screen. Mode 1 runs sideways on its own and jumps on a tap while
 * grounded. Collisions count ground and mountain contacts, end the game on obstacles, and move the
 * checkpoint down a line on direction triggers. Start places the player on the line GameManager
 * reports and registers Death for game end; Initialize must run before play, and Death parks the
 * body at the checkpoint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// 0 selects timed jumps with touch steering, and 1 selects the auto-run with tap jumps. Other
    /// values do nothing in Update or FixedUpdate.
    /// </summary>
    [HideInInspector]
    public int inputType;
    /// <summary>
    /// Set by a direction trigger. While it holds, mode 1 stops running sideways, and the next tap
    /// only clears it instead of jumping.
    /// </summary>
    [HideInInspector]
    public bool isCheckPointPause;

    private bool isPlaying;
    public bool isLeftMove;
    private Vector3 originPosition;
    private Rigidbody rb;

    /// <summary>
    /// Mode 0 uses it as a distance per touched frame, and mode 1 as units per second. A line skip
    /// sets it to 3, then back to 1.
    /// </summary>
    public float moveSpeed = 0.1f;
    public float jumpPower = 80f;
    /// <summary>
    /// Seconds of FixedUpdate time between automatic jumps in mode 0.
    /// </summary>
    public float autoJumpDelay = 0.45f;
    public float nextJumpDelay = 0.41f;

    /// <summary>
    /// Accumulates fixed-step time for the mode 0 jump timer. Initialize and each automatic jump
    /// reset it.
    /// </summary>
    private float fixedUpdateDeltaTime;
    private float updateDeltaTime;

    /// <summary>
    /// Checkpoint where Initialize and Death put the player. It starts at the spawn position and
    /// moves down one line on each accepted direction trigger.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Facing saved with the checkpoint, so that a restart resumes in the direction reached there.
    /// </summary>
    public bool lastIsLeftMove;

    public bool isOnTheGround;
    private bool isDirectionTriggerIntoUpside;

    public ParticleSystem particleMove;

    /// <summary>
    /// A single spin enumerator, created once in Start and reused. Jump resumes it and landing
    /// stops it, so the angle carries on from where it paused.
    /// </summary>
    private IEnumerator rotationCoroutine;

    /// <summary>
    /// Whether gravity points up. Start reads it from Physics.gravity, and ReverseGravity flips it
    /// together with gravity.
    /// </summary>
    private bool isReverseGravity;

    /// <summary>
    /// Number of current ground contacts on the side gravity pulls toward. Mode 1 allows a tap jump
    /// only while this or mountainCount is above zero.
    /// </summary>
    public int groundCount;
    private int mountainCount;
    private bool isOnMountain;
    /// <summary>
    /// Multiplies the mode 1 running speed: 0 freezes the run while the tutorial panel waits for a
    /// tap, and 1 is normal.
    /// </summary>
    float timeFactor =1;
    /// <summary>
    /// Time.time of the last accepted direction trigger, used for the 5 s debounce.
    /// </summary>
    float directionTime;
    /// <summary>
    /// True during a line skip. Input and jump triggers are ignored, and non-ground hits break
    /// obstacles.
    /// </summary>
    public bool isSkipping;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Gravity may already be flipped when the scene starts, so the flag is read from the
        // physics setting.
        isReverseGravity = Physics.gravity.y > 0;

        //skipLineCount 여부에 따라 start 시작 위치 다르게
        if(GameManager.instance.lineDownCount > 0)
        {
            Vector3 pos = transform.position;
            var arrLine = GameManager.instance.mapController.listLine.ToArray();

            //시작은 internal(0)부터이기 때문에 마지막 라인 하나는 뺴 줘야함(internal > 0)
            for(int i = 1; i <= GameManager.instance.lineDownCount; i++)
            {
                //떨어진 라인만큼 height 계산
                pos.y -= arrLine[i].height;
            }

            #region left / right 계산 방식
            //앞쪽 지면(Ground0)는 오브젝트가 따로 있으므로 마지막 값 대입
            lastIsLeftMove = arrLine[GameManager.instance.lineDownCount].transform.position.x > 0 ? true : false;           
            isLeftMove = lastIsLeftMove;

            // x is negated when the reached line sits at positive x, so a spawn x of 0.5 becomes
            // -0.5.
            pos.x *= lastIsLeftMove ? -1 : 1;
            transform.position = pos;

            //넘어간 라인이 0일 경우엔 새로 지형이 알맞게 나오므로 방향 회전이 필요 없고,
            //그 이상일 경우는 방향만 반대로 돌려주면 됨
            transform.localRotation = lastIsLeftMove ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
            #endregion
        }
        
        originPosition = transform.position;
        lastPosition = originPosition;

        rotationCoroutine = JumpSpinCoroutine();

        // Death runs on the game-end event, so the death sequence follows any game end, not only
        // obstacle hits.
        GameManager.instance.eventGameEnd += Death;
    }
    private void Update()
    {
        #region INPUT
        // Input is ignored before Initialize, after Death, and during a line skip.
        if (isPlaying == true && isSkipping == false)
        {
            switch (inputType)
            {
                default:
                    break;
                
                case 0:
                    // Reads only the first touch: the left half of the screen steps left by
                    // moveSpeed and the right half steps right, on every frame the touch is held.
                    if (Input.touchCount > 0)
                    {
                        if (Input.GetTouch(0).position.x < Screen.width * 0.5f) 
                        {
                            rb.MovePosition(transform.position + Vector3.left * moveSpeed); 
                        } 
                        else 
                        {
                            rb.MovePosition(transform.position + Vector3.right * moveSpeed);
                        }
                    }
                    break;

                case 1:
                    // Tap jumps stay off until two tutorial triggers have raised TutorialCount to
                    // 2, and they need at least one ground or mountain contact.
                    if(ObscuredPrefs.GetInt("TutorialCount", 0) > 1)
                    {
                        if((groundCount > 0 || mountainCount > 0))
                        {
                            if (Input.touchCount > 0)
                            {
                                if (Input.GetTouch(0).phase == TouchPhase.Began)
                                {
                                    
                                    
                                    // After a direction trigger, the first tap only ends the pause
                                    // and restarts the trail; the tap after that jumps.
                                    if (isCheckPointPause == true)
                                    {
                                        isCheckPointPause = !isCheckPointPause;
                                        particleMove.Play();
                                    }
                                    else
                                    {
                                        updateDeltaTime = 0;
                                        Jump();
                                    }
                                }
                            }
                        }
                    }                    
                    break;
            }
            
        }
        #endregion

        updateDeltaTime += Time.deltaTime;
    }
    public void TutorialTouch()
    {
        // This acts only while the tutorial freeze is on (timeFactor 0), so taps at other times
        // are ignored.
        if(timeFactor < 1)
        {
            // Resumes running and jumps at once, so the tutorial tap itself counts as the jump.
            timeFactor = 1f;
            UIManager.instance.objTouchTutorialPanel.SetActive(false);
            Jump();
        }
        

    }
    /// <summary>
    /// Prepares a run from the checkpoint. It turns back on the physics and collider that Death
    /// disabled, restores the checkpoint facing, clears contact counts, and returns gravity to
    /// normal if it is reversed. rb is set in Start, so this must run after Start.
    /// </summary>
    public void Initialize(int type)
    {
        updateDeltaTime = 0;
        fixedUpdateDeltaTime = 0;
        inputType = type;
        rb.isKinematic = false;
        rb.useGravity = true;
        GetComponent<Collider>().enabled = true;
        isPlaying = true;
        isLeftMove = lastIsLeftMove;

        particleMove.Play();
        isOnMountain = false;
        groundCount = 0;
        mountainCount = 0;
        //checkpoint , trigger 적용
        transform.position = lastPosition;                

        // ReverseGravity flips isReverseGravity along with gravity, keeping the flag matched to
        // Physics.gravity.
        if (Physics.gravity.y > 0)
        {
            ReverseGravity();
        }

    }
    /// <summary>
    /// Sends the next run back to the spawn point from Start instead of the last checkpoint.
    /// lastIsLeftMove keeps its value.
    /// </summary>
    public void ResetStatus()
    {
        lastPosition = originPosition;
        isCheckPointPause = false;
    }
    
    // COLLISION
    private void OnCollisionEnter(Collision other)
    {
        #region 스킵 중일 작동
        // While skipping, anything that is neither on the Ground layer nor tagged ReverseWall is
        // switched off and replaced by pooled break and burst effects. The null checks cover a
        // pool that returns nothing.
        if (isSkipping == true && other.gameObject.layer != LayerMask.NameToLayer("Ground") && other.gameObject.CompareTag("ReverseWall") == false)
        {
            other.gameObject.SetActive(false);

            Transform objBreakEffect = PoolManager.instance.ActivateObject("ObstacleBreakEffect", other.transform.position + (transform.forward * 0.1f) + Vector3.back);
            if(objBreakEffect != null)
            {
                objBreakEffect.LookAt(transform.position + (isLeftMove ? Vector3.left : Vector3.right) + Vector3.back);
            }
            

            Transform objectBurstEffect = PoolManager.instance.ActivateObject("BurstEffect", other.transform.position + (transform.forward * 0.1f) + Vector3.back);
            if(objectBurstEffect != null)
            {
                objectBurstEffect.localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
            }
            
            SoundManager.instance.Play("break");
            return;
        }
        #endregion

        // Any obstacle hit outside a skip calls GameManager.GameEnd.
        if (other.gameObject.CompareTag("Obstacle"))
        {
            GameManager.instance.GameEnd();
        }
        // 중력 반대에서 지형보다 높은 부분에 충돌시 예외처리
        // isReverseGravity = false는 원래 중력, 
        // isReverseGravity = true 반대 중력
        else if (other.gameObject.CompareTag("Ground"))
        {
            // Counts only landings on the gravity side. For example, under normal gravity, a
            // player at y 1.0 touching ground at y 1.2 is ignored.
            if((!isReverseGravity && transform.position.y < other.transform.position.y) 
                || (isReverseGravity && transform.position.y > other.transform.position.y))
            {
                return;
            }
            
            // Kept as a count because the player can touch several ground pieces at once.
            // OnCollisionExit applies the same height test, so enters and exits pair up.
            groundCount ++;
            isOnTheGround = true;

            // Landing stops the jump spin and snaps the rotation back to the facing.
            StopCoroutine(rotationCoroutine);
            transform.rotation = isLeftMove ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
            

            // 플레이 중일 때 ReverseGravity 돌렸을 경우의 예외사항
            if(isPlaying == true && isCheckPointPause == false)
            {
                // The trail plays only during active running. Its local y is -0.25 when the player
                // is above the ground and 0.25 when below, which puts it on the contact side.
                if ((transform.position.y > other.transform.position.y && !isReverseGravity) || (transform.position.y < other.transform.position.y && isReverseGravity))
                {
                    particleMove.Play();
                    var newPos = particleMove.transform.localPosition;

                    //reversegravity 적용시 파티클 높이 변경                
                    newPos.y = transform.position.y > other.transform.position.y ? -0.25f : 0.25f;
                    particleMove.transform.localPosition = newPos;
                }                
            }
        }
        // 라인 이동 부분
        else if (other.gameObject.CompareTag("DirectionTrigger") && isSkipping == false)
        {
            // Debounce. If the last accepted trigger was at 10 s, one at 14 s is dropped and one
            // at 15.1 s is accepted. directionTime starts at 0, so a trigger in the first 5 s
            // after startup is dropped as well.
            if(directionTime + 5 >= Time.time)
            {
                return;    
            }
            else
            {
                directionTime = Time.time;
            }
            // Pauses running until the next tap, moves the map down a line, turns the player
            // around and keeps that facing for restarts.
            isCheckPointPause = true;
            GameManager.instance.MoveDown();
            ReverseBool();
            lastIsLeftMove = isLeftMove;            

            // The checkpoint y drops by the height of the line indexed by lineDownCount after
            // MoveDown; for example, a height of 0.8 takes y from 2.0 to 1.2.
            Vector3 lastPos = lastPosition;
            //떨어진 line 높이 check point 높이에 추가
            lastPos.y -= GameManager.instance.mapController.listLine[GameManager.instance.lineDownCount].height;
            //캐릭터 현재 위치를 앞에 놔두면 move 오브젝트와 겹칠 수 있으니 뒤에 배치하도록 함
            lastPos.x = transform.position.x + (GameManager.instance.mapController.listLine[GameManager.instance.lineDownCount].transform.position.x > 0 ? -0.1f : 0.1f);
            lastPosition = lastPos;
            particleMove.Stop();
        }
        else if (other.gameObject.CompareTag("Mountain"))
        {
            // Mountains are counted separately and, unlike ground, with no height test. Contact
            // stops the spin and restarts the trail.
            mountainCount++;
            StopCoroutine(rotationCoroutine);
            transform.rotation = isLeftMove ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
            particleMove.Play();
        }
    }
    private void OnCollisionExit(Collision other)
    {
        // The groundCount > 0 guard stops the count going below zero. ReverseGravity zeroes the
        // count, so ground exits after a flip are not counted.
        if(groundCount > 0 && other.gameObject.CompareTag("Ground"))
        {
            if((!isReverseGravity && transform.position.y < other.transform.position.y) 
                || (isReverseGravity && transform.position.y > other.transform.position.y))
            {
                return;
            }
            groundCount --;
            isOnTheGround = false;
            

            // The trail keeps playing while a mountain contact remains.
            if(mountainCount <= 0)
            {
                particleMove.Stop();
            }
        }
        else if (other.gameObject.CompareTag("Mountain"))
        {
            // Clamped at zero because ReverseGravity can zero the count between an enter and its
            // exit.
            mountainCount--;

            if(mountainCount <= 0)
            {
                mountainCount = 0;

                if(groundCount <= 0)
                {
                    particleMove.Stop();
                }
                else
                {
                    particleMove.Play();
                }
            }
        }
    }
    // TRIGGER
    private void OnTriggerEnter(Collider other)
    {
        // Jump triggers fire an automatic jump in either mode, but not while skipping.
        if(other.CompareTag("JumpTrigger"))
        {
            if(isSkipping == false)
            {
                Jump();
            }   
        }
        else if(other.CompareTag("TutorialTrigger"))
        {
            // The first two tutorial triggers freeze the run with timeFactor 0 and show the tap
            // panel. Each one raises and saves TutorialCount, so from the third trigger on they do
            // nothing.
            int tutoCount = ObscuredPrefs.GetInt("TutorialCount", 0);
            if(tutoCount < 2)
            {
                timeFactor = 0;
                UIManager.instance.objTouchTutorialPanel.SetActive(true);
                
                ObscuredPrefs.SetInt("TutorialCount", ++tutoCount);
                GameManager.instance.SaveData();
            }
        }
    }

    /// <summary>
    /// Flips world gravity for every Rigidbody, not only the player. It zeroes the contact counts
    /// so that contacts made under the old direction do not count as grounded.
    /// </summary>
    public void ReverseGravity()
    {
        groundCount = 0;
        mountainCount = 0;
        Vector3 grav = Physics.gravity;
        grav.y *= -1;
        Physics.gravity = grav;
        isReverseGravity = !isReverseGravity;
    }

    // DirectionTrigger Collision시 사용되는 함수
    public void ReverseBool()
    {
        // Also called by ReverseWall. It turns the runner around by flipping the direction and the
        // matching y rotation.
        isLeftMove = !isLeftMove;
        transform.rotation = isLeftMove ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
    }

    // 라인 스킵 아이템 사용시 발동하는 함수
    public void LineSkip()
    {
        // Each skip is counted in GameManager before it starts.
        GameManager.instance.skippedCount ++;
        StartCoroutine(LineSkipCoroutine());
    }
    IEnumerator LineSkipCoroutine()
    {
        isSkipping = true;
        // Scales the player up by 15 times the current line height; for example, a height of 0.4
        // multiplies the scale by 6. The end of the skip sets the scale to a fixed 0.05.
        transform.localScale *= GameManager.instance.mapController.listLine[GameManager.instance.lineDownCount].height * 15;
        moveSpeed = 3f;

        Camera.main.GetComponent<FollowCamera>().Follow();

        // Freezes all rotation during the skip. The restore after the wait frees Z rotation again.
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        //skip bgm
        float _time = SoundManager.instance.bgm.time;
        // The main track's position is saved first, so that it resumes from there after the skip
        // track.
        SoundManager.instance.PlayBGM("skip_bgm", 0);
        // Length of the skip. Stopping all coroutines on death ends this one early, so
        // DeathCoroutine ends the skip itself.
        yield return new WaitForSeconds(3.6f);
        SoundManager.instance.PlayBGM("bgm", _time);
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        
        transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        moveSpeed = 1f;
        isSkipping = false;
    }
    private void FixedUpdate()
    {
        if(isPlaying == true)
        {
            fixedUpdateDeltaTime += Time.fixedDeltaTime;

            switch(inputType)
            {
                default:
                    break;

                case 0:
                    // Mode 0 jumps each time the accumulated fixed time passes autoJumpDelay,
                    // which is about every 0.45 s with the default.
                    if(fixedUpdateDeltaTime > autoJumpDelay)
                    {
                        fixedUpdateDeltaTime = 0;
                        Jump();
                    }
                    break;

                case 1:

                    if(!isCheckPointPause)
                    
                    {
                        // Moves by rb.position, not MovePosition, so the runner shifts at once, at
                        // moveSpeed units per second scaled by timeFactor.
                        rb.position += (isLeftMove ? Vector3.left : Vector3.right)  * moveSpeed * timeFactor * Time.fixedDeltaTime;
                    }
                    break;
            }
            
        }
    }

    private void Jump()
    {
        // Velocity is cleared first so that each jump starts from rest. The force is applied
        // against the current gravity direction.
        rb.velocity = Vector3.zero;
        rb.AddForce((isReverseGravity ? Vector3.down : Vector3.up) * jumpPower);
        particleMove.Stop();

        SoundManager.instance.Play("jump");
        
        if (GameManager.instance.isVibeOn == true && Vibration.HasVibrator() == true)
        {
            Vibration.Vibrate(10);
        }
        
        // Resumes the shared spin enumerator; landing stops it.
        StartCoroutine(rotationCoroutine);
    }

    /// <summary>
    /// Stops every coroutine, including the spin and any skip in progress, before the death
    /// sequence starts.
    /// </summary>
    public void Death()
    {
        StopAllCoroutines();
        StartCoroutine(DeathCoroutine());
    }
    IEnumerator DeathCoroutine()
    {
        // Spawns the pooled death effect facing the run direction, coloured like the first
        // particle system found on the player or its children.
        var t = PoolManager.instance.ActivateObject("DeathEffect", transform.position);
        t.localRotation = Quaternion.Euler(-45f, isLeftMove ? -90f : 90f, 0f);
        ParticleSystem ps = t.GetComponent<ParticleSystem>();
        ps.startColor = transform.GetComponentInChildren<ParticleSystem>().startColor;

        SoundManager.instance.Play("die");
        
        yield return new WaitForEndOfFrame();

        // Parks the player at the checkpoint with physics and the collider off until Initialize
        // turns them back on.
        transform.position = lastPosition;
        transform.rotation = Quaternion.identity;
        isPlaying = false;
        GetComponent<Collider>().enabled = false;
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.velocity = Vector3.zero;

        particleMove.Stop();
        // Restores the same constraints and main track as the normal end of a skip.
        if (isSkipping)
        {
            SoundManager.instance.PlayBGM("bgm");
            rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            isSkipping = false;
        }
        transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        moveSpeed = 1f;

        if (GameManager.instance.isVibeOn == true && Vibration.HasVibrator() == true)
        {
            Vibration.Vibrate(40);
        }
    }

    /// <summary>
    /// Sets the whole rotation each frame to an angle on z that grows by 3.5 degrees, positive when
    /// moving left. Because it steps per frame, the spin speed follows the frame rate.
    /// </summary>
    private IEnumerator JumpSpinCoroutine()
    {
        float angle = 0;

        while (true)
        {
            angle += isLeftMove ? 3.5f : -3.5f;
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
            yield return null;
        }
    }
}
