using UnityEngine;

public class ReedClump : MonoBehaviour
{
    public int numberOfReeds;

    void Update()
    {
        // Reseeds Unity's global random state every frame, so any Random call after this in the
        // frame gets the same sequence each frame.
        Random.InitState(24);
    }
}
