/*
 * Keeps one persistent object that drives the IronSource ad SDK. Awake makes the first instance
 * the shared Instance and destroys later copies, and Start initialises the SDK and subscribes to
 * cross-promotion data. Interstitials and rewarded videos are shown on request, and a banner
 * coroutine can load or destroy a bottom banner based on the current scene index and a show flag.
 * Showing an interstitial or a rewarded video mutes background music. Closing, failing or the end
 * of the reward wait restores it from the stored BGM preference. A stored NoAds flag limits the
 * SDK to rewarded video.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using Percent.Event;
using Percent;


public class ADManager : MonoBehaviour
{
 
    /// <summary>
    /// Set by the first ADManager to wake. Later copies destroy themselves, so callers always reach
    /// the surviving object through this field.
    /// </summary>
    public static ADManager Instance;

    /// <summary>
    /// Read by setStatusOfBanner while the in-game scene is current: true asks the loop to load the
    /// banner and false asks it to destroy it.
    /// </summary>
    bool isShowBanner = false;

    /// <summary>
    /// Last banner action the loop took, so that loadBanner and destroyBanner are each called once
    /// per change rather than on every 1.5 s tick.
    /// </summary>
    private enum BannerState
    {
        SHOW,
        HIDE
    }

    private PercentTracker tracker;

    #region IRONSOURCE APP KEY
    private const string AndroidID = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
    private const string IosID = "YOUR_IRONSOURCE_IOS_APP_KEY";
    #endregion

    public string facebookLink;
    public string youtubeLink;

    bool isRewardVideoEnd = false;
    bool isRewardVideoClose = false;
    /// <summary>
    /// Set by the SDK's reward event and polled by WaitRewardSuccess after the video closes. The
    /// close handler does not pay by itself; it waits up to 6 s for this flag.
    /// </summary>
    bool rewardVideoSuccess = false;

    /// <summary>
    /// Holds only the callback of the latest ShowRewardedVideo call, because earlier listeners are
    /// removed there, so one reward pays one caller.
    /// </summary>
    UnityEvent onReward = new UnityEvent();

    /// <summary>
    /// Build index of the only scene where the banner loop may show a banner. currentSceneIndex
    /// stays -1 until a scene loads after InitAD subscribes, so no banner shows before then.
    /// </summary>
    int inGameSceneIndex = 2;
    int currentSceneIndex = -1;
    BannerState bannerState = BannerState.HIDE;
   
    private float prevBgmVolume = 1f;
    /// <summary>
    /// The first instance keeps itself across scene loads and adds the tracker to its own object. A
    /// later copy destroys its whole GameObject, so anything else on that object goes too.
    /// </summary>
    void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
            tracker = gameObject.AddComponent<PercentTracker>();

        }
		else
		{
            Destroy(this.gameObject);
		}
	}
	
    void Start()
    {
        InitAD();
        // LoadExtraData runs whenever cross-promotion data arrives. This line requires
        // CrossPromotion.instance to exist when Start runs.
        CrossPromotion.instance.onLoadData += LoadExtraData;

        
    }
    public void LoadExtraData(bool isSuccess)
    {
        // The success flag is not read. The links change only when ExtraData is non-null;
        // otherwise the inspector values stay.
        if(CrossPromotion.ExtraData != null)
        {
            facebookLink = CrossPromotion.ExtraData.GetString("FacebookLink");
            youtubeLink = CrossPromotion.ExtraData.GetString("YoutubeLink");
            Debug.Log(CrossPromotion.ExtraData.ToString());
        }
    }
    public void InitAD()
    {
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);

       


        // With NoAds stored, only the rewarded video unit is initialised and only its events are
        // hooked below, and ShowInterstitialAd returns early.
        if(!IsNoAds())
        {
            IronSource.Agent.init(AndroidID, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.BANNER, IronSourceAdUnits.INTERSTITIAL);
        }
        else
        {
            IronSource.Agent.init(AndroidID, IronSourceAdUnits.REWARDED_VIDEO);
        }
        
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        IronSource.Agent.setAdaptersDebug(false);
        
        if (!IsNoAds())
        {
            InitInterstitial();
            InitRewardedVideo();
        }
        else
        {
            InitRewardedVideo();
        }

        // Keeps currentSceneIndex in step with each loaded scene for the banner loop.
        SceneManager.sceneLoaded += OnLevelWasLoaded_V_5_4_0;
    }

    void InitBanner()
    {
        //Add Banner Events
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
    }

    void InitInterstitial()
        {
            //Add AdInfo Interstitial Events
            IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
            // Load Interstitial on Start
            IronSource.Agent.loadInterstitial();
            
    }

    void InitRewardedVideo()
    {
        //Add AdInfo Rewarded Video Events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    
   
#region BANNER AD
    
    #region COROUTINE - Control Banner Status
    /// <summary>
    /// Shows an ad only when the SDK has an interstitial ready and CrossPromotion allows one. Each
    /// shown ad is reported to CrossPromotion and mutes music until the closed or failed handler
    /// restores it. If CrossPromotion allows but nothing is ready, it requests a load and checks
    /// once more. If CrossPromotion refuses, it still starts a load so that a later call may find
    /// an ad ready.
    /// </summary>
    public void ShowInterstitialAd()
    {
        Debug.Log("삐빅 전면광고 호출합니다~~");
        Debug.Log(CrossPromotion.isInterstitialShowable());
        if(IsNoAds() == true)
        {
            return;     
        }
        
        if (IronSource.Agent.isInterstitialReady() && CrossPromotion.isInterstitialShowable())
        {
            IronSource.Agent.showInterstitial();
            CrossPromotion.reportShowInterstitial();
            SoundManager.instance.BGM_Mute(true);
        }
        else if (!IronSource.Agent.isInterstitialReady() && CrossPromotion.isInterstitialShowable())
        {
            IronSource.Agent.loadInterstitial();
            // Checked right after the load request, so this shows only if the SDK already reports
            // an ad ready at this point.
            if (IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.showInterstitial();
                CrossPromotion.reportShowInterstitial();
                SoundManager.instance.BGM_Mute(true);
            }
        }
        else 
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    void startBannerCoroutine()
    {
        StartCoroutine(setStatusOfBanner());
    }
    /// <summary>
    /// Once started, polls every 1.5 s with no end. In the in-game scene it follows isShowBanner;
    /// in any other scene it destroys a shown banner. NoAds is checked only once, before the loop,
    /// so storing it later does not stop a running loop.
    /// </summary>
    IEnumerator setStatusOfBanner()
    {
        if(IsNoAds() == true)
        {
            yield break;
        }
        // A single wait object, reused by every iteration.
        WaitForSeconds wait = new WaitForSeconds(1.5f);
        
        while (true)
        {
            Debug.Log("banner routine");
            if (currentSceneIndex.Equals(inGameSceneIndex))
            {
                if (isShowBanner == true && bannerState.Equals(BannerState.HIDE))
                {
                    IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
                    bannerState = BannerState.SHOW;
                    Debug.Log("banner show");
                }
                else if (isShowBanner == false && bannerState.Equals(BannerState.SHOW))
                {
                    IronSource.Agent.destroyBanner();
                    bannerState = BannerState.HIDE;
                    Debug.Log("banner hide");
                }
            }
            else
            {
                // Leaving the in-game scene removes a shown banner whatever isShowBanner holds.
                if (bannerState.Equals(BannerState.SHOW))
                {
                    IronSource.Agent.destroyBanner();
                    bannerState = BannerState.HIDE;
                    Debug.Log("banner hide");
                }
            }
            yield return wait;
        }
    }
    #endregion

    /// <summary>
    /// Loads the banner directly without touching bannerState, so the banner loop does not track a
    /// banner shown this way.
    /// </summary>
    public void ShowBanner()
    {
        //Banner ready to be shown so show banner
        if(IsNoAds() == true)
        {
            return;     
        }
        Debug.Log("Request Banner");
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }
    public void HideBanner()
    {
        //dont want show banner so call destory banner
        Debug.Log("Destroy Banner");
        // Destroys the banner without checking NoAds or bannerState.
        IronSource.Agent.destroyBanner();
    }
    /// <summary>
    /// sceneLoaded callback. It stores the build index; for example, 2 means the in-game scene and
    /// lets the banner loop act.
    /// </summary>
    void OnLevelWasLoaded_V_5_4_0(Scene scene, LoadSceneMode mode)
    {
        currentSceneIndex = scene.buildIndex;
    }

    #endregion
    /// <summary>
    /// Mutes music, replaces any pending reward callback with onReward, and shows a video. The
    /// callback runs later, from WaitRewardSuccess, and only if the SDK reports a reward, so
    /// callers grant nothing themselves.
    /// </summary>
    public void ShowRewardedVideo(UnityAction onReward)
    {
        SoundManager.instance.BGM_Mute(true);
        this.onReward.RemoveAllListeners();
        this.onReward.AddListener(onReward);
        // A reward that came after an earlier wait gave up does not pay for this video.
        rewardVideoSuccess = false;

        if(IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();    
        }
        else
        {
            // When no video is available, the SDK is initialised again and a show is tried at
            // once; if it fails, RewardedVideoAdShowFailedEvent sets the music back.
            IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
            IronSource.Agent.init(AndroidID, IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.showRewardedVideo();    
            
        }
        
    }

    /// <summary>
    /// Reads the anti-cheat stored flag afresh on each call, defaulting to false, so ads stay on
    /// until something stores NoAds as true.
    /// </summary>
    public bool IsNoAds()
    {
        
        return ObscuredPrefs.GetBool("NoAds", false);
    }
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }
    void InterstitialAdShowSucceededEvent()
    {
    }
    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
        // Restores music as the inverse of the stored BGM setting, which defaults to true, so a
        // player who turned BGM off stays muted.
        SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
    }
    void InterstitialAdClickedEvent()
    {
    }
    /// <summary>
    /// Requests the next interstitial as soon as one closes, so that a later ShowInterstitialAd can
    /// find it ready.
    /// </summary>
    void InterstitialAdClosedEvent()
    {
        IronSource.Agent.loadInterstitial();
        SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
    }
    void InterstitialAdReadyEvent()
    {
    }
    void InterstitialAdOpenedEvent() {
        // The interstitial counts as seen once it opens.
        tracker.triggerSeeAdsInterstitial();
	}
    
    //---------------------------
    // Banner Event            -
    //---------------------------

    void BannerAdLoadedEvent()
    {
    }
    void BannerAdLoadFailedEvent(IronSourceError error)
    {
       Debug.Log(error);
    }
    void BannerAdClickedEvent()
    {
    }
    void BannerAdScreenPresentedEvent()
    {
    }
    void BannerAdScreenDismissedEvent()
    {
    }
    void BannerAdLeftApplicationEvent()
    {
    }

    //---------------------------
    //REWARDED VIDEO EVENT      -
    //---------------------------
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("RewardedVideoAdRewardedEvent: " + placement.getPlacementName());
        // Only marks the reward. Payment happens in WaitRewardSuccess, which starts on the close
        // event, so the callback never runs while the ad is still open.
        rewardVideoSuccess = true;
    }

    
    // Invoked when the Rewarded Video ad view has opened.
    // Your Activity will lose focus. Please avoid performing heavy 
    // tasks till the video ad will be closed.
    
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("RewardedVideoAdOpenedEvent");
    }
    // Invoked when the Rewarded Video ad view is about to be closed.
    // Your activity will now regain its focus.
    
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("RewardedVideoAdClosedEvent");
        // Each close starts its own waiting coroutine.
        StartCoroutine(WaitRewardSuccess());
    }

    /// <summary>
    /// Polls once per frame, adding the frame time. If the flag turns true before 6 s in total, it
    /// restores music, runs the stored callback, reports the reward view and clears the flag. For
    /// example, a reward 0.4 s after close pays on that frame, and one at 7 s pays nothing. The
    /// count uses scaled time, so it does not advance while Time.timeScale is 0.
    /// </summary>
    IEnumerator WaitRewardSuccess()
    {
        float totaltime = 0f;
        while (true)
        {
            totaltime += Time.deltaTime;
            // If no reward event comes within 6 s the callback is dropped and the music set back.
            if (totaltime >= 6f)
            {
                SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
                yield break;
            }
            if(rewardVideoSuccess == true)
            {
                break;
            }
            yield return null;
        }

        SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
        onReward.Invoke();
        tracker.triggerSeeAdsReward();
        // Cleared after paying, so the same reward cannot pay on a later close.
        rewardVideoSuccess = false;
    }
    // Invoked when there is a change in the ad availability status.
    // @param - available - value will change to true when rewarded videos are available. 
    //You can then show the video by calling showRewardedVideo().
    // Value will change to false when no videos are available.
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("RewardedVideoAvailabilityChangedEvent: " + available);
    }
    // Invoked when the video ad starts playing. 
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("RewardedVideoAdStartedEvent");
    }

    // Invoked when the video ad finishes playing. 
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("RewardedVideoAdEndedEvent");
    }

    // Invoked when the Rewarded Video failed to show
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
        // Restores the music that ShowRewardedVideo muted; no reward callback runs.
        SoundManager.instance.BGM_Mute(!ObscuredPrefs.GetBool("BGM", true));
    }


    /// <summary>
    /// Forwards Unity's pause and resume to the SDK.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
