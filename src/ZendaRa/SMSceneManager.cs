/*
 * Loads scenes through transition prefabs chosen by scene type. Start reads three tables from
 * ZendaRaData's scene transition config into dictionaries: scene type to scene name, transition
 * type to transition entry, and scene type to transition type. LoadScreen(SceneType) chains those
 * lookups, instantiates the transition prefab from Resources and hands it the scene name, then
 * shifts CurrentScene into LastScene. LoadTilesTransition instantiates only the TILES transition,
 * without naming a scene or changing the recorded scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    public class SMSceneManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy. Called before Start, LoadScreen finds the
        /// dictionaries empty, so every lookup fails and only logs.
        /// </summary>
        public static SMSceneManager Instance;
        /// <summary>
        /// The current screen.
        /// </summary>
        public SceneType CurrentScene { get; protected set; }

        /// <summary>
        /// The previous screen.
        /// </summary>
        public SceneType LastScene { get; protected set; }
        /// <summary>
        /// Filled only in Start. When the config repeats a key, the first entry is kept and an
        /// error is logged for each later one.
        /// </summary>
        private Dictionary<SceneType, string> sceneTypeToNameDic = new Dictionary<SceneType, string>();
        private Dictionary<SceneTransitionType, SceneTransition> transitionDic = new Dictionary<SceneTransitionType, SceneTransition>();
        private Dictionary<SceneType, SceneTransitionType> sceneToTransitionDic = new Dictionary<SceneType, SceneTransitionType>();
        private void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }

        void Start()
        {
            SceneTransitionConfig sceneTran = ZendaRaData.Instance.sceneTransitionConfig;
            for (int i = 0; i < sceneTran.sceneTypeToNameArray.Length; i++)
            {
                if (sceneTypeToNameDic.ContainsKey(sceneTran.sceneTypeToNameArray[i].sceneType))
                {
                    Debug.LogError("scene already exist: " + sceneTran.sceneTypeToNameArray[i].sceneType);
                    continue;
                }
                sceneTypeToNameDic.Add(sceneTran.sceneTypeToNameArray[i].sceneType, sceneTran.sceneTypeToNameArray[i].sceneName);
            }

            for (int i = 0; i < sceneTran.transitionArray.Length; i++)
            {
                if (transitionDic.ContainsKey(sceneTran.transitionArray[i].transitionType))
                {
                    Debug.LogError("scene transition type already exist: " + sceneTran.transitionArray[i].transitionType);
                    continue;
                }
                transitionDic.Add(sceneTran.transitionArray[i].transitionType, sceneTran.transitionArray[i]);
            }

            for (int i = 0; i < sceneTran.sceneToTransitionArray.Length; i++)
            {
                if (sceneToTransitionDic.ContainsKey(sceneTran.sceneToTransitionArray[i].sceneType))
                {
                    Debug.LogError("scene type already exist: " + sceneTran.sceneToTransitionArray[i].sceneType);
                    continue;
                }
                sceneToTransitionDic.Add(sceneTran.sceneToTransitionArray[i].sceneType, sceneTran.sceneToTransitionArray[i].transition);
            }
        }

        /// <summary>
        /// 根据场景类型，加场景
        /// </summary>
        /// <param name="targetScene">加载场景</param>
        public void LoadScreen(SceneType targetScene)
        {
            // A missing scene name, scene transition, transition config or prefab path logs the
            // problem and returns, leaving CurrentScene and LastScene unchanged.
            if (!sceneTypeToNameDic.ContainsKey(targetScene))
            {
                Debug.Log("场景未添加到gamedata中： " + targetScene);
                return;
            }
            if (!sceneToTransitionDic.ContainsKey(targetScene))
            {
                Debug.Log("场景未添加到gamedata中： " + targetScene);
                return;
            }
            // A scene resolves in two steps: a scene type mapped to transition type TILES, for
            // example, uses the prefabPath of the TILES transition entry.
            SceneTransitionType transitionType = sceneToTransitionDic[targetScene];
            if (!transitionDic.ContainsKey(transitionType))
            {
                Debug.Log("场景切换未添加到gamedata中： " + transitionType);
                return;
            }
            string screenId = sceneTypeToNameDic[targetScene];
            string transitionPrefab = transitionDic[transitionType].prefabPath;
            // The string overload runs before the scene fields change, so if it throws for a
            // missing prefab or component, CurrentScene and LastScene stay as they were.
            LoadScreen(screenId, transitionPrefab);
            if (string.IsNullOrEmpty(transitionPrefab))
                return;
            // Example: loading scene B while in scene A leaves LastScene A and CurrentScene B.
            // Loading B again then makes both B.
            LastScene = CurrentScene;
            CurrentScene = targetScene;


        }


        /// <summary>
        /// 加载场景
        /// </summary>
        /// <param name="screenId">加载的场景Id</param>
        /// <param name="transitionPrefab">切换场景动画的资源名</param>
        public void LoadScreen(string screenId, string transitionPrefab)
        {
            // This overload can also be called directly with a scene name, in which case
            // CurrentScene and LastScene are not touched.
            if (string.IsNullOrEmpty(transitionPrefab))
            {
                Debug.LogError("given transition prefab must not be null or empty.");
                return;
            }

            GameObject transitionPrefabObject = (GameObject)Resources.Load(transitionPrefab);
            // A path with no prefab, or a prefab without an SMTransition component, throws
            // ArgumentException instead of logging. In the second case the instance has already
            // been created.
            if (transitionPrefabObject == null)
            {
                throw new ArgumentException("no transition prefab found at path " + transitionPrefab);
            }

            // instantiate the transition prefab
            GameObject go = Instantiate(transitionPrefabObject);

            // we need the transition object to know what screen to load
            SMTransition transition = go.GetComponent<SMTransition>();
            if (transition == null)
            {
                throw new ArgumentException("no transition found at prefab " + transitionPrefab);
            }
            // Only the new transition object holds the scene name; this method keeps no reference
            // to it.
            transition.screenId = screenId;
        }

        /// <summary>
        /// 加载tile切换场景动画
        /// </summary>
        /// <param name="texture"></param>
        public void LoadTilesTransition(Texture2D texture = null)
        {
            // With no TILES entry in the config, this logs and returns before loading anything.
            if (!transitionDic.ContainsKey(SceneTransitionType.TILES))
            {
                Debug.LogError("given transition type not in dictionary");
                return;
            }
            string transitionPrefab = transitionDic[SceneTransitionType.TILES].prefabPath;
            GameObject transitionPrefabObject = (GameObject)Resources.Load(transitionPrefab);
            if (transitionPrefabObject == null)
            {
                throw new ArgumentException("no transition prefab found at path " + transitionPrefab);
            }

            // instantiate the transition prefab
            GameObject go = Instantiate(transitionPrefabObject);

            // get the tiles transition object
            SMTilesTransition transition = go.GetComponent<SMTilesTransition>();

            // the size of all tiles combined must be our screen dimensions - so we simply calculate the tile size as a function of our screen size
            transition.preferredTileSize = new Vector2(Screen.width / 8, Screen.width / 8);

            // The tile size set above uses integer division of the width for both sides, e.g. a
            // 1080 px wide screen gives 135×135 tiles. Without a texture, the hold material keeps
            // its current texture.
            if (texture != null)
            {
                // overwrite the hold material with the given texture
                transition.holdMaterial.mainTexture = texture;
            }
            transition.JustTransitionIn = true;
        }

    }
}
