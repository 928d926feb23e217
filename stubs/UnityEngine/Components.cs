// Stand-in for the Unity engine's built-in components and assets (camera, rigidbody, collider,
// renderer, material, canvas), holding their state only: nothing is drawn or simulated.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public bool orthographic { get; set; }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public Vector3 velocity { get; set; }
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        [field: SerializeField] public Material material { get; set; }
    }

    public class Canvas : Behaviour
    {
    }

    // Editor drawing: nothing to do outside the editor.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
