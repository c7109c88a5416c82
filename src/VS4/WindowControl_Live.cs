/*
 * Resizes the window between a 1600×900 full layout and a 960×900 mini layout, following a
 * settings toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VS4
{
public class WindowControl_Live : MonoBehaviour
{
    [SerializeField]
    private Toggle _toggleSettings;

    private void Start()
    {
        SetScreenLive_Full();
        // The toggle is set before the listener is added, so this assignment does not trigger a
        // resize of its own.
        _toggleSettings.isOn = true;
        _toggleSettings.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                SetScreenLive_Full();
            }
            else
            {
                SetScreenLive_Mini();
            }
        });
    }

    private void SetScreenLive_Full()
    {
        Screen.SetResolution(1600, 900, FullScreenMode.Windowed);   
    }
    
    private void SetScreenLive_Mini()
    {
        Screen.SetResolution(960, 900, FullScreenMode.Windowed);
    }
}
}
