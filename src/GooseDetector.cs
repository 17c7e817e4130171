/*
 * Sets gooseInHere while at least one collider carrying a Goose is inside this trigger, by
 * counting enters against exits.
 */
using UnityEngine;

public class GooseDetector : MonoBehaviour
{
    int contactCount;
    public bool gooseInHere;

    private void OnTriggerEnter(Collider col) {
        Goose goose = col.gameObject.GetComponent<Goose>();
        if (goose) {
            contactCount++;
            if (contactCount > 0) {
                gooseInHere = true;
            }
        }
    }
    private void OnTriggerExit(Collider col) {
        Goose goose = col.gameObject.GetComponent<Goose>();
        if (goose) {
            contactCount--;
            // Clamping at zero stops an exit with no matching enter from pushing the count
            // negative, which would delay the next true.
            if (contactCount <= 0) {
                contactCount = 0;
                gooseInHere = false;
            }
        }
    }
}
