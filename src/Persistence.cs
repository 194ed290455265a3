/*
 * Keeps this GameObject alive across scene loads once Start has run.
 */
using UnityEngine;

public class Persistence : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    void Update()
    {

    }
}
