// Stand-in for the Unity engine's layer mask (UnityEngine.LayerMask): not the engine; a bit mask plus a table of layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The engine's built-in layers; the user layers (8 to 31) are named by the project's
        // settings, which the example declares (SetLayerName).
        static readonly string[] names = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result = default(LayerMask);
            result.mask = intVal;
            return result;
        }

        public static void SetLayerName(int layer, string layerName)
        {
            names[layer] = layerName;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return "";
            }
            return names[layer];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
