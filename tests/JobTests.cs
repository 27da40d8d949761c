/*
 * These tests play the scene the way a player would and check the results. Each test seeds
 * ObscuredPrefs keys as a saved game, then calls Load, which must come after the keys are set. It
 * then moves time forward with Engine.Run or Engine.Frame, touches objects together through Enter,
 * and checks game state, saved prefs and the console log. The GameTest base constructor wipes
 * prefs, resets the engine and marks billing unpaid before every test. Console output, prefs and
 * the game singletons are process-wide state, which is why the assembly turns off parallel test
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using GGEZ;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, driven as example/'s commands drive the game.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J01_StartReadsTheSaveAndStandsOnTheSavedLine()
    {
        ObscuredPrefs.SetInt("LineCount", 3);
        ObscuredPrefs.SetInt("TryCount", 7);
        ObscuredPrefs.SetInt("SkipCount", 2);
        ObscuredPrefs.SetBool("BGM", false);
        ObscuredPrefs.SetInt("CurrentCharacter", 4);
        Load();
        Assert.Equal((3, 7, 2, 4, false), (Game.lineDownCount, Game.tryCount, Game.skippedCount, Game.characterNum, Game.isBGMOn));
        // The saved BGM flag of false leaves the music playing and only mutes it.
        Assert.True(SoundManager.instance.bgm.isPlaying && SoundManager.instance.bgm.mute);
        Assert.Equal(5.449f, Player.transform.position.x, 3);
        Assert.Equal(8.449f, Player.transform.position.y, 3);
        Assert.Equal(-1f, Player.transform.forward.z, 3);
        Assert.Equal(8.449f, Game.checkPoint.position.y, 3);
        // The camera is checked to two decimals only, while the runner and checkpoint are checked
        // to three.
        Assert.Equal(6.726f, Camera.main.transform.position.y, 2);
        Assert.Equal("LINE: 4/58\nTOTAL TRIES: 7", UI.txtInfo.text);
        Assert.Same(Find("Look4").GetComponent<SpriteRenderer>().sprite, Find("PlayerLook").GetComponent<SpriteRenderer>().sprite);
        // The two cross-promotion lines must appear next to each other in the log, in this order.
        Assert.Contains("CrossPromotion: ads queued\nCrossPromotion: privacy window True", Log);
    }

    [Fact]
    public void J02_StartRunResetsTheRunnerAndStartsTheLine()
    {
        Load();
        // Before StartRun, touching the obstacle is reported as false. After StartRun the same
        // contact reports true.
        Assert.False(Enter("Player", "Obstacle"));
        // Gravity, position and the blind's alpha are changed on purpose here, so StartRun has to
        // restore each one: gravity points down again, x goes back to -5.449 and Blind1's alpha
        // goes back to 0.8.
        Physics.gravity = new Vector3(0, 9.81f, 0);
        Player.transform.position = Vector3.zero;
        Game.mapController.listLine[1].SetAlpha(0);
        StartRun();
        Assert.Equal(-5.449f, Player.transform.position.x, 3);
        Assert.True(Physics.gravity.y < 0);
        Assert.True(Enter("Player", "Obstacle"));
        Assert.Equal(0.8f, Find("Blind1").GetComponent<SpriteRenderer>().color.a);
        // Calling GameStart a second time on the same line must not log a second analytics line.
        // Assert.Single fails if the pattern matches twice.
        Game.GameStart();
        Assert.Single(Regex.Matches(Log, "Analytics: 달성도 / 라인 / 0 / 1"));
    }

    [Fact]
    public void J03_RunnerRunsAndJumpsOnATap()
    {
        ObscuredPrefs.SetInt("TutorialCount", 2);
        Load();
        // Waiting 5.1 s before StartRun lets the five-second limit on direction triggers (see J06)
        // run out, so DirectionTrigger0 is acted on later in this test.
        Engine.Run(5.1f);
        StartRun();
        Engine.Run(0.5f);
        // In 0.5 s the runner moves from -5.449 to a point between -5 and -4.9. That is 0.449 to
        // 0.549 units, or about 1 unit per second.
        Assert.InRange(Player.transform.position.x, -5f, -4.9f);
        Assert.True(Enter("Player", "Ground0"));
        // A tap while on Ground0 sets the upward velocity to 1.6. It logs the jump sound and then
        // a 10 ms vibration, in that order.
        Tap();
        Rigidbody rb = Player.GetComponent<Rigidbody>();
        Assert.Equal(1.6f, rb.velocity.y, 3);
        Assert.Contains("SFX: play jump\nVibration: 10 ms", Log);
        Engine.Frame();
        Assert.NotEqual(0f, Player.transform.rotation.z);
        // Right after a direction trigger, a tap does not jump: the velocity, set to zero here,
        // stays zero.
        Assert.True(Enter("Player", "DirectionTrigger0"));
        rb.velocity = Vector3.zero;
        Tap();
        Assert.False(Player.isCheckPointPause);
        Assert.Equal(0f, rb.velocity.y);
        // JumpTrigger gives the same 1.6 launch as a tap, with no input.
        Assert.True(Enter("Player", "JumpTrigger"));
        Assert.Equal(1.6f, rb.velocity.y, 3);
    }

    [Fact]
    public void J04_TutorialFreezesTheRunnerUntilTouched()
    {
        Load();
        StartRun();
        // On a fresh save the tutorial trigger opens the touch panel and stores TutorialCount as
        // 1.
        Assert.True(Enter("Player", "TutorialTrigger"));
        Assert.True(UI.objTouchTutorialPanel.activeSelf);
        Assert.Equal(1, ObscuredPrefs.GetInt("TutorialCount"));
        float x = Player.transform.position.x;
        // The runner stays at the same x for 0.5 s, frozen until TutorialTouch. After the touch it
        // covers more than 0.4 in the next 0.5 s.
        Engine.Run(0.5f);
        Assert.Equal(x, Player.transform.position.x);
        Player.TutorialTouch();
        Assert.False(UI.objTouchTutorialPanel.activeSelf);
        Assert.Contains("SFX: play jump", Log);
        Engine.Run(0.5f);
        Assert.True(Player.transform.position.x > x + 0.4f);
    }

    [Fact]
    public void J05_DyingCountsATryAndShowsTheEndPanel()
    {
        // A saved TryCount of 299 means one death brings it to 300. The test expects that death to
        // also set CharacterUnlock8.
        ObscuredPrefs.SetInt("TryCount", 299);
        Load();
        StartRun();
        Engine.Run(0.5f);
        Assert.True(Enter("Player", "Obstacle"));
        Assert.Equal(300, Game.tryCount);
        Assert.True(ObscuredPrefs.GetBool("CharacterUnlock8"));
        Assert.True(UI.objEndPanel.activeSelf && UI.skip_Button.activeSelf);
        Assert.Contains("ironSource: show interstitial", Log);
        Assert.Contains("SFX: play die", Log);
        Assert.NotNull(Find("DeathEffect0"));
        // One frame after the death the runner is back at the line's start x with its collider
        // off. The 40 ms vibration is logged, and the new try count is already saved.
        Engine.Frame();
        Assert.Equal(-5.449f, Player.transform.position.x, 3);
        Assert.False(Player.GetComponent<Collider>().enabled);
        Assert.Contains("Vibration: 40 ms", Log);
        Assert.Equal(300, ObscuredPrefs.GetInt("TryCount"));
    }

    [Fact]
    public void J06_DirectionTriggerMovesDownALineOncePerFiveSeconds()
    {
        Load();
        Engine.Run(5.1f);
        StartRun();
        float x = Player.transform.position.x;
        Assert.True(Enter("Player", "DirectionTrigger0"));
        Assert.Equal(1, Game.lineDownCount);
        Assert.Equal(1, ObscuredPrefs.GetInt("LineCount"));
        Assert.Equal(10.049f, Game.checkPoint.position.y, 3);
        Assert.Equal(x - 0.1f, Game.checkPoint.position.x, 3);
        Assert.True(Player.isLeftMove);
        Assert.Equal(0f, Find("Blind1").GetComponent<SpriteRenderer>().color.a);
        Assert.False(Find("Obstacle").GetComponent<Collider>().enabled);
        Engine.Run(1f);
        // Within 1 s of the line change the camera zooms out past size 3.5.
        Assert.True(Camera.main.orthographicSize > 3.5f);
        // A second direction trigger about 1 s later is handled but does not move the runner down
        // a line, so the count stays at 1.
        Assert.True(Enter("Player", "DirectionTrigger1"));
        Assert.Equal(1, Game.lineDownCount);
    }

    [Fact]
    public void J07_LastLineEndsTheGameWithTheCredits()
    {
        // LineCount 57 is the last index of the 58 lines, so crossing DirectionTrigger57 finishes
        // the game.
        ObscuredPrefs.SetInt("LineCount", 57);
        Load();
        Engine.Run(5.1f);
        StartRun();
        Assert.NotNull(Find("Bullet0"));
        Assert.True(Enter("Player", "DirectionTrigger57"));
        // One second later Line57 is gone and Line0 still exists. After two more seconds Line0 and
        // the bullets are gone and the credits panel is showing.
        Engine.Run(1f);
        Assert.Null(Find("Line57"));
        Assert.NotNull(Find("Line0"));
        Engine.Run(2f);
        Assert.Null(Find("Line0"));
        Assert.Null(Find("Bullet0"));
        Assert.True(UI.objCreditsPanel.activeSelf);
        Assert.True(ObscuredPrefs.GetBool("CharacterUnlock10"));
        Assert.Contains("Analytics: 달성도 / 클리어 / 클리어 / 1", Log);
        // Panel 5 shows the clear counters. Both are zero because the save set neither.
        UI.Show(5);
        Assert.Equal("TOTAL TRIES: 0 SKIPPED: 0", UI.clear_txtTries.text + " " + UI.clear_txtSkipped.text);
    }

    [Fact]
    public void J08_SkipRunsTheRewardedVideoThenBreaksThrough()
    {
        Load();
        Engine.Run(2f);
        StartRun();
        // The rewarded-video reward only takes effect one frame after the request. The test then
        // expects one skip to be counted, the end panel hidden, the runner scaled to 0.6 and the
        // skip music playing.
        Assert.True(Enter("Player", "Obstacle"));
        Engine.Frame();
        UI.ShowRewardVideoSkipline();
        Engine.Frame();
        Assert.Equal(1, Game.skippedCount);
        Assert.False(UI.objEndPanel.activeSelf);
        Assert.Equal(0.6f, Player.transform.localScale.x, 3);
        Assert.Equal("skip_bgm", SoundManager.instance.bgm.clip.name);
        // While skipping, contact with RotationObstacle destroys it and plays the break sound.
        Assert.True(Enter("Player", "RotationObstacle"));
        Assert.Null(Find("RotationObstacle"));
        Assert.Contains("SFX: play break", Log);
        Engine.Run(0.5f);
        Assert.Equal(1f, Camera.main.orthographicSize, 3);
        // After 3.7 s of skipping in total, skipping has ended: scale is back to 0.05 and speed to
        // 1. The main track resumes between 2 s and 3 s into the clip, not from its start.
        Engine.Run(3.2f);
        Assert.Equal((false, 0.05f, 1f), (Player.isSkipping, Player.transform.localScale.x, Player.moveSpeed));
        Assert.Equal("bgm", SoundManager.instance.bgm.clip.name);
        Assert.InRange(SoundManager.instance.bgm.time, 2f, 3f);
    }

    [Fact]
    public void J09_SettingsToggleSaveAndTakeEffect()
    {
        Load();
        // Panel 2 is the settings panel, and on a fresh save every toggle shows the on sprite.
        UI.Show(2);
        Assert.Same(UI.buttonOn, UI.imageSFX_Button.sprite);
        Game.Click_BGMButton();
        Game.Click_SFXButton();
        Game.Click_VibeButton();
        // GetBool is given a default of true here, so reading false proves each click actually
        // saved the setting.
        Assert.Equal(new[] { false, false, false }, new[] { "BGM", "SFX", "Vibe" }.Select(key => ObscuredPrefs.GetBool(key, true)));
        Assert.All(new[] { UI.imageBGM_Button, UI.imageSFX_Button, UI.imageVibe_Button }, image => Assert.Same(UI.buttonOff, image.sprite));
        Assert.True(SoundManager.instance.bgm.mute);
        StartRun();
        // With sound effects and vibration off, JumpTrigger still launches the runner, but no SFX
        // or Vibration line is logged.
        Assert.True(Enter("Player", "JumpTrigger"));
        Assert.Equal(1.6f, Player.GetComponent<Rigidbody>().velocity.y, 3);
        Assert.DoesNotContain("SFX:", Log);
        Assert.DoesNotContain("Vibration", Log);
    }

    [Fact]
    public void J10_LinksOpenTheirAddressesAndRestoreAsksTheStore()
    {
        Load();
        // Link buttons 0 to 2 open their addresses in index order. Restore then asks the store to
        // restore purchases, and all four log lines must appear next to each other.
        for (int i = 0; i < 3; i++) UI.Click_SettingLinkButton(i);
        UI.Restore();
        Assert.Contains("OpenURL https://www.facebook.com/example\nOpenURL https://www.youtube.com/example\n"
            + "OpenURL market://details?id=com.example.game\nStore: restore purchases", Log);
    }

    [Fact]
    public void J11_GalleryBrowsesAndSelectsAnUnlockedCharacter()
    {
        ObscuredPrefs.SetBool("CharacterUnlock5", true);
        Load();
        // Panel 3 is the character gallery, which opens at character 0 with the left button
        // hidden.
        UI.Show(3);
        Assert.False(UI.character_leftButton.gameObject.activeSelf);
        // Ten clicks to the right reach character 10, the last one. The right button is then
        // hidden, and character 10 shows as locked.
        for (int i = 0; i < 10; i++) UI.Click_CharacterRightButton();
        Assert.False(UI.character_rightButton.gameObject.activeSelf);
        Assert.Equal("FLAME", UI.character_Name.text);
        Assert.True(UI.character_lockImage.activeSelf);
        // Five clicks to the left land on character 5, which the seeded CharacterUnlock5 makes
        // selectable. Selecting it saves 5, copies Look5's sprite and Trail5's colour onto the
        // runner, and returns to the main panel.
        for (int i = 0; i < 5; i++) UI.Click_CharacterLeftButton();
        UI.Click_CharacterSelectButton();
        Assert.Equal((5, 5), (Game.characterNum, ObscuredPrefs.GetInt("CurrentCharacter")));
        Assert.Same(Find("Look5").GetComponent<SpriteRenderer>().sprite, Find("PlayerLook").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Find("Trail5").GetComponent<ParticleSystem>().startColor, Player.particleMove.startColor);
        Assert.True(UI.objMainPanel.activeSelf);
    }

    [Fact]
    public void J12_NoAdsPurchaseSetsNoAdsOnlyWhenPaid()
    {
        Load();
        // BuyNoAds shows the loading panel straight away and hears back from the store one frame
        // later. With billing unpaid, the loading panel closes and no-ads stays off.
        UI.BuyNoAds();
        Assert.True(UI.objLoadingPanel.activeSelf);
        Engine.Frame();
        Assert.False(UI.objLoadingPanel.activeSelf || UI.IsNoAds());
        // A paid purchase turns on no-ads, unlocks character 7 and hides the no-ads button. It
        // writes prefs.txt, destroys the banner and logs a purchase event of 2.99 USD.
        Billing.paid = true;
        UI.BuyNoAds();
        Engine.Frame();
        Assert.True(UI.IsNoAds() && ObscuredPrefs.GetBool("CharacterUnlock7") && UI.character_unlockInfo[7]);
        Assert.False(UI.noads.activeSelf);
        Assert.True(File.Exists("prefs.txt"));
        Assert.Contains("ironSource: destroy banner", Log);
        Assert.Contains("AppsFlyer: event af_purchase af_currency=USD, af_revenue=2.99, af_quantity=1, af_content_id=noads, af_content_type=NoAds", Log);
    }

    [Fact]
    public void J13_AdsShowAndPayAsIronSourceAnswers()
    {
        Load();
        Assert.Contains("ironSource: init YOUR_IRONSOURCE_ANDROID_APP_KEY for rewardedVideo, banner, interstitial", Log);
        ADManager ads = ADManager.Instance;
        // An interstitial mutes the music until the next frame, when the ad closes and the view is
        // tracked.
        ads.ShowInterstitialAd();
        Assert.True(SoundManager.instance.bgm.mute);
        Engine.Frame();
        Assert.False(SoundManager.instance.bgm.mute);
        Assert.Contains("PercentTracker: interstitial seen", Log);
        bool paid = false;
        // The rewarded callback is not run during ShowRewardedVideo. It runs one frame later.
        ads.ShowRewardedVideo(() => paid = true);
        Assert.False(paid);
        Engine.Frame();
        Assert.True(paid);
        ads.ShowBanner();
        ads.HideBanner();
        // Loading the banner, destroying it and the pause message must log these four lines in
        // this order.
        Engine.Send("OnApplicationPause", true);
        Assert.Contains("ironSource: load banner BANNER at BOTTOM\nDestroy Banner\nironSource: destroy banner\nironSource: application pause True", Log);
        ads.LoadExtraData(true);
        Assert.Equal("https://www.facebook.com/example", ads.facebookLink);
    }

    [Fact]
    public void J14_ShareTakesTheScreenshotWithoutTheUI()
    {
        Load();
        // Share hides the background and takes the screenshot at once. The share itself happens
        // between 0.1 s and 0.2 s later, followed by the end panel.
        Game.Share();
        Assert.False(UI.background.activeSelf);
        Assert.Contains("UniShare: screenshot taken", Log);
        Engine.Run(0.1f);
        Assert.DoesNotContain("shared", Log);
        Engine.Run(0.1f);
        Assert.True(UI.objEndPanel.activeSelf);
        Assert.Contains("UniShare: screenshot shared", Log);
    }

    [Fact]
    public void J15_ResetClearsTheCountersAndReloads()
    {
        ObscuredPrefs.SetInt("LineCount", 3);
        ObscuredPrefs.SetInt("TryCount", 5);
        ObscuredPrefs.SetBool("CharacterUnlock8", true);
        Load();
        // Reset first fades the blind to full alpha; at 1.1 s the saved TryCount is still 5. By
        // 1.7 s the counters and the saved LineCount are zero and the runner is at the start.
        // Character unlocks are kept, and AppsFlyer has been started only once.
        Game.Reset();
        Engine.Run(1.1f);
        Assert.Equal((1f, 5), (Game.blindImage.color.a, ObscuredPrefs.GetInt("TryCount")));
        Engine.Run(0.6f);
        Assert.Equal((0, 0, 0), (Game.lineDownCount, Game.tryCount, ObscuredPrefs.GetInt("LineCount")));
        Assert.Equal(-5.449f, Player.transform.position.x, 3);
        Assert.True(ObscuredPrefs.GetBool("CharacterUnlock8"));
        Assert.Single(Regex.Matches(Log, "AppsFlyer: init"));
        GameManager before = Game;
        // Debug_ResetGame replaces the GameManager by the next frame and clears unlocks as well.
        Game.Debug_ResetGame();
        Engine.Frame();
        Assert.NotSame(before, Game);
        Assert.False(ObscuredPrefs.GetBool("CharacterUnlock8"));
    }

    [Fact]
    public void J16_EscapeOnTheMainPanelAsksToExit()
    {
        Load();
        // Escape opens the exit panel on the main panel but not on panel 2.
        // Click_ExitButton(false) closes the panel and Click_ExitButton(true) quits.
        Engine.Frame(KeyCode.Escape);
        Assert.True(UI.objExitPanel.activeSelf);
        UI.Click_ExitButton(false);
        Assert.False(UI.objExitPanel.activeSelf);
        UI.Show(2);
        Engine.Frame(KeyCode.Escape);
        Assert.False(UI.objExitPanel.activeSelf);
        UI.Click_ExitButton(true);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J17_FlickerSwitchesItsColliderAndSprite()
    {
        Load();
        // After the first frame the flicker's collider and sprite are both off. They are on at 0.5
        // s, and the collider is off again at 1 s.
        Engine.Frame();
        Collider col = Find("Flicker").GetComponent<Collider>();
        SpriteRenderer sprite = Find("FlickerSprite").GetComponent<SpriteRenderer>();
        Assert.False(col.enabled || sprite.enabled);
        Engine.Run(0.5f);
        Assert.True(col.enabled && sprite.enabled);
        Engine.Run(0.5f);
        Assert.False(col.enabled);
    }

    [Fact]
    public void J17_MovePingPongMovesWithinItsRangeUntilTheGameEnds()
    {
        Load();
        Transform spike = Find("MovePingPong").transform;
        // The underline clone is stretched to 1.775 and the spike shows the light sprite.
        Assert.Equal(1.775f, Find("Underline(Clone)").transform.localScale.x, 3);
        Assert.Equal("light_spike", Find("MovePingPongSprite").GetComponent<SpriteRenderer>().sprite.name);
        StartRun();
        var xs = new List<float>();
        // The loop's increment step runs a frame after each sample, so 60 positions are recorded
        // across 60 frames. They must stay within [-2.5, -2] and cover more than 0.2.
        for (int i = 0; i < 60; i++, Engine.Frame()) xs.Add(spike.position.x);
        Assert.True(xs.Min() >= -2.5f && xs.Max() <= -2f && xs.Max() - xs.Min() > 0.2f);
        // After the runner dies the spike stays still for 0.5 s. Starting again sets it moving.
        Assert.True(Enter("Player", "Obstacle"));
        Vector3 stopped = spike.position;
        Engine.Run(0.5f);
        Assert.Equal(stopped, spike.position);
        StartRun();
        Engine.Run(0.5f);
        Assert.NotEqual(stopped, spike.position);
    }

    [Fact]
    public void J17_RotationObstacleTurnsAboutZ()
    {
        Load();
        Engine.Run(1f);
        // localRotation.z is sin(θ/2), so 2·asin(z) turned into degrees gives the angle about Z.
        // After 1 s that angle rounds to 5 degrees.
        Assert.Equal(5, 2 * Math.Asin(Find("RotationObstacle").transform.localRotation.z) * 180 / Math.PI, 0);
    }

    [Fact]
    public void J17_ShootingFiresBulletsAndSoundsOnlyOnItsLine()
    {
        Load();
        // By 2.1 s the first bullet has been fired along -x and the cannon shows its shot sprite,
        // with no missile sound logged. After StartRun, one more second brings a second bullet and
        // the sound.
        Engine.Run(2.1f);
        Assert.Equal(-1f, Find("Bullet0").transform.forward.x, 3);
        Assert.Equal("cannon_shot", Find("Cannon").GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain("missile", Log);
        StartRun();
        Engine.Run(1f);
        Assert.NotNull(Find("Bullet1"));
        Assert.Contains("SFX: play missile", Log);
    }

    [Fact]
    public void J17_BulletFliesForwardAndBreaksOnImpact()
    {
        Load();
        Engine.Run(2.1f);
        Transform bullet = Find("Bullet0").transform;
        float x = bullet.position.x;
        Engine.Run(1f);
        // The bullet moves 0.5 along -x in 1 s. Hitting Ground0 deactivates it and spawns
        // BulletEffect0.
        Assert.Equal(x - 0.5f, bullet.position.x, 2);
        Assert.True(Enter("Bullet0", "Ground0"));
        Assert.False(bullet.gameObject.activeSelf);
        Assert.NotNull(Find("BulletEffect0"));
    }

    [Fact]
    public void J17_LazerKillsTheRunnerBelowIt()
    {
        Load();
        // The laser's second point sits at y 10.845.
        Assert.Equal(10.845f, Find("Lazer").GetComponent<LineRenderer>().GetPosition(1).y, 3);
        StartRun();
        // The runner survives 5 s under the laser. By 5.6 s it has died once.
        Engine.Run(5f);
        Assert.Equal(0, Game.tryCount);
        Engine.Run(0.6f);
        Assert.Equal(1, Game.tryCount);
    }

    [Fact]
    public void J17_DoorOpensOnlyAheadOfTheRunner()
    {
        Load();
        StartRun();
        Animator animator = Find("Door").GetComponent<Animator>();
        // At x 1.5 the door contact sets no animator trigger. At x 0.5 it sets DoorTrigger, and
        // after 3.1 s two open sounds have played and the fade sprite is at alpha 1.
        Player.transform.position = new Vector3(1.5f, 10.849f, 0);
        Assert.True(Enter("Player", "Door"));
        Assert.Null(animator.trigger);
        Player.transform.position = new Vector3(0.5f, 10.849f, 0);
        Assert.True(Enter("Player", "Door"));
        Assert.Equal("DoorTrigger", animator.trigger);
        Engine.Run(3.1f);
        Assert.Equal(2, Regex.Matches(Log, "SFX: play open").Count);
        Assert.Equal(1f, Find("DoorFade").GetComponent<SpriteRenderer>().color.a, 1);
    }

    [Fact]
    public void J17_DropObjectFallsOntoTheGroundAndReturnsOnStart()
    {
        Load();
        Transform spike = Find("DropSpike").transform;
        StartRun();
        // After the DropObject contact the spike falls from 11.32 to 10.86 within 0.3 s. GameStart
        // puts it back at 11.32.
        Assert.True(Enter("Player", "DropObject"));
        Engine.Run(0.3f);
        Assert.Equal(10.86f, spike.position.y, 3);
        Game.GameStart();
        Assert.Equal(11.32f, spike.position.y, 3);
    }

    [Fact]
    public void J17_JumpPanelPopsUntilTheNextStart()
    {
        Load();
        JumpPanel panel = Find("JumpPanel").GetComponent<JumpPanel>();
        StartRun();
        // The panel shows its pop sprite from the contact until the next GameStart.
        Assert.True(Enter("Player", "JumpPanel"));
        Assert.Same(panel.spritePop, panel.GetComponent<SpriteRenderer>().sprite);
        Game.GameStart();
        Assert.Same(panel.spriteNormal, panel.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void J17_ReverseGravityFlipsGravityOncePerRun()
    {
        Load();
        StartRun();
        // The first contact points gravity up. A second contact in the same run reports false.
        // StartRun restores downward gravity and makes the trigger work again.
        Assert.True(Enter("Player", "ReverseGravity"));
        Assert.True(Physics.gravity.y > 0);
        Assert.False(Enter("Player", "ReverseGravity"));
        StartRun();
        Assert.True(Physics.gravity.y < 0);
        Assert.True(Enter("Player", "ReverseGravity"));
    }

    [Fact]
    public void J17_ReverseWallTurnsTheRunnerUntilTheGameEnds()
    {
        Load();
        StartRun();
        Assert.Null(Find("WallShown"));
        // ReverseWall makes the runner move left, raises MovingGround to 11.32 and swaps
        // WallHidden for WallShown. Dying lowers the ground to 11.12 and swaps the walls back.
        Assert.True(Enter("Player", "ReverseWall"));
        Assert.True(Player.isLeftMove);
        Assert.Equal(11.32f, Find("MovingGround").transform.position.y, 3);
        Assert.Null(Find("WallHidden"));
        Assert.NotNull(Find("WallShown"));
        Assert.True(Enter("Player", "Obstacle"));
        Assert.Equal(11.12f, Find("MovingGround").transform.position.y, 3);
        Assert.Null(Find("WallShown"));
        Assert.NotNull(Find("WallHidden"));
    }

    [Fact]
    public void J18_CameraSettlesOnTheWholeMapFromLineTen()
    {
        ObscuredPrefs.SetInt("LineCount", 9);
        Load();
        Engine.Run(5.1f);
        StartRun();
        Assert.True(Enter("Player", "DirectionTrigger9"));
        Engine.Run(1.1f);
        Assert.Equal(new Vector3(0, 1.14f, -10), Camera.main.transform.position);
        Assert.Equal(10f, Camera.main.orthographicSize, 2);
        Assert.True(Camera.main.GetComponent<PerfectPixelCamera>().enabled);
        ObscuredPrefs.SetInt("LineCount", 20);
        Load();
        Assert.Equal(new Vector3(0, 1.14f, -10), Camera.main.transform.position);
    }

    [Fact]
    public void J19_AppsFlyerStartsWithTheLocaleCurrency()
    {
        // The culture set here decides the currency AppsFlyer reports, KRW for ko-KR. The user id
        // is the device's unique identifier.
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        Load();
        Assert.Contains("AppsFlyer: init YOUR_APPSFLYER_DEV_KEY, callbacks to AppsFlyerTrackerCallbacks", Log);
        Assert.Contains("AppsFlyer: currency KRW\nAppsFlyer: user " + SystemInfo.deviceUniqueIdentifier, Log);
    }

    [Fact]
    public void J20_LocaleLabelShowsTheDeviceLocale()
    {
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        Load();
        // The label gives the locale id with an underscore, the language and region parts, and the
        // currency code and symbol, separated by these exact spaces and newlines.
        Assert.Equal("LANGUAGE ID: ko_KR \nLANGUAGE: ko \n REGION: KR \n CURRENCY CODE: KRW \n CURRENCY SYMBOL: ₩", Find("Locale").GetComponent<Text>().text);
    }

    [Fact]
    public void J21_XmlOptionsAreReadWithDefaultsAndWritten()
    {
        // Random file names keep runs from reading each other's files. The finally block deletes
        // both files even if an assertion fails.
        string file = Guid.NewGuid() + ".xml", list = Guid.NewGuid() + ".xml";
        XMLManager xml = XMLManager.GetInstance();
        try
        {
            Assert.Equal(0.5f, xml.Read(file, "Sound/Effect", "Pitch", 0.5f));
            // The first Read writes its default into the file when the value is missing. A later
            // Read then returns the stored 0.5 and ignores the new default of 0.9.
            Assert.Equal(0.5f, xml.Read(file, "Sound/Effect", "Pitch", 0.9f));
            Assert.Equal(3, xml.Read(file, "Sound", "Volume", 3));
            Assert.Equal("on", xml.Read(file, "Sound/Effect", "Mode", "on"));
            Assert.Equal(3, xml.Read(file, "Sound", "Volume", 9));
            // Child node names come back in the order they were first written.
            Assert.Equal(new[] { "Pitch", "Mode" }, xml.GetChildNodeNames(file, "Sound/Effect"));
            // Write stores each dictionary's entries under Option/Sound, and Read then finds
            // Volume as 7.
            xml.Write(new List<Dictionary<string, string>> { new Dictionary<string, string> { ["Volume"] = "7" } }, list, "Option", "Sound");
            Assert.Equal(7, xml.Read(list, "Sound", "Volume", 0));
        }
        finally
        {
            File.Delete(file);
            File.Delete(list);
        }
    }

    [Fact]
    public void J22_MakeMapStacksLinesLeftAndRight()
    {
        Load();
        MapController map = Game.mapController;
        map.lineCount = 2;
        map.startPositionY = 10;
        // The scene already has 58 lines, so MakeMap adds indices 58 and 59. The first is at
        // (-0.2, 10). The second sits 0.8 lower at x 0.2, is parented to the map, and uses its
        // first child's sprite as its blind.
        map.MakeMap();
        Transform first = map.listLine[58].transform, second = map.listLine[59].transform;
        Assert.Equal(new Vector3(-0.2f, 10, 0), first.position);
        Assert.Equal(0.2f, second.position.x);
        Assert.Equal(9.2f, second.position.y, 3);
        Assert.Same(map.transform, second.parent);
        Assert.Same(second.GetChild(0).GetComponent<SpriteRenderer>(), map.listLine[59].blind);
    }

    [Fact]
    public void J23_LosingFocusSaves()
    {
        Load();
        Game.tryCount = 7;
        // Losing focus saves the in-memory try count and writes prefs.txt.
        Engine.Send("OnApplicationFocus", false);
        Assert.Equal(7, ObscuredPrefs.GetInt("TryCount"));
        Assert.True(File.Exists("prefs.txt"));
    }
}
