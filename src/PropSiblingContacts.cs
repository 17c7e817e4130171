using UnityEngine;

// When atatched to prop siblings, pass on events to the base prop
public class PropSiblingContacts : MonoBehaviour
{
    public Prop prop;

    public void OnCollisionEnter(Collision col)
    {
        prop.propSounds.OnCollisionEnter(col);
    }

    public void OnCollisionExit(Collision col)
    {
        prop.propSounds.OnCollisionExit(col);
    }
}
