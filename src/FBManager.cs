/*
 * Initializes the Facebook SDK, handles Facebook login, and fetches the player's name and profile
 * picture, reporting progress through two public integer status fields that callers poll. Once the
 * SDK is ready, an existing Facebook session refreshes its token and asks DatabaseManager to check
 * the Firebase user against the database, while no session signs Firebase out. GetUserDataFromFB
 * chains a profile request, a picture request and a picture download, writing the name into
 * DatabaseManager.uiInfoOfPlayer along the way.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FBManager : BaseManager<FBManager>
{
    /// <summary>
    /// 0 when logged out or not yet known, 1 after a successful login, -1 after an error, a
    /// cancellation or a result with no session.
    /// </summary>
    public int nStatusOfLogIn;
    /// <summary>
    /// 0 while pending, -2 if the name request fails, -1 if the picture request or download fails,
    /// 1 once the picture download succeeds.
    /// </summary>
    public int nStatusDataCollection;

    public override void Begin()
    {
        base.Begin();
        Debug.Log("Initializing Facebook...");
        // ActivateApp runs once the SDK is ready, either here or from InitCallback after Init
        // completes.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }

    }

    void InitCallback()
    { 
        if (FB.IsInitialized)
        {
            Debug.Log("Facebook correctly initialized...");
            FB.ActivateApp();
            /* Facebook -> Firebase*/
            
            if(BaseManager<FBManager>.GetInstance().IsUserLoggedIn)
            {
                BaseManager<FBManager>.GetInstance().nStatusOfLogIn = 1;
                BaseManager<FBManager>.GetInstance().RefreshTokenFacebook();
                Debug.Log("El usuario de FB ya esta en LogIn");
                // Verification checks the existing Firebase user against the database rather than
                // signing in again with the Facebook token.
                BaseManager<DatabaseManager>.GetInstance().CallAuthStateVeification();
  
            }
            else
            {
                BaseManager<FBManager>.GetInstance().nStatusOfLogIn = 0;
                Debug.Log("No hay nadie en LogIn");
                BaseManager<DatabaseManager>.GetInstance().LogOut();
            }
            
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    public void RefreshTokenFacebook()
    {
        FB.Mobile.RefreshCurrentAccessToken();
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    public void LoginWithFacebookPermissions(List<string> _permissions)
    {
        FB.LogInWithReadPermissions(_permissions, LoginCallBack);
    }

    public bool IsUserLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public string FacebookToken
    {
        // Reads the current access token directly, so it needs an active Facebook session.
        get { return AccessToken.CurrentAccessToken.TokenString; }
    }

    void LoginCallBack(IResult result)
    {
        // An error or cancellation gives -1 before the session is checked; a clean result still
        // gives -1 if no session exists.
        if (result.Error != null || result.Cancelled)
        {
            this.nStatusOfLogIn = -1;
            Debug.Log(result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            this.nStatusOfLogIn = 1;
        }
        else
        {
            this.nStatusOfLogIn = -1;
        }
    }

    public void LogOut()
    {   
        // The status is reset before the SDK logout, so pollers see 0 right away.
        nStatusOfLogIn = 0;
        FB.LogOut();
    }

    public void GetUserDataFromFB()
    {
        nStatusDataCollection = 0;
        FB.API("me?fields=name,email,picture&redirect=false", Facebook.Unity.HttpMethod.GET, delegate (IGraphResult result)
         {
             if (result.Cancelled || result.Error != null)
             {
                 nStatusDataCollection = -2;
                 Debug.Log("Error recolectando datos FB");
             }
             else
             {
                // The name is stored before the picture request, so it is kept even when the
                // picture step fails.
                DatabaseManager.uiInfoOfPlayer.UserName = result.ResultDictionary["name"].ToString();        
                string QueryString = "/me/picture?g" + "&width=" + "264" + "&height=" + "264" + "&redirect=false";
 
                FB.API(QueryString, HttpMethod.GET, delegate (IGraphResult graphResult)
                 {
                     if (graphResult.Cancelled || graphResult.Error != null)
                     {
                         nStatusDataCollection = -1;
                         Debug.Log("Error recolectando foto de FB");
                     }
                     else
                     {
                        // With redirect=false the response holds a data object whose url field
                        // gives the picture address.
                        var resultData = graphResult.ResultDictionary["data"] as Dictionary<string, object>;
                        var profilePicUrl = resultData["url"].ToString();

                        StartCoroutine(GetProfilePic(profilePicUrl));
                     }

                 });
            }
          });
    }

    IEnumerator GetProfilePic(string url)
    {
        // The coroutine waits for the download to finish; only here can nStatusDataCollection
        // become 1.
        WWW www = new WWW(url);
        yield return www;
        // The texture is not stored anywhere; a download error counts as a picture error.
        Texture2D texture_pic = www.texture;
        nStatusDataCollection = string.IsNullOrEmpty(www.error) ? 1 : -1;
        www.Dispose();
    }


}//FBManager Class
