// Stand-in for FMOD for Unity (FMODUnity) and the FMOD Studio API (FMOD, FMOD.Studio). No sound is played:
// it keeps a record of each one-shot and of each event instance's state, which a run reads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        /// <summary>Every one-shot played, in order: its event path and position.</summary>
        public static readonly List<(string path, Vector3 position)> OneShots = new List<(string, Vector3)>();

        /// <summary>Every event instance created, in order.</summary>
        public static readonly List<FMOD.Studio.InstanceRecord> Instances = new List<FMOD.Studio.InstanceRecord>();

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default) =>
            OneShots.Add((eventReference.Path, position));

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference)
        {
            var record = new FMOD.Studio.InstanceRecord { Path = eventReference.Path };
            Instances.Add(record);
            return new FMOD.Studio.EventInstance { Record = record };
        }

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, GameObject gameObject) { }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(GameObject go) => new FMOD.ATTRIBUTES_3D { position = go.transform.position };
    }
}

namespace FMOD
{
    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>The stand-in's record of one event instance.</summary>
    public class InstanceRecord
    {
        public string Path;
        public bool Playing, Released;
        public ATTRIBUTES_3D Attributes;
    }

    public struct EventInstance
    {
        internal InstanceRecord Record;
        public bool isValid() => Record != null && !Record.Released;
        public void start() => Record.Playing = true;
        public void stop(STOP_MODE mode) => Record.Playing = false;
        public void release() => Record.Released = true;
        public void set3DAttributes(ATTRIBUTES_3D attributes) => Record.Attributes = attributes;
    }
}
