/*
 * Each test starts a fresh game, drives it with host commands and then checks the result. The
 * commands push a context, click, type or slide on a widget, call a method, press a key or wait
 * some seconds. The checks read the player's profile, which widgets are shown and their texts, and
 * the engine's scene, time scale and objects. Engine, managers and saved values are static, so the
 * tests run one at a time.
 */
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game;

// One test for each thing the game does, each run from the start.
public class JobTests
{
    [Fact]
    public void ActivityExchangeTradesDiamondsForGold()
    {
        Start();
        // 150 diamonds cover the price of 100 that the activity screen shows, so the exchange
        // below leaves 50.
        Player.Diamond = 150;
        Run("push AcitivityContext");
        Assert.Equal("100", Text("AcitivityView/bg/Text"));
        Run("click AcitivityView/bg/Button_exchange", "click AcitivityConfirmView/bg/Button_right");
        int gold = Player.Gold;
        Assert.Equal(50, Player.Diamond);
        // The gold granted is random between 1000 and 9999, so the test reads it back rather than
        // predicting it.
        Assert.InRange(gold, 1000, 9999);
        Assert.Equal("+" + gold, Text("CongratulationView/bg/Text"));
        // The reward picture follows the amount: 1500 gives gold_small, 3000 gives gold_medium and
        // 7000 gives gold_large.
        Assert.Equal(gold < 2000 ? "gold_small" : gold < 5000 ? "gold_medium" : "gold_large",
            GameObject.Find("Canvas/CongratulationView/bg/Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Run("click CongratulationView/bg/Button_close");
        // Closing the congratulation also removes the confirm screen and returns to the activity
        // screen.
        Assert.False(Shown("CongratulationView") || Shown("AcitivityConfirmView"));
        Assert.True(Shown("AcitivityView"));
    }

    [Fact]
    public void AdsRewardScreenPaysWhenTheAdEnds()
    {
        Start();
        Run("push AdsRewardContext", "click AdsRewardView/bg/Button_confirm");
        // Confirming pays 50 diamonds when the ad ends, stores stampKey and closes the screen.
        // Cancelling a second screen pays nothing more.
        Assert.Equal(50, Player.Diamond);
        Assert.True(PlayerPrefs.HasKey("stampKey"));
        Assert.False(Shown("AdsRewardView"));
        Run("push AdsRewardContext", "click AdsRewardView/bg/Button_cancel");
        Assert.False(Shown("AdsRewardView"));
        Assert.Equal(50, Player.Diamond);
    }

    [Fact]
    public void AdsPlayAdMobAndPostTheRewardWithItsType()
    {
        Start();
        string rewarded = null;
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.WATCHADS_END, (sender, e) => rewarded = ((AdsTypeEventArgs)e).AdType);
        // Two requests in a row both show an AdMob interstitial.
        Assert.Contains("AdMob interstitial shown", Printed("call AdsManager.ShowInterstitialAds"));
        Assert.Contains("AdMob interstitial shown", Printed("call AdsManager.ShowInterstitialAds"));
        // The argument 7 comes back unchanged as the AdType string of the WATCHADS_END event.
        Run("call AdsManager.ShowRewardAds 7");
        Assert.Equal("7", rewarded);
    }

    [Fact]
    public void ShopCreditsThePurchasedPack()
    {
        Start();
        Run("push BuyCoinContext");
        // Box names do not follow price order: box1 (5) holds the 1280 pack and box1 (3) holds the
        // 6480 pack.
        Assert.Equal(new[] { "x60", "x300", "x680", "x1280", "x3280", "x6480" },
            new[] { "box1", "box1 (1)", "box1 (2)", "box1 (5)", "box1 (4)", "box1 (3)" }.Select(box => Text("Shop/" + box + "/Text")));
        // The 300 pack adds exactly 300 and closes the shop without setting NoAds. The 60 pack
        // below is the one that sets it.
        Run("call BuyCoinView.Success diamond_300");
        Assert.Equal(300, Player.Diamond);
        Assert.False(PlayerPrefs.HasKey("NoAds") || Shown("Shop"));
        Run("push BuyCoinContext", "call BuyCoinView.Success diamond_60");
        Assert.Equal(360, Player.Diamond);
        Assert.True(PlayerPrefs.HasKey("NoAds"));
        Run("push BuyCoinContext", "click Shop/Button_close");
        Assert.False(Shown("Shop"));
    }

    [Fact]
    public void BuySlotOpensItsSlot()
    {
        Start("FightScene");
        Run("push BuySlotContext Sky 3");
        Assert.Equal("Sky 3", Text("BuySlotView/bg/Text"));
        Run("click BuySlotView/bg/Button_close");
        Assert.False(Shown("BuySlotView"));
    }

    [Fact]
    public void PauseStopsTimeTogglesAudioAndExitsHome()
    {
        Start("FightScene");
        Run("push PauseContext");
        // Pausing sets the time scale to 0, and Continue brings it back to 1.
        Assert.Equal(0, Time.timeScale);
        // Each button flips its own status and swaps its on and off children.
        Run("click PauseView/box_2/Button_music", "click PauseView/box_2/Button_sound");
        Assert.False(AudioManager.Instance.MusicStatus || AudioManager.Instance.SoundStatus);
        Assert.True(Shown("PauseView/box_2/Button_music/musicOff") && Shown("PauseView/box_2/Button_sound/soundOff"));
        Assert.False(Shown("PauseView/box_2/Button_music/musicOn") || Shown("PauseView/box_2/Button_sound/soundOn"));
        Run("click PauseView/box_2/Button_sound", "click PauseView/box_2/Button_continue");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PauseView"));
        // Sound was switched back on before Continue, so this exit is what mutes it. The exit also
        // sets the mech and the opponent's base to 100000 blood. Sound is on again once HomeScene
        // has loaded 3 seconds later.
        Run("push PauseContext", "click PauseView/box_2/Button_suggestion");
        Assert.False(AudioManager.Instance.SoundStatus);
        Assert.Equal(100000, CharacterLoader.Instance.PlayerTeamList.First(c => c.CharacterData.selfType == CharacterType.Mech).Blood);
        Assert.Equal(100000, CharacterLoader.Instance.OpponentTeamList.First(c => c.CharacterData.selfType == CharacterType.Base).Blood);
        Run("wait 3");
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Assert.True(AudioManager.Instance.SoundStatus);
    }

    [Fact]
    public void WinAdvancesProgressAndPaysTheStageGold()
    {
        Start("FightScene");
        string guide = null;
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.GUIDE_EVENT_START, (sender, e) => guide = ((GuideEvent)e).id);
        // Winning stage 1001 moves progress to 1002, pays 100 gold and posts guide 11006.
        Run("click FightViewTest/killOpponent");
        Assert.True(Shown("WinView"));
        Assert.Equal("1002", Player.MainMissionProgress);
        Assert.Equal(100, Player.Gold);
        Assert.Equal("11006", guide);
        // Only one of the two clicks pays, so gold goes from 100 to 200 and the label shows +200.
        Run("click WinView/WinViewBG/ButtonWatchADs", "click WinView/WinViewBG/ButtonWatchADs");
        Assert.Equal(200, Player.Gold);
        Assert.Equal("+200", Text("WinView/WinViewBG/bg/CoinNum"));
        Assert.Contains("AdMob interstitial shown", Printed("click WinView/WinViewBG/ButtonQuit", "wait 3"));
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FightDebugPanelDrivesTheFight()
    {
        Start("FightScene");
        // Energy grows about one a second, so 2 seconds give roughly 2. The label truncates it, so
        // 2.05 shows as 2.
        Run("wait 2");
        Assert.InRange(FightSceneManager.Instance.CurrentEnergy, 1.9f, 2.2f);
        Assert.Equal(((int)FightSceneManager.Instance.CurrentEnergy).ToString(), Text("FightViewTest/energy"));
        Assert.Equal(CharacterLoader.Instance.skyBornPosition[0], GameObject.Find("Canvas/FightViewTest/marker4").transform.position);
        // The slider sets the time scale directly, and the label prints it with one decimal.
        Run("slide FightViewTest/timeScale 2");
        Assert.Equal("TimeMachine: x2.0", Text("FightViewTest/timeScale/Text"));
        Assert.Equal(2, Time.timeScale);
        // A known id switches the stage at once, and stage 1003 brings a player team of 4.
        Run("type FightViewTest/stageId 1003");
        Assert.Equal("1003", StrategyGameData.Instance.currentStageId);
        Assert.Equal(4, CharacterLoader.Instance.PlayerTeamList.Count);
        // showLine hides the markers, and showLog turns on the second opponent's AI debug log.
        Run("click FightViewTest/showLine");
        Assert.False(Shown("FightViewTest/marker0"));
        Run("click FightViewTest/showLog");
        Assert.True(CharacterLoader.Instance.OpponentTeamList[1].ai.debugLog.gameObject.activeSelf);
        Run("click FightViewTest/killPlayer");
        Assert.True(CharacterLoader.Instance.PlayerTeamList.All(c => c.IsDead));
        Assert.Equal("你败了", Text("FightViewTest/notification/Text"));
    }

    [Fact]
    public void ScenesLoadThroughTheTransitionTable()
    {
        Start();
        // LoadScreen takes a scene type name. After 2.5 seconds the new scene is active, and the
        // manager records both the current and the previous scene.
        Run("call SMSceneManager.LoadScreen FIGHTSCENE", "wait 2.5");
        Assert.Equal("FightScene", SceneManager.GetActiveScene().name);
        Assert.Equal(SceneType.FIGHTSCENE, SMSceneManager.Instance.CurrentScene);
        Assert.Equal(SceneType.HOMESCENE, SMSceneManager.Instance.LastScene);
        // A scene name together with a transition prefab path is accepted too.
        Run("call SMSceneManager.LoadScreen HomeScene Transition/SMAnimationCross", "wait 2.5");
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        // The tiles transition uses 135 by 135 tiles and a hold material. It destroys itself
        // within 1.5 seconds and leaves the scene unchanged.
        Run("wait 3", "call SMSceneManager.LoadTilesTransition");
        var tiles = (SMTilesTransition)Object.FindObjectOfType(typeof(SMTilesTransition));
        Assert.Equal(new Vector2(135, 135), tiles.preferredTileSize);
        Assert.NotNull(tiles.holdMaterial);
        Run("wait 1.5");
        Assert.True(tiles == null);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DoorTransitionPixelatesFadesAndGoesAway()
    {
        Start();
        // The static flag lives across tests, so it is cleared before Escape is shown to set it.
        HomeSceneManager.isLodingClickEsc = false;
        Run("call SMSceneManager.LoadScreen FIGHTSCENE", "wait 1");
        var door = (SMAnimationCross)Object.FindObjectOfType(typeof(SMAnimationCross));
        // The material is a private field, so it is read by reflection.
        var material = (Material)typeof(SMAnimationCross).GetField("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(door);
        Assert.True(door.transform.Find("Canvas/animation").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CrossAniON"));
        Assert.True(door.transform.Find("Canvas/loading").gameObject.activeSelf);
        Assert.InRange(material.GetFloat("_BlockSize"), 20, 32);
        Assert.Equal(0, material.GetFloat("_FadeOffset"), 2);
        // At 1.9 seconds the blocks are about 50 and the fade is full. By 3.8 the loading screen
        // is gone, the blocks are 1 to 5 and the fade is near 0. By 4.5 the transition object is
        // destroyed.
        Run("key Escape", "wait 0.9");
        Assert.True(HomeSceneManager.isLodingClickEsc);
        Assert.InRange(material.GetFloat("_BlockSize"), 50, 51);
        Assert.Equal(1, material.GetFloat("_FadeOffset"), 2);
        Run("wait 1.9");
        Assert.False(door.transform.Find("Canvas/loading").gameObject.activeSelf);
        Assert.InRange(material.GetFloat("_BlockSize"), 1, 5);
        Assert.InRange(material.GetFloat("_FadeOffset"), 0, 0.3f);
        Assert.True(door != null);
        Run("wait 0.7");
        Assert.True(door == null);
    }

    [Fact]
    public void BackgroundRowSlidesByWholePlaces()
    {
        Start();
        // The two positions fit 3.5 units a place from x = 0: 2 places give 7, then -3 places give
        // 7 - 10.5 = -3.5.
        Run("call BgModelMove.ModelMove 2", "wait 1");
        Assert.Equal(7f, BgModelMove.Instance.transform.position.x);
        Run("call BgModelMove.ModelMove -3", "wait 1");
        Assert.Equal(-3.5f, BgModelMove.Instance.transform.position.x);
    }

    [Fact]
    public void ParticlesPlayByTypeAndPathAndReturnToThePool()
    {
        Start();
        // A direction of -1 mirrors the effect through a negative x scale.
        var hit = ParticleManager.Instance.PlayEffect(ParticleType.Hit, new Vector3(1, 2, 0), null, -1);
        Assert.Equal(new Vector3(-1, 1, 1), hit.transform.localScale);
        Assert.Equal(new Vector3(1, 2, 0), hit.transform.position);
        Assert.True(hit.GetComponent<ParticleSystem>().isPlaying);
        // After 1 second the hit effect is back in the pool and inactive.
        Run("wait 1");
        Assert.False(hit.activeSelf);
        // Direction.Left mirrors too. The shield is still active after 3 seconds and has no
        // ParticlePoolObject, so it never returns to the pool.
        var shield = ParticleManager.Instance.PlayEffect(ParticleType.Shield, Quaternion.identity, Vector3.zero, null, Direction.Left);
        Assert.Equal(new Vector3(-1, 1, 1), shield.transform.localScale);
        Run("wait 3");
        Assert.True(shield.activeSelf && shield.GetComponent<ParticlePoolObject>() == null);
        var turn = Quaternion.AngleAxis(90, Vector3.forward);
        // Played by path with a last argument of 2, the effect keeps the rotation. It is still
        // active at 1.5 seconds, is inactive at 2.5, and its skeleton animation name goes back to
        // 0.
        var boom = ParticleManager.Instance.PlayEffect("Particle/Prefab/Boom", turn, Vector3.zero, null, -1, false, 2);
        var skeleton = boom.GetComponentsInChildren<SkeletonAnimation>()[0];
        Assert.Equal(new Vector3(-1, 1, 1), boom.transform.localScale);
        Assert.Equal(turn, boom.transform.rotation);
        Assert.Equal("animation", skeleton.AnimationName);
        Run("wait 1.5");
        Assert.True(boom.activeSelf);
        Run("wait 1");
        Assert.False(boom.activeSelf);
        Assert.Equal("0", skeleton.AnimationName);
        Assert.Equal("Boom", ParticleType.Boom.AsString());
    }
}
