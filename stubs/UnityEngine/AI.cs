// Stand-in for the Unity engine's navigation (UnityEngine.AI): a flat world where every point lies on
// the mesh, paths are straight lines, and an agent walks its path at its speed on each frame, on
// the level it stands on.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        NavMeshPath path;
        bool stopped;

        public bool isOnNavMesh => true;
        public bool hasPath => path != null && path.corners.Length > 0;
        public float remainingDistance => hasPath ? Flat(path.corners.Last() - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool CalculatePath(Vector3 target, NavMeshPath p)
        {
            p.corners = new[] { transform.position, target };
            return true;
        }
        public bool SetPath(NavMeshPath p) { path = p; stopped = false; return true; }
        public void ResetPath() => path = null;
        public void Resume() => stopped = false;

        void Update()
        {
            if (!hasPath || stopped) return;
            Vector3 pos = transform.position;
            Vector3 flat = Flat(path.corners.Last() - pos);
            if (flat.magnitude <= stoppingDistance) { path = null; return; }
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = Vector3.MoveTowards(pos, pos + flat, speed * Time.deltaTime);
        }
    }
}
