/*
 * Plain serializable records for ranked bone combinations: a three-bone combination keeps a single
 * winning average, while a four-bone combination keeps an array of per-split win figures that
 * SetNumberofComb copies in.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class s3BoneCombi
{
    public List<BQBoneDeck.Bone> bones;
    public float winningavrg;
    public int keyidx;
    public int rank;

    public s3BoneCombi()
    {
    }

    public void SetWinningAvrg(float avrg)
    {
        winningavrg = avrg;
    }
}

[Serializable]
public class s4BoneCombi
{
    public List<BQBoneDeck.Bone> bones;
    public s4BoneWinaverage[] numberofcomb;
    public int keyidx;
    public int rank;

    public s4BoneCombi()
    {

    }

    public void SetNumberofComb(s4BoneWinaverage[] newcombs)
    {

        // The array always has three slots, so newcombs must hold at most three entries; any slots
        // past newcombs.Length stay as allocated.
        numberofcomb = new s4BoneWinaverage[3];
        for (int i = 0; i < newcombs.Length; ++i)
        {
            numberofcomb[i].avrg = newcombs[i].avrg;
            numberofcomb[i].totalwin = newcombs[i].totalwin;
            numberofcomb[i].leftPipcount = newcombs[i].leftPipcount;
            numberofcomb[i].rightPipcount = newcombs[i].rightPipcount;
        }
    }
}
