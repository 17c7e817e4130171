/*
 * Static helper with one shared GUIStyle and a DrawString entry point for text at a world
 * position.
 */
using UnityEngine;

public class GizmoHelper
{
	static GUIStyle newStyle = new GUIStyle();

	public static void DrawString(string text, Vector3 worldPos, Color? colour = null)
	{
	}
}
