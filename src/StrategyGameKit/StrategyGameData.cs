/*
 * Loads the game's data tables and the player's save. The table classes are filled by JsonUtility
 * from Resources/Data. The StrategyGameData constructor then indexes them by id, derives the first
 * stage and weapon as defaults for a new save, and sets the current stage from the saved progress.
 * Profile reads and writes PlayerPrefs on every access, so it holds no copy of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    public enum GameMode
    {
        Normal,
        Endless
    }

    public enum FightCombatSlotType
    {
        Ground,
        Sky
    }

    public enum ReturnType
    {
        HomeView,
        FightView
    }

    public class GuideEvent : EventArgs
    {
        public string id;

        public GuideEvent(string id)
        {
            this.id = id;
        }
    }

    [Serializable]
    public class GlobalData
    {
        public string id;
        public float value;
    }

    [Serializable]
    public class GlobalDataConfig
    {
        public List<GlobalData> globalDataList;
        /// <summary>
        /// JsonUtility does not fill dictionaries, so this is built from the list in the
        /// StrategyGameData constructor.
        /// </summary>
        public Dictionary<string, GlobalData> globalDataDictionary;
    }

    [Serializable]
    public class Diamond2GoldData
    {
        public float chance;
        public int goldRandomMin;
        public int goldRandomMax;
        public string goldImageName;
    }

    [Serializable]
    public class Diamond2GoldDataConfig
    {
        public List<Diamond2GoldData> diamond2GoldDataList;
    }

    [Serializable]
    public class RechargeData
    {
        public string rechargeId;
        public int diamondCount;
    }

    [Serializable]
    public class RechargeDataConfig
    {
        public List<RechargeData> rechargeDataList;
    }

    [Serializable]
    public class WeaponData
    {
        public string id;
        public string name;
    }

    [Serializable]
    public class WeaponConfig
    {
        public List<WeaponData> weaponDataList;
        public Dictionary<string, WeaponData> weaponDataDictionary;
    }

    [Serializable]
    public class StageData
    {
        public string id;
        public string nextStageId;
        public int goldAward;
        public string[] playerTeam;
        public string[] opponentTeam;
    }

    [Serializable]
    public class StageDataConfig
    {
        public List<StageData> stageDataList;
        public Dictionary<string, StageData> stageDataDictionary;
    }

    /// <summary>
    /// 玩家存档，保存在PlayerPrefs中；新玩家从第一关开始
    /// </summary>
    public class Profile
    {
        private readonly string firstStageId;
        private readonly string firstWeaponId;

        public Profile(string firstStageId, string firstWeaponId)
        {
            this.firstStageId = firstStageId;
            this.firstWeaponId = firstWeaponId;
        }

        public int Diamond
        {
            // PlayerPrefs returns 0 for a key never saved, so a new player starts with 0 diamonds
            // and 0 gold.
            get { return PlayerPrefs.GetInt("Diamond"); }
            set { PlayerPrefs.SetInt("Diamond", value); }
        }

        public int Gold
        {
            get { return PlayerPrefs.GetInt("Gold"); }
            set { PlayerPrefs.SetInt("Gold", value); }
        }

        public string MainMissionProgress
        {
            // With no saved progress, the first stage id passed in at construction is returned.
            get { return PlayerPrefs.GetString("MainMissionProgress", firstStageId); }
            set { PlayerPrefs.SetString("MainMissionProgress", value); }
        }

        public string WeaponId
        {
            get { return PlayerPrefs.GetString("WeaponId", firstWeaponId); }
            set { PlayerPrefs.SetString("WeaponId", value); }
        }
    }

    /// <summary>
    /// 游戏数据：各数据表读自 Resources/Data，玩家存档和当前关卡
    /// </summary>
    public class StrategyGameData : Singleton<StrategyGameData>
    {
        /// <summary>
        /// Field initializers run before the constructor body, so every table is loaded by the time
        /// the dictionaries are built below.
        /// </summary>
        public GlobalDataConfig globalDataConfig = Load<GlobalDataConfig>("GlobalData");
        public Diamond2GoldDataConfig diamond2GoldDataConfig = Load<Diamond2GoldDataConfig>("Diamond2GoldData");
        public RechargeDataConfig rechargeDataConfig = Load<RechargeDataConfig>("RechargeData");
        public WeaponConfig weaponConfig = Load<WeaponConfig>("WeaponData");
        public StageDataConfig stageDataConfig = Load<StageDataConfig>("StageData");
        public Profile profile;
        public string currentStageId;
        public GameMode currentGameMode;

        /// <summary>
        /// 退出战斗时关闭了音效，回到主场景后重新打开
        /// </summary>
        public bool isEndCloseSound;

        public StrategyGameData()
        {
            // ToDictionary throws on a duplicate id, so ids in each table must be unique.
            globalDataConfig.globalDataDictionary = globalDataConfig.globalDataList.ToDictionary(data => data.id);
            weaponConfig.weaponDataDictionary = weaponConfig.weaponDataList.ToDictionary(data => data.id);
            stageDataConfig.stageDataDictionary = stageDataConfig.stageDataList.ToDictionary(data => data.id);
            // The first list entries become the defaults, so an empty stage or weapon list throws
            // here.
            profile = new Profile(stageDataConfig.stageDataList[0].id, weaponConfig.weaponDataList[0].id);
            currentStageId = profile.MainMissionProgress;
        }

        private static T Load<T>(string table)
        {
            // Reads Resources/Data/<table> as JSON; a missing asset makes .text throw.
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/" + table).text);
        }
    }

    public class UISpriteArray
    {
        public Sprite[] mySprites;
    }

    /// <summary>
    /// 界面图片：0 普通按钮，1 按下，2 不可用
    /// </summary>
    public class WiardGameData : Singleton<WiardGameData>
    {
        /// <summary>
        /// Sprite order matters: index 0, 1 and 2 are the normal, pressed and disabled images, each
        /// loaded from Resources/UI.
        /// </summary>
        public UISpriteArray UISpriteArray = new UISpriteArray
        {
            mySprites = new[] { "btn_normal", "btn_pressed", "btn_disabled" }.Select(name => Resources.Load<Sprite>("UI/" + name)).ToArray()
        };
    }
}
