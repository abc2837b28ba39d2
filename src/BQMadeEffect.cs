/*
 * Plays a made-hand animation: Awake maps five eChance values to Animator trigger hashes, and
 * Active shows the object and fires the matching trigger. A value with no mapped trigger hides the
 * object again, so nothing plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class BQMadeEffect : MonoBehaviour
{
    private Animator anim;

	private Dictionary<eChance, int> trig = new Dictionary<eChance, int>();

    void Awake()
    {
        anim = gameObject.GetComponentInChildren<Animator>();
        trig.Add(eChance.SIXDEVIL, Animator.StringToHash("tSixdevil"));
		trig.Add(eChance.TWINS, Animator.StringToHash("tTwins"));
		trig.Add(eChance.LOW_CARDS, Animator.StringToHash("tSmall"));
		trig.Add(eChance.HIGH_CARDS, Animator.StringToHash("tBig"));
		trig.Add(eChance.DOUBLE, Animator.StringToHash("tDouble"));
    }

    public void Active(eChance made)
    {
        gameObject.SetActive(true);

        if (trig.ContainsKey(made))
        {
            anim.SetTrigger(trig[made]);
        }
        else
            gameObject.SetActive(false);
    }

    void Start()
    {
        
    }


    void Update()
    {
	    
    }
}
