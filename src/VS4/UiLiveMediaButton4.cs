/*
 * Shows one live media slot: an icon, a checkmark that marks the slot currently on the display,
 * and a label. SetMedia also loads the full image from the project's media folder into texture,
 * and UiLiveMediaControl4 later sends that texture to the display.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;

namespace VS4
{
public class UiLiveMediaButton4 : MonoBehaviour
{
    [SerializeField]
    private RawImage _rawImage;
    [SerializeField]
    private Image _checkmark;
    [SerializeField]
    private TMP_Text _label;

    /// <summary>
    /// Set by UiLiveMediaControl4.Awake to the button's position in its array, and used to map a
    /// drop onto a slot.
    /// </summary>
    public int buttonIndex;
    public Texture2D texture;
    
    

    private void Awake()
    {
        SetButtonNormal();
    }

    public void Clear()
    {
        _rawImage.texture = null;
        _rawImage.enabled = false;
        _checkmark.enabled = false;
        // An empty slot shows "---" with the icon hidden.
        _label.text = "---";
    }

    public void SetName(string text)
    {
        _label.text = text; 
    }
    
    public void SetButtonNormal()
    {
        _checkmark.enabled = false;
    }

    public void SetButtonActive()
    {
        _checkmark.enabled = true;
    }

    public void SetMedia(MediaPoolItem3 mediaPoolItem)
    {
        _rawImage.texture = mediaPoolItem.icon;
        _rawImage.enabled = true;
        _label.text = mediaPoolItem.customName;
        
        string path = Path.Combine(ProjectSystem3.currentProjectInfo.mediaPath, mediaPoolItem.fileName);
        texture = MediaImporter3.LoadImage(path);
    }
}
}
