using UnityEngine;
using ZendaRa.StrategyGameKit;

namespace ZendaRa
{
    public enum EnterHomeSceneMode
    {
        HomeView,
        HomeView_Map
    }

    public class HomeSceneManager : MonoBehaviour
    {
        public static EnterHomeSceneMode enterHomeSceneMode;

        /// <summary>
        /// 加载过程中按了返回键
        /// </summary>
        public static bool isLodingClickEsc;

        private void Start()
        {
            // Sound was muted for the scene change while the player had it on: turn it back on.
            if (StrategyGameData.Instance.isEndCloseSound)
            {
                AudioManager.Instance.SoundStatus = true;
                StrategyGameData.Instance.isEndCloseSound = false;
            }
        }
    }
}
