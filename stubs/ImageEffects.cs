// Stand-in for the renderer's image effects, FxPro and the standard assets' DepthOfField: components that
// hold what the scripts set, with no renderer behind them.
using UnityEngine;

public class FxPro : MonoBehaviour { }

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public Transform focalTransform;
    }
}
