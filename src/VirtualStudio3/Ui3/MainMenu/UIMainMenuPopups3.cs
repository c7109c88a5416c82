/*
 * Keeps at most one popup open, each toggled by the button at the same array position. The close
 * button and the static Close hide them all. A blocking object shows while any popup is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VirtualStudio3.Ui3.MainMenu
{
public class UIMainMenuPopups3 : MonoBehaviour
{
    private static UIMainMenuPopups3 _instance;

    [SerializeField] private Button[]     _buttons;
    [SerializeField] private GameObject[] _popUps;
    [SerializeField] private Button       _buttonClose;
    [SerializeField] private GameObject   _blockUi;
    /// <summary>
    /// Index of the open popup, or -1 when none is open.
    /// </summary>
    private                  int          _index = -1;

    private void Awake()
    {
        _instance = this;
        _buttonClose.onClick.AddListener(() => { ShowPopUp(-1); });
        for (var i = 0; i < _buttons.Length; i++)
        {
            // Each listener needs its own copy of the index; capturing i would give every button
            // the final loop value.
            var index = i;
            _buttons[index].onClick.AddListener(() =>
            {
                if (_index == index)
                {
                    ShowPopUp(-1);
                    return;
                }

                ShowPopUp(index);
            });
        }

        Close();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Works only after an instance's Awake has set _instance.
    /// </summary>
    public static void Close()
    {
        _instance.ShowPopUp(-1);
    }

    private void ShowPopUp(int index)
    {
        for (var i = 0; i < _popUps.Length; i++)
        {
            _popUps[i].SetActive(i == index);
        }

        // With -1 no popup index matches, so all are hidden and the blocker is off.
        _blockUi.SetActive(index >= 0);
        _index = index;
    }
}
}
