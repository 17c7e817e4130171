// Stand-in for the FMOD core types (FMOD.RESULT, FMOD.ATTRIBUTES_3D): not FMOD; plain values only.
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND
    }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}
