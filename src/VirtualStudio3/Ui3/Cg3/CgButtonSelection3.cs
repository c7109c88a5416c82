using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Ui3.Cg3
{
    /// <summary>
    /// A row of buttons of which one is checked. Each button needs a child "Checkmark" with an
    /// Image. Setting value only moves the checkmark; a click also raises onValueChanged.
    /// </summary>
    public class CgButtonSelection3 : MonoBehaviour
    {
        [SerializeField] private Button[] _buttons;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        public bool recordUndo = true;

        private int _value;

        public int value
        {
            get => _value;
            set
            {
                _value = value;
                for (int i = 0; i < _buttons.Length; i++)
                {
                    _buttons[i].transform.Find("Checkmark").GetComponent<Image>().enabled = i == _value;
                }
            }
        }

        private void Awake()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                int index = i;
                _buttons[index].onClick.AddListener(delegate
                {
                    value = index;
                    onValueChanged.Invoke(index);
                    if (recordUndo)
                    {
                        UndoHandler.RecordUndo();
                    }
                });
            }
        }
    }
}
