/*
 * Lets the owner uncover the hidden fourth bone by dragging a cover off it or clicking it. While
 * canactive is set, OnBeginDrag records the pointer and the cover's position, and OnDrag moves the
 * cover by the pointer delta. Ending a drag or clicking calls HiddenMaskOpened on the owner, hides
 * the cover and clears canactive. OnEnable puts the cover back at orgPos each time it is shown.
 */
using UnityEngine;

public class BQHiddenBoneMask : MonoBehaviour
{
    public RectTransform    rt;
    public BQGamePlayer     owner;
    private Vector3         orgPos;
    public bool             canactive;

    public float            moveDelta = 30;

    //드래드중에 사용되는 변수
    private Vector3         dragStart = Vector3.zero;

    void Awake()
    {
        orgPos = rt.localPosition;
    }

    void OnEnable()
    {
        rt.localPosition = orgPos;
    }
    void Update()
    {
 
    }

    public void OnBeginDrag()
    {
        if (canactive == true)
        {
            dragStart = Input.mousePosition;
            orgPos = rt.localPosition;
        }
    }

    public void OnDrag()
    {
        if (canactive == true)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 delta = mousePos - dragStart;

            Vector3 localPos = orgPos;
            localPos.x += delta.x;
            localPos.y += delta.y;
            
            rt.localPosition = localPos;
        }
    }

    public void OnEndDrag()
    {
        OnClick();
    }

    public void OnClick()
    {
        if (canactive == true)
        {
            owner.HiddenMaskOpened();
            gameObject.SetActive(false);
            canactive = false;
        }
    }

}
