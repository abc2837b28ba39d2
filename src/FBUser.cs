/*
 * Holds a Facebook user's id, name and picture URL, and can request a 128 by 128 square profile
 * picture through the Graph API, turning it into a sprite when the result has a texture.
 */
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;


public class FBUser
{
    public string userId;
    public string name;
    public string profilePicUrl;
    public Sprite profilePic;

    public FBUser(string usrId)
    {
        userId = usrId;
    }

    public FBUser(string usrId, string nm)
    {
        userId = usrId;
        name = nm;
    }

    public FBUser(string usrId, string nm, string url)
    {
        userId = usrId;
        name = nm;
        profilePicUrl = url;
    }

    public void SetProfilePicture()
    {
        FB.API("/" + userId + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
    }

    private void SetProfilePictureCallback(IGraphResult result)
    {
        if (result.Texture != null)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            profilePic = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
        }
    }
}
