/*
 * Builds both teams for the current stage. LoadStage destroys the previous units, reads the stage
 * from StrategyGameData by currentStageId, and spawns each listed prefab from Resources/Character.
 * Player units stand at the ground positions and opponents at their mirror images. The two team
 * lists are what FightSceneManager walks to kill units.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 按当前关卡数据生成双方队伍：玩家在左，对手在右
    /// </summary>
    public class CharacterLoader : MonoBehaviour
    {
        public static CharacterLoader Instance;

        public Vector3[] groundBornPosition =
        {
            new Vector3(-8f, 0f), new Vector3(-6f, 0f), new Vector3(-4f, 0f), new Vector3(-2f, 0f)
        };

        public Vector3[] skyBornPosition =
        {
            new Vector3(-7f, 4f), new Vector3(-5f, 4f), new Vector3(-3f, 4f)
        };

        public List<Character> PlayerTeamList = new List<Character>();
        public List<Character> OpponentTeamList = new List<Character>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void LoadStage()
        {
            foreach (Character character in PlayerTeamList)
            {
                Destroy(character.gameObject);
            }
            foreach (Character character in OpponentTeamList)
            {
                Destroy(character.gameObject);
            }
            PlayerTeamList.Clear();
            OpponentTeamList.Clear();
            // An id that is not in the stage table throws KeyNotFoundException.
            StageData stage = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[StrategyGameData.Instance.currentStageId];
            SpawnTeam(stage.playerTeam, PlayerTeamList, true);
            SpawnTeam(stage.opponentTeam, OpponentTeamList, false);
        }

        private void SpawnTeam(string[] team, List<Character> teamList, bool isPlayer)
        {
            for (int i = 0; i < team.Length; i++)
            {
                Character character = Instantiate(Resources.Load<GameObject>("Character/" + team[i])).GetComponent<Character>();
                character.isPlayer = isPlayer;
                // Positions repeat past the fourth unit: index 5 uses index 1, (-6,0).
                Vector3 born = groundBornPosition[i % groundBornPosition.Length];
                character.transform.SetParent(transform, false);
                // Opponents get the mirrored x, so player index 1 stands at (-6,0) and opponent
                // index 1 at (6,0); the world position is set after parenting, so the parent's
                // offset does not shift it.
                character.transform.position = new Vector3(isPlayer ? born.x : -born.x, born.y, born.z);
                teamList.Add(character);
            }
        }
    }
}
