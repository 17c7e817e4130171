// Stand-in for the FinalIK inverse-kinematics library (RootMotion.FinalIK: AimIK, FABRIK, FullBodyBipedIK and their solvers): not FinalIK; components keep the values set on them and never move the pose.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolver
    {
        [Serializable]
        public class Bone
        {
            public Transform transform;
        }

        public Vector3 IKPosition;
        public float IKPositionWeight;
    }

    [Serializable]
    public class IKSolverAim : IKSolver
    {
        public Transform transform;
        public Bone[] bones = new Bone[0];
        public int maxIterations;
    }

    [Serializable]
    public class IKSolverFABRIK : IKSolver
    {
    }

    [Serializable]
    public class IKEffector
    {
        public Vector3 position;
        public float positionWeight;
        public Quaternion rotation = Quaternion.identity;
        public float rotationWeight;
    }

    [Serializable]
    public class IKMappingLimb
    {
        public float maintainRotationWeight;
    }

    [Serializable]
    public class IKSolverFullBodyBiped : IKSolver
    {
        public int iterations;
        public Transform rootNode;
        public IKEffector leftHandEffector = new IKEffector();
        public IKMappingLimb headMapping = new IKMappingLimb();
    }

    [Serializable]
    public class BipedReferences
    {
        public Transform root;
        public Transform pelvis;
        public Transform leftThigh;
        public Transform leftCalf;
        public Transform leftFoot;
        public Transform rightThigh;
        public Transform rightCalf;
        public Transform rightFoot;
        public Transform leftUpperArm;
        public Transform leftForearm;
        public Transform leftHand;
        public Transform rightUpperArm;
        public Transform rightForearm;
        public Transform rightHand;
        public Transform head;
        public Transform[] spine = new Transform[0];
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    public class FABRIK : MonoBehaviour
    {
        public IKSolverFABRIK solver = new IKSolverFABRIK();
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public BipedReferences references = new BipedReferences();
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }
}
