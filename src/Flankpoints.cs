/*
 * Holds a list of Flankpoint components, in the order they are set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Flankpoints : MonoBehaviour
{
    public List<Flankpoint> flankPositions;
}
