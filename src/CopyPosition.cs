/*
 * Each LateUpdate, snaps this object's world position onto copyThis's position and leaves rotation
 * unchanged.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour
{
    public Transform copyThis;

    public void LateUpdate()
    {
        transform.position = copyThis.transform.position;
    }
}
