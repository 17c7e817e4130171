/*
 * Registers each spawn in a global map keyed by its area during Awake, and PlaceGooseAt later
 * looks up the spawn for an area to position a goose. If the spawn has a pose for that goose, the
 * goose is placed at it and posed. Otherwise player 1 goes to the second goose transform when one
 * is set, and anyone else to the spawn's own transform.
 */
using System.Linq;
using UnityEngine;

public class GooseSpawn : MonoBehaviour
{
    public GoalListArea area;

    public GoosePose pose;
    
    public GoosePose poseGooseB;
    public Transform gooseBTransform;

    public GoosePose GetPoseFor(Goose goose)
    {
        // Player number 1 gets poseGooseB when set; all others get pose, which may be null.
        if (poseGooseB != null && goose.playerNumber == 1)
        {
            return poseGooseB;
        }
        return pose;
    }

    private void Awake()
    {
        GameCollections.Instance.gooseSpawns.Add(area, this);
    }




    public static void PlaceGooseAt(Goose goose, GoalListArea area)
    {

        GooseSpawn spawn = null;

        // An area with no spawn falls back to the first registered spawn, with a warning.
        if (GameCollections.Instance.gooseSpawns.ContainsKey(area))
        {
            GameCollections.Instance.gooseSpawns.TryGetValue(area, out spawn);
        }
        else
        {
            Debug.LogWarning("the area " + area + " doesn't have a spawn");
            spawn = GameCollections.Instance.gooseSpawns.First().Value;
        }

        GoosePose pose = spawn.GetPoseFor(goose);
        if (pose)
        {
            // Position and rotation are set before Activate so PoseState starts already at the
            // pose.
            goose.transform.SetPositionAndRotation(pose.transform.position, pose.transform.rotation);
            goose.goosePoser.Activate(pose);
        }
        else if (spawn.gooseBTransform && goose.playerNumber == 1)
        {
            goose.transform.SetPositionAndRotation(spawn.gooseBTransform.position, spawn.gooseBTransform.rotation);
        }
        else
        {
            goose.transform.SetPositionAndRotation(spawn.transform.position, spawn.transform.rotation);
        }
        
    }
}
