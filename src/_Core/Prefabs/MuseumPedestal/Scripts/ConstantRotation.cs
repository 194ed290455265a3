/*
 * Spins the object by speed degrees per second around its local axes.
 */
using UnityEngine;

namespace _Core.Prefabs.MuseumPedestal.Scripts
{
public class ConstantRotation : MonoBehaviour
{
    [SerializeField] private Vector3 speed = Vector3.zero;
    
    void Update()
    {
        transform.Rotate(speed * Time.deltaTime);
    }
}
}
