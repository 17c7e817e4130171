/*
 * Groups goose tuning for walking, running and sneaking, plus drag tuning.
 */
using System;
using UnityEngine;

[Serializable]
public struct GooseTuningSet
{
    public GooseTuning walking;
    public GooseTuning running;
    public GooseTuning sneaking;
    public DragTuning dragTuning;
}
