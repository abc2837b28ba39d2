/*
 * Shows a pot as piles of chips, one pile per decimal digit of the amount, plus a text label with
 * the total. The value is set by StackChip or SetChip, or accumulates through GatherChips while
 * chips slide in. StackChipCrtn then resets every pile, starts the pile coroutine for each
 * non-zero digit and, when bRepos is set, lays the active piles out in up to three centered rows
 * taken from fixPos. Reset clears the total, the layout flag and every pile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BQChipStacker : MonoBehaviour {
    /// <summary>
    /// Number of piles in the bottom, middle and top rows.
    /// </summary>
    public struct sFixPos
    {
        public int low;
        public int mid;
        public int high;
        public sFixPos(int l, int m, int h)
        {
            low = l; mid = m; high = h;
        }
    }

    public Text roundPotText;
    RectTransform mRT;
    long gatheredChipValue;
    /// <summary>
    /// Only StackChip sets this and Reset clears it, so SetChip and the gather path leave the piles
    /// at their reset positions unless StackChip has run since the last Reset.
    /// </summary>
    bool bRepos = false;
    float chipSize = 32f;

    List<BQChip> gatherChips = new List<BQChip>();
    public BQChipStack[] stacks = new BQChipStack[15];

    List<RectTransform> activeStacks = new List<RectTransform>();
    /// <summary>
    /// Indexed by the number of active piles; in every entry the three rows add up to that index,
    /// so 7 piles give 4 on the bottom row and 3 above.
    /// </summary>
    sFixPos[] fixPos = new sFixPos[16]
    {
        new sFixPos(0,0,0),new sFixPos(1,0,0),new sFixPos(2,0,0),new sFixPos(3,0,0) ,
        new sFixPos(3,1,0) ,new sFixPos(3,2,0), new sFixPos(4,2,0) ,new sFixPos(4,3,0)
        ,new sFixPos(4,3,1),new sFixPos(4,3,2),new sFixPos(5,3,2), new sFixPos(5,4,2) 
        ,new sFixPos(5,4,3),new sFixPos(4,5,4) ,new sFixPos(5,6,3) ,new sFixPos(5,6,4) 
    };

    // Use this for initialization
    void Awake () {
        mRT = this.GetComponent<RectTransform>();
        Reset();
    }

    public void Reset()
    {
        bRepos = false;
        gatheredChipValue = 0;
        gatherChips.Clear();
        activeStacks.Clear();
        roundPotText.text = "$    0";

        gameObject.SetActive(true);
        foreach (BQChipStack b in stacks)
        {
            b.Reset(true);
        }
    }
    public void StartGather()
    {

        Reset();
    }
    public void StackChip(long gold)
    {
        bRepos = true;
        // Replaces the total rather than adding to it.
        gatheredChipValue = gold;
        chipSize = 32f;
        StartCoroutine(StackChipCrtn());
    }
    public void GatherChips(BQChip chip, long gold)
    {
        RectTransform cr = chip.gameObject.GetComponent<RectTransform>();
        cr.sizeDelta = new Vector2(chipSize, chipSize);
        cr.localScale = Vector3.one;

        // The chip runs its move toward this object's RectTransform on its own coroutine, so it
        // keeps moving independently of this component.
        gatheredChipValue += gold;
        chip.StartCoroutine(chip.MoveTo(mRT));
    }
    public void SetChip(long gold)
    {
        gatheredChipValue = gold;
        if (gatheredChipValue > 0)
        {
            StartCoroutine(StackChipCrtn());
        }
    }

    public IEnumerator WaitGatherChipFinishCrtn()
    {
        // Fixed one-second wait before the piles are rebuilt with the accumulated total.
        yield return new WaitForSeconds(1.0f);
        foreach (BQChipStack stack in stacks)
        {
            stack.Reset(true);
        }
        if (gatheredChipValue > 0 )
        {
            yield return StartCoroutine(StackChipCrtn());
        }
    }
    IEnumerator StackChipCrtn()
    {
        roundPotText.text = BQUtil.ConvertGoldstring(gatheredChipValue, true);
        activeStacks.Clear();
        foreach (BQChipStack stack in stacks)
        {
            stack.Reset(true);
        }
        // Walks the decimal digits starting from the lowest: digit k (counted from 1) fills
        // stacks[k-1] with that many chips, using GetUnitImg(k). Example 3050: the digits are 0,
        // 5, 0, 3, so stacks[1] gets 5 chips and stacks[3] gets 3, while zero digits leave their
        // piles hidden.
        int unitnum = 1;
        string goldstr = gatheredChipValue.ToString();
        string unitstr = string.Empty;
        int unitCount = 0;
        while (goldstr.Length > 0)
        {
            unitstr = goldstr.Substring(goldstr.Length-1,1);
            unitnum =Mathf.Min(unitnum, stacks.Length-1);
            unitCount = int.Parse(unitstr);
            if (unitCount > 0)
            {
                stacks[unitnum - 1].gameObject.SetActive(true);
                stacks[unitnum-1].StartCoroutine( stacks[unitnum - 1].StackChipCrtn(BQGlobal.GetUnitImg(unitnum), int.Parse(unitstr), chipSize));
                RectTransform rt = stacks[unitnum-1].gameObject.GetComponent<RectTransform>();
                activeStacks.Add(rt);
            }
            goldstr = goldstr.Substring(0, goldstr.Length - 1);
            unitnum++;

        }
        if (bRepos)
        {
            Vector3 newlocal = new Vector3(0,-34,0);
            // For the two piles of the 3050 example this picks fixPos[2] = (2,0,0): both go on the
            // bottom row at y -34, with x = (2-1) * -16 + i * 32, giving -16 and 16.
            sFixPos curfixpos = fixPos[ Mathf.Min(activeStacks.Count, fixPos.Length - 1)];
            int count = 0;
            for (int i = 0; i < curfixpos.low; i++)
            {
                newlocal.x = ((curfixpos.low -1) * -chipSize * 0.5f)  + ((i ) * chipSize);
                activeStacks[count].localPosition = newlocal;
                count++;
            }
            // Each row sits 0.93 chip sizes above the previous one, about 29.8 units for size 32.
            newlocal.y += (chipSize * 0.93f);
            for (int i = 0; i < curfixpos.mid; i++)
            {
                newlocal.x = ((curfixpos.mid - 1) * -chipSize * 0.5f) + ((i) * chipSize);
                activeStacks[count].localPosition = newlocal;
                count++;
            }
            newlocal.y += (chipSize * 0.93f);
            for (int i = 0; i < curfixpos.high; i++)
            {
                newlocal.x = ((curfixpos.high - 1) * -chipSize * 0.5f) + ((i) * chipSize);
                activeStacks[count].localPosition = newlocal;
                count++;
            }
        }
        yield return null;
    }
}
