/*
 * Scene controller for the tutorial. After the base Start it calls SetCurView on the tutorial HUD,
 * which depends on BQTutorialHudView.active having been set in that view's Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Sfs2X.Entities.Data;
using SmartLocalization;
using stateDefine;

public class UITutorialScene : UIBaseScene
{
    public UITutorialScene()
    {
    }

    public override void Start()
    {
        base.Start();
        BQTutorialHudView.active.SetCurView();
    }
}
