/*
 * Connects to Firebase Authentication and Realtime Database, tracks whether the player is signed
 * in, and loads news, stage names and a lineup into public lists that other code reads. A sign-in,
 * whether reported by the auth state event or confirmed by CallAuthStateVeification against the
 * UsersData node, starts LoadNews and LoadLineUp. Asynchronous work reports through public integer
 * status fields and the LoadingData flag, which callers poll, rather than through return values.
 * The static uiInfoOfPlayer holds the player's ID and name and is filled in both by this class and
 * by FBManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity;
using Firebase.Unity.Editor;
using UnityEngine.Networking;

public class DatabaseManager : BaseManager<DatabaseManager>
{
    Firebase.Auth.FirebaseAuth auth;
    /// <summary>
    /// Last user seen by AuthStateChanged; comparing it with auth.CurrentUser tells a sign-in from
    /// a sign-out or a repeated event.
    /// </summary>
    Firebase.Auth.FirebaseUser user;
    Firebase.Database.DatabaseReference Root_reference;
    public DataSnapshot VRExperiences;
    public DataSnapshot ARExperiences;
    public List<string> NewsList;
    public List<LineUpAppearence> LineUpList;
    public List<string> Escenarios;
    /// <summary>
    /// True while LoadLineUp runs; cleared by any failed read, by a lineup status of zero or less,
    /// or after the LineUp entries are added.
    /// </summary>
    public bool LoadingData;
    public static UserInfo uiInfoOfPlayer;

    /// <summary>
    /// Result of LogInWithFBProvider: 0 while the sign-in runs, 1 on success, -1 when it is
    /// cancelled or fails.
    /// </summary>
    public int nStatusLogInWithFB = 0;
    /// <summary>
    /// Result of IsUserNew: 0 while the request runs, 1 when the server answers exactly NewUser, 2
    /// for any other answer.
    /// </summary>
    public int nStatusCheckingNewUser = 0;

    public bool bIsLoggedIn = false;

    private const long maxAllowedSize = 3145728L;
    private bool bShouldCompare;
    private bool bDirtyImageData;
    private byte[] fileContents;

    public override void Begin()
    {
        base.Begin();
        bIsLoggedIn = false;
        Debug.Log("Starting connection with Firebase...");
        // The URL is set on the default app before the root reference is taken from it.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://project-placeholder.firebaseio.com/");
        Debug.Log("Connection established, obtaining references...");
        Root_reference = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference;
        auth = FirebaseAuth.DefaultInstance;
        // Subscribing here routes each auth state change through AuthStateChanged, which sets
        // bIsLoggedIn and starts the data loads.
        auth.StateChanged += AuthStateChanged;
        // The lists are created here, so LoadNews and LoadLineUp can only run after Begin.
        NewsList = new List<string>();
        Escenarios = new List<string>();
        LineUpList = new List<LineUpAppearence>();
    }

    public void IsUserNew()
    {
        // Reset to pending before the coroutine starts, so a poller never sees the previous
        // result.
        nStatusCheckingNewUser = 0;
        StartCoroutine(IsUserNewCallBack());
    }

    IEnumerator IsUserNewCallBack()
    {
        string MainURL = "https://us-central1-project-placeholder.cloudfunctions.net/GetUserInfo?";
        string GetDataToProcces = "UserID=";
        // The ID is appended unescaped while the name is escaped, with a null name sent as an
        // empty value; ID abc and name Ana Ruiz give UserID=abc&UserName=Ana%20Ruiz.
        GetDataToProcces += (DatabaseManager.uiInfoOfPlayer.UserID + "&");
        GetDataToProcces += ("UserName=" + System.Uri.EscapeDataString(DatabaseManager.uiInfoOfPlayer.UserName ?? string.Empty));
        Debug.Log("Calling Server IsNewUser function");

        UnityWebRequest newUserRequest = new UnityWebRequest(MainURL + GetDataToProcces);
        DownloadHandlerBuffer dh_Result = new DownloadHandlerBuffer();
        newUserRequest.downloadHandler = dh_Result;
        newUserRequest.method = UnityWebRequest.kHttpVerbGET;
        yield return newUserRequest.SendWebRequest();
        Debug.Log("Finished calling UserIsNew");
        // The text is read before Dispose releases the request; a failed request leaves text that
        // is not NewUser, so it ends in status 2.
        string newUserAnswer = dh_Result.text;
        newUserRequest.Dispose();
        Debug.Log(newUserAnswer);
        // The match is exact and case-sensitive: NewUser gives 1, while newuser or NewUser with a
        // trailing newline gives 2.
        if (string.Compare("NewUser", newUserAnswer) == 0)
        {
            Debug.Log("This user is new and haven't registered completely");
            nStatusCheckingNewUser = 1;
        }
        else
        {
            nStatusCheckingNewUser = 2;
        }
    }

    public void CallAuthStateVeification()
    {
        // Reads the whole UsersData node and counts the player as logged in only when the current
        // Firebase user's ID is one of its keys; with no current user or a failed read, no field
        // changes.
        FirebaseDatabase.DefaultInstance
              .GetReference("UsersData")
              .GetValueAsync().ContinueWith(task => {
                  if (task.IsFaulted)
                  {
                  }
                  else if (task.IsCompleted)
                  {
                      Firebase.Database.DataSnapshot snapshot = task.Result;
                      if (auth.CurrentUser != null)
                      {
                          Debug.Log("Usuario actual: " + auth.CurrentUser.UserId);
                          if (snapshot.HasChild(auth.CurrentUser.UserId)){
                                // Si tiene a este usuario
                                uiInfoOfPlayer.UserName =snapshot.Child(auth.CurrentUser.UserId).Child("UserName").GetValue(false).ToString();
                                uiInfoOfPlayer.UserID = auth.CurrentUser.UserId;
                                bIsLoggedIn = true;
                                // Loads start only after bIsLoggedIn is set, the same order
                                // AuthStateChanged uses on sign-in.
                                LoadNews();
                                LoadLineUp();
                          }
                          else
                          {
                                // Si no tiene a este usuario
                                bIsLoggedIn = false;
                          }
                      }
                  }
              });
    }

    public void LogInWithFBProvider(string FBToken)
    {
        // Pending until the Firebase sign-in with the Facebook token finishes.
        nStatusLogInWithFB = 0;
        Credential credential = FacebookAuthProvider.GetCredential(FBToken);
        auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            // A failed Firebase sign-in also signs out of Facebook, so both sides end up logged
            // out together.
            if (task.IsCanceled || task.IsFaulted)
            {
                BaseManager<FBManager>.GetInstance().LogOut();
                nStatusLogInWithFB = -1;
                return;
            }
            FirebaseUser newUser = task.Result;
            // Only the ID is stored here; bIsLoggedIn and the data loads come from
            // AuthStateChanged when Firebase reports the new user.
            DatabaseManager.uiInfoOfPlayer.UserID = newUser.UserId;

                    nStatusLogInWithFB = 1;
                

        });
    }

    // Track state changes of the auth object.
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        Debug.Log("AuthStateChanged enter");
        // Repeated events for the same user are ignored by comparing with the cached user.
        if (auth.CurrentUser != user)
        {
            if (user != null)
            {
                Debug.Log("Usuario: " + user.Email);
            }
            if (auth.CurrentUser != null)
            {
                Debug.Log("Usuario actual: " + auth.CurrentUser.Email);
            }
            // signedIn is true whenever a non-null user differs from the cached one, so switching
            // straight from user A to user B counts as a sign-in and skips the signed-out branch,
            // while going from A to null is a sign-out.
            bool signedIn = user != auth.CurrentUser && auth.CurrentUser != null;
            Debug.Log("El estado de sign-in es: " + signedIn);
            if (!signedIn && user != null)
            {
                Debug.Log("Signed out " + user.UserId);
                bIsLoggedIn = false;
            }
            // The cache is updated before the sign-in work, so the next event compares against
            // this user.
            user = auth.CurrentUser;
            if (signedIn)
            {
                Debug.Log("Signed in with ID: " + user.UserId);
                uiInfoOfPlayer.UserID = user.UserId;
                bIsLoggedIn = true;
                LoadNews();
                LoadLineUp();

            }
        }
    }

    public void LogOut()
    {
        // Signing out raises the auth state event, where a previously cached user leads to
        // bIsLoggedIn being cleared.
        auth.SignOut();
    }

    // Data Manipulation Sections
    public void LoadNews()
    {
        // The list is emptied at once, so while the read is pending or after it fails readers see
        // no news.
        NewsList.Clear();
        FirebaseDatabase.DefaultInstance
              .GetReference("Noticias")
              .GetValueAsync().ContinueWith(task => {
                  if (task.IsFaulted)
                  {
                      Debug.LogError("FATAL ERROR: NEWS COULD NOT BE LOADED!");
                  }
                  else if (task.IsCompleted)
                  {
                      DataSnapshot snapshot = task.Result;
                      // Each child's value is turned into a string and appended in snapshot order;
                      // an empty Noticias node leaves the list empty.
                      foreach(DataSnapshot child in snapshot.Children)
                      {
                          string SomeNews =child.GetValue(false).ToString();
                          NewsList.Add(SomeNews);
                      }
                      for(int i=0;i<NewsList.Count;i++)
                      {
                          Debug.Log("Noticia #" + i + " :" + NewsList[i] );
                      }
                  }
              });
    }

    public void LoadLineUp()
    {
        LoadingData = true;
        Escenarios.Clear();
        LineUpList.Clear();
        // The Escenarios and LineUpStatus reads run independently; a failed Escenarios read also
        // clears LoadingData, which skips the LineUp read if it happens before the status check
        // below.
        FirebaseDatabase.DefaultInstance
              .GetReference("Escenarios")
              .GetValueAsync().ContinueWith(task1 => {
                  if (task1.IsFaulted)
                  {
                      Debug.LogError("FATAL ERROR: Escenarios COULD NOT BE LOADED!");
                      LoadingData = false;
                  }
                  else if (task1.IsCompleted)
                  {
                      DataSnapshot snapshot = task1.Result;
                      // A fresh list replaces the one cleared above, and each child's value is
                      // added as a string.
                      Escenarios = new List<string>();
                      foreach (DataSnapshot child in snapshot.Children)
                      {
                          Escenarios.Add(child.GetValue(false).ToString());

                      }
                  }
              });
        FirebaseDatabase.DefaultInstance
              .GetReference("LineUpStatus")
              .GetValueAsync().ContinueWith(task0 => {
                  if (task0.IsFaulted)
                  {
                      Debug.LogError("Fatal Error, lineup was not loaded");
                      LoadingData = false;
                  }
                  else if (task0.IsCompleted)
                  {
                      DataSnapshot snapshot = task0.Result;
                      int nLineupStatus = -1;
                      // A value that does not parse leaves nLineupStatus at 0, since TryParse
                      // writes 0 on failure; 3 goes on to the LineUp read, while 0, -1 or text
                      // stops it.
                      int.TryParse(snapshot.GetValue(false).ToString(), out nLineupStatus);
                      if (nLineupStatus <= 0)
                      {
                          Debug.LogError(">>> LA INFORMACION DE LINEUP AUN NO ESTA DISPONIBLE");
                          LoadingData = false;
                      }
                  }

                  // The LineUp node is read only when the status check left LoadingData set.
                  if (LoadingData)
                  {
                      FirebaseDatabase.DefaultInstance
                                                .GetReference("LineUp")
                                                .GetValueAsync().ContinueWith(task => {
                                                    if (task.IsFaulted)
                                                    {
                                                Debug.LogError("FATAL ERROR: LINEUP COULD NOT BE LOADED!");
                                                        LoadingData = false;
                                                    }
                                                    else if (task.IsCompleted)
                                                    {
                                                        DataSnapshot snapshot = task.Result;
                                                foreach (DataSnapshot child in snapshot.Children)
                                                        {
                                                            LineUpAppearence tmpLineUpAp = new LineUpAppearence();
                                                            // Each child key is parsed into nStartsToKnow and
                                                            // its value becomes the artist name; key 5 with
                                                            // value X gives (5, X), and a non-numeric key gives
                                                            // 0.
                                                            int.TryParse(child.Key, out tmpLineUpAp.nStartsToKnow);
                                                            tmpLineUpAp.ArtistName = child.GetValue(false).ToString();
                                                            LineUpList.Add(tmpLineUpAp);
                                                        }
                                                        for (int i = 0; i < LineUpList.Count; i++)
                                                        {
                                                            Debug.Log(LineUpList[i].nStartsToKnow+" "+LineUpList[i].ArtistName);
                                                        }
                                                // No estamos cargando data, por lo tanto dejamos de intentar cargar informacion
                                                LoadingData = false;
                                                    }
                                                });
                  }


                  
              });

        
    }

}

/// <summary>
/// One lineup entry pairing an artist name with the number parsed from its LineUp key; it starts
/// with an empty name and 0.
/// </summary>
public class LineUpAppearence
{
    public string ArtistName;
    public int nStartsToKnow;
    public LineUpAppearence()
    {
        ArtistName = string.Empty;
        nStartsToKnow = 0;
    }
}
