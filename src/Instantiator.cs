/*
 * In Awake, spawns the prefab as a child of this object. If overridePosition is set, it also moves
 * the new instance to the given local position.
 */
using UnityEngine;

public class Instantiator : MonoBehaviour
{
    public GameObject prefab;

    [Header("Positioning")]
    public bool overridePosition;
    public Vector3 position;

    private void Awake()
    {
        GameObject g = Instantiate(prefab, transform);
        if (overridePosition)
        {
            g.transform.localPosition = position;
        }
    }
}
