/*
 * In Awake, moves the object of every TMP text on this object or below it, inactive ones included,
 * onto newLayer.
 */
using UnityEngine;
using TMPro;

public class TextLayerChanger : MonoBehaviour
{
    public int newLayer;

    private void Awake()
    {
        var textMeshes = GetComponentsInChildren<TMP_Text>(true);
        foreach (var textMesh in textMeshes)
        {
            textMesh.gameObject.layer = newLayer;
        }
    }
}
