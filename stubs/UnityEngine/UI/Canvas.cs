// Stand-in for the Unity engine's UnityEngine.Canvas: not the engine; keeps its camera, draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
