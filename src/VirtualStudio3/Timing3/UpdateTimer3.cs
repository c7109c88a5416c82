using UnityEngine;

namespace VirtualStudio3.Timing3
{
    /// <summary>
    /// Measures the engine's frame rate from the last frame's duration.
    /// </summary>
    public class UpdateTimer3 : MonoBehaviour
    {
        public static float frameRate;

        private void Update()
        {
            if (Time.deltaTime > 0)
            {
                frameRate = 1f / Time.deltaTime;
            }
        }
    }
}
