// Stand-in for the Unity engine's layer mask (UnityEngine.LayerMask): not the engine; a bit mask plus a table of layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The engine's built-in layers. The game's own layers lived in its project settings, which
        // are not here: each new name gets the next free user layer (8 to 31) when first asked for,
        // so names and numbers stay consistent for the whole run.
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
            lock (names)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (names[i] == layerName)
                    {
                        return i;
                    }
                }
                for (int i = 8; i < 32; i++)
                {
                    if (names[i] == "")
                    {
                        names[i] = layerName;
                        return i;
                    }
                }
            }
            return -1;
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
