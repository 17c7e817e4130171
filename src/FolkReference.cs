/*
 * Resolves a serialized person to its Brain once Initialize is called.
 */
using UnityEngine;

[System.Serializable]
public class FolkReference {
    public Folk person;
    [HideInInspector]
    public Brain brain;

    public void Initialize() {
        brain = GameCollections.GetFolk(person);
    }
}
