/*
 * Every frame, shows mesh only while the prop referenced by this object's PropHome is pinned to
 * this same home.
 */
using UnityEngine;

public class ShowMeshWhenInHome : MonoBehaviour
{
    public Transform mesh;
    PropHome home;

    void Awake()
    {
        home = GetComponent<PropHome>();
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        mesh.gameObject.SetActive(home.propReference.prop.isPinnedTo == home);
    }
}
