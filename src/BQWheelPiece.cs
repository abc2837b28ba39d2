/*
 * A wheel segment with a base image and an effect image; PrizeEffect keeps alternating them until
 * Ready stops every coroutine and restores the base image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BQWheelPiece : MonoBehaviour
{
    public Image baseimg;
    public Image effectimg;

    public float splashrate = 0.15f;

    void Awake()
    {
        baseimg.enabled = true;
        effectimg.enabled = false;
    }

    public void Ready()
    {
        StopAllCoroutines();
        baseimg.enabled = true;
        effectimg.enabled = false;
    }

    public void SetSprite(string name)
    {
        
        baseimg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetWheelPieceSprite(name);
       	// The effect sprite is found under the piece's name with "eff" appended.
       	effectimg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetWheekPieceEffectSprite(name+"eff");
    }

    public void PrizeEffect()
    {
        StartCoroutine(PrizeEffectCrtn());
    }

    public IEnumerator PrizeEffectCrtn()
    {
        bool bsplash = false;
        while (true)
        {
            baseimg.enabled = !bsplash;
            effectimg.enabled = bsplash;
            // Each image stays up for splashrate seconds plus one extra frame before switching.
            yield return new WaitForSeconds(splashrate);

            bsplash = !bsplash;
            yield return null;
        }
    }
}
