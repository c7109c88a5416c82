/*
 * Routes a live webcam or NDI feed into render textures every frame. For the actor target the
 * frame is keyed and masked, and for the display and overlay targets it is copied raw. Initialize
 * waits a delay and then calls SetInput, which saves the device name and type in the current
 * project's live settings and opens the matching source. Opening one source stops the other.
 * Update does nothing until a source has opened, then samples whichever source _videoInputType
 * names. An Sdi type is saved in the settings but opens nothing, so the previous input keeps
 * running.
 */
using System.Collections;
using Klak.Ndi;
using VirtualStudio3.Actor3;
using VirtualStudio3.Project3;
using UnityEngine;
using VirtualStudio3.Base3;

namespace VS4.VideoIn
{
  public enum VideoInputType
  {
    /// <summary>
    /// Webcam
    /// </summary>
    Webcam,

    /// <summary>
    /// NDI
    /// </summary>
    Ndi,

    /// <summary>
    /// SDI
    /// </summary>
    Sdi
  }

  /// <summary>
  /// 入力映像の取り扱いを整理する。
  /// </summary>
  public class LiveVideoInput : MonoBehaviour
  {
    /// <summary>
    /// Chooses the branch taken in both SetInput and Update; any target other than Actor, Display
    /// or Overlay makes SetInput do nothing.
    /// </summary>
    [SerializeField] private VideoInputTarget _target;
    [SerializeField] private NdiReceiver _ndiReceiver;
    /// <summary>
    /// Holds the keyed frame between the keyer pass and the mask pass.
    /// </summary>
    [SerializeField] private RenderTexture _rtTmp;
    [SerializeField] private RenderTexture _rtOut;
    [SerializeField] private RenderTexture _rtAi;
    [SerializeField] private Material _keyerMaterial;
    [SerializeField] private Material _maskMaterial;
    /// <summary>
    /// ConfigureActorInput overwrites this from the first actor's keyer type; only the actor branch
    /// of Update reads it.
    /// </summary>
    public bool useAi;

    private bool _isInitialized;
    private WebCamTexture _webcamTexture;
    /// <summary>
    /// Set only after a source opens, so Update never samples a source that failed to open.
    /// </summary>
    private VideoInputType _videoInputType;

