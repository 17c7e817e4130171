/*
 * Calls the goose dragger's FixHead every LateUpdate, after animation has run for the frame.
 */
using UnityEngine;

public class HeadFixer : MonoBehaviour
{
    Dragger dragger;

    void Start()
    {
        dragger = GetComponent<Goose>().dragger;
    }

    public void LateUpdate()
    {
        dragger.FixHead();
    }
}
