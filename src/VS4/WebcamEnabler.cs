/*
 * Logs every webcam device name, then waits for the webcam permission request and logs whether
 * access was granted.
 */
using System.Collections;
using UnityEngine;

namespace VS4
{
public class WebcamEnabler : MonoBehaviour
{
    private IEnumerator Start()
    {
        FindWebCams();
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            Debug.Log("webcam found");
        }
        else
        {
            Debug.Log("webcam not found");
        }
    }

    private void FindWebCams()
    {
        foreach (WebCamDevice device in WebCamTexture.devices)
        {
            Debug.Log("Name: " + device.name);
        }
    }
}
}
