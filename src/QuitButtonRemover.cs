/*
 * Holds Inspector references to a begin button and a quit button, and has no behaviour of its own.
 */
using UnityEngine;

public class QuitButtonRemover : MonoBehaviour
{
    public RectTransform beginButton;
    public RectTransform quitButton;
}
