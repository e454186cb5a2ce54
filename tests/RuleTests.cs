/*
 * Each test starts a fresh game, drives one rule to its edge through host commands, and checks the
 * state or what gets printed. Some tests set static ad switches or replace the scene table before
 * starting. The scene-table test puts the table back in a finally block.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game;

// The rules, branches and error paths that the game's work rests on.
public class RuleTests
{
    [Fact]
    public void ScreensPauseAndResumeInOrderAndASceneLoadEmptiesTheStack()
    {
        Start();
        // The confirm screen hides the activity screen under it, and the left button brings the
        // activity screen back.
        Run("push AcitivityContext", "click AcitivityView/bg/Button_exchange");
        Assert.False(Shown("AcitivityView"));
        Assert.True(Shown("AcitivityConfirmView"));
        Run("click AcitivityConfirmView/bg/Button_left");
        Assert.True(Shown("AcitivityView"));
        Assert.False(Shown("AcitivityConfirmView"));
        // Loading a scene empties the stack, so the pop removes only BuySlotView and nothing from
        // before reappears.
        Run("call SceneManager.LoadScene HomeScene", "push BuySlotContext Ground 1", "pop");
        Assert.False(Shown("AcitivityView") || Shown("BuySlotView"));
    }

    [Fact]
    public void AClosedShopIsMadeAnew()
    {
        Start();
        Run("push BuyCoinContext");
        var first = GameObject.Find("Canvas/Shop");
        Run("click Shop/Button_close");
        // Closing destroys the shop, so the old reference equals null and the next push builds a
        // new one.
        Assert.True(first == null);
        Run("push BuyCoinContext");
        Assert.True(Shown("Shop"));
    }

    [Fact]
    public void PauseKeepsTheTimeScaleSetMeanwhile()
    {
        Start("FightScene");
        // While paused the time scale is 0, so the label shows x0.0. Closing the pause restores
        // the 3 set meanwhile, not 1.
        Run("push PauseContext", "slide FightViewTest/timeScale 3");
        Assert.Equal("TimeMachine: x0.0", Text("FightViewTest/timeScale/Text"));
        Run("click PauseView/box_2/Button_close");
        Assert.Equal(3, Time.timeScale);
    }

    [Fact]
    public void ExitInEndlessModeAsksFirst()
    {
        Start("FightScene");
        StrategyGameData.Instance.currentGameMode = GameMode.Endless;
        // In endless mode, exiting first opens a tip with only a confirm button. After confirming,
        // the game is still in FightScene 3 seconds later.
        Run("push PauseContext", "click PauseView/box_2/Button_suggestion");
        Assert.Equal("Leave endless mode?", Text("CommonTipView/bg/Text"));
        Assert.True(Shown("CommonTipView/bg/Button_confirm"));
        Assert.False(Shown("CommonTipView/bg/Button_close") || Shown("CommonTipView/bg/Button_cancel"));
        Assert.Equal(100000, CharacterLoader.Instance.PlayerTeamList.First(c => c.CharacterData.selfType == CharacterType.Mech).Blood);
        Run("click CommonTipView/bg/Button_confirm", "wait 3");
        Assert.False(Shown("CommonTipView"));
        Assert.Equal("FightScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AClosedRewardScreenNoLongerPays()
    {
        Start();
        // A reward ad that ends after the screen was cancelled pays no diamonds.
        Run("push AdsRewardContext", "click AdsRewardView/bg/Button_cancel", "call AdsManager.ShowRewardAds 11");
        Assert.Equal(0, Player.Diamond);
    }

    [Fact]
    public void APooledEffectIsReusedAfterItsReturn()
    {
        Start();
        var first = ParticleManager.Instance.PlayEffect(ParticleType.Hit, Vector3.zero);
        Run("wait 1");
        // The next request returns the same object once it is back in the pool.
        Assert.Same(first, ParticleManager.Instance.PlayEffect(ParticleType.Hit, Vector3.zero));
    }

    [Fact]
    public void WinningTheLastStageMarksTheGameCleared()
    {
        Start("FightScene");
        // With progress already at the last stage, a win sets ClearanceStage to 1, keeps progress
        // at 1004 and pays 300 gold.
        Player.MainMissionProgress = "1004";
        Run("type FightViewTest/stageId 1004", "click FightViewTest/killOpponent");
        Assert.Equal(1, PlayerPrefs.GetInt("ClearanceStage"));
        Assert.Equal("1004", Player.MainMissionProgress);
        Assert.Equal(300, Player.Gold);
    }

    [Fact]
    public void TooFewDiamondsOpenTheTipAndSpendNothing()
    {
        Start();
        // 99 is one short of the 100 price, so only the tip opens.
        Player.Diamond = 99;
        Run("push AcitivityContext", "click AcitivityView/bg/Button_exchange", "click AcitivityConfirmView/bg/Button_right");
        Assert.Equal("Not enough diamonds", Text("NoDiamondTipView/bg/Text"));
        Assert.Equal(99, Player.Diamond);
        Assert.Equal(0, Player.Gold);
        Run("click NoDiamondTipView/bg/Button_close");
        Assert.True(Shown("AcitivityView"));
    }

    [Fact]
    public void AnUnknownStageIdKeepsTheStage()
    {
        Start("FightScene");
        // An unknown id is answered in the field itself, and the stage stays at 1001.
        Run("type FightViewTest/stageId 9999");
        Assert.Equal("不存在", GameObject.Find("Canvas/FightViewTest/stageId").GetComponent<UnityEngine.UI.InputField>().text);
        Assert.Equal("1001", StrategyGameData.Instance.currentStageId);
    }

    [Fact]
    public void ASceneOrTransitionMissingFromTheTableLoadsNothing()
    {
        // The table is replaced before Start so the fresh game reads it. HOMESCENE loses its
        // transition entry, and only the DOOR transition object is kept.
        var table = ZendaRaData.Instance.sceneTransitionConfig;
        ZendaRaData.Instance.sceneTransitionConfig = new SceneTransitionConfig
        {
            sceneTypeToNameArray = table.sceneTypeToNameArray,
            transitionArray = table.transitionArray.Where(t => t.transitionType == SceneTransitionType.DOOR).ToArray(),
            sceneToTransitionArray = new[] { new SceneToTransition { sceneType = SceneType.FIGHTSCENE, transition = SceneTransitionType.TILES } }
        };
        try
        {
            Start();
            string printed = Printed("call SMSceneManager.LoadScreen HOMESCENE", "call SMSceneManager.LoadScreen FIGHTSCENE", "call SMSceneManager.LoadTilesTransition");
            // Each of the three calls prints its own error, no transition is made and the scene
            // stays HOMESCENE.
            Assert.Contains("场景未添加到gamedata中： HOMESCENE", printed);
            Assert.Contains("场景切换未添加到gamedata中： TILES", printed);
            Assert.Contains("given transition type not in dictionary", printed);
            Assert.Null(Object.FindObjectOfType(typeof(SMTransition)));
            Assert.Equal(SceneType.HOMESCENE, SMSceneManager.Instance.CurrentScene);
        }
        finally
        {
            ZendaRaData.Instance.sceneTransitionConfig = table;
        }
    }

    [Fact]
    public void RewardFallsBackToUnityAdsAndPaysOnlyWhenFinished()
    {
        Start();
        int rewards = 0;
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.WATCHADS_END, (sender, e) => rewards++);
        // With AdMob reporting no fill, reward ads go to Unity Ads. Finished pays, while Skipped
        // and Failed do not. A null result shows no Unity Ads at all, so the count stays at 2.
        MobileAds.NoFill = true;
        Run("call AdsManager.ShowRewardAds 11");
        Assert.Contains("Unity Ads rewardedVideo: Finished", Printed("call AdsManager.ShowRewardAds 11"));
        Assert.Equal(2, rewards);
        Advertisement.Result = ShowResult.Skipped;
        Run("call AdsManager.ShowRewardAds 11");
        Advertisement.Result = ShowResult.Failed;
        Run("call AdsManager.ShowRewardAds 11");
        Advertisement.Result = null;
        Assert.DoesNotContain("Unity Ads", Printed("call AdsManager.ShowRewardAds 11"));
        Assert.Equal(2, rewards);
    }

    [Fact]
    public void NoAdsStopsInterstitialRequests()
    {
        Start();
        // With NoAds set after start, the second request shows only a Unity Ads video. With NoAds
        // set before start, even the first request prints just that line.
        PlayerPrefs.SetInt("NoAds", 1);
        Run("call AdsManager.ShowInterstitialAds");
        string printed = Printed("call AdsManager.ShowInterstitialAds");
        Assert.DoesNotContain("AdMob", printed);
        Assert.Contains("Unity Ads video: Finished", printed);
        Reset();
        PlayerPrefs.SetInt("NoAds", 1);
        Host.Start("HomeScene");
        Assert.Equal("Unity Ads video: Finished", Printed("call AdsManager.ShowInterstitialAds").Trim());
    }

    [Fact]
    public void ModelsWrapAroundAtBothEnds()
    {
        Start();
        var models = Enumerable.Range(0, 7).Select(i => GameObject.Find(i == 0 ? "BgModelMove/ren" : "BgModelMove/ren (" + i + ")").transform).ToArray();
        // After moving 4 places one way and 8 back, every model stays within -14 to 14 on x.
        foreach (var move in new[] { "4", "-8" })
        {
            Run("call BgModelMove.ModelMove " + move, "wait 1");
            Assert.All(models, model => Assert.InRange(model.position.x, -14f, 14f));
        }
    }

    [Fact]
    public void AnUnknownParticleTypeOrNoPathGivesNothing()
    {
        Start();
        // 99 is no ParticleType member and the path with -1 gives no effect, so both calls return
        // null.
        Assert.Null(ParticleManager.Instance.PlayEffect((ParticleType)99, Vector3.zero));
        Assert.Null(ParticleManager.Instance.PlayEffect(ParticleManager.RootPath + "-1", Quaternion.identity, Vector3.zero));
    }

    [Fact]
    public void ANotificationSlidesInAndOutThreeSecondsAfterTheLatest()
    {
        Start("FightScene");
        var notification = GameObject.Find("Canvas/FightViewTest/notification").transform;
        // The first notice shows at y 800 by 2 seconds. The loss at 2 seconds keeps it there at 4,
        // past 3 seconds after the first notice. By 6 seconds it is back at 1200.
        Singleton<XJEventManager>.Instance.PostNotification(XJEventType.BASE_UNDER_ATTACK, null, null);
        Run("wait 2");
        Assert.Equal("基地正在被攻击", Text("FightViewTest/notification/Text"));
        Assert.Equal(800, notification.localPosition.y);
        Run("click FightViewTest/killPlayer", "wait 2");
        Assert.Equal("你败了", Text("FightViewTest/notification/Text"));
        Assert.Equal(800, notification.localPosition.y);
        Run("wait 2");
        Assert.Equal(1200, notification.localPosition.y);
    }
}
