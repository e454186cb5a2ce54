/*
 * A tip popup that takes no data: its text is set once from the localization table at init, and
 * its close button plays the click tone and pops it.
 */
using UnityEngine.UI;
using ZendaRa;

public class NoDiamondTipContext : BaseContext
{
    public NoDiamondTipContext() : base(Singleton<UIManager>.Instance.GetUIType("NoDiamondTipView"))
    {
    }
}

public class NoDiamondTipView : BaseView
{
    private Text tipText;
    private Button closeBtn;

    public override void InitOnce()
    {
        tipText = transform.Find("bg/Text").GetComponent<Text>();
        closeBtn = transform.Find("bg/Button_close").GetComponent<Button>();
        // Because this runs only in InitOnce, a later change of LTLocalization.LanguageType does
        // not reach this text.
        tipText.text = LTLocalization.GetText("13");
        closeBtn.onClick.AddListener(() =>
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
        gameObject.SetActive(false);
    }
}
