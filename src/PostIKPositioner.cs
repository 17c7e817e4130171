/*
 * Moves a transform under the loose props group at Start, then on each post-IK update copies
 * another transform's world position and rotation onto it.
 */
using UnityEngine;

public class PostIKPositioner : MonoBehaviour, IPostIKUpdatable
{
    public Transform transformToDetach, transformToCopy;
    public bool preserveLocalScale;

    public void Start ()
    {
        Vector3 localScale = transformToDetach.localScale;

        // Setting parent keeps world scale, so local scale changes; the flag puts the old local
        // value back.
        transformToDetach.parent = GameManager.instance.generatedGroups.looseProps;

        if (preserveLocalScale)
        {
            transformToDetach.localScale = localScale;
        }
    }

    public void PostIKUpdate ()
    {
        transformToDetach.SetPositionAndRotation(transformToCopy.position, transformToCopy.rotation);
    }
}
