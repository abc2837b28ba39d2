/*
 * Base class for one tutorial step. BeginSeq activates the step's GameObject, fades it in through
 * a CanvasGroup and registers it with BQTutorialMgr, and EndSeq deactivates it.
 * BQTutseq_Sceneloader replaces Main with the tutorial game scene and keeps the skip button hidden
 * until that scene has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using System;
using Facebook.Unity;
using stateDefine;
using Sfs2X.Entities.Data;


[System.Serializable]
public class BQTutorialSeq : MonoBehaviour
{
    private CanvasGroup cg;

    public virtual void Awake()
    {
        // Adds a CanvasGroup when the object has none, so FadeinCrtn always has something to fade.
        cg = gameObject.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
        }
    }

    public virtual void InitSeq()
    {

    }

    public virtual void BeginSeq()
    {
        gameObject.SetActive(true);
        StartCoroutine(FadeinCrtn(0.5f));

        if (BQTutorialMgr.active != null)
            BQTutorialMgr.active.SetCurSeq(gameObject);
    }

    public virtual void PauseSeq()
    {

    }

    public virtual void ResumeSeq()
    {

    }

    public virtual bool HasDone()
    {
        // The base step always reports itself as done; subclasses may override this.
        return true;
    }

    public virtual void EndSeq()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnNext()
    {

    }

    public IEnumerator FadeinCrtn(float dur)
    {
        if (cg == null)
        {
            yield break;
        }

        float alpha = 0f;
        // Alpha rises by 0.06 each frame: 0, 0.06, … 0.96 is 17 frames, then 1.02 ends the loop
        // and alpha is set to exactly 1.
        cg.alpha = 0f;

        while (alpha < 1f)
        {
            cg.alpha = alpha;
            alpha += 0.06f;
            yield return null;
        }

        cg.alpha = 1f;
    }
}


public class BQTutseq_Sceneloader : BQTutorialSeq
{
    public string scenename = "TutorialGame";
    public GameObject skipbtn;

    public override void BeginSeq()
    {
        base.BeginSeq();
        // Event listeners are removed from the SmartFox client before Main is unloaded.
        BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners();
        SceneManager.UnloadScene("Main");
        SceneManager.LoadScene(scenename, LoadSceneMode.Additive);

        // The skip button stays off until the coroutine sees the scene loaded.
        StartCoroutine(CheckSceneLoadedCrtn(SceneManager.GetSceneByName(scenename)));
        skipbtn.SetActive(false);
    }

    private IEnumerator CheckSceneLoadedCrtn(Scene scene)
    {
        while (!scene.isLoaded)
        {
            yield return null;
        }

        skipbtn.SetActive(true);
        // Depends on BQTutorialMgr.active having been set in the manager's Awake.
        BQTutorialMgr.active.blockimg.enabled = false;
    }
}



public class BQTutseq_Delay : BQTutorialSeq
{
    public float dur = 2.0f;
}

public class BQTutseq_Activeobject : BQTutorialSeq
{
    public string[] activetargets;
    public string[] clonetarget;

    private List<GameObject> clonedlist = new List<GameObject>();
    private List<GameObject> activelist = new List<GameObject>();

    
}
