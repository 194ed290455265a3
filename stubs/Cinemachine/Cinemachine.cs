// Stand-in for the Cinemachine package (Unity.Cinemachine): fields only; no camera is driven.
using System;
using UnityEngine;

namespace Unity.Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    [Serializable]
    public struct InputAxis
    {
        public float Value;
    }

    public class CinemachineCamera : MonoBehaviour
    {
        public LensSettings Lens = new LensSettings { FieldOfView = 60f };
    }

    public class CinemachineInputAxisController : MonoBehaviour { }

    public class CinemachinePanTilt : MonoBehaviour
    {
        public InputAxis PanAxis, TiltAxis;
    }
}
