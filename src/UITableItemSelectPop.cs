/*
 * Popup for sending a table item to one seat or to every seat. SetInfo rebuilds one list item per
 * row of xlTableItem and remembers the target seat. The send buttons read the selected item id and
 * issue a "use_table_item" request, after a client-side check of the price against the player's
 * bankChip in the current room.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class UITableItemSelectPop : UIBasePop
{
	public static UITableItemSelectPop active;
	public GameObject goContents;
	public UITableItemListItem uiTableItemListItem;
	
	/// <summary>
	/// The seat passed to SetInfo is used by OnSendBtn; OnSendAllBtn sends -1 instead.
	/// </summary>
	private int nTargetSeat;
	
	
	public override void Awake()
	{
		base.Awake ();
		
		active = this;
	}
	
	public void SetInfo (int nTs)
	{
		nTargetSeat = nTs;
		// Clears the previous items so repeated SetInfo calls do not stack duplicates.
		BQUtil.RemoveAllChildren (goContents);
		
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlTableItem.data.Count; i++)
		{
			UITableItemListItem uiTmpItem = Instantiate (uiTableItemListItem);
			uiTmpItem.transform.SetParent (goContents.transform, false);
			uiTmpItem.transform.localScale = Vector3.one;
			uiTmpItem.SetInfo (BQSingleton<BQDataManager>.Instance.xlTableItem.data[i]);
		}
	}
	
	public void UnselectAllItem ()
	{
		UITableItemListItem[] uiItems = goContents.GetComponentsInChildren <UITableItemListItem>();
		if (uiItems != null && uiItems.Length > 0)
		{
			for (int i = 0; i < uiItems.Length; i++)
			{
				uiItems[i].Unselect();
			}
		}
	}
	
	/// <summary>
	/// Returns the id of the first selected item in child order, or 0 when none is selected.
	/// </summary>
	private int GetSelectedTableItemId ()
	{
		int nTableItemID = 0;
		UITableItemListItem[] uiItems = goContents.GetComponentsInChildren <UITableItemListItem>();
		if (uiItems != null && uiItems.Length > 0)
		{
			for (int i = 0; i < uiItems.Length; i++)
			{
				if (uiItems[i].IsSelected())
				{
					nTableItemID = uiItems[i].GetItemIndex();
					break;
				}
			}
		}
		
		return nTableItemID;
	}
	
	public void OnSendAllBtn ()
	{
		int nItemId = GetSelectedTableItemId();
		// Id 0 means nothing is selected, so the tap does nothing.
		if (nItemId > 0)
		{
			SendTableItem (-1, nItemId);
		}
	}

	public void OnSendBtn ()
	{
		int nItemId = GetSelectedTableItemId();
		if (nItemId > 0)
		{
			SendTableItem (nTargetSeat, nItemId);
		}
	}
	
	private void SendTableItem (int nTs, int nItemId)
	{
		// 서버 검증용 보유 금액 체크
		if (BQSingleton<BQDataManager>.Instance != null && BQSingleton<BQDataManager>.Instance.myUserInfo != null)
		{
			List<sUserSeat> userSeatLst = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
			if (userSeatLst != null)
			{
				foreach (sUserSeat userSeat in userSeatLst)
				{
					if (userSeat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
					{
						for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlTableItem.data.Count; i++)
						{
							if (BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_id == nItemId)
							{
								long lItemPrice = 0;
								// Sending to all costs the price times the number of seats.
								// Example: 4 seats and a price of 1000 need 4000 chips, while a
								// single target costs 1000.
								if (nTs == -1) lItemPrice = userSeatLst.Count * BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_price;
								else lItemPrice = BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_price;
								
								// 클라한테만 message popup이 보임
								// 그래서 서버 응답을 안기다리고 클라 체킹을 넣음
								if (UIBaseScene.active != null)
								{
									// If the balance is short, a message shows and nothing is
									// sent. When the data manager, user info or seat list is
									// missing, the check is skipped and the request goes out
									// anyway.
									if (lItemPrice > userSeat.bankChip)
									{
										UIBaseScene.active.ActiveOneBtnMessagePop (SmartLocalization.LanguageManager.Instance.GetTextValue ("TableItem.CanNotBuy"));
										return;
									}
								}
							}
						}
					}
				}
			}
		}

		ISFSObject param = new SFSObject ();
		// A target of -1 means every seat.
		param.PutInt ("target_seat", nTs);
		param.PutInt ("item_id", nItemId);
		BQSingleton<BQNetManager>.Instance.smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("use_table_item", param));
	}
	
	public void OnCloseBtn ()
	{
		ClearPop ();
	}
}
