/*
 * Shows the victory popup after a stage and handles what the win changes. OnEnter pauses time and
 * moves main mission progress forward when the cleared stage is the current progress stage.
 * InitOnce wires the buttons and grants the stage's gold award at once. It also posts a guide
 * event for stages 1001 to 1003. A WATCHADS_END event while the popup is enabled grants the award
 * a second time. Quitting turns sound off, raises two characters' health, may show an interstitial
 * ad, loads the home scene and unpauses time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class WinContext : BaseContext
{
    public WinContext() : base(Singleton<UIManager>.Instance.GetUIType("WinView"))
    {
    }
}

public class WinView : BaseView
{
    private Button doubleRewardBtn;
    private Button confirmBtn;
    private Text describeText;
    private Text coinNumberText;
    private Text doubleRewardText;
    private Text confirmText;
    private string currentStageId;
    private List<StageData> stageDataList;


    private void OnEnable()
    {
        //添加监听
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.WATCHADS_END, GetDoubleReward);
    }

    private void OnDisable()
    {
        //移除监听
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.WATCHADS_END, GetDoubleReward);
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Time stays paused until OnClickQuit calls UnPause, so gameplay is frozen for as long as
        // this popup is up.
        TimeManager.Instance.Pause(true);
        //关卡加1
        String progress = StrategyGameData.Instance.profile.MainMissionProgress;
        // Both the progress and the current stage id are parsed as ints, so they must be numeric
        // strings, or int.Parse throws.
        int progressInt = int.Parse(progress);
        int stageInt = int.Parse(StrategyGameData.Instance.currentStageId);
        // Progress advances only when the cleared stage equals the progress stage. Replaying an
        // earlier stage, such as 1001 while progress is 1003, changes nothing.
        if (stageInt == progressInt)
        {
            // A nextStageId of "-1" marks the final stage. Progress is set to that stage's own id
            // and "ClearanceStage" is stored as 1.
            if (StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progress].nextStageId == "-1")
            {
                StrategyGameData.Instance.profile.MainMissionProgress =
                    StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progress].id;
                PlayerPrefs.SetInt("ClearanceStage", 1);
            }
            else
            {
                StrategyGameData.Instance.profile.MainMissionProgress =
                    StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progress].nextStageId;
            }
        }
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void InitOnce()
    {
        base.InitOnce();
        doubleRewardBtn = transform.Find("WinViewBG/ButtonWatchADs").GetComponent<Button>();
        confirmBtn = transform.Find("WinViewBG/ButtonQuit").GetComponent<Button>();
        describeText = transform.Find("WinViewBG/bg/Description").GetComponent<Text>();
        coinNumberText = transform.Find("WinViewBG/bg/CoinNum").GetComponent<Text>();
        doubleRewardText = transform.Find("WinViewBG/ButtonWatchADs/Text").GetComponent<Text>();
        confirmText = transform.Find("WinViewBG/ButtonQuit/Text").GetComponent<Text>();
        AudioManager.Instance.PlayTone("shengli");
        describeText.text = LTLocalization.GetText("1026");
        confirmText.text = LTLocalization.GetText("1018");
        
        confirmBtn.onClick.AddListener(OnClickQuit);
        doubleRewardBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            AdsManager.Instance.ShowRewardAds("11");
        });
        currentStageId = StrategyGameData.Instance.currentStageId;
        // The label and the gold grant both use the award of the stage read at InitOnce time. The
        // gold is credited here, before the player chooses whether to watch an ad.
        coinNumberText.text = "+" + StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;
        //一开始默认给了奖励
        StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;

        // Only stages "1001", "1002" and "1003" post a guide event. Any other stage id falls
        // through with no event.
        switch (currentStageId)
        {
            case "1001":
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this,
                    new GuideEvent("11006"));
                break;
            case "1002":
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this,
                    new GuideEvent("14006"));
                break;
            case "1003":
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this,
                    new GuideEvent("17006"));
                break;
        }
    }
    
    
    private void GetDoubleReward(object sender, EventArgs arg)
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // The label shows twice the award while only one more award is added, because the first
        // one was already granted in InitOnce. With an award of 50, the label reads "+100" and the
        // total gain is 100.
        coinNumberText.text = "+" + StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward*2;
        StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;
        // Disabling the button component and swapping to sprite index 2 stops the button from
        // requesting another ad. The handler itself still runs on any WATCHADS_END while this
        // object is enabled.
        doubleRewardBtn.enabled = false;
        doubleRewardBtn.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.mySprites[2];
    }

    private void OnClickQuit()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Sound is turned off only if it was on, and isEndCloseSound records that this popup was
        // the one that turned it off.
        if (AudioManager.Instance.SoundStatus)
        {
            AudioManager.Instance.SoundStatus = false;
            StrategyGameData.Instance.isEndCloseSound = true;
        }

        // Only the first Guardian in the player team gets its health set to 100000. The break
        // skips any later ones.
        for (var a = 0; a < CharacterLoader.Instance.PlayerTeamList.Count; a++)
        {
            if (CharacterLoader.Instance.PlayerTeamList[a].CharacterData.selfType ==
                CharacterType.Guardian)
            {
                Character character=CharacterLoader.Instance.PlayerTeamList[a];
                character.MaxBlood=100000;
                character.Blood=100000;
                break;
            }
        }
        // Likewise, only the first Base in the opponent team is set to 100000 health.
        for (var a = 0; a < CharacterLoader.Instance.OpponentTeamList.Count; a++)
        {
            if (CharacterLoader.Instance.OpponentTeamList[a].CharacterData.selfType ==
                CharacterType.Base)
            {
                Character character=CharacterLoader.Instance.OpponentTeamList[a];
                character.MaxBlood=100000;
                character.Blood=100000;
                break;
            }
        }
        // The interstitial is skipped once any purchase has created the "NoAds" key, whatever
        // value the key holds.
        if (!PlayerPrefs.HasKey("NoAds"))
        {
            AdsManager.Instance.ShowInterstitialAds();
        }
        // The home-scene mode is set after LoadScreen is called, and time is unpaused last.
        SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
        HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView_Map;
        TimeManager.Instance.UnPause(true);
    }
}
