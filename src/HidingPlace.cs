/*
 * Registers itself in the shared hiding-place list on Awake and initializes its job reference on
 * Start.
 */
using UnityEngine;

public class HidingPlace : MonoBehaviour
{
    public Folk owner;
    public JobReference jobReference;

    void Awake() 
    {
        GameCollections.Instance.allHidingPlaces.Add(this);
    }

    void Start()
    {
        jobReference.Initialize();
    }

}
