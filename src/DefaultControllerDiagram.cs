/*
 * Component with an empty Refresh, so calling it changes nothing.
 */
using UnityEngine;
using Rewired;

public class DefaultControllerDiagram : MonoBehaviour
{
    public void Refresh()
    {
    }
}
