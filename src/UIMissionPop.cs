/*
 * Shows the mission popup, which has four category tabs (play, money, social and other), each a
 * Toggle paired with a UIMissionList. SetInfo starts a coroutine that waits for the popup's tween
 * to finish, then opens the tab named by strStartCategory. The OnXValueChanged handlers show or
 * hide their list as a toggle turns on or off. Mission updates are forwarded only to whichever
 * list is active in the hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMissionPop : UIBasePop
{
    /// <summary>
    /// Reassigned in every Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static UIMissionPop active;
    public UIMissionList uiMissionPlayList;
	public UIMissionList uiMissionMoneyList;
    public UIMissionList uiMissionSocialList;
	public UIMissionList uiMissionOthersList;
	public Toggle tglPlay;
	public Toggle tglMoney;
	public Toggle tglSocial;
	public Toggle tglOthers;

    /// <summary>
    /// Expected values are "play", "money", "social" and "other"; any other value, including null,
    /// goes to the default case of _SetInfo.
    /// </summary>
    public string strStartCategory;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    IEnumerator _SetInfo()
    {
        // Polls once per frame until the base popup's tween ends, so the list is filled only after
        // the popup has finished animating.
        while (isTweening)
            yield return null;

        switch (strStartCategory)
        {
            case "play":
                // Setting isOn to a value it already holds raises no change event, so a tab that
                // is already on has its list shown directly here.
                if (tglPlay.isOn == true)
                {
                    ShowPlayList();
                }
                else
                    tglPlay.isOn = true;
                break;
            case "money":

                if (tglMoney.isOn == true)
                {
	                    ShowMoneyList();
					}
				else
					tglMoney.isOn = true;
                break;
            case "social":
                if (tglSocial.isOn == true)
                {
                    ShowSocialList();
                }
                else
                    tglSocial.isOn = true;
                break;
            case "other":
                if (tglOthers.isOn == true)
                {
                    ShowOthersList();
                }
                else
                    tglOthers.isOn = true;
                break;
            // When no tab is on, play is turned on. Otherwise the first tab that is on, checked in
            // the order play, money, social, other, has its list refreshed.
            default:
                if (!tglPlay.isOn && !tglMoney.isOn && !tglSocial.isOn && !tglOthers.isOn)
                    tglPlay.isOn = true;
                else if (tglPlay.isOn)
                    ShowPlayList();
                else if (tglMoney.isOn)
                    ShowMoneyList();
                else if (tglSocial.isOn)
                    ShowSocialList();
                else if (tglOthers.isOn)
                    ShowOthersList();
                break;
        }
    }

    void ShowPlayList()
    {
        uiMissionPlayList.gameObject.SetActive(true);
        // SetActive runs first so the list is active before SetInfo fills it with the "play"
        // category.
        uiMissionPlayList.SetInfo("play");
    }

    public void OnPlayValueChanged(bool bOn)
    {
        if (bOn)
            ShowPlayList();
        else
            uiMissionPlayList.gameObject.SetActive(false);
    }

    void ShowMoneyList()
    {
		uiMissionMoneyList.gameObject.SetActive(true);
		uiMissionMoneyList.SetInfo("money");
    }
	
	public void OnMoneyValueChanged(bool bOn)
	{
		if (bOn)
			ShowMoneyList();
		else
			uiMissionMoneyList.gameObject.SetActive(false);
	}
	
	void ShowSocialList()
	{
		uiMissionSocialList.gameObject.SetActive(true);
		uiMissionSocialList.SetInfo("social");
	}

    public void OnSocialValueChanged(bool bOn)
    {
        if (bOn)
            ShowSocialList();
        else
            uiMissionSocialList.gameObject.SetActive(false);
    }

    void ShowOthersList()
    {
		uiMissionOthersList.gameObject.SetActive(true);
		// The category key is "other", not "others".
		uiMissionOthersList.SetInfo("other");
    }

    public void OnOthersValueChanged(bool bOn)
    {
        if (bOn)
            ShowOthersList();
        else
            uiMissionOthersList.gameObject.SetActive(false);
    }

    public void SetMissionItemToComplete(int nMissionId)
    {
        // Only the first active list, in the order play, money, social, other, is updated. If no
        // list is active, the call does nothing.
        if (uiMissionPlayList.gameObject.activeInHierarchy)
            uiMissionPlayList.SetMissionItemToComplete(nMissionId);
        else if (uiMissionMoneyList.gameObject.activeInHierarchy)
            uiMissionMoneyList.SetMissionItemToComplete(nMissionId);
        else if (uiMissionSocialList.gameObject.activeInHierarchy)
            uiMissionSocialList.SetMissionItemToComplete(nMissionId);
        else if (uiMissionOthersList.gameObject.activeInHierarchy)
            uiMissionOthersList.SetMissionItemToComplete(nMissionId);
    }

    public void SetMissionItemToNextMission(int nMissionId, MissionInfo nextMissionInfo)
    {
        // Uses the same first-active-list order as SetMissionItemToComplete and also does nothing
        // when no list is active.
        if (uiMissionPlayList.gameObject.activeInHierarchy)
            uiMissionPlayList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
        else if (uiMissionMoneyList.gameObject.activeInHierarchy)
            uiMissionMoneyList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
        else if (uiMissionSocialList.gameObject.activeInHierarchy)
            uiMissionSocialList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
        else if (uiMissionOthersList.gameObject.activeInHierarchy)
            uiMissionOthersList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
