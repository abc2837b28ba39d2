/*
 * Row component that UIBoxItemList instantiates and calls SetInfo on once for each item entry.
 */
using UnityEngine;

public class UIBoxItemListItem : MonoBehaviour
{
    public void SetInfo()
    {
    }
}
