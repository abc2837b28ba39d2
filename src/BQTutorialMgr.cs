/*
 * Runs the tutorial as an ordered array of BQTutorialSeq steps, with curseqnum as the cursor.
 * Awake picks step 0 and Start begins it, and each OnNextSeq ends the current step and begins the
 * next. Each step reports its GameObject through SetCurSeq, so the skip popup can hide that object
 * and OnResume can show it again. ReturnToMain, OnForceEndBtn and OnCompleteBtn swap the
 * additively loaded scenes and record the outcome in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using Facebook.Unity;
using stateDefine;
using Sfs2X.Entities.Data;

public class BQTutorialMgr : MonoBehaviour
{
    public BQTutorialSeq[] seqs;
    public GameObject skippop;
    public GameObject endtutpop;

    public GameObject skipbtn;
    public Image blockimg;
    /// <summary>
    /// Index into seqs; OnNextSeq clamps it so it never passes seqs.Length - 1.
    /// </summary>
    private int curseqnum = 0;

    private BQTutorialSeq curseq;

    public static BQTutorialMgr active;

    private GameObject curSeqGO;

    void Awake()
    {
        active = this;
        // Needs seqs to hold at least one entry. The step is only begun in Start, after every
        // Awake has run, so its CanvasGroup already exists when the fade starts.
        curseq = seqs[curseqnum];
    }

    // Use this for initialization
    void Start()
    {
        curseq.BeginSeq();
    }

    public void StartTutorialSeq()
    {
        
    }

    public void PauseTutorialSeq()
    {
        
    }

    public void EndTutrialSeq()
    {
        
    }

    public void OnNextSeq()
    {
        if (curseq != null)
        {
            curseq.EndSeq();
        }

        // With 4 steps and the cursor at 3, Min(4, 3) stays 3, so a call on the last step ends it
        // and begins it again instead of indexing past the end.
        curseqnum = Mathf.Min(curseqnum+1, seqs.Length-1);
        curseq = seqs[curseqnum];

        if (curseq != null)
        {
            curseq.BeginSeq();
            // The skip button stays hidden only on the step whose GameObject is named
            // "seq_3_complete"; every other step shows it.
            skipbtn.SetActive((curseq.name == "seq_3_complete") ? false:true);
        }
    }

    public void OnSkipTutorialbtn()
    {
        skippop.SetActive(true);
        skipbtn.SetActive(false);

        if (curSeqGO != null)
            curSeqGO.SetActive(false);
    }

    public void OnSkip()
    {
        skippop.SetActive(false);
        endtutpop.SetActive(true);
    }


    public void OnResume()
    {
        skippop.SetActive(false);
        skipbtn.SetActive(true);

        if (curSeqGO != null)
            curSeqGO.SetActive(true);
        
    }

    public void ReturnToMain()
    {
        SceneManager.UnloadScene("TutorialGame");
        SceneManager.LoadScene("Main", LoadSceneMode.Additive);

        // GetSceneByName right after LoadScene returns the scene that is still loading; the
        // coroutine polls it until isLoaded before making it active.
        StartCoroutine(CheckMainSceneLoadedCrtn(SceneManager.GetSceneByName("Main")));

        // This advances the tutorial at once and does not wait for Main to finish loading.
        OnNextSeq();
    }

    private IEnumerator CheckMainSceneLoadedCrtn(Scene main)
    {
        while (!main.isLoaded)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(main);
        // Re-enables the blocking image that BQTutseq_Sceneloader turned off once the tutorial
        // game scene had loaded.
        blockimg.enabled = true;
    }

    public void OnForceEndBtn()
    {
        PlayerPrefs.SetInt("TutorialSkipped", 1);
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("SkipTutorial");

        // Main is only loaded here if it is not already loaded, so an additively loaded Main from
        // ReturnToMain is kept.
        if (!SceneManager.GetSceneByName("Main").isLoaded)
            BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");

        SceneManager.UnloadScene("Tutorial");
    }

    public void OnCompleteBtn()
    {
        PlayerPrefs.SetInt("TutorialDone", 1);

        // When connected, the tutorial scene is unloaded and then Main is opened directly if the
        // data manager already marks the tutorial done; otherwise the server is asked to finish
        // it. Without a connection the game returns to Intro.
        if (BQSingleton<BQNetManager>.Instance.smartFox.IsConnected == true)
        {
            SceneManager.UnloadScene("Tutorial");
         
            if (BQSingleton<BQDataManager>.Instance.is_tutorial_done == true)
                BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");
            else
                UIBaseScene.active.SendToServer_ReqFinishTutorial();
        }
        else
        {
            BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
        }
    }

    public void SetCurSeq(GameObject go)
    {
        // Called from BQTutorialSeq.BeginSeq, so curSeqGO always refers to the most recently begun
        // step.
        curSeqGO = go;
    }
}
