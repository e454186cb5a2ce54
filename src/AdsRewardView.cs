/*
 * Offers the player a rewarded ad in exchange for diamonds. The confirm button requests reward ad
 * "11" and the cancel button pops the popup. While the object is enabled, it listens for
 * WATCHADS_END. When that event fires, it stores the current time stamp under "stampKey", adds the
 * diamonds from global config entry "115" and pops itself. OnExit destroys the whole object
 * instead of hiding it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class AdsRewardContext : BaseContext
{
    public AdsRewardContext() : base(Singleton<UIManager>.Instance.GetUIType("AdsRewardView"))
    {
    }
}

public class AdsRewardView : BaseView
{
    private Button yes;
    private Button no;
    private Button tickCheck;

    private void OnEnable()
    {
        //添加监听
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.WATCHADS_END, adsFinshed);
    }

    private void OnDisable()
    {
        //移除监听
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.WATCHADS_END, adsFinshed);
    }

    public override void InitOnce()
    {
        yes = transform.Find("bg/Button_confirm").GetComponent<Button>();
        no = transform.Find("bg/Button_cancel").GetComponent<Button>();


        yes.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            AdsManager.Instance.ShowRewardAds("11");
        });
        no.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            ContextManager.Instance.Pop();
        });
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // Destroying on exit runs OnDisable, which removes the event listener, so a popped popup
        // cannot grant diamonds again.
        Destroy(gameObject);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    private void adsFinshed(object sender, EventArgs arg)
    {
        // The time stamp under "stampKey" is written before the diamonds are added, so it records
        // when this reward was claimed.
        PlayerPrefs.SetInt("stampKey", TimeManager.Instance.TimeStamp);
        StrategyGameData.Instance.profile.Diamond += (int) StrategyGameData.Instance.globalDataConfig
            .globalDataDictionary["115"].value;
        ContextManager.Instance.Pop();
    }
}
