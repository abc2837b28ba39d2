/*
 * Runs a countdown ring that drains from full to empty over a given number of seconds and then
 * hides itself. SetCheck switches between the button group and the check group. Active resets this
 * to the button group.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class BQCircleTimeWatch : MonoBehaviour
{
    public UnityEngine.UI.Text timeTxt;
    public UnityEngine.UI.Image circlegauge;
    public GameObject btngroup;
    public GameObject checkgroup;

    private float curdur;
    private float endTime;

    private void Awake()
    {
        SetCheck(false);
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }
    public void Active( float dur, bool banim=true )
    {
        gameObject.SetActive(true);
        SetCheck(false);

        curdur = dur;
        // Real time since startup is not slowed or paused by Time.timeScale.
        endTime = Time.realtimeSinceStartup + dur;

        if (banim)
        {
            // With banim false the watch is shown with no countdown and stays until Hide is
            // called.
            StartCoroutine(TimeStepCrtn());
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void SetCheck( bool bcheck )
    {
        btngroup.SetActive(!bcheck);
        checkgroup.SetActive(bcheck);
    }
    IEnumerator TimeStepCrtn()
    {
        float remain = 0;
        circlegauge.fillAmount = 1.0f;
        timeTxt.text = string.Empty;
        while (endTime >= Time.realtimeSinceStartup)
        {
            remain = endTime-Time.realtimeSinceStartup;
            circlegauge.fillAmount = remain / curdur;
            // The seconds are rounded up, so 2.3s left shows 3 and 0.4s left shows 1.
            timeTxt.text = string.Format("{0}", (int)remain+1);
            yield return null;
        }

        gameObject.SetActive(false);

    }
}
