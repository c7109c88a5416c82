/*
 * Switches the live inspector between six views chosen by an index from _cgButtons. Values 0 to 5
 * open, in order: actor input, display input, actor settings, view settings, images and video
 * output. Every other value is ignored. Each view first closes the four live panels and then
 * either opens one panel or selects a clip from the project's liveSetting for the inspector. While
 * view settings are open, a camera change selects that camera's view clip. Any inspector panel
 * change closes all live panels, which stops this tracking.
 */
using UnityEngine;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using VirtualStudio3.Ui3.Cg3;
using VirtualStudio3.Ui3.Inspector;

namespace VS4
{
public class UiMenuIcons4_Live : MonoBehaviour
{
    private static UiMenuIcons4_Live _instance;

    [SerializeField]
    private CgButtonSelection3 _cgButtons;
    [SerializeField]
    private UiInspectorPanel3 _panelLiveInputActor;
    [SerializeField]
    private UiInspectorPanel3 _panelLiveInputDisplay;
    [SerializeField]
    private UiInspectorPanel3 _panelLiveVideoOutput;
    [SerializeField]
    private UiInspectorPanel3 _panelImages;

    /// <summary>
    /// True only while the view-settings view is open; it is cleared by CloseAllLivePanels.
    /// </summary>
    private bool _viewSettingsActive;


    
    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        LiveCameraControl4.onCameraChanged.AddListener(delegate(int index)
        {
            if (!_viewSettingsActive)
            {
                return;
            }
            
            OpenViewSettings(index);
        });
        
        UiInspector3.onPanelChanged.AddListener(delegate(InspectorPanel a)
        {
            CloseAllLivePanels();
        });
        
        CloseAllLivePanels();
        
        // Starts on the image view. OnCgButtonValueChanged is also called directly, so the panel
        // opens whether or not setting value raises the event.
        _cgButtons.value = 4;
        _cgButtons.onValueChanged.AddListener(OnCgButtonValueChanged);
        OnCgButtonValueChanged(4);
    }

    private void OnCgButtonValueChanged(int buttonIndex)
    {
        switch (buttonIndex)
        {
            case 0: OpenActorInput(); break;
            case 1: OpenDisplayInput(); break;
            case 2: OpenActorSettings(); break;
            case 3: OpenViewSettings(LiveCameraControl4.cameraIndex); break;
            case 4: OpenImages(); break;
            case 5: OpenVideoOutput(); break;
        }
    }
    
    

    /// <summary>
    /// The flag is set last, because CloseAllLivePanels clears it at the start of this method.
    /// cameraIndex must be a valid index into viewSettingsClips.
    /// </summary>
    private void OpenViewSettings(int cameraIndex)
    {
        CloseAllLivePanels();
        ClipSelection3.A_Deselect(false);
        ClipSelection3.Select(ProjectSystem3.currentProject.liveSetting.viewSettingsClips[cameraIndex]);
        UiInspector3.UpdateFromSelection();
        _viewSettingsActive = true;
    }
    
    private void OpenImages()
    {
        CloseAllLivePanels();
        ClipSelection3.A_Deselect(false);
        UiInspector3.UpdateFromSelection();
        _panelImages.Open(null);
    }
    
    private void OpenVideoOutput()
    {
        CloseAllLivePanels();
        ClipSelection3.A_Deselect(false);
        UiInspector3.UpdateFromSelection();
        _panelLiveVideoOutput.Open(null);
    }
    
    private void OpenActorInput()
    {
        CloseAllLivePanels();
        ClipSelection3.A_Deselect(false);
        UiInspector3.UpdateFromSelection();
        _panelLiveInputActor.Open(null);
    }

    private void OpenDisplayInput()
    {
        CloseAllLivePanels();
        ClipSelection3.A_Deselect(false);
        UiInspector3.UpdateFromSelection();
        _panelLiveInputDisplay.Open(null);
    }
    
    private void OpenActorSettings()
    {
        CloseAllLivePanels();
        ClipSelection3.Select(ProjectSystem3.currentProject.liveSetting.actorSettingsClip);
        UiInspector3.UpdateFromSelection();
    }

    
    private void CloseAllLivePanels()
    {
        _viewSettingsActive = false;
        
        _panelLiveInputActor.Close();
        _panelLiveInputDisplay.Close();
        _panelLiveVideoOutput.Close();
        _panelImages.Close();
    }

    /// <summary>
    /// Used by other classes to jump to the image view. It selects button 4 and opens the panel
    /// directly.
    /// </summary>
    public static void OpenImageList()
    {
        _instance._cgButtons.value = 4;
        _instance.OpenImages();
    }
}
}
