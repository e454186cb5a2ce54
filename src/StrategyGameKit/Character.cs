/*
 * Describes fighting units. A Character holds blood clamped at zero and reports each change, with
 * the old value, to FightSceneManager when one exists, which is how deaths end a fight.
 * CharacterData marks a unit as Mech, Base or Guardian, and AI components label themselves with
 * their concrete class name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZendaRa.StrategyGameKit
{
    public enum CharacterType
    {
        Mech,
        Base,
        Guardian
    }

    public class CharacterData : MonoBehaviour
    {
        public CharacterType selfType;
    }

    /// <summary>
    /// 战斗单位：血量为0时死亡，血量变化报告给战斗管理器
    /// </summary>
    public class Character : MonoBehaviour
    {
        public CharacterData CharacterData;
        public AI ai;
        public bool isPlayer;
        public float MaxBlood = 100f;
        private float blood;

        public float Blood
        {
            get { return blood; }
            set
            {
                float oldBlood = blood;
                // Negative values are stored as 0, so for example setting -20 on 15 blood stores 0
                // and reports 15 as the old value.
                blood = Mathf.Max(0f, value);
                if (FightSceneManager.Instance != null)
                {
                    FightSceneManager.Instance.OnBloodChanged(this, oldBlood);
                }
            }
        }

        public bool IsDead
        {
            get { return blood <= 0f; }
        }

        private void Awake()
        {
            CharacterData = GetComponent<CharacterData>();
            ai = GetComponent<AI>();
            // Writes the field directly, so the starting value is not reported as a change.
            blood = MaxBlood;
        }
    }

    /// <summary>
    /// 单位AI，调试标签只在ShowDebugLog时显示
    /// </summary>
    public class AI : MonoBehaviour
    {
        public Text debugLog;

        private void Awake()
        {
            // Uses the runtime class, so an AI_Mx100 shows "AI_Mx100".
            debugLog.text = GetType().Name;
            // Shown only when a FightSceneManager already exists with ShowDebugLog set; debugLog
            // must be assigned on the prefab, or this throws.
            debugLog.gameObject.SetActive(FightSceneManager.Instance != null && FightSceneManager.Instance.ShowDebugLog);
        }
    }

    public class AI_Mx100 : AI
    {
    }

    public class AI_Mx107 : AI
    {
    }

    public class AI_Mx111 : AI
    {
    }
}
