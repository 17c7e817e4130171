/*
 * Requires a Camera on its object; the class declares no members.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Camera))]
public class Ps4SafeAreaCameraController : MonoBehaviour
{
}
