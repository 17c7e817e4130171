/*
 * Wraps a mouse-driven button with a localized label, an optional prefix and a set of underline
 * objects that act as its highlight. Initialize sets the text, forces the underlines off and finds
 * the nearest Scrollable ancestor. From then on, OnEnable and OnDisable register and unregister
 * the button's RectTransform with that Scrollable and hook the MouseableButton's hover and click
 * events. Those events reach listeners only while the component is active and enabled, and
 * highlighting a button also asks the Scrollable to scroll toward it.
 */
using UnityEngine;

public class ButtonUI : MonoBehaviour
{
    [Header("Serialised Gameobject bits")]
    [SerializeField] protected LocalizedText labelText;
    [SerializeField] protected LocalizedText prefixText;
    [SerializeField] public Strikethrough[] underlines;
    [SerializeField] public MouseableButton mouseButton;

    public System.Action<int> OnButtonClickEvent;
    public System.Action<bool> OnButtonHoverChangedEvent;

    protected Scrollable scrollParent;
    protected RectTransform rt;
    protected bool highlightActive = false;

    /// <summary>
    /// Call this before relying on scrolling: until it runs, scrollParent is null, so an OnEnable
    /// that happens earlier registers nothing.
    /// </summary>
    public virtual void Initialize(string labelValue, string prefixValue = null)
    {
        SetLabel(labelValue, prefixValue);
        // forceUpdate makes the underlines match the off state even though highlightActive already
        // starts false.
        SetHighlight(false, true);

        // Takes the first Scrollable including inactive parents; stays null if the button
        // has no Scrollable ancestor.
        Scrollable[] scrollParents = GetComponentsInParent<Scrollable>(true);
        scrollParent = scrollParents.Length > 0 ? scrollParents[0] : null;
        rt = GetComponent<RectTransform>();
        // Registers here only when already enabled, because OnEnable ran before scrollParent was
        // known; a disabled button is registered by its next OnEnable instead.
        if (scrollParent && isActiveAndEnabled)
        {
            scrollParent.AddElement(rt);
        }
    }

    public virtual void SetInteractable(bool state)
    {
        mouseButton.SetInteractable(state);
    }

    protected virtual void OnEnable()
    {
        if (scrollParent)
        {
            scrollParent.AddElement(rt);
        }
        if (mouseButton != null)
        {
            mouseButton.OnHoverChangeEvent += OnButtonHoverChanged;
            mouseButton.OnClickEvent += OnButtonClicked;
        }
    }
    protected virtual void OnDisable()
    {
        if (scrollParent)
        {
            scrollParent.RemoveElement(rt);
        }
        if (mouseButton != null)
        {
            mouseButton.OnHoverChangeEvent -= OnButtonHoverChanged;
            mouseButton.OnClickEvent -= OnButtonClicked;
        }
    }

    protected void OnButtonHoverChanged(bool state)
    {
        if (isActiveAndEnabled)
        {
            OnButtonHoverChangedEvent?.Invoke(state);
        }
    }

    protected void OnButtonClicked()
    {
        if (isActiveAndEnabled)
        {
            // Always passes 0, so the int carries no button identity here.
            OnButtonClickEvent?.Invoke(0);
        }
    }

    public void SetLabel(string str, string prefix = null)
    {
        if (prefixText != null)
        {
            if (!string.IsNullOrEmpty(prefix))
            {
                prefixText.ChangeText(prefix);
            }
            else
            {
                // A null or empty prefix hides the prefix object, and this method never shows it
                // again, so a later non-empty prefix still leaves it hidden.
                prefixText.gameObject.SetActive(false);
            }
        }
        labelText.ChangeText(str);
    }

    public virtual void Refresh()
    {
        labelText.Refresh();
        for (int i = 0; i < underlines.Length; i++)
        {
            if (underlines[i])
            {
                underlines[i].Refresh();
            }
        }
    }

    public void SetHighlight(bool active, bool forceUpdate = false)
    {
        // Underlines are only toggled when the state changes or is forced, but the scroll request
        // below runs on every call with active true.
        if ((highlightActive != active) || forceUpdate)
        {
            for (int i = 0; i < underlines.Length; i++)
            {
                underlines[i].gameObject.SetActive(active);
            }

            highlightActive = active;
        }

        if ((scrollParent != null) && active)
        {
            // Passes the negated anchored y of this button to the Scrollable as its scroll target.
            scrollParent.SetScrollTargetButton(-rt.anchoredPosition.y);
        }
    }
}
