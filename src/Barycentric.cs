/*
 * Holds the barycentric weights u, v and w of a point against a triangle, and uses them to test
 * containment and to blend three per-corner values. Each point-based constructor projects the
 * point onto the triangle through dot products and solves a 2x2 system. The result is that u
 * weights the first corner, v the second and w the third, the same order Interpolate uses.
 */
using UnityEngine;

public struct Barycentric {
	//http://mathworld.wolfram.com/BarycentricCoordinates.html
	public float u, v, w;

	// Setup using triangle coordinates, and cartesian coordinates
	public Barycentric(float aU, float aV, float aW) {
		u=aU; v=aV; w=aW;
	}
	/// <summary>
	/// Solves aP - aV3 = v*(aV2-aV3) + u*(aV1-aV3) by Cramer's rule on the dot products; for aP
	/// equal to aV1, d20 equals d01 and d21 equals d11, giving u = 1, v = 0, w = 0.
	/// </summary>
	public Barycentric(Vector2 aV1, Vector2 aV2, Vector2 aV3, Vector2 aP) {
		Vector2 v0=aV2-aV3, v1=aV1-aV3, v2=aP-aV3;
		float d00=v0.x*v0.x+v0.y*v0.y;
		float d01=v1.x*v0.x+v1.y*v0.y;
		float d11=v1.x*v1.x+v1.y*v1.y;
		float d20=v2.x*v0.x+v2.y*v0.y;
		float d21=v2.x*v1.x+v2.y*v1.y;
		float denom=d00*d11-d01*d01;
		u=(d00*d21-d01*d20)/denom;
		v=(d11*d20-d01*d21)/denom;
		w=1.0f-u-v;
	}
	public Barycentric(Vector3 aV1, Vector3 aV2, Vector3 aV3, Vector3 aP) {
		Vector3 v0=aV2-aV3, v1=aV1-aV3, v2=aP-aV3;
		float d00=v0.x*v0.x+v0.y*v0.y+v0.z*v0.z;
		float d01=v1.x*v0.x+v1.y*v0.y+v1.z*v0.z;
		float d11=v1.x*v1.x+v1.y*v1.y+v1.z*v1.z;
		float d20=v2.x*v0.x+v2.y*v0.y+v2.z*v0.z;
		float d21=v2.x*v1.x+v2.y*v1.y+v2.z*v1.z;
		float denom=d00*d11-d01*d01;
		u=(d00*d21-d01*d20)/denom;
		v=(d11*d20-d01*d21)/denom;
		w=1.0f-u-v;
	}
	public Barycentric(Vector4 aV1, Vector4 aV2, Vector4 aV3, Vector4 aP) {
		Vector4 v0=aV2-aV3, v1=aV1-aV3, v2=aP-aV3;
		float d00=v0.x*v0.x+v0.y*v0.y+v0.z*v0.z+v0.w*v0.w;
		float d01=v1.x*v0.x+v1.y*v0.y+v1.z*v0.z+v1.w*v0.w;
		float d11=v1.x*v1.x+v1.y*v1.y+v1.z*v1.z+v1.w*v1.w;
		float d20=v2.x*v0.x+v2.y*v0.y+v2.z*v0.z+v2.w*v0.w;
		float d21=v2.x*v1.x+v2.y*v1.y+v2.z*v1.z+v2.w*v1.w;
		float denom=d00*d11-d01*d01;
		u=(d00*d21-d01*d20)/denom;
		v=(d11*d20-d01*d21)/denom;
		w=1.0f-u-v;
	}
	/// <summary>
	/// Only r, g and b enter the dot products; alpha is ignored.
	/// </summary>
	public Barycentric(Color aV1, Color aV2, Color aV3, Color aP) {
		Color v0=aV2-aV3, v1=aV1-aV3, v2=aP-aV3;
		float d00=v0.r*v0.r+v0.g*v0.g+v0.b*v0.b;
		float d01=v1.r*v0.r+v1.g*v0.g+v1.b*v0.b;
		float d11=v1.r*v1.r+v1.g*v1.g+v1.b*v1.b;
		float d20=v2.r*v0.r+v2.g*v0.g+v2.b*v0.b;
		float d21=v2.r*v1.r+v2.g*v1.g+v2.b*v1.b;
		float denom=d00*d11-d01*d01;
		u=(d00*d21-d01*d20)/denom;
		v=(d11*d20-d01*d21)/denom;
		w=1.0f-u-v;
	}

	//Containment test
	public bool IsInside { get {
		// Because w is 1 - u - v, checking w >= 0 with u and v in 0..1 bounds all three; points on
		// an edge count as inside.
		return (u>=0f && u<=1f) && (v>=0f && v<=1f) && w>=0f;
	} }

	// Linear interpolation using the coordinates
	public float Interpolate(float f1, float f2, float f3) {
		// The weights sum to 1, so three equal inputs return that same value.
		return f1*u + f2*v + f3*w;
	}
	public Vector2 Interpolate(Vector2 v1, Vector2 v2, Vector2 v3) {
		return v1*u + v2*v + v3*w;
	}
	public Vector3 Interpolate(Vector3 v1, Vector3 v2, Vector3 v3) {
		return v1*u + v2*v + v3*w;
	}
	public Vector4 Interpolate(Vector4 v1, Vector4 v2, Vector4 v3) {
		return v1*u + v2*v + v3*w;
	}
	public Color Interpolate(Color v1, Color v2, Color v3) {
		return v1*u + v2*v + v3*w;
	}
}
