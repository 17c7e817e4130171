/*
 * Tracks which tagged surfaces a trigger is touching and picks one footstep surface from them. On
 * trigger enter and exit, one is added to or taken from the first contact entry whose tag matches
 * the other collider. Refresh then picks the first entry in the array with a positive count, so
 * array order sets priority. Awake must run before any trigger or query, since it builds that
 * array.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a surface with the tag that signals it and counts the colliders with that tag now
/// overlapping.
/// </summary>
public struct SurfaceContacts
{
    public FootstepSurface surface;
    public string tag;
    public int count;
    public SurfaceContacts(FootstepSurface surface, string tag)
    {
        this.surface = surface;
        this.tag = tag;
        this.count = 0;
    }
}
// should attach this to a trigger on an object, and set tags for each contact surface you want the object to be aware of.
public class SurfaceTracker : MonoBehaviour
{

    // tag per surface.
    private static string concreteTag = "Concrete";
    private static string waterTag = "Water";
    private static string dirtTag = "Dirt";
    private static string deepWaterTag = "DeepWater";
    private static string grassTag = "FootstepGrass";
    private static string woodTag = "Wood";
    private static string tableTag = "Table";
    private static string cardboardTag = "Cardboard";
    private static string blanketTag = "Blanket";
    private static string dumpsterTag = "Dumpster";
    private static string fenceTag = "Fence";
    private static string bushTag = "Bush";
    private static string mudTag = "Mud";
    private static string gravelTag = "Gravel";
    private static string squelchTag = "Squelch";
    private static string gateTag = "Gate";
    private static string concreteHighPriorityTag = "ConcreteHighPriority";
    private static string bikewheelTag = "Bikewheel";

    public SurfaceContacts[] contacts;
    public FootstepSurface surface;

    private void Awake()
    {
        // Order is priority: the high-priority concrete tag beats everything, deep water beats
        // water, and plain concrete sits behind grass.
        contacts = new SurfaceContacts[] {
                new SurfaceContacts(FootstepSurface.Concrete, concreteHighPriorityTag),
                new SurfaceContacts(FootstepSurface.DeepWater, deepWaterTag),
                new SurfaceContacts(FootstepSurface.Water, waterTag),
                new SurfaceContacts(FootstepSurface.Table, tableTag),
                new SurfaceContacts(FootstepSurface.Dumpster, dumpsterTag),
                new SurfaceContacts(FootstepSurface.Cardboard, cardboardTag),
                new SurfaceContacts(FootstepSurface.Blanket, blanketTag),
                new SurfaceContacts(FootstepSurface.Fence, fenceTag),
                new SurfaceContacts(FootstepSurface.Bikewheel, bikewheelTag),
                new SurfaceContacts(FootstepSurface.Wood, woodTag),
                new SurfaceContacts(FootstepSurface.Gate, gateTag),
                new SurfaceContacts(FootstepSurface.Bush, bushTag),
                new SurfaceContacts(FootstepSurface.Grass, grassTag),
                new SurfaceContacts(FootstepSurface.Concrete, concreteTag),
                new SurfaceContacts(FootstepSurface.Dirt, dirtTag),
                new SurfaceContacts(FootstepSurface.Squelch, squelchTag),
                new SurfaceContacts(FootstepSurface.Gravel, gravelTag),
                new SurfaceContacts(FootstepSurface.Mud, mudTag)
        };
    }

    private void Refresh()
    {
        for (int i = 0; i < contacts.Length; i++)
        {
            if (contacts[i].count > 0)
            {
                this.surface = contacts[i].surface;
                return;
            }
        }
        // With no contact at all the surface defaults to Grass.
        this.surface = FootstepSurface.Grass;
    }

    /// <summary>
    /// Returns the count of the first entry with that surface, so for Concrete only the
    /// high-priority tag's entry is consulted.
    /// </summary>
    public bool HasSurface(FootstepSurface surface)
    {
        foreach (SurfaceContacts contact in contacts)
        {
            if (contact.surface == surface)
            {
                return contact.count > 0;
            }
        }
        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        bool didHit = false;
        // A collider is counted under the first matching tag only; colliders with unlisted tags
        // leave the counts and surface unchanged.
        for (int i=0; i<contacts.Length; i++)
        {
            if (other.gameObject.CompareTag(contacts[i].tag))
            {
                contacts[i].count += 1;
                didHit = true;
                break;
            }
        }

        if (didHit)
        {
            Refresh();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        bool didHit = false;
        for (int i=0; i<contacts.Length; i++)
        {
            if (other.gameObject.CompareTag(contacts[i].tag))
            {
                // Counts are not floored at zero; an exit after Clear can leave one negative,
                // which Refresh treats like zero.
                contacts[i].count -= 1;
                didHit = true;
                break;
            }
        }

        if (didHit)
        {
            Refresh();
        }
    }

    public void Clear()
    {
        // Every count ends at zero, so the final Refresh sets Grass.
        for (int i=0; i<contacts.Length; i++)
        {
            contacts[i].count = 0;
            Refresh();
        }
    }
}
