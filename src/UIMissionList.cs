/*
 * Fills a list with one UIMissionListItem per mission of a category and passes completion and
 * next-mission updates to the matching item. SetInfo stores the category and starts a coroutine
 * that clears the old items and adds one per frame; bListing keeps two listings from running at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionList : MonoBehaviour
{
  public GameObject goMissionList;
  public UIMissionListItem uiMissionListItem;
  private string strMissionCategory;
  private bool bListing;

  /// <summary>
  /// Deactivation stops a listing partway through, so the flag is reset here or later listings
  /// would be refused, and the partial list is removed.
  /// </summary>
  private void OnDisable()
  {
    bListing = false;
    BQUtil.RemoveAllChildren( goMissionList );
  }

  public void SetInfo( string mc )
  {   
    strMissionCategory = mc;

    StartCoroutine( _SetInfo() );
  }

  private IEnumerator _SetInfo()
  {
    BQPlugin.ShowProgress( true, string.Empty );
    yield return null;

    // Not waited on, so the progress indicator is hidden as soon as listing starts, not when it
    // ends.
    StartCoroutine( UpdateMissionListbox() );

    BQPlugin.ShowProgress( false, string.Empty );
  }

  private IEnumerator UpdateMissionListbox()
  {
    if( bListing ){ yield break; }

    bListing = true;

    List<MissionInfo> missionList = null;
    switch( strMissionCategory )
    {
      case "play":
        missionList = BQSingleton<BQDataManager>.Instance.missionPlayList;
        break;
      case "money":
        missionList = BQSingleton<BQDataManager>.Instance.missionMoneyList;
        break;
      case "social":
        missionList = BQSingleton<BQDataManager>.Instance.missionSocialList;
        break;
      case "other":
        missionList = BQSingleton<BQDataManager>.Instance.missionOthersList;
        break;
      default:
        break;
    }

    BQUtil.RemoveAllChildren( goMissionList );
    for( int i=0; i<missionList.Count; i++ )
    {
      UIMissionListItem item = Instantiate<UIMissionListItem>( uiMissionListItem );
      item.transform.SetParent( goMissionList.transform, false );
      item.transform.localScale = Vector3.one;
      item.SetInfo( strMissionCategory, missionList[i] );

      // Adds one item per frame, so a long list appears over several frames.
      yield return null;
    }

    bListing = false;
  }

  /// <summary>
  /// Updates only the first item whose mission id matches; if none matches, the list is left
  /// unchanged.
  /// </summary>
  public void SetMissionItemToComplete( int nMissionId )
  {
    UIMissionListItem[] uiMissionListItems = goMissionList.GetComponentsInChildren<UIMissionListItem>();
    if( uiMissionListItems != null && uiMissionListItems.Length > 0 )
    {
      for( int i=0; i<uiMissionListItems.Length; i++ )
      {
        if( uiMissionListItems[i].GetMissionInfo() != null && uiMissionListItems[i].GetMissionInfo().quest_id == nMissionId )
        {
          uiMissionListItems[i].SetToComplete();
          break;
        }
      }
    }
  }

  public void SetMissionItemToNextMission( int nMissionId, MissionInfo nextMissionInfo )
  {
    UIMissionListItem[] uiMissionListItems = goMissionList.GetComponentsInChildren<UIMissionListItem>();
    if( uiMissionListItems != null && uiMissionListItems.Length > 0 )
    {
      for( int i=0; i<uiMissionListItems.Length; i++ )
      {
        if( uiMissionListItems[i].GetMissionInfo() != null && uiMissionListItems[i].GetMissionInfo().quest_id == nMissionId )
        {
          uiMissionListItems[i].SetToNextMission( nextMissionInfo );
          break;
        }
      }
    }
  }
}
