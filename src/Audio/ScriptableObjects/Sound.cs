/*
 * Asset holding one FMOD event reference, so components can share a sound by asset.
 */
using FMODUnity;
using UnityEngine;

namespace Audio.ScriptableObjects
{
    [CreateAssetMenu(fileName = "Sound", menuName = "Scriptable Objects/Sound")]
    public class Sound : ScriptableObject
    {
        public EventReference fmodEvent;
    }
}
