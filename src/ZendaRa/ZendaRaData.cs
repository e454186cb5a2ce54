/*
 * Describes framework settings and loads them once. The first Instance read parses the JSON text
 * asset at Resources/Data/ZendaRaData into these serializable classes and indexes the in-app
 * products by key; later reads return the same object. Scene tables are joined through SceneType
 * and SceneTransitionType: a scene type maps to a scene name and to a transition type, and a
 * transition type maps to a prefab path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZendaRa
{
    public enum ParticleType
    {
        Hit,
        Shield,
        Boom
    }

    public enum Direction
    {
        /// <summary>
        /// Casting gives -1 or 1, so a direction can serve as a sign factor.
        /// </summary>
        Left = -1,
        Right = 1
    }

    public enum SceneType
    {
        HOMESCENE,
        FIGHTSCENE
    }

    public enum SceneTransitionType
    {
        DOOR,
        TILES
    }

    [Serializable]
    public class ParticleObject
    {
        public ParticleType particleType;
        public string path;
        public bool notDestroy;
    }

    [Serializable]
    public class IapProductData
    {
        public string key;
        public string id;
    }

    [Serializable]
    public class SceneTransition
    {
        public SceneTransitionType transitionType;
        public string prefabPath;
    }

    [Serializable]
    public class SceneTypeToName
    {
        public SceneType sceneType;
        public string sceneName;
    }

    [Serializable]
    public class SceneToTransition
    {
        public SceneType sceneType;
        public SceneTransitionType transition;
    }

    [Serializable]
    public class SceneTransitionConfig
    {
        public SceneTypeToName[] sceneTypeToNameArray;
        public SceneTransition[] transitionArray;
        public SceneToTransition[] sceneToTransitionArray;
    }

    /// <summary>
    /// 框架数据：内购商品、粒子列表、场景切换表，读自 Resources/Data/ZendaRaData.json
    /// </summary>
    [Serializable]
    public class ZendaRaData
    {
        private static ZendaRaData instance;

        public static ZendaRaData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = JsonUtility.FromJson<ZendaRaData>(Resources.Load<TextAsset>("Data/ZendaRaData").text);
                    // Unity's JsonUtility does not fill Dictionary fields, so the lookup is built
                    // from the list. Two products with the same key make ToDictionary throw.
                    instance.iapProductDataDictionary = instance.iapProductDataList.ToDictionary(data => data.key);
                }
                return instance;
            }
        }

        public List<IapProductData> iapProductDataList;
        public Dictionary<string, IapProductData> iapProductDataDictionary;
        public ParticleObject[] particleObjectArray;
        public SceneTransitionConfig sceneTransitionConfig;
    }
}
