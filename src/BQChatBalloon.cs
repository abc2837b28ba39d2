/*
 * Shows a chat message in a balloon that hides itself 2.5 seconds later, and copies the balloon's
 * placement to and from an sPlayerObjectsPosInfo. The placement covers the balloon's anchors,
 * pivot and child alignment, its background image's sprite, anchors, position and rotation, and
 * the text's anchors, position and rotation. SaveObjectTransformInfo and SeatChange both use the
 * RectTransforms cached in Awake, so Awake must have run before either is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BQChatBalloon : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rt;

    public UnityEngine.UI.Text txtChatMsg;//´ë»ç ÅØ½ºÆ®    
    private ContentSizeFitter csf;
    [HideInInspector]
    public RectTransform textrt;

    public float nMaxWidth = 200f;
    private void Awake()
    {
        // The balloon starts hidden and only appears through Show.
        gameObject.SetActive(false);
        rt = gameObject.GetComponent<RectTransform> ();
        csf = gameObject.GetComponent<ContentSizeFitter>();
        textrt = txtChatMsg.gameObject.GetComponent<RectTransform>();

    }
    /// <summary>
    /// ÀÚ¸®¹Ù²ð½Ã °ü·Ã ´ý±â¿ÀºêÁ§Æ® Á¤º¸ ÀúÀå
    /// </summary>
    public void SaveObjectTransformInfo(ref sPlayerObjectsPosInfo save)
    {
        //chat°ü·Ã ¸Þ¸ð¸®
        save.chat_anc_min = rt.anchorMin;
        save.chat_anc_max = rt.anchorMax;
        save.chat_ancpos = rt.anchoredPosition3D;
        save.chat_pivot = rt.pivot;

        //chat ¸»¶û ¾ó¶Ù °ü·Ã
        UnityEngine.UI.HorizontalLayoutGroup hg = gameObject.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>();
        save.chat_horizenalign = hg.childAlignment;
        //¸»Ç³¼± ¸¶Å© °ü·Ã

        // The balloon hides itself in Awake, so its image is looked up among inactive children too.
        UnityEngine.UI.Image balloonImage = GetComponentInChildren<Image>(true);
        RectTransform chatbgRT = balloonImage.gameObject.GetComponent<RectTransform>();
        save.chatbg = balloonImage.sprite;
        save.chatbg_ancmin = chatbgRT.anchorMin;
        save.chatbg_ancmax = chatbgRT.anchorMax;
        save.chatbg_ancpos = chatbgRT.anchoredPosition;
        save.chatbg_lr = chatbgRT.localRotation;

        //ÅØ½ºÆ® °ü·Ã
        save.chattxt_ancpos = textrt.anchoredPosition;
        save.chattxt_ancmin = textrt.anchorMin;
        save.chattxt_ancmax = textrt.anchorMax;
        save.chattxt_lr = textrt.localRotation;
    }
    /// <summary>
    /// Writes back the same fourteen fields that SaveObjectTransformInfo fills, in the same groups:
    /// balloon rect, layout alignment, background image, then text rect.
    /// </summary>
    public void SeatChange(sPlayerObjectsPosInfo save)
    {
        rt.anchorMin = save.chat_anc_min;
        rt.anchorMax = save.chat_anc_max;
        rt.anchoredPosition3D = save.chat_ancpos;
        rt.pivot = save.chat_pivot;
        UnityEngine.UI.HorizontalLayoutGroup hg = gameObject.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>();
        hg.childAlignment = save.chat_horizenalign;
        //¸»Ç³¼± ¸¶Å© °ü·Ã

        UnityEngine.UI.Image balloonImage = GetComponentInChildren<Image>(true);
        RectTransform chatbgRT = balloonImage.gameObject.GetComponent<RectTransform>();
        balloonImage.sprite = save.chatbg;
        chatbgRT.anchorMin = save.chatbg_ancmin;
        chatbgRT.anchorMax = save.chatbg_ancmax;
        chatbgRT.anchoredPosition = save.chatbg_ancpos;
        chatbgRT.localRotation = save.chatbg_lr;

        //ÅØ½ºÆ® °ü·Ã
        textrt.anchorMin = save.chattxt_ancmin;
        textrt.anchorMax = save.chattxt_ancmax;  
        textrt.anchoredPosition = save.chattxt_ancpos;
        textrt.localRotation = save.chattxt_lr;
    }
    void OnDisable()
    {
        // Drops any pending Hide whenever the balloon is turned off, including when Hide itself
        // turns it off.
        CancelInvoke();
    }
    void Start()
    {
    }
    public void Show( string strChatMsg )
    {
        // A null or empty message is ignored, so the balloon keeps its current text and its
        // running timer.
        if (!String.IsNullOrEmpty(strChatMsg))
        {
            // Cancelling first makes a new message restart the display window. For example, Show
            // at 0s and again at 2s hides the balloon at 4.5s, not 2.5s.
            CancelInvoke("Hide");
            gameObject.SetActive(true);
            txtChatMsg.text = strChatMsg;
            Invoke("Hide", 2.5f);
        }
    }

    void Hide()
    {
        // Hide is reached only through Invoke and CancelInvoke by its string name, so renaming it
        // breaks the timer.
        gameObject.SetActive(false);
    }
}
