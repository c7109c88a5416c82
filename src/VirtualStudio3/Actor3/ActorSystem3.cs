/*
 * Holds the scene's actor renderers and forwards clip changes to the first one.
 */
using UnityEngine;

namespace VirtualStudio3.Actor3
{
    public class ActorSystem3 : MonoBehaviour
    {
        private static ActorSystem3 _instance;
        [SerializeField] private ActorRenderer3[] _actors;
        
        

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        /// <summary>
        /// Uses the most recently awakened instance, which must exist. Clips that are not active
        /// are ignored.
        /// </summary>
        public static void SetCurrentActorClip(Composition3.CompositionClip3 clip, bool isActive)
        {
            if (!isActive)
                return;

            _instance._actors[0].UpdateActorFromClip(clip);
        }
        
        
    }
}
