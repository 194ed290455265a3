using System.Collections;
using Unity.AI.Navigation;
using UnityEngine;

namespace Underworld.ProceduralGeneration
{
public class NavMeshUpdater : MonoBehaviour
{
    [SerializeField] NavMeshSurface navMeshSurface;
    
    IEnumerator Start()
    {
        //Waiting for the chunk to get fully generated
        yield return null;
        navMeshSurface.UpdateNavMesh(navMeshSurface.navMeshData);
    }
}
}
