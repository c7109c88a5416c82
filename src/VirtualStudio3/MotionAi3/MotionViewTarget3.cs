/*
 * Holds one center of interest's target objects, indexed by view size.
 */
using UnityEngine;

namespace VirtualStudio3.MotionAi3
{
    public class MotionViewTarget3 : MonoBehaviour
    {
        public GameObject[] targets;
    }
}
