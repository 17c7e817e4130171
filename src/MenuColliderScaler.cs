/*
 * Each frame copies this RectTransform's rect width and height into its own local scale, with z
 * set to 0.
 */
using UnityEngine;

public class MenuColliderScaler : MonoBehaviour
{
    [HideInInspector]
    public RectTransform myRectTransform;

    public void Awake()
    {
        myRectTransform = GetComponent<RectTransform>();
    }

    public void Update()
    {
        myRectTransform.localScale = new Vector3(myRectTransform.rect.size.x, myRectTransform.rect.size.y, 0);
    }
}
