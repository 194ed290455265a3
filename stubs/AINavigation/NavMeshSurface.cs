// Stand-in for the AI Navigation package (Unity.AI.Navigation): no navmesh is built; a rebuild is counted.
using UnityEngine;
using UnityEngine.AI;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public NavMeshData navMeshData;

        /// <summary>How many times the navmesh was rebuilt.</summary>
        public int UpdateCount { get; private set; }

        public void UpdateNavMesh(NavMeshData data) => UpdateCount++;
    }
}
