/*
 * Stacks child RectTransforms downward from the top, placing each below the previous one by its
 * scaled height plus padding, on every enable and every Refresh call.
 */
using UnityEngine;

public class UIList : MonoBehaviour
{
    private RectTransform[] elements;

    [SerializeField]
    private float padding;

    RectTransform rt;

	// Use this for initialization
	public void Awake () 
    {
	    rt = GetComponent<RectTransform>();
	}

    public void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (rt == null) rt = GetComponent<RectTransform>();
        float y = 0f;
        for (int i = 0; i < rt.childCount; ++i)
        {
            RectTransform child = rt.GetChild(i).GetComponent<RectTransform>();
            child.anchoredPosition = new Vector2(0, -y);
            // Uses the scaled height: a child 100 units tall at scale 0.5, with padding 10, moves
            // the next child down by 60.
            float height = child.rect.height * child.localScale.y;
            y += (height + padding);
        }
    }
}
