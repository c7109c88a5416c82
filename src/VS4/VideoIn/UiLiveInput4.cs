/*
 * Fills the input list for one target, actor or display, keeping webcams first and NDI sources
 * after them in two parallel lists. The entry that matches the type and name stored in the
 * project's live setting for that target is preselected. A pick passes that type and name to the
 * video input and then calls Api3.AutoSave.
 */
using System.Collections.Generic;
using Klak.Ndi;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;
using VirtualStudio3.Ui3.Inspector;

namespace VS4.VideoIn
{
/// <summary>
/// Live input panel: lists the webcams, then the NDI sources, with the choice stored for its target
/// checked; a pick opens it on the panel's input and saves the project.
/// </summary>
public class UiLiveInput4 : MonoBehaviour, IInspectorPanel
{
    [SerializeField]
    private LiveVideoInput _videoInput;
    [SerializeField]
    private VideoInputTarget _target;
    [SerializeField]
    private CgDynamicList4 _deviceList;


    
    public void OnOpen(InspectorArgs args)
    {
        List<VideoInputType> types = new List<VideoInputType>();
        List<string> names = new List<string>();
        foreach (WebCamDevice device in WebCamTexture.devices)
        {
            types.Add(VideoInputType.Webcam);
            names.Add(device.name);
        }
        foreach (string source in NdiFinder.sourceNames)
        {
            types.Add(VideoInputType.Ndi);
            names.Add(source);
        }

        LiveSetting4 liveSetting = ProjectSystem3.currentProject.liveSetting;
        bool actor = _target == VideoInputTarget.Actor;
        VideoInputType storedType = actor ? liveSetting.actorVideoInputType : liveSetting.displayVideoInputType;
        string storedName = actor ? liveSetting.actorLiveInputName : liveSetting.displayLiveInputName;
        int value = -1;
        // There is no break, so when one type has duplicate names the last match wins; the value
        // stays -1 when nothing matches.
        for (int i = 0; i < names.Count; i++)
        {
            if (types[i] == storedType && names[i] == storedName)
                value = i;
        }

        _deviceList.Configure(value, names, "No input found", delegate(int index)
        {
            // Uses the lists captured in this OnOpen, so index follows the order of sources seen
            // when the panel opened.
            _videoInput.SetInput(types[index], names[index]);
            Api3.AutoSave();
        });
    }

    public void OnClose()
    {
    }
}
}
