/*
 * Displays one pile of identical chips on the UI, with a shadow that grows with the pile, and
 * moves the pile in either world or local space. Chip objects are cloned lazily from a hidden
 * template chip and reused across calls; Reset hides them and can also return the pile to the
 * local position recorded in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BQChipStack : MonoBehaviour {
    public  BQChip chipGO;
    public Image shadow;
    RectTransform mRT;
    public Vector3 orgLocalpos;
    /// <summary>
    /// Pool of chip clones, one per pile level, filled on demand.
    /// </summary>
    BQChip[] chips = new BQChip[9];
    public Vector2 chipSizedelta = new Vector2(32, 32);
    // Use this for initialization

    public void Awake()
    {
        // Clones inherit this inactive state, so each one is activated before use.
        chipGO.gameObject.SetActive(false);
        mRT = base.gameObject.GetComponent<RectTransform>();
        orgLocalpos = mRT.localPosition;
    }
    public void Reset(bool restorepos = true)
    {
        shadow.gameObject.SetActive(false);
        foreach (BQChip chip in chips)
        {
            if (chip != null)
            {
                chip.gameObject.SetActive(false);
                chip.RestorePosition();
            }
        }
        if (restorepos && mRT != null)
        {
            mRT.localPosition = orgLocalpos;
        }
    }
    public IEnumerator Moveto(Vector3 to, float dur)
    {
        float elape = 0f;
        while ( elape < dur)
        {
            // Moves a fixed fraction of the gap each frame for dur seconds, then snaps to the
            // target.
            mRT.position = Vector3.Lerp(mRT.position, to, Time.deltaTime);
            elape += Time.deltaTime;
            yield return null;
        }
        mRT.position = to;
    }
    public IEnumerator LocalMoveto(Vector3 to, float dur, bool bImmed = false)
    {
        if (bImmed)
        {
            mRT.localPosition = to;
            yield break;
        }
        float elape = 0f;
        while (elape < dur)
        {
            // The factor elape/dur grows from 0 toward 1, so the pull strengthens over time; the
            // assignment after the loop guarantees arrival.
            mRT.localPosition = Vector3.Lerp(mRT.localPosition, to,  elape/ dur);
            elape += Time.deltaTime;
            yield return null;
        }
        mRT.localPosition = to;
    }

    public IEnumerator StackChipCrtn(Sprite img, int count, float size, bool bImmed = false)
    {
        // Keeps the pile where it is; only the chips and the shadow are hidden.
        Reset(false);

        chipSizedelta.x = size; chipSizedelta.y = size;
        Vector2 shadow_size = new Vector2(29,35);
        Vector3 newlocal = Vector3.zero;

        shadow.gameObject.SetActive(count > 0);
        for (int i = 0; i < count; i++)
        {
            if (chips[i] == null)
            {
                chips[i] = Instantiate(chipGO);
                RectTransform rt = chips[i].gameObject.GetComponent<RectTransform>();
                rt.SetParent(mRT);
                rt.localScale = Vector3.one;
            }
            // Activation must come before the rt access below, because BQChip assigns rt in its
            // Awake.
            chips[i].gameObject.SetActive(true);
            chips[i].rt.sizeDelta = chipSizedelta;
            // Each level sits 3 units above the one below; the shadow starts at 29x35 and gains 2
            // in height per chip, so 5 chips end at 29x45.
            newlocal.y = i * 3;
            chips[i].rt.localPosition = newlocal;
            chips[i].GetComponent<Image>().sprite = img;
            shadow_size.y += 2;
            shadow.rectTransform.sizeDelta = shadow_size;

            if (!bImmed)
            {
                // Without bImmed the chips appear one at a time, 0.04 s apart.
                yield return new WaitForSeconds(0.04f);
            }
        }
        yield break;


    }
}