    public void Initialize(VideoInputType inputType, string deviceName, float initDelay)
    {
      StartCoroutine(IeInitialize(inputType, deviceName, initDelay));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so the delay stretches if Time.timeScale is below
    /// one.
    /// </summary>
    private IEnumerator IeInitialize(VideoInputType inputType, string deviceName, float initDelay)
    {
      yield return new WaitForSeconds(initDelay);
      SetInput(inputType, deviceName);
    }

    /// <summary>
    /// 入力の設定
    /// </summary>
    public void SetInput(VideoInputType type, string  deviceName)
    {
      if (_target == VideoInputTarget.Actor)
      {
        ConfigureActorInput(type, deviceName);
        return;
      }

      if (_target == VideoInputTarget.Display)
      {
        ConfigureDisplayInput(type, deviceName);
        return;
      }

      if(_target == VideoInputTarget.Overlay)
      {
        ConfigureOverlayInput(type, deviceName);
      }
    }

    #region Configures

    private void ConfigureActorInput(VideoInputType type, string deviceName)
    {
      // The settings are written before the source opens, so a webcam name that is not connected
      // is still saved.
      ProjectSystem3.currentProject.liveSetting.actorLiveInputName = deviceName;
      ProjectSystem3.currentProject.liveSetting.actorVideoInputType = type;
      if (type == VideoInputType.Webcam)
      {
        OpenWebcamInput(deviceName);
      }
      else if (type == VideoInputType.Ndi)
      {
        OpenNdiInput(deviceName);
      }

      ApiEvents3.doUpdateActors.Invoke();
      // Evaluated after the actor update event; only the first entry of actorSettings decides, so
      // the list needs at least one element.
      useAi = ProjectSystem3.currentProject.liveSetting.actorSettingsClip.actorParams.actorSettings[0].keyerSettings.keyType == ActorKeyType3.Ai;
    }

    /// <summary>
    /// Unlike the actor path, this fires no actor update and leaves useAi unchanged.
    /// </summary>
    private void ConfigureDisplayInput(VideoInputType type, string deviceName)
    {
      ProjectSystem3.currentProject.liveSetting.displayLiveInputName = deviceName;
      ProjectSystem3.currentProject.liveSetting.displayVideoInputType = type;
      if (type == VideoInputType.Webcam)
      {
        OpenWebcamInput(deviceName);
      }
      else if (type == VideoInputType.Ndi)
      {
        OpenNdiInput(deviceName);
      }
    }

    private void ConfigureOverlayInput(VideoInputType type, string deviceName)
    {
      ProjectSystem3.currentProject.liveSetting.overlayLiveInputName = deviceName;
      ProjectSystem3.currentProject.liveSetting.overlayVideoInputType = type;
      if (type == VideoInputType.Webcam)
      {
        OpenWebcamInput(deviceName);
      }
      else if (type == VideoInputType.Ndi)
      {
        OpenNdiInput(deviceName);
      }
    }

    #endregion

    #region WebCamera

    private void OpenWebcamInput(string deviceName)
    {
      // Update skips work while this flag is false. If the device name is not found, the method
      // returns early after closing the previous input, the flag stays false and nothing is drawn.
      _isInitialized = false;

      if (_webcamTexture != null)
      {
        // The old camera is stopped and destroyed before the new one opens, which frees the device
        // when the same name is opened again.
        _webcamTexture.Stop();
        Object.Destroy(_webcamTexture);
      }

      if (_ndiReceiver.enabled)
      {
        _ndiReceiver.enabled = false;
      }
      if (!WebCamDeviceAvailable(deviceName)) return;

      // Requests 1920x1080 at 30 fps; Unity uses the closest mode the device offers, so the
      // texture size can differ.
      _webcamTexture = new WebCamTexture(deviceName, 1920, 1080, 30);
      _webcamTexture.Play();
      _isInitialized = true;
      _videoInputType = VideoInputType.Webcam;
    }

    #endregion

    #region NDI

    /// <summary>
    /// Has no availability check: the flag turns true at once and the receiver is simply given the
    /// new name.
    /// </summary>
    private void OpenNdiInput(string deviceName)
    {
      _isInitialized = false;
      if (_webcamTexture != null)
      {
        _webcamTexture.Stop();
        Object.Destroy(_webcamTexture);
      }

      if (!_ndiReceiver.enabled)
      {
        _ndiReceiver.enabled = true;
      }

      _ndiReceiver.ndiName = deviceName;

      _isInitialized = true;
      _videoInputType = VideoInputType.Ndi;
    }

    #endregion

    /// <summary>
    /// Matches by exact, case-sensitive name; an empty device list returns false.
    /// </summary>
    private bool WebCamDeviceAvailable(string deviceName)
    {
      foreach (var device in WebCamTexture.devices)
      {
        if (deviceName == device.name)
          return true;
      }

      return false;
    }
    
    private void Update()
    {
      if (!_isInitialized) return;

      #region ACTOR

      if (_target == VideoInputTarget.Actor)
      {
        if (useAi)
        {
          if (_videoInputType == VideoInputType.Webcam)
          {
            // Segments into _rtAi, keys into _rtTmp, and masks into _rtOut.
            HumanSegmentation.Compositor.AiBlit(_webcamTexture, _rtAi);
            Graphics.Blit(_rtAi, _rtTmp, _keyerMaterial);
            Graphics.Blit(_rtTmp, _rtOut, _maskMaterial);
          }
          else if (_videoInputType == VideoInputType.Ndi)
          {
            // Uses _rtOut as the segmentation target; the mask pass then overwrites _rtOut with
            // the keyed and masked result by way of _rtTmp.
            HumanSegmentation.Compositor.AiBlit(_ndiReceiver.texture, _rtOut);
            Graphics.Blit(_rtOut, _rtTmp, _keyerMaterial);
            Graphics.Blit(_rtTmp, _rtOut, _maskMaterial);
          }
        }
        else
        {
          // Without AI, the raw source is keyed directly and then masked into _rtOut.
          if (_videoInputType == VideoInputType.Webcam)
          {
            Graphics.Blit(_webcamTexture, _rtTmp, _keyerMaterial);
            Graphics.Blit(_rtTmp, _rtOut, _maskMaterial);
          }
          else if (_videoInputType == VideoInputType.Ndi)
          {
            Graphics.Blit(_ndiReceiver.texture, _rtTmp, _keyerMaterial);
            Graphics.Blit(_rtTmp, _rtOut, _maskMaterial);
          }
        }
      }

      #endregion

      #region DISPLAY

      // The display and overlay targets get the raw frame with no keying or masking.
      if (_target == VideoInputTarget.Display || _target == VideoInputTarget.Overlay)
      {
        if (_videoInputType == VideoInputType.Webcam)
        {
          Graphics.Blit(_webcamTexture, _rtOut);
        }
        else if (_videoInputType == VideoInputType.Ndi)
        {
          Graphics.Blit(_ndiReceiver.texture, _rtOut);
        }
      }

      #endregion
    }
  }
}
