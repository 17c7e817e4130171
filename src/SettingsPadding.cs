/*
 * Base settings-list entry that instantiates a prefab under a parent as spacing and records that
 * it was initialised; its highlight method does nothing.
 */
using UnityEngine;

public class SettingsPadding
{
    protected bool initialised = false;

    public virtual void Initialize(GameObject buttonPrefab, Transform parent)
    {
        MonoBehaviour.Instantiate(buttonPrefab, parent, false);
        initialised = true;
    }

    public virtual void SetHighlight(bool active)
    { 
    }
}
