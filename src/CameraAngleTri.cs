/*
 * A triangle of three angle samples plus a height range, used to pick and blend camera angles on
 * the ground plane. Contains first tests the point's height against the bounds, then its top-down
 * position against the triangle. GetCameraAngleDataForPoint converts each corner's angle to world
 * yaw, blends the three by barycentric coordinates and packs the result with this triangle's
 * polygon data.
 */
using System;
using UnityEngine;

[Serializable]
public struct CameraAngleTri
{
	public CameraAngleSample cornerA;

	public CameraAngleSample cornerB;

	public CameraAngleSample cornerC;

	public CameraAngleHeightBounds heightBounds;

	public CameraAnglePolygonData polygonData;

	/// <summary>
	/// Drops the height so all tests run on the X-Z plane; (3, 7, 5) becomes (3, 5).
	/// </summary>
	private Vector2 Flatten(Vector3 point)
	{
		return new Vector2(point.x, point.z);
	}

	private Barycentric GetCoordinatesOfTri(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
	{
		return new Barycentric(a, b, c, p);
	}

	public CombinedCameraAngleData GetCameraAngleDataForPoint(Vector3 point)
	{
		Barycentric coordinatesOfTri = GetCoordinatesOfTri(Flatten(cornerA.transform.position), Flatten(cornerB.transform.position), Flatten(cornerC.transform.position), Flatten(point));
		// Any weight outside 0 to 1 means the point lies off the triangle. This branch only logs
		// and draws debug lines to where the weights map, then still blends with those weights.
		if (coordinatesOfTri.u > 1f || coordinatesOfTri.v > 1f || coordinatesOfTri.w > 1f || coordinatesOfTri.u < 0f || coordinatesOfTri.v < 0f || coordinatesOfTri.w < 0f)
		{
			Debug.LogWarning("camera uvw is out of range: this is most likely caused by bad winding in the tri: \n " + cornerA + " " + cornerB + " " + cornerC + "\n the flattened point is" + Flatten(point).ToString("F4"));
			Vector3 weightedPosition = coordinatesOfTri.Interpolate(cornerA.transform.position, cornerB.transform.position, cornerC.transform.position);
			Debug.DrawLine(point, weightedPosition, Color.black);
			Debug.DrawLine(point, point + Vector3.up * 0.1f, Color.red);
		}
		// Corner data is put into world yaw before blending, so a parent's rotation affects the
		// blend.
		return new CombinedCameraAngleData(CameraAngleData.TriLerp(cornerA.GetTransformedCameraAngleData(), cornerB.GetTransformedCameraAngleData(), cornerC.GetTransformedCameraAngleData(), coordinatesOfTri), polygonData, this);
	}

	public bool Contains(Vector3 point)
	{
		if (!heightBounds.IsInBounds(point.y))
		{
			return false;
		}
		return CameraAngleManager.IsInTriangle(Flatten(cornerA.transform.position), Flatten(cornerB.transform.position), Flatten(cornerC.transform.position), Flatten(point));
	}
}
