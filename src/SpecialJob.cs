/*
 * Serializable pairing of a job and a prop reference with two flags; Initialize resolves both
 * references.
 */
using UnityEngine;

[System.Serializable]
public struct SpecialJob
{
	public JobReference jobReference;
	public PropReference propReference;
	public bool anythingTwoHanded;
	public bool useIfCloser;

	public void Initialize()
	{
		propReference.Initialize();
		jobReference.Initialize();
	}

	
}
