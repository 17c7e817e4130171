using UnityEngine;

// Performs a single time init for the animator state before it's removed.
public class AnimationInitializer : MonoBehaviour
{
    private int frameCount;


    public bool allowOneFrameForStateChange;

    /// <summary>
    /// Update initializes on frame 1, or on frame 2 when one extra frame is allowed for a state
    /// change.
    /// </summary>
    private int initializationFrame
    {
        get
        {
            if (this.allowOneFrameForStateChange)
            {
                return 2;
            }
            return 1;
        }
    }

    // called when its added or manually initialized (using some entry point)
    public void Initialize()
    {
        Animator animator = GetComponent<Animator>();
        for (int i = 0; i < animator.layerCount; i++)
        {
            AnimatorStateInfo animInfo = animator.GetNextAnimatorStateInfo(i);
            animator.Play(animInfo.shortNameHash, i, 1f); // offset it by 1 because it's been a frame
        }
        Destroy(this);
    }

    public void Update()
    {
        frameCount += 1;
        if (frameCount == initializationFrame)
        {
            Initialize();
            this.enabled = false;
        }
    }
}
