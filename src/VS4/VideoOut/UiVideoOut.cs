/*
 * Two buttons turn NDI and Syphon video output on and off. Both start off at Awake. Each setter
 * enables the sender component and shows the button's "Checkmark" child to match. OnOpen and
 * OnClose do nothing.
 */
using Klak.Ndi;
using Klak.Syphon;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Ui3.Inspector;

namespace VS4.VideoOut
{
public class UiVideoOut : MonoBehaviour, IInspectorPanel
{
    [SerializeField]
    private NdiSender _ndiOut;
    [SerializeField]
    private SyphonServer _syphonOut;
    [SerializeField]
    private Button _buttonNdiOut;
    [SerializeField]
    private Button _buttonSyphonOut;
    
    private bool _ndiOutActive;
    private bool _syphonOutActive;


    
    public void OnOpen(InspectorArgs args)
    {
    }

    public void OnClose()
    {
    }

    
    private void Awake()
    {
        _buttonNdiOut.onClick.AddListener(delegate
        {
            SetActiveNdi(!_ndiOutActive);
        });
        
        _buttonSyphonOut.onClick.AddListener(delegate
        {
            SetActiveSyphon(!_syphonOutActive);
        });
        
        SetActiveNdi(false);
        SetActiveSyphon(false);
    }

    

    
    /// <summary>
    /// Keeps the flag, the sender and the checkmark in step, so the next click toggles from this
    /// state.
    /// </summary>
    private void SetActiveNdi(bool isOn)
    {
        _ndiOutActive = isOn;
        _ndiOut.enabled = _ndiOutActive;
        _buttonNdiOut.transform.Find("Checkmark").GetComponent<Image>().enabled = _ndiOutActive;
    }
    
    private void SetActiveSyphon(bool isOn)
    {
        _syphonOutActive = isOn;
        _syphonOut.enabled = _syphonOutActive;
        _buttonSyphonOut.transform.Find("Checkmark").GetComponent<Image>().enabled = _syphonOutActive;
    }
}
}
