/*
 * Gives an object one number, flankValue, and nothing else.
 */
using UnityEngine;

public class Flankpoint : MonoBehaviour
{
    public float flankValue;
}
