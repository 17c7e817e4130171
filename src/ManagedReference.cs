/*
 * Registers its GameObject in a shared name registry on Awake. A duplicate name keeps the first
 * entry and logs warnings that point at both objects.
 */
using UnityEngine;

public class ManagedReference : MonoBehaviour
{
    public string registeredName;
    private void Awake()
    {
        if (GameCollections.Instance.objectRegistry.ContainsKey(registeredName))
        {
            GameObject originalEntry = GameCollections.Instance.objectRegistry[registeredName];
            Debug.LogWarning("WARNING: trying to add a second reference to an object called: " + registeredName, this);
            Debug.LogWarning("original entry for : " + registeredName + " is " + originalEntry, originalEntry);
        }
        else
        {
            GameCollections.Instance.objectRegistry.Add(registeredName, gameObject);
        }
    }
}
