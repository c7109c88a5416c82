/*
 * Drives the row of live media buttons and the main display. Each slot is stored as a
 * LiveMediaButton in the current project's liveSetting.liveMediaButtons, where null means empty.
 * Every change to a slot is mirrored on screen, on the Streamdeck through StreamdeckApi, and in an
 * autosave. The static _currentMediaIndex records what the display shows: -1 means live video, and
 * any other value is the button whose image is on screen. PlayMedia and SetLiveDisplay move
 * between these two states. Awake must run before Initialize or any of the static methods, because
 * they all reach the scene through _instance.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;
using VS4.Osc;

namespace VS4
{
[Serializable]
public class LiveMediaButton
{
    public string name;
    public MediaTarget target;
    /// <summary>
    /// Uid of the media pool item; the slot is matched against it when that item is renamed or
    /// deleted.
    /// </summary>
    public string mediaUid;
}
public class UiLiveMediaControl4 : MonoBehaviour
{
    private static UiLiveMediaControl4 _instance;

    [SerializeField]
    private UiLiveMediaButton4[] _buttons;
    [SerializeField]
    private Button _buttonDisplay;
    [SerializeField]
    private Image _checkmarkDisplay;
    [SerializeField]
    private Button _buttonSetVideoDisplay;
    [SerializeField]
    private Image _checkmarkSetVideoDisplay;
    
    /// <summary>
    /// -1 means live video is on the display; otherwise it is the index of the button shown there.
    /// Being static, it outlives the instance.
    /// </summary>
    private static int _currentMediaIndex = -1;
    private static bool _displayEnabled;



    private void Awake()
    {
        _instance = this;

        for (int i = 0; i < _buttons.Length; i++)
        {
            // Copy of i so that each click handler captures its own index instead of the loop
            // variable.
            var index = i;
            _buttons[i].buttonIndex = i;
            _buttons[i].GetComponent<Button>().onClick.AddListener(delegate { PlayMedia(index); });
        }
        
        _buttonDisplay.onClick.AddListener(ToggleDisplay);
        _buttonSetVideoDisplay.onClick.AddListener(SetLiveDisplay);
    }
    
    public static void Initialize()
    {
        _instance.StartCoroutine(_instance.IeInitialize());
    }
    
    
    /// <summary>
    /// Assumes liveMediaButtons has at least as many entries as _buttons. Slots that are empty or
    /// whose uid no longer resolves are cleared. Each filled slot loads its image and then yields
    /// one frame, so loading spreads over frames. At the end the display is switched on and set to
    /// live video.
    /// </summary>
    private System.Collections.IEnumerator IeInitialize()
    {
        for (int i = 0; i < _instance._buttons.Length; i++)
        {
            if (ProjectSystem3.currentProject.liveSetting.liveMediaButtons[i] == null)
            {
                _instance._buttons[i].Clear();
                continue;
            }
            MediaPoolItem3 mediaPoolItem = MediaFileHandler3.GetMediaItemById(ProjectSystem3.currentProject.liveSetting.liveMediaButtons[i].mediaUid);
            if (mediaPoolItem == null)
            {
                _instance._buttons[i].Clear();
                continue;
            }
            _instance._buttons[i].SetMedia(mediaPoolItem);
            StreamdeckApi.SetMediaButtonIcon(i, mediaPoolItem.icon, mediaPoolItem.customName);
            yield return null;
        }
        yield return null;

        _displayEnabled = true;
        _instance._checkmarkDisplay.enabled = _displayEnabled;
        StreamdeckApi.SetDisplayButtonActive();
        SetLiveDisplay();
    }

    
    /// <summary>
    /// Only a drop that lands inside a button's rectangle is used; otherwise nothing changes. An
    /// empty slot gets a new LiveMediaButton, whose target is always set to Display.
    /// </summary>
    public static void OnDropMedia(MediaPoolItem3 mediaPoolItem, Vector2 position)
    {
        Debug.Log("<size=15><color=red>Drop media: " + 
                  mediaPoolItem.customName + " -> " +
                  position +
                  "</color></size>");
        UiLiveMediaButton4 button = GetButtonAtPosition(position);
        if (button != null)
        {
            int index = button.buttonIndex;
            if (ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index] == null)
            {
                ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index] = new LiveMediaButton();
            }
            ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index].mediaUid = mediaPoolItem.uid;
            ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index].name = mediaPoolItem.customName;
            ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index].target = MediaTarget.Display;
            button.SetMedia(mediaPoolItem);
            StreamdeckApi.SetMediaButtonIcon(index, mediaPoolItem.icon, mediaPoolItem.customName);
            Api3.AutoSave();
        }
    }

    public static void SetButtonName(int index)
    {
        LiveMediaButton liveMediaButton = ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index];
        _instance._buttons[index].SetName(liveMediaButton.name);
        StreamdeckApi.SetMediaButtonName(index, liveMediaButton.name);
    }

    private static UiLiveMediaButton4 GetButtonAtPosition(Vector2 screenPosition)
    {
        // FirstOrDefault returns the first button in array order that contains the point, or null
        // if none does.
        return _instance._buttons.FirstOrDefault(button => 
            RectTransformUtility.RectangleContainsScreenPoint(button.GetComponent<RectTransform>(), screenPosition));
    }
    
    
    /// <summary>
    /// Pressing the button already on the display does nothing, even with Alt held. Example: with
    /// button 2 on the display, pressing 5 makes 2 normal, marks 5 active and shows 5's texture. If
    /// live video was on the display instead, the live button is set back to normal.
    /// </summary>
    public static void PlayMedia(int index)
    {
        if (index == _currentMediaIndex)
        {
            return;
        }
        LiveMediaButton liveMediaButton = ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index];
        if (liveMediaButton == null)
        {
            return;
        }
        // Holding either Alt key turns the press into clearing the slot.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            ClearButton(index);
            return;
        }
        if (_currentMediaIndex >= 0)
        {
            StreamdeckApi.SetMediaButtonNormal(_currentMediaIndex);
            _instance.SetMediaButtonNormal(_currentMediaIndex);
        }
        else
        {
            StreamdeckApi.SetLiveButtonNormal();
            _instance._checkmarkSetVideoDisplay.enabled = false;
        }
        _currentMediaIndex = index;
        StreamdeckApi.SetMediaButtonActive(_currentMediaIndex);
        _instance.SetMediaButtonActive(_currentMediaIndex);
        Debug.Log("<size=15><color=#FFAA00>Play media: " +
                  liveMediaButton.name + " -> " +
                  liveMediaButton.target +
                  "</color></size>");
        _instance.PlayToDisplay(index);
    }

    public static void ClearButton(int index)
    {
        // A cleared slot that is on the display hands the display back to live video.
        if (index == _currentMediaIndex)
        {
            SetLiveDisplay();
        }
        ProjectSystem3.currentProject.liveSetting.liveMediaButtons[index] = null;
        _instance._buttons[index].Clear();
        StreamdeckApi.ClearMediaButton(index);
        Api3.AutoSave();
    }
    
    
    private void SetMediaButtonNormal(int index)
    {
        _buttons[index].SetButtonNormal();
    }

    private void SetMediaButtonActive(int index)
    {
        _buttons[index].SetButtonActive();
    }

    private void PlayToDisplay(int index)
    {
        DisplayControl4.SetImage(_buttons[index].texture);
    }

    
    /// <summary>
    /// Flips the display between 1-second fades in and out and mirrors the state on the checkmark
    /// and the Streamdeck.
    /// </summary>
    public static void ToggleDisplay()
    {
        _displayEnabled = !_displayEnabled;
        if (_displayEnabled)
        {
            DisplayControl4.FadeIn(1f);
            _instance._checkmarkDisplay.enabled = true;
            StreamdeckApi.SetDisplayButtonActive();
        }
        else
        {
            DisplayControl4.FadeOut(1f);
            _instance._checkmarkDisplay.enabled = false;
            StreamdeckApi.SetDisplayButtonNormal();
        }
    }
    
    /// <summary>
    /// Returns the display to live video. Any active media button is set back to normal, and -1 is
    /// stored last so that the old index can still be read.
    /// </summary>
    public static void SetLiveDisplay()
    {
        if (_currentMediaIndex >= 0)
        {
            StreamdeckApi.SetMediaButtonNormal(_currentMediaIndex);
            _instance.SetMediaButtonNormal(_currentMediaIndex);
        }
        StreamdeckApi.SetLiveButtonActive();
        _instance._checkmarkSetVideoDisplay.enabled = true;
        DisplayControl4.SetLive();
        _currentMediaIndex = -1;
    }
}
}
