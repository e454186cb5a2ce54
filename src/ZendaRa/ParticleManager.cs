/*
 * Plays particle effects either as fresh instances or from ResourceManager's object pool. In
 * Start, ParticleManager maps each ParticleType to its ParticleObject entry from ZendaRaData. The
 * PlayEffect overloads choose a path by the entry's notDestroy flag, or by a parameter in the
 * string overload: fresh instances are loaded from Resources and played, while pooled ones are
 * fetched and passed to ParticlePoolObject.Play. ParticlePoolObject caches its particle system,
 * any Spine skeletons, its length and its loop flag once. Its End coroutine stops the effect after
 * that length and returns the object to the pool. Every successful overload ends by setting the x
 * scale from its direction argument.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{

    /// <summary>
    /// 粒子管理器，粒子池
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    public class ParticleManager : MonoBehaviour
    {

        /// <summary>
        /// 粒子管理器单例
        /// </summary>
        public static ParticleManager Instance;

        /// <summary>
        /// 粒子字典，用于查找粒子
        /// </summary>
        private Dictionary<ParticleType, ParticleObject> particleDictionary;

        /// <summary>
        /// 粒子资源路径的根目录
        /// </summary>
        public static string RootPath = "Particle/Prefab/";

        private void Awake()
        {
            // Assigned in Awake and cleared in OnDestroy. PlayEffect also needs Start to have
            // built particleDictionary, which is null until then.
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }

        // Use this for initialization
        void Start()
        {
            particleDictionary = new Dictionary<ParticleType, ParticleObject>();
            ParticleObject[] particleArray = ZendaRaData.Instance.particleObjectArray;
            // Add throws if two entries share a particleType, so each type may appear only once in
            // particleObjectArray.
            for (int i = 0; i < particleArray.Length; i++)
            {
                particleDictionary.Add(particleArray[i].particleType, particleArray[i]);
            }
        }

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="type">特效枚举类型</param>
        /// <param name="position">特效位置坐标</param>
        /// <param name="parent">特效父物体，默认为空</param>
        /// <param name="direction">特效方向</param>
        /// <returns>特效GameObject</returns>
        public GameObject PlayEffect(ParticleType type, Vector3 position, Transform parent = null, int direction = 1)
        {
            GameObject particleObject = null;
            // An unregistered type plays nothing, and the method returns null.
            if (particleDictionary.ContainsKey(type))
            {
                ParticleObject particleTemp = particleDictionary[type];
                // notDestroy entries get a fresh instance that nothing here stops or destroys.
                // Other entries come from the pool, and ParticlePoolObject.End returns them to it.
                if (particleTemp.notDestroy)
                {
                    GameObject obj = Resources.Load<GameObject>(particleTemp.path);
                    particleObject = Instantiate(obj);
                    // SetParent with worldPositionStays true keeps the world placement, and
                    // position is then set in world space, so the effect lands at position even
                    // under a parent.
                    particleObject.transform.SetParent(parent, true);
                    particleObject.transform.localScale = Vector3.one;
                    particleObject.transform.position = position;
                    particleObject.GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    particleObject = ResourceManager.Instance.GetObjectFromPool(particleTemp.path, true, 2, typeof(ParticlePoolObject));
                    particleObject.GetComponent<ParticlePoolObject>().Play(position, parent);
                }

            }
            // Replaces the unit scale set above. A direction of 1 keeps the effect as authored and
            // -1 mirrors it on x; other values also stretch it, e.g. 2 doubles its width.
            if (particleObject != null)
                particleObject.transform.localScale = new Vector3(direction, 1, 1);
            return particleObject;
        }

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="type">特效枚举类型</param>
        /// <param name="position">特效位置坐标</param>
        /// <param name="rotation">特效旋转</param>
        /// <param name="parent">特效父物体，默认为空</param>
        /// <param name="direction">特效方向（左边还是右边）</param>
        /// <returns>特效GameObject</returns>
        public GameObject PlayEffect(ParticleType type, Quaternion rotation, Vector3 position, Transform parent = null, Direction direction = Direction.Right)
        {
            GameObject particleObject = null;
            if (particleDictionary.ContainsKey(type))
            {
                ParticleObject particleTemp = particleDictionary[type];
                if (particleTemp.notDestroy)
                {
                    GameObject obj = Resources.Load<GameObject>(particleTemp.path);
                    particleObject = Instantiate(obj);
                    particleObject.transform.SetParent(parent, true);
                    particleObject.transform.localScale = Vector3.one;
                    particleObject.transform.position = position;
                    particleObject.GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    particleObject = ResourceManager.Instance.GetObjectFromPool(particleTemp.path, true, 2, typeof(ParticlePoolObject));
                    // With three arguments this call resolves to the Play overload without a
                    // duration. That overload skips End when the particle system loops, so a
                    // looping pooled effect is not returned to the pool by ParticlePoolObject.
                    particleObject.GetComponent<ParticlePoolObject>().Play(position, rotation, parent);
                }
            }
            // The x scale takes the Direction value's underlying number, so the enum's numbers act
            // directly as scale factors.
            if (particleObject != null)
                particleObject.transform.localScale = new Vector3((int)direction, 1, 1);
            return particleObject;
        }

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="particlePath">特效的路径</param>
        /// <param name="rotation">特效的旋转方向</param>
        /// <param name="position">特效的位置</param>
        /// <param name="parent">特效的父物体</param>
        /// <param name="direction">特效的方向</param>
        /// <param name="notDestroy">特效是否不会销毁</param>
        /// <param name="duration">特效播放时间</param>
        /// <returns>特效的GameObject</returns>
        public GameObject PlayEffect(string particlePath, Quaternion rotation, Vector3 position, Transform parent = null, int direction = 1, bool notDestroy = false, float duration = -1)
        {
            // Null, RootPath on its own, and RootPath followed by -1 all return null before
            // anything is loaded.
            if (particlePath == null)
                return null;
            if (particlePath.Equals(RootPath))
                return null;
            if (particlePath.Equals(RootPath + "-1"))
                return null;
            GameObject particleObject = null;
            // Here the caller's notDestroy argument picks the path, not a registered entry.
            if (notDestroy)
            {
                GameObject obj = Resources.Load<GameObject>(particlePath);
                particleObject = Instantiate(obj);
                particleObject.transform.SetParent(parent, true);
                particleObject.transform.localScale = Vector3.one;
                particleObject.transform.position = position;
                particleObject.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                particleObject = ResourceManager.Instance.GetObjectFromPool(particlePath, true, 2, typeof(ParticlePoolObject));
                // The duration is passed through, and the default of -1 keeps the pooled object's
                // own length.
                particleObject.GetComponent<ParticlePoolObject>().Play(position, rotation, parent, duration);
            }
            particleObject.transform.localScale = new Vector3(direction, 1, 1);
            return particleObject;
        }
    }

    /// <summary>
    /// 对象池特效脚本
    /// </summary>
    public class ParticlePoolObject : PoolObject
    {
        /// <summary>
        /// 粒子特效
        /// </summary>
        private ParticleSystem particle;

        /// <summary>
        /// spine动画脚本
        /// </summary>
        private Spine.Unity.SkeletonAnimation[] skAni;

        /// <summary>
        /// 特效播放时间
        /// </summary>
        private float duration;

        /// <summary>
        /// 特效是否不可销毁
        /// </summary>
        private bool notDestroy;

        /// <summary>
        /// Runs once per pooled object. A child named Skeleton switches playback from the particle
        /// system to its Spine animations. The particle system's main duration becomes the default
        /// length, and its loop flag becomes notDestroy.
        /// </summary>
        public override void InitOnce()
        {
            base.InitOnce();
            if (gameObject.transform.Find("Skeleton") != null)
            {
                skAni = gameObject.transform.Find("Skeleton").GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
            }
            particle = gameObject.GetComponent<ParticleSystem>();
            duration = particle.main.duration;
            notDestroy = particle.main.loop;
        }

        /// <summary>
        /// 根据位置，播放粒子特效
        /// </summary>
        /// <param name="position">粒子的坐标</param>
        /// <param name="parent">粒子的父物体</param>
        public void Play(Vector3 position, Transform parent = null)
        {
            // Unlike the other two overloads, this one doesn't activate the object and starts End
            // even for a looping system.
            transform.SetParent(parent, true);
            transform.localScale = Vector3.one;
            transform.position = position;
            // Spine effects restart by setting the animation name to "animation" with looping off;
            // End later sets the name to "0".
            if (skAni == null)
            {
                particle.Play();
            }
            else
            {
                for (int i = 0; i < skAni.Length; i++)
                {
                    skAni[i].loop = false;
                    skAni[i].AnimationName = "animation";
                }
            }
            StartCoroutine(End());
        }

        /// <summary>
        /// 根据位置和角度，播放特效
        /// </summary>
        /// <param name="position">粒子位置</param>
        /// <param name="rotaion">粒子旋转角度</param>
        /// <param name="parent">粒子的父物体</param>
        public void Play(Vector3 position, Quaternion rotaion, Transform parent = null)
        {
            gameObject.SetActive(true);
            transform.SetParent(parent, true);
            transform.localScale = Vector3.one;
            transform.position = position;
            transform.rotation = rotaion;
            if (skAni == null)
            {
                particle.Play();
            }
            else
            {
                for (int i = 0; i < skAni.Length; i++)
                {
                    skAni[i].loop = false;
                    skAni[i].AnimationName = "animation";
                }
            }

            // A looping particle system set notDestroy in InitOnce, so for it this overload never
            // starts End and the object stays active out of the pool.
            if (!notDestroy)
            {
                StartCoroutine(End());
            }
        }

        /// <summary>
        /// 根据位置和角度，播放特效
        /// </summary>
        /// <param name="position">粒子位置</param>
        /// <param name="rotaion">粒子旋转角度</param>
        /// <param name="parent">粒子的父物体</param>
        /// <param name="duration">粒子的播放时长</param>
        public void Play(Vector3 position, Quaternion rotaion, Transform parent = null, float duration = -1)
        {
            gameObject.SetActive(true);
            transform.SetParent(parent, true);
            transform.localScale = Vector3.one;
            transform.position = position;
            transform.rotation = rotaion;
            if (skAni == null)
            {
                particle.Play();
            }
            else
            {
                for (int i = 0; i < skAni.Length; i++)
                {
                    skAni[i].loop = false;
                    skAni[i].AnimationName = "animation";
                }
            }
            // A negative value keeps the current length. A non-negative one holds for this play only:
            // End puts the particle system's own duration back.
            if (duration >= 0)
                this.duration = duration;
            StartCoroutine(End());
        }

        /// <summary>
        /// 配合对象池，让特效在duration时间后返回特效池
        /// </summary>
        /// <returns></returns>
        public IEnumerator End()
        {
            // Example: Play(p, r, null, 3) on a system whose main duration is 1 s waits 3 s here,
            // and the next Play without a duration waits 1 s.
            yield return Yielders.GetWaitForSeconds(duration);
            duration = particle.main.duration;
            // Emission stops, and Spine skeletons switch to animation "0". The extra 0.1 s wait
            // passes before the object goes back to ResourceManager's pool.
            particle.Stop();
            if (skAni != null)
            {
                for (int i = 0; i < skAni.Length; i++)
                {
                    skAni[i].loop = false;
                    skAni[i].AnimationName = "0";
                }
            }
            yield return Yielders.GetWaitForSeconds(0.1f);
            ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
        }
    }
}
