/*
 * Keeps the live image list in sync with the media pool: it builds one row per media item and lets
 * the user rename or delete items from those rows. Renaming and deleting also update every live
 * media button slot that points at the item's uid, through UiLiveMediaControl4, and then save the
 * project. The Awake listeners react to drag-and-drop imports only while Api3.isLive is set. Awake
 * must run before Initialize, because Initialize and the delete callback reach the list through
 * the static _instance.
 */
using System.Collections.Generic;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;
using VirtualStudio3.Ui3.Inspector;
using VirtualStudio3.Ui3.MediaPool;

namespace VS4
{
public class UiImageList : MonoBehaviour, IInspectorPanel
{
    private static UiImageList _instance;
    
    [SerializeField]
    private GameObject _checkmarkDrag;
    [SerializeField]
    private GameObject _itemTemplate;

    /// <summary>
    /// Rows cloned from _itemTemplate by the last rebuild; the template itself is never added.
    /// </summary>
    private readonly List<GameObject> _items = new List<GameObject>(); 


    
    public void OnOpen(InspectorArgs args)
    {
    }

    public void OnClose()
    {
    }
    
    
    
    private void Awake()
    {
        _instance = this;

        _itemTemplate.SetActive(false);
        _checkmarkDrag.SetActive(false);

        // Each drag listener returns early outside live mode, so imports made elsewhere do not
        // touch this list.
        DragDropMediaImport4.onImportMedia.AddListener(delegate (MediaPoolItem3 a)
        {
            if (!Api3.isLive)
            {
                return;
            }
            UpdateMediaList();
        });
        // Dragging a file in switches the menu to the image list and shows the drop checkmark; the
        // exit handler hides it again.
        DragDropMediaImport4.onDragEnter.AddListener(delegate
        {
            if (!Api3.isLive)
            {
                return;
            }
            UiMenuIcons4_Live.OpenImageList();
            _checkmarkDrag.SetActive(true);
        });
        DragDropMediaImport4.onDragExit.AddListener(delegate
        {
            if (!Api3.isLive)
            {
                return;
            }
            _checkmarkDrag.SetActive(false);
        });
    }

    public static void Initialize()
    {
        UiMenuIcons4_Live.OpenImageList();
        _instance.UpdateMediaList();
    }

    /// <summary>
    /// The previous rows are handed to ClearAll, then one row is cloned next to the template for
    /// each current media item.
    /// </summary>
    private void UpdateMediaList()
    {
        _items.ClearAll();
        foreach (MediaPoolItem3 mediaItem in MediaFileHandler3.GetMediaItems())
        {
            GameObject g = Instantiate(_itemTemplate, _itemTemplate.transform.parent);
            g.SetActive(true);
            _items.Add(g);
            
            UiMediaPoolItem3 item = g.GetComponent<UiMediaPoolItem3>();
            item.Configure(mediaItem);
            
            _checkmarkDrag.SetActive(false);

            item.buttonDelete.onClick.AddListener(delegate
            {
                DeleteMediaPoolItem(mediaItem);
            });
            
            item.inputLabel.text = mediaItem.customName;
                
            // An empty name is refused: the field is reset to the item's current customName and
            // nothing is saved.
            item.inputLabel.onEndEdit.AddListener(delegate(string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    item.inputLabel.text = mediaItem.customName;
                    return;
                }
                UpdateMediaPoolItemName(str, mediaItem);
            });
        }
    }
    
    /// <summary>
    /// Sets the item's customName, renames every live button slot whose mediaUid matches and
    /// refreshes that button's label, then saves the media list and autosaves.
    /// </summary>
    private void UpdateMediaPoolItemName(string str, MediaPoolItem3 mediaItem)
    {
        mediaItem.customName = str;
        for (int i = 0; i < ProjectSystem3.currentProject.liveSetting.liveMediaButtons.Length; i++)
        {
            LiveMediaButton liveMediaButton = ProjectSystem3.currentProject.liveSetting.liveMediaButtons[i];
            if (liveMediaButton != null && liveMediaButton.mediaUid == mediaItem.uid)
            {
                liveMediaButton.name = str;
                UiLiveMediaControl4.SetButtonName(i);
            }
        }
        MediaFileHandler3.SaveMediaList();
        Api3.AutoSave();
    }
    
    private void DeleteMediaPoolItem(MediaPoolItem3 mediaPoolItem)
    {
        var uid = mediaPoolItem.uid;
        // Inside the callback given to RemoveItem, every slot that still points at the removed uid
        // is cleared, and the list is rebuilt.
        MediaFileHandler3.RemoveItem(mediaPoolItem, delegate
        {
            for (int i = 0; i < ProjectSystem3.currentProject.liveSetting.liveMediaButtons.Length; i++)
            {
                LiveMediaButton liveMediaButton = ProjectSystem3.currentProject.liveSetting.liveMediaButtons[i];
                if (liveMediaButton != null && liveMediaButton.mediaUid == uid)
                {
                    UiLiveMediaControl4.ClearButton(i);
                }
            }
            UiMenuIcons4_Live.OpenImageList();
            _instance.UpdateMediaList();
            Api3.AutoSave();
        });
    }
}
}
