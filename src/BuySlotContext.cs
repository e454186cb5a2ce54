using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;


/// <summary>
/// Carries a slot type and id to the UI type "BuySlotView". Each constructor call overwrites the
/// static Instance, which therefore holds the most recently created context.
/// </summary>
public class BuySlotContext : BaseContext
{
    public static BuySlotContext Instance;
    public FightCombatSlotType fightCombatSlotType;
    public string id;
    public BuySlotContext(FightCombatSlotType fightCombatSlotType, string id) : base(
        Singleton<UIManager>.Instance.GetUIType("BuySlotView"))
    {
        Instance = this;
        this.fightCombatSlotType = fightCombatSlotType;
        this.id = id;
    }
}
