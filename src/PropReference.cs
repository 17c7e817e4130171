using UnityEngine;

/// <summary>
/// A prop picked either directly in the inspector or by a registered name. Call Initialize before
/// reading prop.
/// </summary>
[System.Serializable]
public class PropReference
{
    // When assigned a name in the inspector, looks upon startup for a prop by that name
    [ManagedReferenceName]
    public string propName;

    // When assigned a direct reference in the inspector, will use that reference instead
    public Prop directReference;

    [HideInInspector]
    public Prop prop;

    public void Initialize()
    {
        // A direct reference wins over the name. If neither is set, prop is left as it was.
        if (directReference != null)
        {
            prop = directReference;
            return;
        }

        if (propName != null && propName.Length > 0)
        {
            prop = GameCollections.GetRegisteredObject<Prop>(propName);
        }
    }
}
