/*
 * Destroys each GameObject in the list that is not null or already destroyed, then empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VirtualStudio3.Base3
{
    public static class Extensions3
    {
        public static void ClearAll(this List<GameObject> list)
        {
            foreach (GameObject go in list)
            {
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }

            list.Clear();
        }
    }
}
