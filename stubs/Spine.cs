// Plain stand-in for the Spine runtime's SkeletonAnimation (a renderer): it keeps the clip it is told to play.
namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public bool loop;
        public string AnimationName;
    }
}
