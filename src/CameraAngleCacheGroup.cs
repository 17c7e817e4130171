/*
 * Keeps one camera-angle sample for a main position and one for each goose. Update refreshes them
 * by passing each previous sample back into CameraAngleManager.SamplePosition and storing the
 * result.
 */
using System.Collections.Generic;
using UnityEngine;

public struct CameraAngleCacheGroup
{
	public CombinedCameraAngleData mainCache;

	public CombinedCameraAngleData[] cachePerGoose;

	public CameraAngleCacheGroup(int gooseCount)
	{
		mainCache = default(CombinedCameraAngleData);
		cachePerGoose = new CombinedCameraAngleData[gooseCount];
	}

	public void Update(Vector3 mainPosition, List<Goose> geese)
	{
		mainCache = CameraAngleManager.Instance.SamplePosition(mainPosition, mainCache);
		for (int i = 0; i < geese.Count; i++)
		{
			Goose goose = geese[i];
			// Inactive geese keep their last sample. The array must have at least geese.Count
			// entries, or indexing throws.
			if (goose.isActiveAndEnabled)
			{
				cachePerGoose[i] = CameraAngleManager.Instance.SamplePosition(goose.transform.position, cachePerGoose[i]);
			}
		}
	}
}
