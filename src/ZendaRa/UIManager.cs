/*
 * Keeps one live view per UI prefab path and drives views through a stack of screen contexts.
 * GetSingleUI returns the cached view. When there is none, or Unity has destroyed it, it loads the
 * prefab from Resources, parents it under the active object named Canvas and runs InitOnce.
 * ContextManager pushes and pops contexts. It pauses or resumes the view beneath, and enters or
 * exits the one on top. Once ContextManager exists, each scene load empties its stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZendaRa
{
    /// <summary>
    /// 单例基类，第一次访问时创建
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }

    public class UIType
    {
        public string Path { get; private set; }

        public UIType(string path)
        {
            Path = path;
        }
    }

    public class BaseContext
    {
        public UIType ViewType { get; private set; }

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }

    public class BaseView : MonoBehaviour
    {
        public virtual void InitOnce()
        {
        }

        public virtual void OnEnter(BaseContext context)
        {
        }

        public virtual void OnExit(BaseContext context)
        {
        }

        public virtual void OnPause(BaseContext context)
        {
        }

        public virtual void OnResume(BaseContext context)
        {
        }
    }

    /// <summary>
    /// 界面管理器：每种界面只有一个实例，被销毁后重新创建
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private readonly Dictionary<string, BaseView> views = new Dictionary<string, BaseView>();

        public UIType GetUIType(string name)
        {
            return new UIType("UI/" + name);
        }

        public BaseView GetSingleUI(UIType uiType)
        {
            BaseView view;
            // Unity's null check is true for a destroyed view, for example one removed by a scene
            // load. Such a view is rebuilt and its cache entry overwritten, and views are cached
            // by path, so every UIType made from the same name shares one view.
            if (views.TryGetValue(uiType.Path, out view) && view != null)
            {
                return view;
            }
            // A missing prefab, no active Canvas, or no BaseView on the prefab root makes this
            // step or one of the next three throw.
            GameObject go = Object.Instantiate(Resources.Load<GameObject>(uiType.Path));
            go.transform.SetParent(GameObject.Find("Canvas").transform, false);
            view = go.GetComponent<BaseView>();
            view.InitOnce();
            views[uiType.Path] = view;
            return view;
        }
    }

    /// <summary>
    /// 界面栈：新场景加载后清空
    /// </summary>
    public class ContextManager : Singleton<ContextManager>
    {
        private readonly Stack<BaseContext> contextStack = new Stack<BaseContext>();

        public ContextManager()
        {
            // Clearing drops the contexts without calling OnExit or OnPause on any view. The
            // handler stays subscribed for the life of the singleton.
            SceneManager.sceneLoaded += (scene, mode) => contextStack.Clear();
        }

        public void Push(BaseContext nextContext)
        {
            if (contextStack.Count > 0)
            {
                BaseContext curContext = contextStack.Peek();
                UIManager.Instance.GetSingleUI(curContext.ViewType).OnPause(curContext);
            }
            // The push comes before OnEnter, so the new context is already the top while OnEnter
            // runs.
            contextStack.Push(nextContext);
            UIManager.Instance.GetSingleUI(nextContext.ViewType).OnEnter(nextContext);
        }

        public void Pop()
        {
            if (contextStack.Count == 0)
            {
                return;
            }
            BaseContext curContext = contextStack.Pop();
            UIManager.Instance.GetSingleUI(curContext.ViewType).OnExit(curContext);
            // Example: with [Home, Shop, Buy] and Buy on top, Pop exits Buy and then resumes Shop.
            // Popping the last context leaves nothing to resume.
            if (contextStack.Count > 0)
            {
                BaseContext lastContext = contextStack.Peek();
                UIManager.Instance.GetSingleUI(lastContext.ViewType).OnResume(lastContext);
            }
        }
    }
}
