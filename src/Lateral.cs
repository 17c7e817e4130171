/*
 * Flattens a vector onto the horizontal plane by zeroing its y.
 */
using UnityEngine;

public static class Lateral
{
	static public Vector3 LateralVector(Vector3 vector)
	{
		vector.y = 0;
		return vector;
	}
}
