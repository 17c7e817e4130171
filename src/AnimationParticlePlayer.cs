/*
 * Starts or stops one particle system from an inspector-set list, chosen by its index in that
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationParticlePlayer : MonoBehaviour
{
    public List<ParticleSystem> particleSystems;

    public void PlayParticle(int index)
    {
        this.particleSystems [index].Play ();
    }

    public void StopParticle(int index)
    {
        this.particleSystems [index].Stop ();
    }

}
