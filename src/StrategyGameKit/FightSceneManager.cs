/*
 * Runs a fight and decides its end. Start reloads both teams and opens the fight view, and Update
 * adds scaled time to the energy. Each blood change reported by a Character is judged here: damage
 * to the player base posts an alert, the death of the opponent base wins, and the death of a
 * player Mech fails. Once either outcome happens, isGameOver ignores all later reports until
 * InitForTest resets it.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 战斗管理器：能量随游戏时间增长，对方基地被摧毁胜利，己方机甲被摧毁失败
    /// </summary>
    public class FightSceneManager : MonoBehaviour
    {
        public static FightSceneManager Instance;
        public float CurrentEnergy;
        public bool ShowDebugLog;
        private bool isGameOver;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private void Start()
        {
            // Runs after every Awake, so CharacterLoader.Instance is already set when the stage is
            // loaded.
            InitForTest();
            ContextManager.Instance.Push(new FightViewTestContext());
        }

        private void Update()
        {
            // Energy grows by one per scaled second, so it stops while Time.timeScale is 0.
            CurrentEnergy += Time.deltaTime;
        }

        /// <summary>
        /// 重新开始当前关卡的战斗
        /// </summary>
        public void InitForTest()
        {
            isGameOver = false;
            CurrentEnergy = 0f;
            CharacterLoader.Instance.LoadStage();
        }

        public void KillAllPlayer()
        {
            foreach (Character character in CharacterLoader.Instance.PlayerTeamList)
            {
                // Each assignment reports to OnBloodChanged; the first player Mech killed ends the
                // fight, and the rest are ignored.
                character.Blood = 0f;
            }
        }

        public void KillAllOpponent()
        {
            foreach (Character character in CharacterLoader.Instance.OpponentTeamList)
            {
                character.Blood = 0f;
            }
        }

        public void OnBloodChanged(Character character, float oldBlood)
        {
            if (isGameOver)
            {
                return;
            }
            CharacterType type = character.CharacterData.selfType;
            // Fires only when blood actually drops: setting 0 on a base already at 0 reports an
            // equal old value and posts nothing.
            if (character.isPlayer && type == CharacterType.Base && character.Blood < oldBlood)
            {
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.BASE_UNDER_ATTACK, this, null);
            }
            if (!character.IsDead)
            {
                return;
            }
            // Deaths of other unit kinds change nothing; only a win pushes a popup here, while a
            // fail only posts its event.
            if (!character.isPlayer && type == CharacterType.Base)
            {
                isGameOver = true;
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GAME_WIN, this, null);
                ContextManager.Instance.Push(new WinContext());
            }
            else if (character.isPlayer && type == CharacterType.Mech)
            {
                isGameOver = true;
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GAME_FAIL, this, null);
            }
        }
    }
}
