/*
 * Empty component type that can be attached to a GameObject.
 */
using UnityEngine;

namespace VirtualStudio3.Project3
{
    public class ProjectPackageHandler3 : MonoBehaviour
    {
        
    }
}
