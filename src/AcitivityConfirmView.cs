/*
 * Runs a confirmation popup that trades diamonds for a random amount of gold. InitOnce looks up
 * the labels and buttons, fills them from localization and from the global config entry "114", and
 * wires both buttons. Confirm checks the profile's diamonds against that same entry. If there are
 * enough, GetRandomGold rolls a bracket, the diamonds are deducted, the gold is credited and a
 * CongratulationContext is pushed. Otherwise a NoDiamondTipContext is pushed. When either of those
 * popups returns, OnResume pops this view as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class AcitivityConfirmContext : BaseContext
{
    /// <summary>
    /// Binds the context to the UI type registered as "AcitivityConfirmView", so pushing it on
    /// ContextManager opens this view.
    /// </summary>
    public AcitivityConfirmContext() : base(Singleton<UIManager>.Instance.GetUIType("AcitivityConfirmView"))
    {
    }
}

public class AcitivityConfirmView : BaseView
{
    /// <summary>
    /// Points at the most recently awakened view and is cleared in OnDestroy, so it is null
    /// whenever no such view exists.
    /// </summary>
    public static AcitivityConfirmView Instance;
    private Button buttonReturn;

    //兑换
    private Text describeText;
    private Text describe1Text;
    private Text diamondText;
    private Text cancelText;
    private Text confirmText;
    private Button cancelBtn;
    private Button confirmBtn;
    private Dictionary<string, GlobalData> globalDataDictionary;

    /// <summary>
    /// Each entry is an inclusive [x, y] bracket on a roll of 1 to 9999, and the bracket at index a
    /// selects the chance of diamond2GoldDataList[a], so both lists are read in the same order.
    /// </summary>
    public List<Vector2> randomRange;
    public ReturnType returnType;
    /// <summary>
    /// gold and imageName are written by GetRandomGold and read right after it by
    /// OnClickButtonConfirm for the credit and the congratulation popup.
    /// </summary>
    private int gold;
    private string imageName;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void InitChooseViewOnce()
    {
        describeText = transform.Find("bg/Text").GetComponent<Text>();
        describe1Text = transform.Find("bg/Text (1)").GetComponent<Text>();
        diamondText = transform.Find("bg/Image/Text (1)").GetComponent<Text>();
        cancelText = transform.Find("bg/Button_left/Text (1)").GetComponent<Text>();
        confirmText = transform.Find("bg/Button_right/Text (1)").GetComponent<Text>();
        cancelBtn = transform.Find("bg/Button_left").GetComponent<Button>();
        confirmBtn = transform.Find("bg/Button_right").GetComponent<Button>();

        globalDataDictionary = StrategyGameData.Instance.globalDataConfig.globalDataDictionary;
        // The label shows the diamond cost from entry "114", and confirm later compares and
        // deducts that same entry.
        diamondText.text = globalDataDictionary["114"].value + "";
        describeText.text = LTLocalization.GetText("11");
        describe1Text.text = LTLocalization.GetText("12");
        cancelText.text = LTLocalization.GetText("1019");
        confirmText.text = LTLocalization.GetText("1018");
    }

    private void Register()
    {
        cancelBtn.onClick.AddListener(OnClickButtonReturn);
        confirmBtn.onClick.AddListener(OnClickButtonConfirm);
    }

    public override void InitOnce()
    {
        InitChooseViewOnce();
        Register();
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        gameObject.SetActive(false);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        gameObject.SetActive(true);
        // Popping on resume closes this popup as soon as the congratulation or no-diamond popup on
        // top of it returns, sending the player back to the view below.
        ContextManager.Instance.Pop();
    }

    private void OnClickButtonReturn()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        ContextManager.Instance.Pop();
    }

    private void GetRandomGold()
    {
        // UnityEngine.Random.Range on ints excludes the upper bound, so the roll lies in 1..9999.
        var range = UnityEngine.Random.Range(1, 10000);
        var chance = 0.1f;
        var data = StrategyGameData.Instance.diamond2GoldDataConfig.diamond2GoldDataList;
        // The last bracket that contains the roll wins. If none contains it, chance stays at 0.1f,
        // for example with a roll of 9999 when the brackets only reach 9000.
        for (var a = 0; a < randomRange.Count; a++)
        {
            if (range <= randomRange[a].y)
            {
                if (range >= randomRange[a].x)
                {
                    chance = data[a].chance;
                }
            }
        }
        // Finds the data row whose chance equals the chosen one. If several match, the last one
        // sets gold and imageName, and if none match, both keep their earlier values.
        for (var b = 0; b < data.Count; b++)
        {
            if (chance == data[b].chance)
            {
                gold = UnityEngine.Random.Range(data[b].goldRandomMin, data[b].goldRandomMax);
                imageName = data[b].goldImageName;
            }
        }
    }

    private void OnClickButtonConfirm()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        var diamondCount = globalDataDictionary["114"].value;

        // Diamond must be at least the cost, so equal values pass. With 10 diamonds and a cost of
        // 10, the exchange runs and leaves 0.
        if (StrategyGameData.Instance.profile.Diamond >= diamondCount)
        {
            GetRandomGold();
            // The roll happens before the deduction, and the cost is cast to int for the
            // subtraction, so any fractional part of the config value is dropped from what is
            // charged.
            StrategyGameData.Instance.profile.Diamond -= (int) globalDataDictionary["114"].value;
            StrategyGameData.Instance.profile.Gold += gold;
            Singleton<ContextManager>.Instance.Push(new CongratulationContext(gold, imageName));
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new NoDiamondTipContext());
        }
    }
}
