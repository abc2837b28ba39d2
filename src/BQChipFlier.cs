/*
 * Breaks a gold amount into chip objects and animates them. BQChipFlier greedily splits the amount
 * into chip prefabs loaded from Resources, parents them hidden under the test UI's chip panel,
 * then activates each one and calls BQChip.Fly toward a fixed center point. BQChip drifts toward
 * an overshot, jittered target with a random spin, and can also fade and slide to another
 * RectTransform through MoveTo. A chip must be active before Fly is called, because its rt is
 * assigned in Awake, which Unity runs only once the object is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class BQChip : MonoBehaviour
{
    public Image chipImage;

    public RectTransform rt;
    Vector3 dest;
    Vector3 angle;
    Vector3 orgLocalPos;
    /// <summary>
    /// Scales both the overshoot past the target and the random scatter; FlyChip sets it to 1 plus
    /// a bonus of up to 2.
    /// </summary>
    public float weight =1f;
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        // Local position captured at first activation; RestorePosition returns the chip here.
        orgLocalPos = rt.localPosition;
    }
    void OnEnable () {
	
	}
    public void RestorePosition()
    {
        rt = GetComponent<RectTransform>();
        rt.localPosition = orgLocalPos;
    }

    public void Fly(Vector3 from , Vector3 to)
    {
        Vector3 distance = to - from;
        // Example: from (0,0,0) to (100,0,0) with weight 1, the direction (1,0,0) is scaled by 90
        // + 10, so dest is (100,0,0) before jitter; larger weights push the landing point further
        // past the target.
        dest = from+  (distance.normalized  * ( distance.magnitude * 0.9f + weight * 10f ) ) ;
        // Scatter of up to ±20 per unit of weight on x and y, for example ±60 when weight is 3.
        dest.x += UnityEngine.Random.Range(-20f * weight, 20f * weight);
        dest.y += UnityEngine.Random.Range(-20f * weight, 20f * weight);
        angle = Vector3.zero; angle.z = UnityEngine.Random.Range(0f, 360f);
        rt.localPosition = from;
        StartCoroutine(FlyCrtn());
    }
    IEnumerator FlyCrtn()
    {
        // Each frame closes a fixed fraction (deltaTime * 4) of the remaining gap, so the chip
        // slows near dest and stops once within 5 units (squared distance 25), staying where it
        // ended.
        while ((dest - rt.localPosition).sqrMagnitude > 25f)
        {
            rt.localPosition = Vector3.Lerp(rt.localPosition, dest, Time.deltaTime * 4f);
            rt.localRotation = Quaternion.Euler(Vector3.Lerp(rt.localRotation.eulerAngles, angle, Time.deltaTime * 4f));
            yield return null;
        }
    }
    public void SetChip(long gold)
    {
        chipImage.sprite = 
            BQGlobal.GetChipImage_Count(gold).chipImage;
    }
    public IEnumerator MoveTo(RectTransform to)
    {

        // Works in world space, unlike Fly; the lerp speed starts at 4 and grows by 10 per second,
        // so the chip accelerates into the target while its alpha drops by one per second, and it
        // is snapped exactly onto the target at the end.
        Vector3 dist = to.position - rt.position;
        float speed = 4;
        Color color = chipImage.color;
        while (dist.sqrMagnitude > 0.01f)
        {
            color.a -= Time.deltaTime;
            chipImage.color = color;
            rt.position = Vector3.Lerp(rt.position, to.position, Time.deltaTime * speed);
            speed += (Time.deltaTime * 10f);
            dist = to.position - rt.position;
            yield return null;
        }
        rt.position = to.position;
    }
}
public class BQChipFlier : BQSingleton<BQChipFlier>
{
    public Vector3 centerPos;
    int count;
    Dictionary<int, Object> chipObjs = new Dictionary<int, Object>();
    List<BQChip> curChips = new List<BQChip>();
    int[] chipKind = new int[] { 1, 10, 100, 1000, 5000, 10000, 50000 };
    public float start_z = 0.01f;
    void Awake()
    {
        // Chips fly toward (0,30), with a depth that starts at start_z.
        centerPos.x = 0f; centerPos.y = 30f; centerPos.z = start_z;
        chipObjs.Add(chipKind[0], Resources.Load("Chip/1"));
        chipObjs.Add(chipKind[1], Resources.Load("Chip/10"));
        chipObjs.Add(chipKind[2], Resources.Load("Chip/100"));
        chipObjs.Add(chipKind[3], Resources.Load("Chip/1000"));
        chipObjs.Add(chipKind[4], Resources.Load("Chip/5000"));
        chipObjs.Add(chipKind[5], Resources.Load("Chip/10000"));
        chipObjs.Add(chipKind[6], Resources.Load("Chip/50000"));
    }
    public void Reset()
    {
        start_z = 0.01f;
        curChips.Clear();
    }
    public void FlyChip(Vector3 start, int gold)
    {
        curChips.Clear();
        // Starts from the largest denomination; MakeChip recurses down through the smaller ones.
        MakeChip(chipKind.Length - 1, gold);
        if (curChips.Count > 0)
        {
            // Example: 3 chips give min(1.5, 2) = 1.5, so each weight is 2.5; four or more chips
            // cap the bonus at 2.
            float weightBonus = Mathf.Min(curChips.Count * 0.5f, 2f);
            foreach (BQChip chip in curChips)
            {
                chip.gameObject.SetActive(true);
                chip.weight = 1f + weightBonus;
                chip.Fly(start, new Vector3(centerPos.x, centerPos.y, start_z));
            }
        }
        // Each throw lands at a slightly greater depth; Reset puts it back to 0.01.
        start_z += 0.1f;
        count++;
    }
    public void MakeChip(int idx, int gold)
    {
        if (idx < 0)
        {
            return;
        }
        // Each chip kind is worth its label times 1000. Example gold 62000: kinds 50000 down to
        // 100 give no chips, kind 10 (10000) gives 6 with 2000 left, and kind 1 (1000) gives 2. A
        // remainder under 1000 at kind 1 recurses to idx -1 and produces no chip.
        int count = gold /(chipKind[idx] * 1000 );
        int remain = gold % ( chipKind[idx] * 1000 );
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // Clones stay inactive until FlyChip activates them, so the BQChip added here runs
                // its Awake only at that point.
                GameObject go = Instantiate(chipObjs[chipKind[idx]]) as GameObject;
                go.transform.SetParent(DQChipTestUI.active.chipPanel);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(false);
                curChips.Add(go.AddComponent<BQChip>());
            }
        }

        if (remain > 0)
        {
            idx--;
            MakeChip(idx,remain);
        }
    }
    // Update is called once per frame
    void Update()
    {
	
	}
}
