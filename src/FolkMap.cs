/*
 * Asset mapping goal areas to the people in them, read through BaseManager's folkMap for random
 * picks and for cycling.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "FolkMap", menuName = "GooseData/FolkMap", order = 1)]
public class FolkMap : ScriptableObject {

    public FolkArea[] areas;
    /// <summary>
    /// Returns the first matching area. An unmatched area yields a default struct whose people
    /// array is null.
    /// </summary>
    private static FolkArea GetArea(GoalListArea area) {
        foreach (FolkArea folkArea in BaseManager.instance.folkMap.areas) {
            if (folkArea.area == area) {
                return folkArea;
            }
        }
        return new FolkArea();
    }

    public static Folk GetRandomPersonFor(GoalListArea area, out Transform nonHumanTarget) {
        nonHumanTarget = null;
        FolkArea folkArea = GetArea(area);
        // Null people, including an unmatched area, gives Folk.none and a null transform.
        if (folkArea.people == null) {
            return Folk.none;
        }
        if (folkArea.people.Length == 0) {
            // An empty roster means the area's target is a registered transform found by
            // managedReference.
            nonHumanTarget = GameCollections.GetRegisteredObject<Transform>(folkArea.managedReference);
            return Folk.none;
        }

        // The int overload of Random.Range excludes its maximum, so any index into people can come
        // back.
        return folkArea.people[UnityEngine.Random.Range(0, folkArea.people.Length)];
    }

    public static Folk CyclePeople(Folk currentTargt, int delta) {
        Folk[] peopleRoster = null;
        int currentIndex = 0;
        foreach (FolkArea folkArea in BaseManager.instance.folkMap.areas) {
            // The loop does not stop at a match, so the last area listing the person decides the
            // roster.
            for (int i = 0; i < folkArea.people.Length; i++) {
                if (folkArea.people[i] == currentTargt) {
                    peopleRoster = folkArea.people;
                    currentIndex = i;
                }
            }
        }

        if (peopleRoster == null) {
            return currentTargt;
        }
        // Adding the length keeps small negative deltas in range: length 3, index 0 and delta -1
        // give 2.
        int newIndex = (currentIndex + delta + peopleRoster.Length) % peopleRoster.Length;
        return peopleRoster[newIndex];
    }


    [Serializable]
    public struct FolkArea {
        public GoalListArea area;
        public Folk[] people;
        [ManagedReferenceName]
        public string managedReference;
    }
}
