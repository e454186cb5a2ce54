// Small working replacement for the scene-transition store asset: a spawned transition survives the
// scene load, runs Out, loads screenId, then runs In, each phase timed in unscaled seconds.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum SMTransitionState { Out, In }

public abstract class SMTransition : MonoBehaviour
{
    public string screenId;
    public SMTransitionState state;
    // Skips Out and the scene load.
    public bool JustTransitionIn;

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartCoroutine(DoTransition());
    }

    private IEnumerator DoTransition()
    {
        OnEnterTransition();
        if (!JustTransitionIn)
        {
            yield return RunPhase(SMTransitionState.Out);
            if (!string.IsNullOrEmpty(screenId)) SceneManager.LoadScene(screenId);
        }
        yield return RunPhase(SMTransitionState.In);
        OnExitTRansition();
    }

    private IEnumerator RunPhase(SMTransitionState phase)
    {
        state = phase;
        Prepare();
        float start = Time.unscaledTime;
        while (Process(Time.unscaledTime - start))
        {
            OnFrame();
            yield return null;
        }
    }

    protected virtual void OnFrame() { }
    protected abstract void Prepare();
    protected abstract bool Process(float elapsedTime);
    public virtual void OnEnterTransition() { }
    public virtual void OnExitTRansition() { }
}

public abstract class SMPostRenderTransition : SMTransition
{
    public Camera transitionCamera;
    public GameObject mask;

    protected override void Awake()
    {
        base.Awake();
        if (transitionCamera == null) transitionCamera = gameObject.AddComponent<Camera>();
        if (mask == null) (mask = new GameObject("mask")).transform.SetParent(transform, false);
    }

    protected override void OnFrame() => OnRender();
    protected abstract void OnRender();
}

public class SMTilesTransition : SMTransition
{
    public Vector2 preferredTileSize;
    public Material holdMaterial;
    public float duration = 1;

    protected override void Awake()
    {
        base.Awake();
        if (holdMaterial == null) holdMaterial = new Material(Shader.Find("Unlit/Texture"));
    }

    protected override void Prepare() { }
    protected override bool Process(float elapsedTime) => elapsedTime < duration;
    public override void OnExitTRansition() => Destroy(gameObject);
}
