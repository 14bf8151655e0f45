// Stand-in for the Unity engine's UI, navmesh and scene modules: only what src/ and the start call, as ../shared/ENGINE.md says.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float v;
        public float value { get => v; set => v = Math.Clamp(value, 0f, 1f); }
    }

    public class Text : Behaviour
    {
        /// <summary>
        /// Setting only prints the string and stores nothing, unlike Unity's Text.
        /// </summary>
        public string text { set => Console.WriteLine(value); }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static float size;

        public static bool SamplePosition(Vector3 p, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Treats the navmesh as a flat square reaching size each way at height zero; Unity
            // finds the nearest point on the baked navmesh.
            hit.position = new(Math.Clamp(p.x, -size, size), 0, Math.Clamp(p.z, -size, size));
            return Vector3.Distance(p, hit.position) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 destination;

        public bool SetDestination(Vector3 d)
        {
            destination = d;
            return true;
        }

        internal void Move()
        {
            var to = new Vector3(destination.x, 0, destination.z) - transform.position;
            float step = speed * Time.deltaTime;
            transform.position += to.magnitude <= step ? to : to.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new();
        internal static string next;
        internal static Scene active;

        public static void LoadScene(string name) => next = name;
        public static Scene GetActiveScene() => active;
    }
}
