using UnityEngine;

public class ReedClump : MonoBehaviour
{
    public int numberOfReeds;

    void Start()
    {
        // Seeds Unity's global random state once, as the clump starts.
        Random.InitState(24);
    }
}
