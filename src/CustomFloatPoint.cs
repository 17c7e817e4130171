using UnityEngine;

/// <summary>
/// Marks one of the eight points where Floaties tests a prop for water. Floaties uses these
/// instead of its computed corners only when a prop has exactly eight of them.
/// </summary>
public class CustomFloatPoint : MonoBehaviour
{
}
