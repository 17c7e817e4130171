/*
 * Restarts through Loading.Restart when Reset is called; the Unity editor also calls MonoBehaviour
 * methods named Reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimpleReset : MonoBehaviour
{
    public void Reset()
    {
        Loading.Restart();
    }
}
