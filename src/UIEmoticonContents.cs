/*
 * Emoticon picker with normal and special tabs switched by toggles. Start empties both content
 * containers, then fills only the normal one with one item per sprite from the data manager's
 * sprite set, so the special tab stays empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIEmoticonContents : MonoBehaviour
{
    public GameObject goNormalPan;
    public GameObject goSpecialPan;
    public GameObject goNormalContents;
    public GameObject goSpecialContents;
    public UIEmoticonListItem uiEmoticonListItem;

    public Toggle tglNormal;
    public Toggle tglSpecial;

    void Start()
    {
        // Clearing first drops any children already in the containers, so the list holds only the
        // bound sprites.
        BQUtil.RemoveAllChildren(goNormalContents);
        BQUtil.RemoveAllChildren(goSpecialContents);

        BindEmoticonList(goNormalContents.transform, BQSingleton<BQDataManager>.Instance.spriteSet.GetEmoticonLastSpriteList());
        tglNormal.isOn = true;
    }

    private void BindEmoticonList(Transform parentTransform, List<Sprite> sprList)
    {
        // A null or empty list adds nothing and leaves the container empty.
        if (sprList != null && sprList.Count > 0)
        {
            for (int i = 0; i < sprList.Count; i++)
            {
                UIEmoticonListItem newItem = Instantiate(uiEmoticonListItem);
                newItem.transform.SetParent(parentTransform, false);
                newItem.transform.localScale = Vector3.one;
                newItem.SetInfo(sprList[i]);
            }
        }
    }

    public void OnToggleNormalChanged(bool bOn)
    {
        if (bOn == true)
        {
            goNormalPan.SetActive(true);
            goSpecialPan.SetActive(false);
        }
    }

    public void OnToggleSpecialChanged(bool bOn)
    {
        if (bOn == true)
        {
            goNormalPan.SetActive(false);
            goSpecialPan.SetActive(true);
        }
    }
}
