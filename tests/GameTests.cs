/*
 * Each test starts from the scene after launch, acts through helpers inherited from SceneTest
 * (Tap, Press, Swipe, Scene.Pass, Scene.Send, Restart) and moves time with EngineLoop.Run. It then
 * checks which objects are shown, label texts, sprites, PlayerPrefs and the text returned by
 * Said(). A test that needs a starting state writes it straight into PlayerPrefs or SdkBridge
 * before acting, as with coins, the VIP key, store prices or purchase success. Timed steps are
 * checked by running just short of a delay and then just past it, so each assertion falls on a
 * known side of it.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, driven by taps, swipes, passes and frames as the example
/// drives the scene, with the rules that each one rests on.
/// </summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// The same string appears in the rating link and inside the share text, so both tests compare
    /// against this constant.
    /// </summary>
    const string StoreUrl = "https://play.google.com/store/apps/details?id=com.meltavik.loopcar";

    [Fact]
    public void LaunchShowsTheStartPanelAloneAndGivesTheStoreTheCars()
    {
        Assert.True(Shown("StartPanel"));
        // With Shown as the predicate, this passes only if none of these panels is shown.
        Assert.DoesNotContain(new[] { "GamePanel", "PausePanel", "EndPanel", "GiftPanel", "PrizePanel", "CharacterPanel", "SettingPanel" }, Shown);
        Assert.Equal(GameState.Prepare, Game.GameState);
        // Range(2, 14) gives 2 to 15, and 2.ToString("000") is "002", so the store gets ids
        // character002 to character015 and car 001 has no product.
        Assert.Equal(Enumerable.Range(2, 14).Select(i => "com.meltavik.loopcar.character" + i.ToString("000")), SdkBridge.ProductIds);
    }

    [Fact]
    public void EachPassScoresOnlyDuringARun()
    {
        // A pass in the Prepare state, before Play, must leave the score at 0.
        Scene.Pass();
        Assert.Equal(0, ScoreManager.Instance.Score);
        Tap("Play");
        Assert.Equal(GameState.Playing, Game.GameState);
        Assert.Equal("0", Text("GamePanel/Score"));
        Assert.Equal("TOP 0", Text("GamePanel/Top"));
        Scene.Pass();
        // Two passes after Play give "2", one point each.
        Scene.Pass();
        Assert.Equal("2", Text("GamePanel/Score"));
    }

    [Fact]
    public void PauseStopsTimeThenCountsDownInRealSeconds()
    {
        Tap("Play");
        Tap("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("an interstitial is shown", Said());
        Tap("BtnUnPause");
        // Each digit is checked half a second into its own second. The timeline is 0.5 s "3", 1.5
        // s "2", 2.5 s "1", and at 3.5 s time runs again, while timeScale stays 0 the whole time.
        foreach (string count in new[] { "3", "2", "1" })
        {
            EngineLoop.Run(0.5f);
            Assert.Equal(count, Text("Countdown"));
            Assert.Equal(0f, Time.timeScale);
            EngineLoop.Run(0.5f);
        }
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PausePanel"));

        // With the VIP key at 1, pausing must say nothing about an interstitial.
        PlayerPrefs.SetInt("meltavik_vip", 1);
        Tap("PauseButton");
        Assert.DoesNotContain("interstitial", Said());
    }

    [Fact]
    public void ResultsShowTheScoreKeepTheBestAndShareCardLater()
    {
        Tap("Play");
        Scene.Pass();
        Scene.Pass();
        // Showing the results after two passes must show the score 2, save it as the best, report
        // it and write screenshot.png.
        Scene.Send("EndPanel", "Show");
        Assert.Equal("2", Text("EndPanel/Score"));
        Assert.Equal("TOP 2", Text("EndPanel/Top"));
        Assert.Equal(2, ScoreManager.Instance.HighScore);
        Assert.Contains("GC_ReportGameScore: 2", Said());
        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"));
        // 0x89 followed by "PNG" opens the standard PNG signature, so the file is a real PNG and
        // not just any bytes.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // At 1.1 s the sound banner has been said but the card is hidden; by 1.3 s it is shown, so
        // the card appears between the two.
        EngineLoop.Run(1.1f);
        Assert.False(Shown("ShareCard"));
        Assert.Contains("Sound banner", Said());
        EngineLoop.Run(0.2f);
        Assert.True(Shown("ShareCard"));
    }

    [Fact]
    public void ThePrizeBannerNeedsADrawsCoinsAndTheGiftButtonWaits()
    {
        // One coin short of GachaGoldCount hides the prize banner. No free spin has been taken
        // yet, so the gift label reads Free Gift.
        PlayerPrefs.SetInt("Coins", GameManager.GachaGoldCount - 1);
        Scene.Send("EndPanel", "Show");
        Assert.False(Shown("BannerPrize"));
        Assert.Equal("Free Gift", Text("BannerGift/Label"));
        Assert.True(Shown("ButtonGift"));

        // Exactly GachaGoldCount coins is enough for the banner. A free spin dated now turns the
        // gift label into a countdown and switches ButtonGift itself off, not just its parent.
        PlayerPrefs.SetInt("Coins", GameManager.GachaGoldCount);
        Game.SetLastFreeSpinDateAsNow();
        Scene.Send("EndPanel", "Show");
        Assert.True(Shown("BannerPrize"));
        Assert.StartsWith("FREE GIFT IN TIME", Text("BannerGift/Label"));
        Assert.False(Scene.Find("ButtonGift").activeSelf);
    }

    [Fact]
    public void ReplayStartsANewRunAtZero()
    {
        Tap("Play");
        Scene.Pass();
        Scene.Send("EndPanel", "Show");
        Tap("ButtonReplay");
        Assert.False(Shown("EndPanel"));
        Assert.Equal("0", Text("GamePanel/Score"));
        // "TOP 1" after replay shows that the best from the one-pass run is kept while the new
        // score starts at 0.
        Assert.Equal("TOP 1", Text("GamePanel/Top"));
    }

    [Fact]
    public void AVideoEarnsTwentyCoinsOnce()
    {
        Scene.Send("EndPanel", "Show");
        Press("ButtonAds");
        // One video pays 20 coins and switches its own button off, so it cannot be earned twice
        // from the same results.
        Assert.Equal(20, CoinManager.Instance.Coins);
        Assert.Equal("Earn 20", Text("BannerAds/Label"));
        Assert.False(Scene.Find("ButtonAds").activeSelf);
    }

    [Fact]
    public void RatingOpensTheStoreAndTheRateBannerIsNotOfferedAgain()
    {
        Scene.Send("EndPanel", "Show");
        Press("BtnRate");
        Assert.Contains("OpenURL " + StoreUrl, Said());
        // Rating stores appraise = 1. The next results show the ads banner in place of the rate
        // banner.
        Assert.Equal(1, PlayerPrefs.GetInt("appraise"));
        Scene.Send("EndPanel", "Show");
        Assert.False(Shown("BannerRate"));
        Assert.True(Shown("BannerAds"));
    }

    [Fact]
    public void RankShowsTheLeaderboards()
    {
        Scene.Send("EndPanel", "Show");
        Tap("ButtonRank");
        Assert.Contains("SdkBridge.GC_ShowLeaderboard", Said());
    }

    [Fact]
    public void ShareHandsOnTheBestScoreTheStoreAndTheScreenshot()
    {
        // The share text uses the saved best of 7, not the current score of 0. The 1.3 s run lets
        // the share card appear before ButtonShare is tapped.
        PlayerPrefs.SetInt("HighScore", 7);
        Scene.Send("EndPanel", "Show");
        EngineLoop.Run(1.3f);
        Tap("ButtonShare");
        string share = "DF_ShareWithPic: Crash Race! Top is 7 | " + StoreUrl + " | " + Path.Combine(Application.persistentDataPath, "screenshot.png");
        Assert.Contains(share, Said());
        Scene.Send("PrizePanel", "Show");
        // The share button on the prize panel must say exactly the same text.
        Press("PrizePanel/ShareButton");
        Assert.Contains(share, Said());
    }

    [Fact]
    public void TheFirstGiftPaysADrawThenTwentyToFortyFour()
    {
        Scene.Send("EndPanel", "Show");
        Tap("ButtonGift");
        Tap("PrizeButton");
        EngineLoop.Run(0.85f);
        // From 0 coins, the first gift pays exactly one draw's worth, and the next free spin is
        // then more than an hour away.
        Assert.Equal(GameManager.GachaGoldCount, CoinManager.Instance.Coins);
        Assert.True(Game.GetTimeToNextSpin().TotalHours > 1);
        Assert.True(Shown("GiftBoxAnchor/PrizeBox"));
        // The prize box is shown at 0.85 s and gone at 1.05 s, when the box effect takes its
        // place.
        EngineLoop.Run(0.2f);
        Assert.False(Shown("GiftBoxAnchor/PrizeBox"));
        Assert.True(Shown("GiftBoxAnchor/BoxEffect"));
        Tap("GiftPanel/CloseButton");
        Assert.True(Shown("EndPanel"));

        Press("ButtonGift");
        Tap("PrizeButton");
        EngineLoop.Run(0.85f);
        // A later gift adds between 20 and 44 coins on top of the first gift's payment.
        Assert.InRange(CoinManager.Instance.Coins - GameManager.GachaGoldCount, 20, 44);
    }

    [Fact]
    public void ADrawPaysUnlocksACarAndPlaysWithIt()
    {
        PlayerPrefs.SetInt("Coins", GameManager.GachaGoldCount);
        Scene.Send("EndPanel", "Show");
        Tap("ButtonGacha");
        Tap("PrizeButton");
        // The draw's cost is taken at once, before the 1.1 s reveal.
        Assert.Equal(0, CoinManager.Instance.Coins);
        EngineLoop.Run(1.1f);
        string won = Text("PrizePanel/Tip");
        Assert.StartsWith("new! Car ", won);
        // The last three characters of the tip are the car id. The draw never gives 001, which is
        // already owned.
        Assert.NotEqual("001", won[^3..]);
        Assert.True(Game.IsUnLockById(won[^3..]));

        Tap("PrizeAgainButton");
        EngineLoop.Run(1.1f);
        // With 0 coins left, PrizeAgainButton draws nothing, so the tip stays the same.
        Assert.Equal(won, Text("PrizePanel/Tip"));

        foreach (string id in Game.characterData.Keys.ToList())
        {
            Game.UnLockCharacterById(id);
        }
        PlayerPrefs.SetInt("Coins", GameManager.GachaGoldCount);
        Tap("PrizeAgainButton");
        EngineLoop.Run(1.1f);
        string again = Text("PrizePanel/Tip");
        // With every car owned, a draw repeats a car and the tip starts with "Oh!". PlayButton
        // then plays with that car.
        Assert.StartsWith("Oh! Car ", again);
        Tap("PrizePanel/PlayButton");
        Assert.Equal(again[^3..], Game.CurrentCharacterId);
        Assert.Equal(GameState.Playing, Game.GameState);
    }

    [Fact]
    public void TheCarouselMovesOneCarASwipeAndStopsAtTheEnds()
    {
        Tap("Cars");
        // The count reads owned cars over all 15 cars.
        Assert.Equal("1/15", Text("CharacterPanel/Count"));
        Swipe(100);
        // A right swipe on the first car stays on Car 001.
        Assert.Equal("Car 001", Text("CharacterPanel/Name"));
        Swipe(-100);
        Assert.Equal("Car 002", Text("CharacterPanel/Name"));
        Assert.Equal("lock", Sprite("SelectIcon"));
        // The centred car is scaled to between 1.15 and 1.2.
        Assert.InRange(Scene.Find("CharacterAnchor/Car 002").transform.localScale.x, 1.15f, 1.2f);
        // A swipe of 0 does not move the carousel.
        Swipe(0);
        Assert.Equal("Car 002", Text("CharacterPanel/Name"));
        // Thirteen left swipes would already reach Car 015 from Car 002; the fourteenth checks
        // that the carousel stops at the end.
        for (int i = 0; i < 14; i++)
        {
            Swipe(-100);
        }
        Assert.Equal("Car 015", Text("CharacterPanel/Name"));
    }

    [Fact]
    public void ChoosingTheCurrentCarGoesBackAndAnotherStartsARun()
    {
        Tap("Cars");
        // Choosing the car already in use, 001, only goes back to the start panel.
        Tap("CharacterSel");
        Assert.False(Shown("CharacterPanel"));
        Assert.True(Shown("StartPanel"));

        Game.UnLockCharacterById("002");
        Tap("Cars");
        Swipe(-100);
        // Choosing another owned car makes it current and starts a run.
        Tap("CharacterSel");
        Assert.Equal("002", Game.CurrentCharacterId);
        Assert.True(Shown("GamePanel"));
    }

    [Fact]
    public void ALockedCarIsBoughtOnlyWhenTheStorePays()
    {
        SdkBridge.ProductPrices["com.meltavik.loopcar.character002"] = "$0.99";
        Tap("Cars");
        Swipe(-100);
        // The price label shows the store's price for that car's product id.
        Assert.Equal("$0.99", Text("CharacterPanel/Price"));
        Tap("CharacterSel");
        // A refused purchase is reported and leaves the car locked.
        Assert.Contains("character002: refused", Said());
        Assert.False(Game.IsUnLockById("002"));

        SdkBridge.PurchasesSucceed = true;
        Tap("CharacterSel");
        Assert.True(Game.IsUnLockById("002"));
        Assert.Equal("2/15", Text("CharacterPanel/Count"));
        // A paid car unlocks, raises the count to 2/15 and sets the VIP key.
        Assert.Equal(1, PlayerPrefs.GetInt("meltavik_vip"));
    }

    [Fact]
    public void RestoreUnlocksWhatTheStoreOwns()
    {
        SdkBridge.PurchasesSucceed = true;
        // The car is bought on the bridge, outside the game, so only the restore can unlock 005 in
        // the game.
        SdkBridge.PAY_PurchaseNonConsumableProduct("com.meltavik.loopcar.character005", (paid, id) => { });
        Tap("Settings");
        Tap("ButtonRestore");
        Assert.True(Game.IsUnLockById("005"));
    }

    [Fact]
    public void SoundOffSilencesTheListenerAndLastsToTheNextStart()
    {
        Tap("Settings");
        Tap("ButtonSound");
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("ButtonIcons_05", Sprite("SoundIcon"));
        // Volume is set back to 1 by hand, so a 0 after Restart can only come from the saved sound
        // setting.
        AudioListener.volume = 1f;
        Restart();
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.Equal(0f, AudioListener.volume);
        Tap("Settings");
        Tap("ButtonSound");
        Assert.True(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void BatterySavingRunsAtThirtyFrames()
    {
        Tap("Settings");
        Tap("ButtonBattery");
        Assert.Equal(1, PlayerPrefs.GetInt("BatterySave"));
        Assert.Equal("ButtonBlink", Sprite("BatteryBg"));
        // Battery saving is saved in PlayerPrefs, changes the icon and sets 30 frames a second.
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void ClosingSettingsOrCarsShowsTheStartPanel()
    {
        foreach (string panel in new[] { "Settings", "Cars" })
        {
            Tap(panel);
            // The start panel is hidden first, so its showing afterwards comes from ButtonClose.
            Scene.Send("StartPanel", "Hide");
            Tap("ButtonClose");
            Assert.True(Shown("StartPanel"));
            Assert.False(Shown("SettingPanel") || Shown("CharacterPanel"));
        }
    }

    [Fact]
    public void CaptureWritesAPngOfTheScreenOnlyAfterCapture()
    {
        Image photo = new GameObject("Photo").AddComponent<Image>();
        string path = Path.Combine(Application.persistentDataPath, "capture.png");
        // Before Capture there are no pixels to write, so no file appears.
        CaptureCam.Instance.WriteCapture("capture.png", photo);
        Assert.False(File.Exists(path));
        CaptureCam.Instance.Capture();
        CaptureCam.Instance.WriteCapture("capture.png", photo);
        byte[] png = File.ReadAllBytes(path);
        // A PNG holds the width at byte 16 and the height at byte 20, big-endian, after the 8-byte
        // signature and the IHDR length and type.
        Assert.Equal(Screen.width, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
        Assert.Equal(Screen.height, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        Assert.NotNull(photo.sprite);
    }

    [Fact]
    public void TheFirstWakeClearsOldPngFilesOnly()
    {
        string old = Path.Combine(Application.persistentDataPath, "old.png");
        string notes = Path.Combine(Application.persistentDataPath, "notes.txt");
        File.WriteAllText(old, "");
        File.WriteAllText(notes, "");
        // After hasInit is reset, this Restart wakes CaptureCam as on a first start. It removes
        // .png files and keeps other files.
        FirstLaunch.Again();
        Restart();
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(notes));
        File.WriteAllText(old, "");
        // Without that reset a Restart is not a first start, so a new .png stays.
        Restart();
        Assert.True(File.Exists(old));
    }

    [Fact]
    public void ALockedCarIsBlackAndAnotherCarKeepsItsMaterial()
    {
        Character locked = Scene.Find("CharacterAnchor/Car 002").GetComponent<Character>();
        Character owned = Scene.Find("CharacterAnchor/Car 001").GetComponent<Character>();
        Assert.Same(locked.gameObject, locked.characterMesh.gameObject);
        Shader own = owned.characterMesh.material.shader;
        // A locked car is drawn with the Black shader.
        Assert.Equal("Black", locked.characterMesh.material.shader.name);
        locked.isLock = false;
        locked.UpdateCharacter();
        // Unlocking gives the car back the same shader object that the owned car uses.
        Assert.Same(own, locked.characterMesh.material.shader);
        locked.isLock = true;
        locked.UpdateCharacter();
        // Locking a car again must leave the owned car's shader as it was.
        Assert.Same(own, owned.characterMesh.material.shader);
    }

    [Fact]
    public void TheSdkFacadeReachesTheBridge()
    {
        SDKManager sdk = SDKManager.Instance;
        sdk.EP_StartRecord();
        sdk.EP_StopRecord();
        sdk.EP_ShowMainPage();
        sdk.EP_OpenFaceCamera();
        sdk.EP_CloseFaceCamera();
        sdk.EP_ShowSharingModal();
        sdk.EP_FaceCamRequestRecordingPermission();
        sdk.EP_SetMetadata("level", 3);
        sdk.UmengGameEvent("BtnPlay");
        sdk.GameCenterConnect();
        sdk.ShowAchievements();
        string said = Said();
        foreach (string call in new[] { "EP_StartRecord", "EP_StopRecord", "EP_ShowMainPage", "EP_OpenFaceCamera", "EP_CloseFaceCamera", "EP_ShowSharingModal", "EP_FaceCamRequestRecordingPermission", "EP_SetMetadata: level = 3", "UM_Event: BtnPlay", "GC_Init", "GC_ShowAchievements" })
        {
            Assert.Contains("SdkBridge." + call, said);
        }
        // Every recording, face camera and game server query answers false, while a video ad can
        // be played.
        Assert.False(sdk.EP_IsSupport() || sdk.EP_FaceCamIsSupport() || sdk.EP_IsRecording() || sdk.EP_FaceCamIsRecordingPermissionGranted() || sdk.EP_FaceCamIsSessionRunning() || sdk.GameServerIsConnected());
        Assert.True(sdk.CanPlayVideoAd());
        Assert.Equal("", sdk.GetUmengGameConfig("SDKCombo_ShowVideo"));
        // GetAllProductPrice hands back the bridge's own dictionary, not a copy.
        Assert.Same(SdkBridge.ProductPrices, sdk.GetAllProductPrice());
    }

    [Fact]
    public void AButtonWithoutMessageSendsNothingAndWithoutTargetSendsToItself()
    {
        Scene.Find("Play").GetComponent<ButtonOnClick>().message = null;
        Tap("Play");
        // With a null message, tapping Play sends nothing, so no run starts.
        Assert.False(Shown("GamePanel"));

        ButtonOnClick self = Scene.Find("StartPanel").AddComponent<ButtonOnClick>();
        self.message = "Hide";
        Press("StartPanel");
        Assert.False(Shown("StartPanel"));
        // A ButtonOnClick with no target sends to its own object and keeps that object as its
        // target.
        Assert.Same(self.gameObject, self.target);
    }

    // Lets a test wake CaptureCam as at the first start of the game.
    class FirstLaunch : CaptureCam
    {
        public static void Again()
        {
            // hasInit is static and survives a Restart. Without clearing it, the next wake skips
            // the first-start steps.
            hasInit = false;
        }
    }
}
