using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using SmartLocalization;

/// <summary>
/// The hub of the "Game" scene. It starts by doing what the lobby left in BQDataManager: make a
/// room (bMakeGameRoom), or join curGameRoomInfo as a player or, with bAsSpectator, as a
/// spectator, with the waiting pop shown until the server answers. A quick join has joined before
/// the scene changed.
/// </summary>
public class UIGameScene : UIBaseScene
{
	public Text txtRoomInfo;

	public override void Start()
	{
		base.Start();

		BQDataManager dm = BQSingleton<BQDataManager>.Instance;
		SmartFox sfs = BQSingleton<BQNetManager>.Instance.smartFox;
		if (sfs == null)
		{
			// Offline: the table plays a round with its prefab's test players.
			StartCoroutine(StartTableCrtn());
			return;
		}

		dm.IsRoomJoinError = false;
		Room room = (dm.curGameRoomInfo != null) ? sfs.GetRoomById(dm.curGameRoomInfo.room_id) : null;

		if (room != null && room.IsJoined)
		{
			SetRoomInfo();
			StartCoroutine(StartTableCrtn());
		}
		else if (dm.bMakeGameRoom)
		{
			uiWaitingPop.ActivePop(LanguageManager.Instance.GetTextValue("Network.Connecting"));
			// The blind and buy-in of the chosen type come from the room type table.
			Xl_RoomType.Data rt = dm.xlRoomType.GetData(dm.nMakeGameRoomType);
			ISFSObject param = new SFSObject();
			param.PutInt("room_type", dm.nMakeGameRoomType);
			param.PutInt("blind_amount", (rt != null) ? rt.blind : 0);
			param.PutLong("buy_in", (rt != null) ? rt.buyin : 0);
			param.PutUtfString("speed", dm.strMakeGameRoomSpeed);
			param.PutInt("max_player", dm.nMakeGameRoomMaxPlayer);
			SendExtension("make_room", param);
		}
		else if (room != null)
		{
			uiWaitingPop.ActivePop(LanguageManager.Instance.GetTextValue("Network.Connecting"));
			sfs.Send(new JoinRoomRequest(room.Id, null, null, dm.bAsSpectator));
		}
		else
		{
			// The room closed after the lobby chose it.
			OnRoomJoinError(null);
		}
	}

	public override void OnRoomJoin(BaseEvent evt)
	{
		base.OnRoomJoin(evt);
		uiWaitingPop.ClearPop();

		SetRoomInfo();
		StartCoroutine(StartTableCrtn());
	}

	// A spectator who sits down plays on: the room line says what is true now.
	public override void OnExtensionResponse(BaseEvent evt)
	{
		base.OnExtensionResponse(evt);
		if ((string)evt.Params["cmd"] == "sit_down")
			SetRoomInfo();
	}

	void SetRoomInfo()
	{
		txtRoomInfo.text = BQUtil.GetSimpleRoomInfoString(BQSingleton<BQDataManager>.Instance.curGameRoomInfo)
			+ (BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator ? " (spectator)" : "");
	}
}
