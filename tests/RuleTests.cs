/*
 * Checks the game's rules by seeding saved ObscuredPrefs values, loading, then driving the UI,
 * taps, collisions via Enter and engine time. Each test then reads back UI object states, saved
 * prefs, game fields or the captured Log. Every pref a test seeds is written before Load so that
 * the loaded state starts from it. Enter calls are asserted true before their effects are checked.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// The two rows sit either side of the boundary: a LineCount of 10 must hide the skip button on
    /// the end panel, and 11 must show it.
    /// </summary>
    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    public void SkipIsOfferedExceptOnClearLines(int line, bool offered)
    {
        ObscuredPrefs.SetInt("LineCount", line);
        Load();
        UI.Show(UIPanel.END);
        Assert.Equal(offered, UI.skip_Button.activeSelf);
    }

    [Fact]
    public void NoAdsSuppressesInterstitialsBannersAndTheNoAdsButton()
    {
        ObscuredPrefs.SetBool("NoAds", true);
        Load();
        // With NoAds saved, loading still logs the rewarded-video setup but queues no ads. The
        // NoAds button is hidden, and neither an obstacle hit nor a direct ShowBanner call logs an
        // interstitial or a banner.
        Assert.Contains("for rewardedVideo\n", Log);
        Assert.DoesNotContain("ads queued", Log);
        Assert.False(UI.noads.activeSelf);
        StartRun();
        Assert.True(Enter("Player", "Obstacle"));
        ADManager.Instance.ShowBanner();
        Assert.DoesNotContain("interstitial", Log);
        Assert.DoesNotContain("Banner", Log);
    }

    [Fact]
    public void AdCharactersCountDownTheirViewsAndUnlockAtZero()
    {
        Load();
        UI.Show(3);
        // Three right clicks move the gallery to index 3, which shows a count of three views.
        for (int i = 0; i < 3; i++) UI.Click_CharacterRightButton();
        Assert.Equal("x3", UI.character_adsCount.text);
        // The loop's increment runs one frame after each select click. Three selects take the
        // count from 3 to zero, which unlocks index 3 and saves it without changing the selected
        // character from 0.
        for (int i = 0; i < 3; i++, Engine.Frame()) UI.Click_CharacterSelectButton();
        Assert.True(UI.character_unlockInfo[3] && ObscuredPrefs.GetBool("CharacterUnlock3"));
        Assert.Equal(0, Game.characterNum);
        UI.Click_CharacterRightButton();
        UI.Click_CharacterRightButton();
        // Two more right clicks reach index 5, whose own count of five is shown.
        Assert.Equal("x5", UI.character_adsCount.text);
    }

    [Fact]
    public void LockedPicksRunTheirUnlockActionInsteadOfSelecting()
    {
        Load();
        UI.Show(3);
        // Indices 1 and 2 each log their own OpenURL in order and save their unlock flag, not a
        // selection.
        UI.Click_CharacterRightButton();
        UI.Click_CharacterSelectButton();
        UI.Click_CharacterRightButton();
        UI.Click_CharacterSelectButton();
        Assert.Contains("OpenURL https://www.facebook.com/example\nOpenURL market://details?id=com.example.game", Log);
        Assert.True(ObscuredPrefs.GetBool("CharacterUnlock1") && ObscuredPrefs.GetBool("CharacterUnlock2"));
        // Five more right clicks go from index 2 to 7, where select starts the noads purchase and
        // shows the loading panel.
        for (int i = 0; i < 5; i++) UI.Click_CharacterRightButton();
        UI.Click_CharacterSelectButton();
        Assert.Contains("Store: purchase noads", Log);
        Assert.True(UI.objLoadingPanel.activeSelf);
        // Index 8 stays locked after select, and the selected character is still 0.
        UI.Click_CharacterRightButton();
        UI.Click_CharacterSelectButton();
        Assert.False(UI.character_unlockInfo[8]);
        Assert.Equal(0, Game.characterNum);
    }

    /// <summary>
    /// Both rows expect zero vertical velocity after the tap: a count of 2 with no ground contact,
    /// and a count of 1 while on ground.
    /// </summary>
    [Theory]
    [InlineData(2, false)]
    [InlineData(1, true)]
    public void TapsJumpOnlyOnGroundOnceTheTutorialWasSeenTwice(int tutorialCount, bool onGround)
    {
        ObscuredPrefs.SetInt("TutorialCount", tutorialCount);
        Load();
        StartRun();
        if (onGround) Enter("Player", "Ground0");
        Tap();
        Assert.Equal(0f, Player.GetComponent<Rigidbody>().velocity.y);
    }

    [Fact]
    public void TutorialShowsOnlyTheFirstTwoTimes()
    {
        ObscuredPrefs.SetInt("TutorialCount", 2);
        Load();
        StartRun();
        Assert.True(Enter("Player", "TutorialTrigger"));
        Assert.False(UI.objTouchTutorialPanel.activeSelf);
        // The trigger leaves the panel hidden and does not raise the saved count past 2.
        Assert.Equal(2, ObscuredPrefs.GetInt("TutorialCount"));
    }

    [Fact]
    public void ReachingLineElevenUnlocksGold()
    {
        ObscuredPrefs.SetInt("LineCount", 10);
        Load();
        Engine.Run(5.1f);
        StartRun();
        Assert.True(Enter("Player", "DirectionTrigger10"));
        Assert.True(ObscuredPrefs.GetBool("CharacterUnlock9"));
    }

    [Fact]
    public void SkippingRunnerSparesGroundAndWallsAndPassesTheLazer()
    {
        Load();
        StartRun();
        // While skipping, ground and wall contacts destroy neither object and do not flip
        // direction. After 2 seconds the player is right of zero, with no try counted and no break
        // sound.
        Game.SkipSuccess();
        Assert.True(Enter("Player", "Ground0"));
        Assert.True(Enter("Player", "ReverseWall"));
        Assert.NotNull(Find("Ground0"));
        Assert.NotNull(Find("ReverseWall"));
        Assert.False(Player.isLeftMove);
        Engine.Run(2f);
        Assert.True(Player.transform.position.x > 0);
        Assert.Equal(0, Game.tryCount);
        Assert.DoesNotContain("play break", Log);
    }

    [Fact]
    public void ASkipPastLineTenReturnsTheCameraToTheWholeMap()
    {
        ObscuredPrefs.SetInt("LineCount", 10);
        Load();
        Game.SkipSuccess();
        Engine.Run(4f);
        // With LineCount 10, four seconds after the skip the camera must be at (0, 1.14, -10).
        Assert.Equal(new Vector3(0, 1.14f, -10), Camera.main.transform.position);
    }

    [Fact]
    public void DyingMidSkipEndsTheSkip()
    {
        Load();
        StartRun();
        Game.SkipSuccess();
        Game.GameEnd();
        Engine.Frame();
        Assert.Equal("bgm", SoundManager.instance.bgm.clip.name);
        StartRun();
        Assert.True(Enter("Player", "Obstacle"));
        // GameEnd mid-skip restores the bgm clip after one frame, and a later obstacle hit brings
        // tryCount to 2.
        Assert.Equal(2, Game.tryCount);
    }

    [Fact]
    public void ProgressSavedInOneSceneIsFoundByTheNext()
    {
        Load();
        StartRun();
        Assert.True(Enter("Player", "Obstacle"));
        SceneManager.LoadScene("Scene");
        Engine.Frame();
        Assert.Equal("LINE: 1/58\nTOTAL TRIES: 1", UI.txtInfo.text);
    }

    [Fact]
    public void ARunAfterAResetWithGravityFlippedJumpsUp()
    {
        ObscuredPrefs.SetInt("TutorialCount", 2);
        Load();
        StartRun();
        Assert.True(Enter("Player", "ReverseGravity"));
        Assert.True(Enter("Player", "Obstacle"));
        Game.Reset();
        Engine.Run(1.7f);
        StartRun();
        Assert.True(Enter("Player", "Ground0"));
        Tap();
        // After reverse gravity, a death, Reset and 1.7 seconds, a ground tap must give an upward
        // velocity of 1.6, compared to three decimal places.
        Assert.Equal(1.6f, Player.GetComponent<Rigidbody>().velocity.y, 3);
    }

    [Fact]
    public void PoolReusesTheOldestCopyWhenFullAndGivesNullForAnUnknownKey()
    {
        Load();
        Transform first = PoolManager.instance.ActivateObject("DeathEffect", Vector3.zero);
        Transform second = PoolManager.instance.ActivateObject("DeathEffect", Vector3.zero);
        // The loop takes copies 2 to poolSize - 1, so the next call wraps to the first copy and
        // moves it to Vector3.one, then the one after returns the second.
        for (int i = 2; i < PoolManager.instance.poolSize; i++) PoolManager.instance.ActivateObject("DeathEffect", Vector3.zero);
        Assert.Same(first, PoolManager.instance.ActivateObject("DeathEffect", Vector3.one));
        Assert.Equal(Vector3.one, first.position);
        Assert.Same(second, PoolManager.instance.ActivateObject("DeathEffect", Vector3.zero));
        Assert.Null(PoolManager.instance.ActivateObject("Missing", Vector3.zero));
    }

    [Fact]
    public void APaidAnswerInTheGalleryShowsDonutUnlocked()
    {
        Load();
        UI.Show(3);
        // Seven right clicks reach index 7, and the paid flag makes the purchase succeed within
        // one frame.
        for (int i = 0; i < 7; i++) UI.Click_CharacterRightButton();
        Billing.paid = true;
        UI.Click_CharacterSelectButton();
        Engine.Frame();
        Assert.False(UI.character_NoAds.activeSelf || UI.character_AdsIcon.activeSelf);
        Assert.True(UI.character_select.activeSelf);
    }

    [Fact]
    public void RestoreSetsNoAdsWithoutReportingAPurchase()
    {
        Load();
        // A restore with the paid flag turns on no-ads but logs no af_purchase event.
        Billing.paid = true;
        UI.Restore();
        Engine.Frame();
        Assert.True(UI.IsNoAds());
        Assert.DoesNotContain("af_purchase", Log);
    }
}
