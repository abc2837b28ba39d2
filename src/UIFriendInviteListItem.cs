/*
 * One row of the invite list. It holds a Facebook user, shows the name and a portrait, fades its
 * children in, and exposes its check toggle to the list that selects, reads and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class UIFriendInviteListItem : MonoBehaviour {
	private FBUser fbUser;
	public Image imgPortrait;
	public Text txtName;
	public Toggle tglCheck;

	public void SetInfo (FBUser fbUsr)
	{
		fbUser = fbUsr;
		BQSingleton<BQDataManager>.Instance.SetPortraitImage (fbUser, imgPortrait);
		txtName.text = fbUser.name;
		StartCoroutine (SetProfilePicture ());
		// The children are made fully transparent here and then faded back in.
		BQUtil.SetAlphaAllUIChildren (gameObject, 0f);
		BQUtil.CrossFadeAlphaAllUIChildren (gameObject, 1f, 0.5f, false);
	}

	public string GetId ()
	{
		// A row with no user returns an empty id, which GetInviteTargets skips.
		string id = string.Empty;
		if (fbUser != null) {
			id = fbUser.userId;
		}
		return id;
	}

	public string GetName ()
	{
		string name = string.Empty;
		if (fbUser != null) {
			name = fbUser.name;
		}
		return name;
	}

	private IEnumerator SetProfilePicture ()
	{
		// Without a URL, or when the download fails, the portrait set by SetInfo stays in place.
		if (fbUser == null || string.IsNullOrEmpty (fbUser.profilePicUrl)) {
			yield break;
		}

		WWW www = new WWW (fbUser.profilePicUrl);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Texture2D texture = www.texture;
			// The zero vector puts the sprite's pivot at its bottom-left corner.
			imgPortrait.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 ());
		}
		www.Dispose ();
	}

	public void Select ()
	{
		tglCheck.isOn = true;
	}

	public void Unselect ()
	{
		tglCheck.isOn = false;
	}
}
