// Stand-in for the Unity engine's renderers and meshes (UnityEngine.Renderer, MeshRenderer, MeshFilter, Mesh ...): not the engine; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // Reading mesh on a filter without one gives it a new empty mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh();
                return sharedMesh;
            }
        }
    }

    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        readonly HashSet<Material> ownInstances = new HashSet<Material>();

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Reading materials gives this renderer its own copy of each shared material, once, as the engine does.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] == null || ownInstances.Contains(slots[i])) continue;
                    slots[i] = new Material(slots[i]);
                    ownInstances.Add(slots[i]);
                }
                return (Material[])slots.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get
            {
                if (slots.Length == 0) return null;
                return materials[0];
            }
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        // World-space box around the mesh of the MeshFilter beside it; a point at the object without one.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.sharedMesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        // Seen when an enabled camera's view holds its bounds.
        public bool isVisible
        {
            get
            {
                if (!gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                return Camera.AnyCameraSees(b.center, b.extents.magnitude);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
