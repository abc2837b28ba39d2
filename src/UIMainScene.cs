using UnityEngine;

public class UIMainScene : UIBaseScene
{
	public override void Start()
	{
		base.Start();
		// Needs UIMainLobbyView.Awake to have set active before this Start runs.
		UIMainLobbyView.active.SetCurView();
	}
}
