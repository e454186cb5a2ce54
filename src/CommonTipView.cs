/*
 * Defines and shows a general tip popup. The context carries a localization id and which of the
 * close, confirm and cancel buttons to show, and each entry looks the text up through
 * LTLocalization and toggles the three buttons to match. All three buttons share one handler that
 * plays the click tone and pops the popup, so they differ only in which ones are visible.
 */
using UnityEngine.UI;
using ZendaRa;

public class CommonTipContext : BaseContext
{
    public string textId;
    public bool showClose;
    public bool showConfirm;
    public bool showCancel;

    /// <summary>
    /// The view type is resolved by the name "CommonTipView" through UIManager when the context is
    /// built.
    /// </summary>
    public CommonTipContext(string textId, bool showClose, bool showConfirm, bool showCancel) : base(
        Singleton<UIManager>.Instance.GetUIType("CommonTipView"))
    {
        this.textId = textId;
        this.showClose = showClose;
        this.showConfirm = showConfirm;
        this.showCancel = showCancel;
    }
}

public class CommonTipView : BaseView
{
    private Text tipText;
    private Button closeBtn;
    private Button confirmBtn;
    private Button cancelBtn;

    public override void InitOnce()
    {
        tipText = transform.Find("bg/Text").GetComponent<Text>();
        closeBtn = transform.Find("bg/Button_close").GetComponent<Button>();
        confirmBtn = transform.Find("bg/Button_confirm").GetComponent<Button>();
        cancelBtn = transform.Find("bg/Button_cancel").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnClickButton);
        confirmBtn.onClick.AddListener(OnClickButton);
        cancelBtn.onClick.AddListener(OnClickButton);
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        CommonTipContext tip = (CommonTipContext) context;
        // An id with no entry in the text table is shown as the id itself.
        tipText.text = LTLocalization.GetText(tip.textId);
        closeBtn.gameObject.SetActive(tip.showClose);
        confirmBtn.gameObject.SetActive(tip.showConfirm);
        cancelBtn.gameObject.SetActive(tip.showCancel);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    private void OnClickButton()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        ContextManager.Instance.Pop();
    }
}
