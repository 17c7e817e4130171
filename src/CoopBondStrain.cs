/*
 * Shows an emote on one goose while any other active goose is farther away than the tuned
 * multiplayer distance plus distanceModifier. Initialize must run first, because it stores the
 * goose that Update measures from. It also aims the particle aligner at another goose.
 */
using UnityEngine;

[System.Serializable]
public class CoopBondStrain {
    [HideInInspector]
    Goose goose;

    public bool isStrained;
    public SingleEmoter emoter;

    public ParticleAligner aligner;
    public float distanceModifier = 0;

    public void Initialize(Goose goose) {
        this.goose = goose;
        foreach (Goose otherGoose in GameManager.instance.allGeese) {
            if (otherGoose != goose) {
                // With more than two geese, the last other goose in the list is the one it points
                // at.
                aligner.pointAtThis = otherGoose.transform;
            }
        }
    }

    public void Update() {
        bool anyGooseTooFar = false;
        foreach (Goose otherGoose in GameManager.instance.allGeese) {

            if(otherGoose.isActiveAndEnabled) {
                if (otherGoose != goose) {
                    float maxDistance = goose.tuningData.maxMultiplayerDistance + distanceModifier;
                    Vector3 offsetToOther = otherGoose.transform.position - goose.transform.position;

                    // Compares squared lengths, which avoids a square root: with a max of 10 and a
                    // modifier of 2, an offset of 13 gives 169 > 144.
                    if(offsetToOther.sqrMagnitude > maxDistance * maxDistance) {
                        anyGooseTooFar = true;
                    }
                }
            }
           
        }
        emoter.SetEnabled(anyGooseTooFar);

    }
}
