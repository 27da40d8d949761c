/*
 * Runs the save, progress and settings logic for a game where the player descends one line at a
 * time. Awake loads counters and settings from ObscuredPrefs, Start moves the checkpoint to the
 * saved line, and SaveData writes everything back whenever progress or a setting changes or the
 * app loses focus. GameStart and GameEnd raise eventGameStart and eventGameEnd, which need at
 * least one subscriber before either runs. MoveDown advances to the next line, or starts the
 * ending on the last one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    // Singleton
    public static GameManager instance;

    // 링크
    [Header("Link")]
    public GameObject objStartUI;
    public PlayerController playerController;
    public MapController mapController;
    public Transform checkPoint;
    public Image blindImage;
    public UniShare share;

    // Coordinate Value
    private readonly float checkPointPositionX = -5.449f;
    private readonly float checkPointPositionY = 10.849f;

    // 인게임 변수
    public int lineDownCount; // 현재 줄
    public int tryCount; // try 횟수
    public int skippedCount; // skip 횟수
    // Setting 변수
    public bool isBGMOn = true; // bgm 설정
    public bool isSFXOn = true; // sfx 설정
    public bool isVibeOn = true; // vibe 설정
    // Character
    public int characterNum; // 현재 케릭터
    private bool isTutorialComplete;

    // Delegate
    public delegate void DelegateGameEvent();
    public event DelegateGameEvent eventGameStart; // fireball, enemyspawner
    public event DelegateGameEvent eventGameEnd; // fireball, enemyspawner

    //////////////////////////////////////////////////////////////////////////
    // Game

    private void Awake()
    {
        // Only the first instance claims the static slot. A later copy still runs but can't be
        // reached through instance.
        if (instance == null) instance = this;

        lineDownCount = ObscuredPrefs.GetInt("LineCount");
        tryCount = ObscuredPrefs.GetInt("TryCount");
        skippedCount = ObscuredPrefs.GetInt("SkipCount");

        // The true defaults turn all three toggles on when no value has been saved yet.
        isBGMOn = ObscuredPrefs.GetBool("BGM", true);
        isSFXOn = ObscuredPrefs.GetBool("SFX", true);
        isVibeOn = ObscuredPrefs.GetBool("Vibe", true);

        characterNum = ObscuredPrefs.GetInt("CurrentCharacter");
        // Awake reads UIManager.instance and SoundManager.instance, so both must already be set by
        // this point.
        UIManager.instance.currentCharacterNum = characterNum;

        // Sound
        SoundManager.instance.PlayBGM("bgm");
        SoundManager.instance.BGM_Mute(!isBGMOn);
        Application.targetFrameRate = 30;
    }

    // Use this for initialization
    void Start()
    {
        if (lineDownCount > 0)
        {
            Vector3 tempVector = checkPoint.position;
            Line[] lines = instance.mapController.GetComponentsInChildren<Line>();
            for (int i = 1; i <= lineDownCount; i++)
            {
                tempVector.x = playerController.transform.position.x;
                tempVector.y -= lines[i].height;
            }
            checkPoint.position = tempVector;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Saving on focus loss keeps progress when the app is sent to the background.
        if (!focusStatus) SaveData();
    }

    // 저장
    public void SaveData()
    {
        ObscuredPrefs.SetInt("LineCount", lineDownCount);
        ObscuredPrefs.SetInt("TryCount", tryCount);
        ObscuredPrefs.SetInt("SkipCount", skippedCount);
        ObscuredPrefs.SetBool("BGM", isBGMOn);
        ObscuredPrefs.SetBool("SFX", isSFXOn);
        ObscuredPrefs.SetBool("Vibe", isVibeOn);
        ObscuredPrefs.SetInt("CurrentCharacter", characterNum);
        ObscuredPrefs.Save();
    }

    // 시작버튼 눌러서 게임시작
    public void GameStart()
    {
        // The order is: reset the player, notify subscribers, then tell every component on the
        // current line that it started.
        playerController.Initialize(1);
        eventGameStart();
        mapController.listLine[lineDownCount].BroadcastMessage("LineStart", SendMessageOptions.DontRequireReceiver);
        // A per-line flag makes the analytics event fire only the first time each line index is
        // started.
        if (!ObscuredPrefs.GetBool("LineStart" + lineDownCount))
        {
            ObscuredPrefs.SetBool("LineStart" + lineDownCount, true);
            GoogleAnalyticsV3.getInstance().LogEvent("달성도", "라인", lineDownCount + "", 1);
        }
    }

    // 라인 스킵 해주기
    public void SkipSuccess()
    {
        // Reapplies the stored BGM setting before restarting the current line and skipping the
        // player past it.
        SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
        playerController.Initialize(1);
        GameStart();
        playerController.LineSkip();
        UIManager.instance.Hide();
    }

    // 게임 종료(낙하, 생명력 0)
    public void GameEnd()
    {
        tryCount++;
        // Once tryCount reaches 300, every later GameEnd sets this unlock flag again.
        if (tryCount >= 300) ObscuredPrefs.SetBool("CharacterUnlock8", true);
        UIManager.instance.Show(UIPanel.END);
        eventGameEnd();
        // The interstitial is shown only when IsNoAds returns false.
        if (!UIManager.instance.IsNoAds())
        {
            ADManager.Instance.ShowInterstitialAd();
        }
        SaveData();
    }

    public void MoveDown()
    {
        // On the last line the counter isn't incremented. For example, with lineCount 59 and
        // lineDownCount 58, 59 >= 59 plays the ending instead of moving down.
        if (lineDownCount + 1 >= mapController.lineCount)
        {
            ObscuredPrefs.SetBool("CharacterUnlock10", true);
            GoogleAnalyticsV3.getInstance().LogEvent("달성도", "클리어", "클리어", 1);
            Ending();
            return;
        }

        // LineEnd goes to the old line before the increment, and LineStart goes to the new one
        // after it.
        mapController.listLine[lineDownCount].BroadcastMessage("LineEnd", SendMessageOptions.DontRequireReceiver);
        lineDownCount++;
        if (lineDownCount >= 11) ObscuredPrefs.SetBool("CharacterUnlock9", true);
        mapController.SetBlindAlpha(lineDownCount);

        Vector3 tempVector = checkPoint.position;
        // x moves 0.1 away from the sign of the new line's x. For example, with the player at 2.0
        // and the line at 1.5, the checkpoint x becomes 1.9.
        tempVector.x = playerController.transform.position.x +
                       (mapController.listLine[lineDownCount].transform.position.x > 0 ? -0.1f : 0.1f);
        // Lowering y by the new line's height matches the total that Start rebuilds on the next
        // launch.
        tempVector.y -= mapController.listLine[lineDownCount].height;
        checkPoint.position = tempVector;

        mapController.listLine[lineDownCount].BroadcastMessage("LineStart", SendMessageOptions.DontRequireReceiver);
        if (lineDownCount < 11) Camera.main.GetComponent<FollowCamera>().SetOrthoSize();
        SaveData();
    }

    public void Click_BGMButton()
    {
        isBGMOn = !isBGMOn;
        SaveData();
        SoundManager.instance.BGM_Mute(!isBGMOn);
        UIManager.instance.SetOptionButton((int)ButtonOption.BGM, isBGMOn);
    }

    public void Click_SFXButton()
    {
        isSFXOn = !isSFXOn;
        SaveData();
        UIManager.instance.SetOptionButton((int)ButtonOption.SFX, isSFXOn);
    }

    public void Click_VibeButton()
    {
        isVibeOn = !isVibeOn;
        SaveData();
        UIManager.instance.SetOptionButton((int)ButtonOption.Vibe, isVibeOn);
    }

    // 엔딩
    public void Ending()
    {
        StartCoroutine(EndingCoroutine());
    }

    public void Share()
    {
        StartCoroutine(ShareCoroutine());
    }

    IEnumerator ShareCoroutine()
    {
        UIManager.instance.Hide();
        share.TakeScreenshot();
        // The UI is hidden while the screenshot is taken. The end panel is restored one frame
        // before sharing.
        yield return new WaitForSeconds(0.1f);
        UIManager.instance.Show(UIPanel.END);
        yield return null;
        share.ShareScreenshot();
    }

    IEnumerator EndingCoroutine()
    {
        int count = 0;
        checkPoint.gameObject.SetActive(false);
        playerController.gameObject.SetActive(false);
        while (count <= 57)
        {
            ++count;
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                pos.x = UnityEngine.Random.Range(-5.0f, 5.0f);
                pos.y = UnityEngine.Random.Range(mapController.listLine[58 - count].transform.position.y,
                    mapController.listLine[58 - count].transform.position.y +
                    mapController.listLine[58 - count].height);
                Transform clone = PoolManager.instance.ActivateObject("BurstEffect",
                    pos + transform.forward * 0.1f + Vector3.back);
                if (clone != null)
                {
                    clone.localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
                    float value = Random.Range(1.0f, 5.0f);
                    clone.localScale = new Vector3(value, value, 0);
                }

                mapController.listLine[58 - count].gameObject.SetActive(false);
            }

            yield return null;
        }

        // Clears the pooled bullets, waits one second, then shows the credits.
        PoolManager.instance.DeactivateAllObjects("Bullet");
        yield return new WaitForSeconds(1);
        UIManager.instance.Show(UIPanel.CREDIT);
    }

    public void Reset()
    {
        StartCoroutine(ResetCoroutine());
    }

    IEnumerator ResetCoroutine()
    {
        Color temp = blindImage.color;
        float timeCounter = 0;

        // Fades the blind image from transparent to opaque over about one second of frame time.
        while (timeCounter < 1)
        {
            timeCounter += Time.deltaTime;
            temp.a = Mathf.Lerp(0, 1, timeCounter);
            blindImage.color = temp;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        // Only the three counters are reset. Settings, character and unlock flags stay saved.
        lineDownCount = 0;
        tryCount = 0;
        skippedCount = 0;
        SaveData();
        SceneManager.LoadScene("Scene");
    }

    public void Debug_ResetGame()
    {
        // Deletes every stored key, including settings and unlocks, so the reloaded scene's Awake
        // falls back to its defaults.
        ObscuredPrefs.DeleteAll();
        SceneManager.LoadScene("Scene");
    }
}
