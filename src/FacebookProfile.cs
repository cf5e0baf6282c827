/*
 * Loads a Facebook user's picture, name and friend list through three separate Graph API requests,
 * and each request's callback fills one field. The requests are asynchronous and unordered, so
 * each field stays unset until its own callback runs. The friends callback builds a child profile
 * for each returned entry and issues one more picture request per friend.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

[System.Serializable]
public class FacebookProfile
{
    public string facebookID;
    public Sprite fbProfilePic;
    public string fbProfileName;
    public List<FacebookProfile> friendProfile = new List<FacebookProfile>();


    public void GetProfileDetail()
    {
        FB.API(this.facebookID+"/picture?width="+150+"&height="+150, HttpMethod.GET, GetProfilePicCallBack);
        FB.API(this.facebookID, HttpMethod.GET, GetProfileNameCallBack);
        FB.API(this.facebookID+ "/friends", HttpMethod.GET, GetFriendsProfileCallBack);
    }

    /// <summary>
    /// Results still land in this object's fields, while facebookID keeps its old value.
    /// </summary>
    public void GetProfileDetail(string facebookID)
    {
        FB.API(facebookID + "/picture?width=" + 150 + "&height=" + 150, HttpMethod.GET, GetProfilePicCallBack);
        FB.API(facebookID, HttpMethod.GET, GetProfileNameCallBack);
        FB.API(facebookID + "/friends", HttpMethod.GET, GetFriendsProfileCallBack);
    }


    private void GetProfilePicCallBack(IGraphResult result)
    {

        // The sprite spans the texture's first 150 by 150 pixels, pivoted at its centre.
        this.fbProfilePic = Sprite.Create(result.Texture, new Rect(0, 0, 150, 150), new Vector2(0.5f, 0.5f));
    }

    private void GetProfileNameCallBack(IGraphResult result)
    {
        this.fbProfileName = result.ResultDictionary["name"].ToString();
    }

    public void GetFriendsProfileCallBack(IGraphResult result)
    {
        List<object> scoreslist = (List<object>)result.ResultDictionary["data"];
        foreach (object classData in scoreslist)
        {
            // Each entry in data is read as a dictionary holding an id and a name.
            Dictionary<string, object> _entry = (Dictionary<string, object>)classData;
            FacebookProfile fbfriendProfile = new FacebookProfile();

            fbfriendProfile.facebookID = _entry["id"].ToString();
            fbfriendProfile.fbProfileName = _entry["name"].ToString();
            FB.API(_entry["id"].ToString() + "/picture?width=" + 150 + "&height=" + 150, HttpMethod.GET, delegate (IGraphResult _result)
            {
                var picture = _result.Texture;
                fbfriendProfile.fbProfilePic = Sprite.Create(picture, new Rect(0, 0, 150, 150), new Vector2(0.5f, 0.5f));
            });
            // The friend is listed before its picture arrives, and repeated calls append to the
            // list, which is never cleared.
            friendProfile.Add(fbfriendProfile);
        }
    }
}
