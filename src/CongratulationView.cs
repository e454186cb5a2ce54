/*
 * Defines and shows a reward popup. The context carries a gold amount and an image name, which the
 * view turns into a "+amount" label and a sprite each time it is entered. The close button plays
 * the click tone and pops it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class CongratulationContext : BaseContext
{
    public int gold;
    public string imageName;

    public CongratulationContext(int gold, string imageName) : base(Singleton<UIManager>.Instance.GetUIType("CongratulationView"))
    {
        this.gold = gold;
        this.imageName = imageName;
    }
}

public class CongratulationView : BaseView
{
    private Text goldText;
    private Image goldImage;
    private Button closeBtn;

    public override void InitOnce()
    {
        goldText = transform.Find("bg/Text").GetComponent<Text>();
        goldImage = transform.Find("bg/Image").GetComponent<Image>();
        closeBtn = transform.Find("bg/Button_close").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnClickButtonClose);
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        CongratulationContext congratulation = (CongratulationContext) context;
        // For example, a gold value of 50 shows as "+50".
        goldText.text = "+" + congratulation.gold;
        // The sprite comes from Resources/UI/<imageName>; a name with no such sprite yields null,
        // leaving the image without a sprite.
        goldImage.sprite = Resources.Load<Sprite>("UI/" + congratulation.imageName);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    private void OnClickButtonClose()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        ContextManager.Instance.Pop();
    }
}
