/*
 * Shows the measured frame rate each frame, rounded, in the warning colour whenever it falls below
 * the target rate; 59.6 rounds to 60 and stays normal at a target of 60.
 */
using TMPro;
using UnityEngine;
using VirtualStudio3.Timing3;

namespace VS4
{
    public class UiFpsDisplay : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _textFps;

        [SerializeField]
        private Color _fpsWarningColor = Color.red;
        private Color _fpsNormalColor;

        private void Awake()
        {
            _fpsNormalColor = _textFps.color;
        }

        void Update()
        {
            var n = Mathf.RoundToInt(UpdateTimer3.frameRate);
            _textFps.text = n.ToString();
            _textFps.color = n >= TimeBase3.frameRate ? _fpsNormalColor : _fpsWarningColor;
        }
    }
}
