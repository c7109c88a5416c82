/*
 * Builds a vertical list of clickable text options from a hidden template and marks the selected
 * one with a checkmark. Configure can be called again at any time. It rebuilds the rows and sets
 * the list's preferred height to the item height plus the spacing, for each row.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VirtualStudio3.Base3;

namespace VS4.VideoIn
{
public class CgDynamicList4 : MonoBehaviour
{
    [SerializeField]
    private GameObject _itemTemplate;
    
    private List<GameObject> _items = new List<GameObject>();

    private void Awake()
    {
        _itemTemplate.SetActive(false);
    }

    public void Configure(int value, List<string> options, string emptyText, UnityAction<int> onValueChanged)
    {
        // Hides the template again in case an earlier empty-list call left it visible.
        _itemTemplate.SetActive(false);
        
        _items.ClearAll();
        // Example: 3 options with item height 30 and spacing 5 give 3 × (30 + 5) = 105.
        float height = 0;
        
        float itemHeight = _itemTemplate.GetComponent<LayoutElement>().preferredHeight;
        float spacing = GetComponent<VerticalLayoutGroup>().spacing;

        // With no options, the template itself is shown with the placeholder text; it has no click
        // handler.
        if (options.Count == 0)
        {
            _itemTemplate.SetActive(true);
            _itemTemplate.transform.Find("Label").GetComponent<TMP_Text>().text = emptyText;
            height += itemHeight;
            height += spacing;
            GetComponent<LayoutElement>().preferredHeight = height;
            return;
        }
        
        for (int i = 0; i < options.Count; i++)
        {
            int index = i;
            GameObject item = Instantiate(_itemTemplate, _itemTemplate.transform.parent);
            item.SetActive(true);
            item.transform.Find("Label").GetComponent<TMP_Text>().text = options[i];
            // A click reports the option's index to the caller first and then moves the checkmark.
            item.GetComponent<Button>().onClick.AddListener(delegate
            {
                onValueChanged.Invoke(index);
                UpdateSelected(index);
            });
            _items.Add(item);
            
            height += itemHeight;
            height += spacing;
        }

        GetComponent<LayoutElement>().preferredHeight = height;
        UpdateSelected(value);
    }

    /// <summary>
    /// Only the row at index gets a checkmark, so a value outside the list, such as -1, leaves all
    /// rows unmarked.
    /// </summary>
    private void UpdateSelected(int index)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].transform.Find("Checkmark").GetComponent<Image>().enabled = index == i;
        }
    }
}
}
