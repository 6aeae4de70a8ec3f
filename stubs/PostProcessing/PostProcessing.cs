// Stand-in for the post-processing stack v1 asset: the camera behaviour, its profile with the
// four effect models the settings panel switches, and the GraphicsUtils helper MaterialFactory uses.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile
    {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public BloomModel bloom = new BloomModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
    }

    // An effect's settings; only its on/off switch is used
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    public class AmbientOcclusionModel : PostProcessingModel { }
    public class AntialiasingModel : PostProcessingModel { }
    public class BloomModel : PostProcessingModel { }
    public class MotionBlurModel : PostProcessingModel { }

    public static class GraphicsUtils
    {
        // The stand-in always runs in play mode, where Unity destroys at the end of the frame
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
