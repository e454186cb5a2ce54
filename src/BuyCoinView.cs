/*
 * Drives the shop popup, opened through the UI type "Shop". InitOnce fills six "x<count>" labels
 * from the first six rechargeDataList entries and wires the close button. Success receives a
 * purchased product id and matches it against the store ids of those six entries. The first match
 * adds that entry's diamonds, and the first entry also sets the "NoAds" preference. The popup is
 * then popped whether or not any entry matched. OnExit destroys the object instead of hiding it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class BuyCoinContext : BaseContext
{
    public BuyCoinContext() : base(Singleton<UIManager>.Instance.GetUIType("Shop"))
    {
    }
}

public class BuyCoinView : BaseView
{
    /// <summary>
    /// shopData must hold at least six recharge entries, because both InitOnce and Success index 0
    /// through 5 directly.
    /// </summary>
    private List<RechargeData> shopData;
    private Button close;
    private Text goldCount1,goldCount2,goldCount3,goldCount4,goldCount5,goldCount6;
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        UnityEngine.Object.Destroy(gameObject);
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
        shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
        goldCount1 = transform.Find("box1/Text").GetComponent<Text>();
        goldCount2 = transform.Find("box1 (1)/Text").GetComponent<Text>();
        goldCount3 = transform.Find("box1 (2)/Text").GetComponent<Text>();
        // The boxes are read in the order "box1 (5)", "(4)", "(3)" for labels 4 to 6, so recharge
        // entries 3, 4 and 5 appear in reverse box-name order.
        goldCount4 = transform.Find("box1 (5)/Text").GetComponent<Text>();
        goldCount5 = transform.Find("box1 (4)/Text").GetComponent<Text>();
        goldCount6 = transform.Find("box1 (3)/Text").GetComponent<Text>();
        goldCount1.text = "x"+shopData[0].diamondCount.ToString();
        goldCount2.text = "x"+shopData[1].diamondCount.ToString();
        goldCount3.text = "x"+shopData[2].diamondCount.ToString();
        goldCount4.text = "x"+shopData[3].diamondCount.ToString();
        goldCount5.text = "x"+shopData[4].diamondCount.ToString();
        goldCount6.text = "x"+shopData[5].diamondCount.ToString();
        close = transform.Find("Button_close").GetComponent<Button>();
        close.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            ContextManager.Instance.Pop();
        });
    }

    public void Success(string id)//内购成功
    {
        // Reloads the list so the ids are compared against the current config, even if InitOnce
        // has not run on this instance.
        shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
        // Each branch looks up the entry's rechargeId in the store product dictionary and compares
        // the resulting id. Only the first matching branch credits diamonds.
        if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[0].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[0].diamondCount;
            // Setting "NoAds" makes WinView's quit path skip interstitial ads, because it checks
            // only whether the key exists.
            PlayerPrefs.SetInt("NoAds", 1);
        }
        else if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[1].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[1].diamondCount;
        }
        else if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[2].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[2].diamondCount;
        }
        else if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[3].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[3].diamondCount;
        }
        else if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[4].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[4].diamondCount;
        }
        else if (id == ZendaRaData.Instance.iapProductDataDictionary[shopData[5].rechargeId].id)
        {
            StrategyGameData.Instance.profile.Diamond += shopData[5].diamondCount;
        }
        // The pop runs even when the id matched none of the six entries, so the shop also closes
        // when nothing was credited.
        ContextManager.Instance.Pop();
    }
}
