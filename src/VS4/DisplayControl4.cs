/*
 * Drives the output display material: its main texture is either the live render texture or a
 * still image, and its opacity fades between 0 and 1. Static calls go through the instance stored
 * in Awake, which starts live and fully visible. A new fade stops any running one and starts from
 * the current _fade value, so reversing partway through carries on from where it was.
 */
using System.Collections;
using UnityEngine;

namespace VS4
{
    public class DisplayControl4 : MonoBehaviour
    {
        private static DisplayControl4 _instance;

        private static readonly int _opacity = Shader.PropertyToID("_Opacity");
        private static readonly int _mainTex = Shader.PropertyToID("_MainTex");

        [SerializeField]
        private Material _material;

        [SerializeField]
        private RenderTexture _displayRt;

        /// <summary>
        /// Current opacity, kept so that a fade can start from where an interrupted fade left off.
        /// </summary>
        private static float _fade;

        private void Awake()
        {
            _instance = this;
            SetLive();
            FadeIn(0f);
        }

        public static void FadeIn(float time)
        {
            _instance.StopAllCoroutines();
            // Zero or negative time sets the opacity at once, which also keeps IeFade from
            // dividing by zero.
            if (time <= 0)
            {
                _fade = 1;
                _instance._material.SetFloat(_opacity, _fade);
                return;
            }
            _instance.StartCoroutine(_instance.IeFade(1, time));
        }

        public static void FadeOut(float time)
        {
            _instance.StopAllCoroutines();
            if (time <= 0)
            {
                _fade = 0;
                _instance._material.SetFloat(_opacity, _fade);
                return;
            }
            _instance.StartCoroutine(_instance.IeFade(0, time));
        }

        private IEnumerator IeFade(float targetFade, float time)
        {
            var startFade = _fade;
            var t = 0f;
            while (t < 1)
            {
                // t grows by the share of the duration this frame took; time 0.5 at 60 fps adds
                // about 0.033 per frame, so about 30 frames, and SmoothStep eases both ends.
                t += Time.deltaTime / time;
                var n = Mathf.SmoothStep(0, 1, t);
                _fade = Mathf.Lerp(startFade, targetFade, n);
                _instance._material.SetFloat(_opacity, _fade);
                yield return null;
            }
            _fade = targetFade;
            _instance._material.SetFloat(_opacity, _fade);
            yield return null;
        }

        public static void SetLive()
        {
            _instance._material.SetTexture(_mainTex, _instance._displayRt);
        }

        public static void SetImage(Texture texture)
        {
            _instance._material.SetTexture(_mainTex, texture);
        }
    }
}
