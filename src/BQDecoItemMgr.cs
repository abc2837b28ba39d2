/*
 * Plays gift and tip effects on the table. A pooled image object appears at the sender's
 * RectTransform, tweens to the receiver with LeanTween while growing and shrinking, then plays a
 * sprite animation once, fades out and deactivates itself. Deactivation returns an object to the
 * pool, because both send methods reuse the first inactive spawned object before cloning a new one
 * from the template. Gifts play the item's sound on arrival; tips play a fixed sound at launch and
 * spin on the x axis during the flight.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class BQDecoItemMgr : MonoBehaviour {
    public GameObject giftsrc;
    public GameObject tipscr;
    RectTransform rt;

    List<GameObject> spawnedGifts  = new List<GameObject>();
    List<GameObject> spawnedTips = new List<GameObject>();
    public Vector2 decosize = new Vector2(200f,200f);
    public Vector3 maxscale = new Vector3(1.3f,1.3f,1.3f);
    public float movingdur = 0.5f;
    public float fadeoutdur = 0.4f;
    public float tipRotrate = 4f;
	void Awake () {
        rt = this.gameObject.GetComponent<RectTransform>();
	}
    public void SendDeco(Xl_table_Item.Data data, RectTransform from, RectTransform to)
    {
        // Frames are looked up by the item's animation name; if none are found, nothing is sent.
        Sprite[] Sprites = BQSingleton<BQDataManager>.Instance.spriteSet.GetTableItemSpriteArray(data.item_anim_name);
        if (Sprites == null || Sprites.Length == 0 )
        {
            BQUtil.DebugLog("== Fail Load Deco Anim Sprite name : " + name);
            return;
        }
        SendDeco(Sprites, from, to, data.item_sfx);
    }

    public void SendDeco( Sprite[] sprites, RectTransform from, RectTransform to, string soundeff)
    {
        GameObject gift = null;
        // A reused object may have ended faded out by CrossFadeAlpha, so every visual property is
        // reset below.
        foreach (GameObject item in spawnedGifts)
        {
            
            if (!item.activeInHierarchy)
            {
                gift = item;
                break;
            }
        }
        if (gift == null)
        {
            gift = Instantiate(giftsrc);
            if (gift == null )
            {
                BQUtil.DebugLog("==Fail Create Deco GameObject  SendDeco() ");
                return;
            }
            spawnedGifts.Add(gift);
        }


        gift.SetActive(true);
        Image img = gift.GetComponent<Image>();
        img.enabled = true;
        img.color = Color.white;
        // Restores the canvas renderer alpha that the previous fade left at zero.
        img.canvasRenderer.SetAlpha(1f);
        img.sprite = sprites[0];
        
        RectTransform decort = gift.GetComponent<RectTransform>();
        // Parented here first, then placed at the sender's world position so the tween starts from
        // there.
        decort.SetParent(rt);
        decort.localPosition = Vector3.zero;
        decort.localRotation = Quaternion.identity;
        decort.localScale = Vector3.one;
        decort.sizeDelta = decosize;
        decort.position = from.position;
        LeanTween.move(gift, to, movingdur).setOnComplete(() =>
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx(soundeff);
            PlaySpriteAnim(decort, img, sprites);
        }).setEase(LeanTweenType.easeInOutSine);
        // Two half-length scale tweens: up to maxscale during the first half of the flight, then
        // back to normal size during the second half, 0.25 s each with the defaults.
        LeanTween.scale(gift, maxscale, movingdur * 0.5f);
        LeanTween.scale(gift, Vector3.one, movingdur * 0.5f).setDelay(movingdur * 0.5f);

    }
    public void SendTip(Sprite[] sprites, RectTransform from, RectTransform to)
    {
        GameObject tip = null;
        foreach (GameObject item in spawnedTips)
        {
            if (!item.activeInHierarchy)
            {
                tip = item;
                break;
            }
        }
        if (tip == null)
        {
            tip = Instantiate(tipscr);
            if (tip == null)
            {
                BQUtil.DebugLog("==Fail Create Tip GameObject  SendDeco() ");
                return;
            }
            spawnedTips.Add(tip);
        }


        tip.SetActive(true);
        Image img = tip.GetComponent<Image>();
        img.enabled = true;
        img.color = Color.white;
        img.canvasRenderer.SetAlpha(1f);
        img.sprite = sprites[0];
        RectTransform tiprt = tip.GetComponent<RectTransform>();
        tiprt.SetParent(rt);
        tiprt.localPosition = Vector3.zero;
        tiprt.localRotation = Quaternion.identity;
        tiprt.localScale = Vector3.one;
        // Tips keep the template's size, while gifts use decosize.
        tiprt.sizeDelta = tipscr.GetComponent<RectTransform>().sizeDelta;
        tiprt.position = from.position;
        BQSingleton<BQSoundManager>.Instance.PlaySfx("dealer_tip");
        LeanTween.move(tip, to, movingdur).setOnComplete(() =>
        {
            PlaySpriteAnim(tiprt, img, sprites);
        }).setEase(LeanTweenType.easeInOutSine);
        // With the defaults this is 4 full turns in 0.5 s; PlaySpriteAnim clears the rotation when
        // the animation starts.
        LeanTween.rotateX(tip, 360f* tipRotrate, movingdur);
        LeanTween.scale(tip, maxscale, movingdur * 0.5f);
        LeanTween.scale(tip, Vector3.one, movingdur * 0.5f).setDelay(movingdur * 0.5f);
    }
    public void PlaySpriteAnim(RectTransform rt, Image img, Sprite[] animsprts)
    {
        rt.localRotation = Quaternion.identity;
        // Plays the frames once, then fades the image over fadeoutdur and deactivates the object
        // after the same delay, which makes it reusable; the null check covers an object destroyed
        // in the meantime.
        LeanTween.play(rt, animsprts).setLoopOnce().setOnComplete(() =>
        {
            img.CrossFadeAlpha(0f, fadeoutdur, false);
            LeanTween.delayedCall(fadeoutdur, () =>
            {
                if ( rt != null)
                    rt.gameObject.SetActive(false);
            });

        });
    }

  
}
