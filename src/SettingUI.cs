/*
 * A ButtonUI for a left/right value picker. Clicks on the optional left and right MouseableButtons
 * go out through OnButtonClickEvent as deltas -1 and +1. Hovering swaps each arrow's text between
 * a normal string and a wider hover string, and SetValue pushes the shown value into the
 * LocalizedText. Arrow handlers are added in OnEnable and removed in OnDisable, so they are not
 * doubled when the object is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class SettingUI : ButtonUI
{
    /// <summary>
    /// TextMeshPro rich text: a negative space tag pulls the doubled arrow characters together
    /// while the arrow is hovered.
    /// </summary>
    [SerializeField]
    private string leftHoverString = "<<space=-0.25><";
    [SerializeField]
    private string rightHoverString = "><space=-0.25>>";
    [SerializeField]
    private string leftNormalString = "<";
    [SerializeField]
    private string rightNormalString = ">";


    [SerializeField]
    protected LocalizedText valueText;
    
    [SerializeField]
    private Strikethrough[] refreshOnlyStrikethroughs;

    [SerializeField]
    private TextMeshPro leftArrowTextMesh;
    [SerializeField] 
    private TextMeshPro rightArrowTextMesh;

    [SerializeField]
    private MouseableButton mouseButtonLeft;
    [SerializeField] 
    private MouseableButton mouseButtonRight;

    private string settingValue;

    protected void UpdateValueVisuals(string value)
    {
        settingValue = value;
        valueText.ChangeText(settingValue);
    }

    public void SetMouseRepeat(bool active)
    {
        if (mouseButtonLeft) mouseButtonLeft.RepeatClick = active;
        if (mouseButtonRight) mouseButtonRight.RepeatClick = active;
    }

    public void SetValue(string value)
    {
        settingValue = value;
        UpdateValueVisuals(value);
    }

    public override void SetInteractable(bool state)
    {
        base.SetInteractable(state);
        if (mouseButtonLeft) 
            mouseButtonLeft.SetInteractable(state);
        if (mouseButtonRight)
            mouseButtonRight.SetInteractable(state);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (mouseButtonLeft) 
        {
            mouseButtonLeft.OnClickEvent += OnClickLeftArrow;
            mouseButtonLeft.OnHoverChangeEvent += OnHoverOverLeftArrow;
        }
        if (mouseButtonRight) 
        {
            mouseButtonRight.OnClickEvent += OnClickRightArrow;
            mouseButtonRight.OnHoverChangeEvent += OnHoverOverRightArrow;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (mouseButtonLeft) 
        {
            mouseButtonLeft.OnClickEvent -= OnClickLeftArrow;
            mouseButtonLeft.OnHoverChangeEvent -= OnHoverOverLeftArrow;
        }
        if (mouseButtonRight) 
        {
            mouseButtonRight.OnClickEvent -= OnClickRightArrow;
            mouseButtonRight.OnHoverChangeEvent -= OnHoverOverRightArrow;
        }
    }

    public void OnClickLeftArrow()
    {
        // isActiveAndEnabled keeps clicks from reaching a hidden or disabled setting. The sign of
        // the delta tells the listener which way to step, and SettingsButton reads a delta of 0 as
        // a plain select.
        if(isActiveAndEnabled) if(OnButtonClickEvent != null) OnButtonClickEvent(-1);
    }

    public void OnClickRightArrow()
    {
        if(isActiveAndEnabled) if(OnButtonClickEvent != null) OnButtonClickEvent(1);
    }

    public void OnHoverOverLeftArrow(bool isHovering)
    {
        // Hover events only arrive when mouseButtonLeft is assigned, through the OnEnable
        // subscription.
        if (isHovering) leftArrowTextMesh.text = leftHoverString;
        else leftArrowTextMesh.text = leftNormalString;
    }

    public void OnHoverOverRightArrow(bool isHovering)
    {
        if (isHovering) rightArrowTextMesh.text = rightHoverString;
        else rightArrowTextMesh.text = rightNormalString;
    }

    public void ShowLeftArrow(bool active)
    {
        if(leftArrowTextMesh) leftArrowTextMesh.gameObject.SetActive(active);
    }

    public void ShowRightArrow(bool active)
    {
        if(rightArrowTextMesh) rightArrowTextMesh.gameObject.SetActive(active);
    }

    /// <summary>
    /// Turning localisation off also sets specialCaseTransfer; turning it back on leaves
    /// specialCaseTransfer as it was.
    /// </summary>
    public void SetValueDontLocalise(bool dontLOC)
    {
        valueText.dontLocalize = dontLOC;
        if (dontLOC) valueText.specialCaseTransfer = true;
    }

    /// <summary>
    /// Refreshes the extra strikethroughs after the base refresh; the array must be non-null.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        for (int i = 0; i < refreshOnlyStrikethroughs.Length; ++i)
            refreshOnlyStrikethroughs[i].Refresh();
    }
}
