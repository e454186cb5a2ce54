/*
 * A popup showing the slot type and id carried by its BuySlotContext; its close button plays the
 * click tone and pops the popup off the context stack.
 */
using UnityEngine.UI;
using ZendaRa;

public class BuySlotView : BaseView
{
    private Text slotText;
    private Button closeBtn;

    public override void InitOnce()
    {
        slotText = transform.Find("bg/Text").GetComponent<Text>();
        closeBtn = transform.Find("bg/Button_close").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            ContextManager.Instance.Pop();
        });
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // The cast throws if this view is entered with any other context type.
        BuySlotContext slot = (BuySlotContext) context;
        slotText.text = slot.fightCombatSlotType + " " + slot.id;
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }
}
