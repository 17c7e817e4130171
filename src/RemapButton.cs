/*
 * Lets a click on a remap button start rebinding its option, by adding Remap to the LittleMenu it
 * exposes as mouseable.
 */
using UnityEngine;

public class RemapButton : MonoBehaviour, IMenuMouseable
{

    public LittleMenu littleMenu;

    public bool logVerbose;
    public RebindableMenuOption rebindMenuOption;

    public LittleMenu mouseableLittleMenu { get { return littleMenu; } }

    void Start()
    {
        littleMenu.menuCommands.Add(Remap);
    }

    void Remap()
    {
        if(logVerbose)
            Debug.Log(this + " has been clicked on");
        rebindMenuOption.StartToRebind();
    }
}
