/*
 * Rebuilds the media pool rows whenever doUpdateMediaPool fires or UpdateItems is called. It first
 * clears the previous rows, then makes one row per item from MediaFileHandler3.GetMediaItems. Each
 * row is configured and gets a delete handler bound to its item.
 */
using System.Collections.Generic;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Media3;

namespace VirtualStudio3.Ui3.MediaPool
{
    /// <summary>
    /// The editor's media pool list; rows are copies of the inactive template, rebuilt on each
    /// media pool update.
    /// </summary>
    public class UiMediaPool3 : MonoBehaviour
    {
        private static UiMediaPool3 _instance;

        [SerializeField]
        private GameObject _itemTemplate;

        /// <summary>
        /// Holds every row copy made, so the next update can clear them; the template itself is not
        /// in this list.
        /// </summary>
        private readonly List<GameObject> _items = new List<GameObject>();

        private void Awake()
        {
            _instance = this;
            _itemTemplate.SetActive(false);
            ApiEvents3.doUpdateMediaPool.AddListener(UpdateItems);
        }

        private void OnDestroy()
        {
            ApiEvents3.doUpdateMediaPool.RemoveListener(UpdateItems);
            _instance = null;
        }

        public static void UpdateItems()
        {
            _instance._items.ClearAll();
            foreach (MediaPoolItem3 mediaItem in MediaFileHandler3.GetMediaItems())
            {
                // Copies are placed under the template's parent, so they appear in the same list
                // as the template, which stays hidden.
                GameObject g = Instantiate(_instance._itemTemplate, _instance._itemTemplate.transform.parent);
                g.SetActive(true);
                _instance._items.Add(g);
                UiMediaPoolItem3 item = g.GetComponent<UiMediaPoolItem3>();
                item.Configure(mediaItem);
                // As Api3.DeleteSelectedMediaPoolItem does for the selected item.
                item.buttonDelete.onClick.AddListener(delegate { MediaFileHandler3.RemoveItem(mediaItem, null); });
            }
        }
    }
}
