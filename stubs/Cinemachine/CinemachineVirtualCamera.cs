// Stand-in for Cinemachine's virtual camera, not Cinemachine itself: it holds the transform it follows.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : Behaviour
    {
        public Transform Follow { get; set; }
    }
}
