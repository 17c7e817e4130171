/*
 * Asset holding default-to-replacement clip pairs; it applies its parent chain's pairs and then
 * its own to a Jukebox.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationOverrideSet", menuName = "GooseData/AnimationOverrideSet", order = 1)]
public class AnimationOverrideSet : ScriptableObject
{
    public AnimationOverrideSet parentSet;

    public SingleOverride[] overrides;

    [System.Serializable]
    public struct SingleOverride
    {
        public AnimationClip defaultClip, clip;
    }

    public void OverrideJukebox(Jukebox jukebox)
    {
        // Parents apply first, so this set's pairs go in last.
        if (parentSet != null)
        {
            parentSet.OverrideJukebox(jukebox);
        }

        jukebox.SetClips(overrides);
    }

}
