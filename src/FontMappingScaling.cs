/*
 * Pairs a scale factor with the use case it applies to.
 */
using UnityEngine;

[System.Serializable]
public struct FontMappingScaling
{
    public float scale;
    public UseCase useCase;

    public enum UseCase
    {
        GoalsMenu,
        ControlsDiagram
    }
}
