/*
 * Links a particle system with a string name and an integer name.
 */
using System;
using UnityEngine;

[Serializable]
public struct PunctuationParticle
{
    public ParticleSystem particleSystem;
    public string stringName;
    public int intName;
}
