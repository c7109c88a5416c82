/*
 * Shows its viewport at Awake; the static SetActive, usable after Awake, shows or hides it later.
 */
using UnityEngine;

namespace VS4
{
public class UiSplashScreen4 : MonoBehaviour
{
    private static UiSplashScreen4 _instance;
    
    [SerializeField]
    private GameObject _viewport;

    private void Awake()
    {
        _instance = this;
        
        SetActive(true);
    }

    public static void SetActive(bool active)
    {
        _instance._viewport.SetActive(active);
    }
}
}
