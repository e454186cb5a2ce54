/*
 * Shows the exchange panel: the diamond cost comes from global config entry "114" and the button
 * label from localization. The exchange button pushes AcitivityConfirmContext, where the trade
 * itself is confirmed, and the close button pops this panel. Both buttons play the click tone
 * first. The view hides itself while paused and shows itself again on resume, so the confirm popup
 * is never drawn over it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class AcitivityContext : BaseContext
{
    /// <summary>
    /// Maps this context to the UI type named "AcitivityView".
    /// </summary>
    public AcitivityContext() : base(Singleton<UIManager>.Instance.GetUIType("AcitivityView"))
    {
    }
}

public class AcitivityView : BaseView
{
    private Button buttonReturn;

    //兑换
    private Text diamondText;
    private Text exchangeText;
    private Button exchangeBtn;

    private void InitChooseViewOnce()
    {
        buttonReturn = transform.Find("bg/Button_close").GetComponent<Button>();
        diamondText = transform.Find("bg/Text").GetComponent<Text>();
        exchangeText = transform.Find("bg/Button_exchange/Text (1)").GetComponent<Text>();
        // The cost text is set once in InitOnce, so a later change to entry "114" is not shown
        // until the view is built again.
        diamondText.text = StrategyGameData.Instance.globalDataConfig.globalDataDictionary["114"].value + "";
        exchangeBtn = transform.Find("bg/Button_exchange").GetComponent<Button>();
        exchangeText.text = LTLocalization.GetText("10");
    }

    private void Register()
    {
        buttonReturn.onClick.AddListener(OnClickButtonReturn);
        exchangeBtn.onClick.AddListener(OnClickButtonExchange);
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
        // Hiding on pause takes this panel off screen while the confirm popup pushed from
        // OnClickButtonExchange sits on top of it.
        gameObject.SetActive(false);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        gameObject.SetActive(true);
    }

    private void OnClickButtonReturn()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        ContextManager.Instance.Pop();
    }

    private void OnClickButtonExchange()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Pushing, rather than replacing, keeps this panel on the stack, so when the confirm popup
        // pops, OnResume shows it again.
        ContextManager.Instance.Push(new AcitivityConfirmContext());
    }
}
