using UnityEngine;
using ZendaRa;

/// <summary>
/// implements a door animation transition with a pixelation overlay.
/// </summary>
[AddComponentMenu("Scripts/SceneManager/Door Transition")]
public class SMAnimationCross : SMPostRenderTransition
{
    /// <summary>
    /// maximum block size of the pixelation effect.
    /// </summary>	
    public float maxBlockSize = 50f;

    /// <summary>
    /// duration of the pixelation effect
    /// </summary>	
    public float pixelateDuration = 2f;

    /// <summary>	
    /// when the pixelation effect starts. defaults to zero.
    /// </summary>	
    public float pixelateStartOffset = 0f;

    /// <summary>	
    /// when the fade effect starts. defaults to 1.5s to give the pixelation effect time to hide abrupt new screen transition.
    /// </summary>	
    public float fadeStartOffset = 1.5f;

    /// <summary>	
    /// duration of the fade effect.
    /// </summary>	
    public float fadeDuration = 0.5f;

    //门动画的状态机
    protected Animator doorAnimator;

    protected GameObject lodingObj;

    public GameObject[] objShowArray;

    /// <summary>
    /// 门动画的状态信息
    /// </summary>
    private AnimatorStateInfo animatorInfo;

    private bool showCircle=true;

    private Material material;
    private float duration;
    private float pixelateProgress;
    private float fadeProgress;

    private Transform loadTran;

    /// <summary>
    /// 初始化部分组件
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // The transform must have Canvas/animation with an Animator and Canvas/loading/load,
        // otherwise Awake throws.
        doorAnimator = transform.Find("Canvas/animation").GetComponent<Animator>();
        // 获取加载UI组件
        lodingObj = transform.Find("Canvas/loading").gameObject;
        loadTran = transform.Find("Canvas/loading/load");
        loadTran.RotateAround(Vector3.zero, Vector3.forward, 360);
    }

    public void ShowLoadingCircle(bool show)
    {
        showCircle = show;
    }

    protected override void Prepare()
    {
        if (material == null)
        {
            // The pixelate material is created once and reused by every later Prepare.
            material = new Material(Shader.Find("Scene Manager/Pixelate Effect"));
        }
        // The length is whichever effect ends later. With the defaults, 0+2 versus 1.5+0.5 gives 2
        // s.
        duration = Mathf.Max(pixelateStartOffset + pixelateDuration, fadeStartOffset + fadeDuration);
        switch (state)
        {
            case SMTransitionState.In:
                // In plays CrossAniOFF and hides the loading UI, while Out plays CrossAniON and
                // shows it.
                doorAnimator.Play("CrossAniOFF");
                if(AudioManager.Instance != null)
                {
                }
                lodingObj.SetActive(false);
                break;
            case SMTransitionState.Out:
                if (AudioManager.Instance != null)
                {
                }
                doorAnimator.Play("CrossAniON");
                lodingObj.SetActive(true);
                break;
        }
    }

    protected override bool Process(float elapsedTime)
    {
        // Each effect runs from 0 to 1 over its duration after its start offset on Out, and back
        // from 1 to 0 on In. The transition keeps running while elapsedTime is below duration.
        pixelateProgress = Mathf.Clamp01((elapsedTime - pixelateStartOffset) / pixelateDuration);
        fadeProgress = Mathf.Clamp01((elapsedTime - fadeStartOffset) / fadeDuration);
        if (state == SMTransitionState.In)
        {
            pixelateProgress = 1f - pixelateProgress;
            fadeProgress = 1f - fadeProgress;
        }
        return elapsedTime < duration;
    }

    protected override void OnRender()
    {
        GL.PushMatrix();
        GL.LoadOrtho();
        GL.LoadIdentity();
        DrawImage();
        GL.PopMatrix();
    }

    void DrawImage()
    {
        // The block size runs from 1 to maxBlockSize+1 as progress goes from 0 to 1. For example,
        // 0.5 with the default 50 gives 26.
        material.SetFloat("_BlockSize", pixelateProgress * maxBlockSize + 1f);
        material.SetFloat("_FadeOffset", fadeProgress);
        // One full-screen quad is drawn per shader pass, in the 0..1 orthographic space that
        // OnRender sets up.
        for (int i = 0; i < material.passCount; ++i)
        {
            material.SetPass(i);
            GL.Begin(GL.QUADS);
            GL.TexCoord3(0f, 0f, 0f);
            GL.Vertex3(0f, 0f, 0f);
            GL.TexCoord3(0f, 1f, 0f);
            GL.Vertex3(0f, 1f, 0f);
            GL.TexCoord3(1f, 1f, 0f);
            GL.Vertex3(1f, 1f, 0f);
            GL.TexCoord3(1f, 0f, 0f);
            GL.Vertex3(1f, 0f, 0f);
            GL.End();
        }
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // The transition camera is off while entering and turned back on when exiting.
        transitionCamera.enabled = false;
    }

    public override void OnExitTRansition()
    {
        base.OnExitTRansition();
        transitionCamera.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        animatorInfo = doorAnimator.GetCurrentAnimatorStateInfo(0);
        // Once CrossAniOFF has played past its end, the mask and the whole transition object are
        // destroyed.
        if (animatorInfo.normalizedTime > 1.0f && animatorInfo.IsName("CrossAniOFF"))
        {
            Destroy(mask);
            Destroy(this.gameObject);
        }


        // ShowLoadingCircle(false) re-hides the loading UI every frame, overriding the
        // SetActive(true) in Prepare.
        if (!showCircle)
        {
            lodingObj.SetActive(false);
        }

        // Pressing Escape during the transition only sets a flag on HomeSceneManager.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HomeSceneManager.isLodingClickEsc = true;
        }
    }
}
