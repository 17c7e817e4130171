// Stand-in for the standard assets' image effects (UnityStandardAssets.ImageEffects.BlurOptimized): not the effect; a component that is only switched on and off, and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
