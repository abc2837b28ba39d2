/*
 * Shows one mission row, built from the mission table row for its quest id: the name, the
 * description, the rewards not yet claimed, and either a progress bar or a claim button. A claim
 * sends the reward request to the server. The list then calls SetToComplete or SetToNextMission,
 * and the next mission that SetToNextMission stores is applied when OnNextMissionByAni is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionListItem : MonoBehaviour
{
  private string strMissionCategory;
  private MissionInfo missionInfo;
  private MissionInfo nextMissionInfo;

  public Text txtSubject;
  public Text txtComment;

  public GameObject goCompleted;

  public GameObject goReward;

  public GameObject goRewardTicket;
  public Text txtRewardTicket;

  public GameObject goRewardDiamond;
  public Text txtRewardDiamond;

  public GameObject goRewardChips;
  public Text txtRewardChips;

  public GameObject goRewardExp;
  public Text txtRewardExp;

  public GameObject goProgress;
  public Image imgProgress;
  public Text txtProgress;

  public Button btnClaim;

  public Animator anim;

  public void SetInfo( string strCategory, MissionInfo mi )
  {
    missionInfo = mi;
    // Cleared so that OnNextMissionByAni does nothing until a new next mission is stored.
    nextMissionInfo = null;
    strMissionCategory = strCategory;
    Xl_mission.Data mdata = BQSingleton<BQDataManager>.Instance.xlMission.GetData( mi.quest_id );

    if( mdata != null )
    {
      txtSubject.text = BQSingleton<BQLangManager>.Instance.GetMissionName( mi.quest_id );
      txtComment.text = BQSingleton<BQLangManager>.Instance.GetMissionDescription( mi.quest_id );

      // Three states: rewarded shows only the completed mark; unrewarded and unfinished shows the
      // rewards and progress; finished but unclaimed shows the rewards and the claim button.
      if( mi.is_rewarded == true )
      {
        goCompleted.SetActive( true );
        goReward.SetActive( false );
      }
      else
      {
        goCompleted.SetActive( false );
        goReward.SetActive( true );

        // All reward icons are hidden first so that only positive rewards show, including when the
        // row is reused for a next mission.
        goRewardTicket.SetActive( false );
        goRewardDiamond.SetActive( false );
        goRewardChips.SetActive( false );
        goRewardExp.SetActive( false );

        if( mdata.ticket > 0 )
        {
          goRewardTicket.SetActive( true );
          txtRewardTicket.text = mdata.ticket.ToString();
        }
        if( mdata.dia > 0 )
        {
          goRewardDiamond.SetActive( true );
          txtRewardDiamond.text = mdata.dia.ToString();
        }
        if( mdata.chip > 0 )
        {
          goRewardChips.SetActive( true );
          txtRewardChips.text = BQUtil.ConvertGoldstring( mdata.chip );
        }
        if( mdata.exp > 0 )
        {
          goRewardExp.SetActive( true );
          txtRewardExp.text = BQUtil.ConvertGoldstring( mdata.exp );
        }

        if( mi.is_completed == false )
        {
          goProgress.SetActive( true );

          btnClaim.gameObject.SetActive( false );

          // Fraction of the goal reached, e.g. 3 of 10 gives 0.3.
          imgProgress.fillAmount = (float)mi.achv_count / (float)mdata.goal;
          // Money goals are written in the gold-string format, while other goals print the raw
          // counts.
          if( strCategory == "money" )
          {
            txtProgress.text = BQUtil.ConvertGoldstring( mi.achv_count, true ) + "/" + BQUtil.ConvertGoldstring( mdata.goal, true );
          }
          else
          {
            txtProgress.text = mi.achv_count.ToString() + "/" + mdata.goal.ToString();
          }
        }
        else
        {
          goProgress.SetActive( false );
          btnClaim.gameObject.SetActive( true );
          btnClaim.interactable = true;
        }
      }
    }
    else
    {
      // Without a table row every text shows "??" and the progress bar is empty.
      txtSubject.text = "??";
      txtComment.text = "??";
      txtRewardTicket.text = "??";
      txtRewardDiamond.text = "??";
      txtRewardChips.text = "??";
      imgProgress.fillAmount = 0f;
      txtProgress.text = "??";
    }

    // Fades the whole row in from transparent over 0.5 seconds on each SetInfo.
    BQUtil.SetAlphaAllUIChildren( gameObject, 0f );
    BQUtil.CrossFadeAlphaAllUIChildren( gameObject, 1f, 0.5f, false );
  }

  public void OnClaimBtn()
  {
    if( missionInfo != null )
    {
      UIBaseScene.active.SendToServer_ReqMissionReward( strMissionCategory, missionInfo.quest_uuid );
      // Prevents a second claim. SetInfo turns the button back on for a completed next mission.
      btnClaim.interactable = false;
    }
  }

  public MissionInfo GetMissionInfo()
  {
    return missionInfo;
  }

  /// <summary>
  /// Marks the row done and plays the Completed animation, leaving the reward and button state as
  /// they are.
  /// </summary>
  public void SetToComplete()
  {
    goCompleted.SetActive( true );
    anim.SetTrigger( "Completed" );
  }

  public void SetToNextMission( MissionInfo nextMi )
  {
    nextMissionInfo = nextMi;
    anim.SetTrigger( "Refresh" );
  }

  public void OnNextMissionByAni()
  {
    if( nextMissionInfo != null )
    {
      SetInfo( strMissionCategory, nextMissionInfo );
    }
  }
}
