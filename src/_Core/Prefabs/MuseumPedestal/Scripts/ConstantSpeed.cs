/*
 * Moves the object at speed units per second; space defaults to World, the enum's first value.
 */
using UnityEngine;

namespace _Core.Prefabs.MuseumPedestal.Scripts
{
public class ConstantSpeed : MonoBehaviour
{
    [SerializeField] private Vector3 speed = Vector3.zero;
    [SerializeField] private Space space;
    
    void Update()
    {
        transform.Translate(speed * Time.deltaTime, space);
    }
}
}
