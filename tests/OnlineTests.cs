/*
 * Checks the online flow of the game against the Facebook and Firebase libraries. The tests set
 * the sample account, sign in through the login screen, then read the result code and the session
 * state of both services and the database manager. Changing the account in the middle of a sign-in
 * makes each step of the chain fail in turn and produce its own code. Restart, combined with
 * deleting the saved login files, checks that a new start restores the kept sessions or ends them.
 * The lineup tests cover the star counts, stage unlocks, band lists and scrolling.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Code = LogInScreenController.lordatorLoginErrorCode;

public class OnlineTests : GameTest
{
    /// <summary>
    /// The login controller is looked up anew on each use, so it still resolves after Restart
    /// rebuilds the scene.
    /// </summary>
    LogInScreenController Login => Get<LogInScreenController>("LogIn");

    Code SignIn()
    {
        Click(() => Login.SignInWithFacebook());
        // The sign-in finishes over several frames. The loop keeps the player loop running until
        // the result leaves the Procesando state, then returns the final code.
        RunUntil(() => Login.returnResult != Code.Procesando);
        return Login.returnResult;
    }

    [Fact]
    public void SigningInWithTheSampleAccountLogsIntoBothServicesAndTakesTheProfileName()
    {
        Assert.Equal(Code.NoError, SignIn());

        Assert.True(FB.IsLoggedIn);
        Assert.Equal("uid-1001", FirebaseAuth.DefaultInstance.CurrentUser.UserId);
        Assert.Equal("uid-1001", DatabaseManager.uiInfoOfPlayer.UserID);
        Assert.Equal("Ana Demo", DatabaseManager.uiInfoOfPlayer.UserName);
        Assert.True(Database.bIsLoggedIn);
        // A successful sign-in leaves the new-user check in status 2.
        Assert.Equal(2, Database.nStatusCheckingNewUser);
    }

    [Fact]
    public void EachFailingStepOfTheSignInEndsWithItsOwnCode()
    {
        // With no account set, the first step fails, so the sign-in ends with the Facebook error
        // code.
        FB.SetAccount(null, null);
        Assert.Equal(Code.FacebookLoginError, SignIn());

        FB.SetAccount("Ana Demo", "1001");
        // PlayerLoop.Call starts the sign-in, and the account is switched before RunUntil lets any
        // frame run. The database step then sees a different account, fails with DBLoginError and
        // leaves neither service signed in.
        PlayerLoop.Call(() => Login.SignInWithFacebook());
        FB.SetAccount("Otra Persona", "2002");
        RunUntil(() => Login.returnResult != Code.Procesando);
        Assert.Equal(Code.DBLoginError, Login.returnResult);
        Assert.False(FB.IsLoggedIn);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);

        FB.SetAccount("Ana Demo", "1001");
        PlayerLoop.Call(() => Login.SignInWithFacebook());
        // This time exactly one frame runs before the account is cleared. The login steps have
        // already passed by then, so the failure lands in the data step as DataError.
        Run(PlayerLoop.FrameTime);
        FB.SetAccount(null, null);
        RunUntil(() => Login.returnResult != Code.Procesando);
        Assert.Equal(Code.DataError, Login.returnResult);

        // The picture server no longer knows the account when the download reaches it.
        FB.SetAccount("Ana Demo", "1001");
        FBManager fb = BaseManager<FBManager>.GetInstance();
        // The account is switched in the same call that starts the data collection. When the
        // picture download arrives, the status becomes -1 rather than a success value.
        PlayerLoop.Call(() => { fb.GetUserDataFromFB(); FB.SetAccount("Otra Persona", "2002"); });
        RunUntil(() => fb.nStatusDataCollection != 0);
        Assert.Equal(-1, fb.nStatusDataCollection);
    }

    [Fact]
    public void ANewStartWithTheSessionsKeptFindsTheUserAndLoadsNewsAndLineup()
    {
        Assert.Equal(Code.NoError, SignIn());
        // The name is overwritten here so that the assertion after Restart can prove the name was
        // read again from the profile, not carried over in memory.
        DatabaseManager.uiInfoOfPlayer.UserName = "stale";

        Restart();
        RunUntil(() => Database.bIsLoggedIn && !Database.LoadingData);

        Assert.Equal(1, BaseManager<FBManager>.GetInstance().nStatusOfLogIn);
        Assert.Equal("Ana Demo", DatabaseManager.uiInfoOfPlayer.UserName);
        Assert.Equal(2, Database.NewsList.Count);
        // Each lineup stage has a number of stars needed to know it: 0, 3 and 6 for the three
        // stages, in database order.
        Assert.Equal(new[] { 0, 3, 6 }, Database.LineUpList.Select(l => l.nStartsToKnow));
    }

    [Fact]
    public void ANewStartWithoutAFacebookLoginSignsTheFirebaseUserOut()
    {
        Assert.Equal(Code.NoError, SignIn());
        // Only the Facebook login file is deleted. On the next start the Firebase user is signed
        // out as well, and its saved file is removed.
        File.Delete(Path.Combine(SaveFolder, "FacebookLogin.txt"));

        Restart();
        Run(0.5f);

        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.False(File.Exists(Path.Combine(SaveFolder, "FirebaseUser.txt")));
        Assert.False(Database.bIsLoggedIn);
        Assert.Equal(0, BaseManager<FBManager>.GetInstance().nStatusOfLogIn);
    }

    [Fact]
    public void NewsLoadAfterSignInAndAMissingDatabaseLogsTheFailure()
    {
        Click(() =>
        {
            FB.LogInWithReadPermissions();
            // The token from the Facebook login is handed straight to the database sign-in, and
            // the news arrives during that same click.
            Database.LogInWithFBProvider(BaseManager<FBManager>.GetInstance().FacebookToken);
        });
        Assert.Equal(new[] { "Boletos a la venta este viernes", "Nuevo nivel disponible en el mapa" }, Database.NewsList);

        // Pointing the database at a file that does not exist makes LoadNews leave the list empty
        // and write the fatal error line to the log.
        FirebaseDatabase.JsonFile = Path.Combine(SaveFolder, "missing.json");
        Click(() => Database.LoadNews());
        Assert.Empty(Database.NewsList);
        Assert.Contains("FATAL ERROR: NEWS COULD NOT BE LOADED!", Log.ToString());
    }

    [Fact]
    public void LoggingOutEndsBothSessions()
    {
        Assert.Equal(Code.NoError, SignIn());

        Click(() => { BaseManager<FBManager>.GetInstance().LogOut(); Database.LogOut(); });

        Assert.False(FB.IsLoggedIn);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.False(Database.bIsLoggedIn);
    }

    [Fact]
    public void WithoutLoginTheLineupAsksAndCancelReturnsToTheMenu()
    {
        Click(() => UI.ShowLineup());
        Assert.True(Active("Notification"));
        Assert.True(Active("NotificationAccept") && Active("NotificationCancel"));
        // Without a login, opening the lineup shows the notification with accept and cancel
        // buttons, plus the Drag object. Cancel hides the Drag object again.
        Assert.True(Active("Drag"));

        Click(() => UI.lineupScreen.NotificationWindowCancel());
        Assert.True(Active("MainMenu"));
        Assert.False(Active("Lineup"));
        Assert.False(Active("Drag"));
    }

    [Fact]
    public void TheLineupCountsStarsUnlocksStagesListsAndScrollsTheirBands()
    {
        GameLevel first = Asset(1), second = Asset(2);
        // Level 1 has all three stars and level 2 has one, so 4 achievements in total, 2 of them
        // earth stars and 1 spirit star. With the requirements 0, 3 and 6, the 4 stars unlock
        // stage 2 and leave stage 3 locked.
        first.Star_Earth = first.Star_Spirit = first.Star_Wisdom = true;
        first.SaveData(Application.persistentDataPath);
        second.Star_Earth = true;
        second.SaveData(Application.persistentDataPath);
        LineupController lineup = UI.lineupScreen;

        Click(() => UI.ShowLineup());
        Click(() => lineup.NotificationWindowAccept());
        // Accepting the notification starts a sign-in. The test waits until stage 2 shows as
        // unlocked, then lets 0.2 s more pass before it reads the totals.
        RunUntil(() => Active("Stage2Unlocked"));
        Run(0.2f);

        Assert.Equal("4", Get<Text>("TotalLogros").text);
        Assert.Equal("2", Get<Text>("TotalTierra").text);
        Assert.Equal("1", Get<Text>("TotalEspiritu").text);
        Assert.True(Active("Stage3Locked"));
        Assert.Equal("Escenario Luna", Get<Text>("Stage1Name").text);
        Assert.Equal("Escenario Sol REQUIERE 3 LOGROS", Get<Text>("Stage2Requirement").text);
        Assert.False(Active("Notification"));

        Click(() => Get<LineupBotonEscenario>("Stage1").PerformAction());
        Transform container = lineup.LineupObjectContainer;
        Assert.Equal(7, container.childCount);
        Assert.Equal("Los Faroles", container.GetChild(6).GetComponent<LineupObjectController>().NombreGrupo.text);
        Assert.True(Active("Stage1Selected"));
        Click(() => Get<LineupBotonEscenario>("Stage3").PerformAction());
        // Stage 3 is locked, so pressing it leaves stage 1 selected.
        Assert.True(Active("Stage1Selected"));

        var rect = (RectTransform)container;
        Click(() => lineup.ScrollDown());
        // One ScrollDown moves the band list up by 320 units within 0.3 s.
        Run(0.3f);
        Assert.Equal(320f, rect.anchoredPosition.y);
        // Holding the gamepad's down direction for 0.4 s brings the list's y position back to 0.
        InputManager.ActiveDevice.Press(InputControlType.DPadDown);
        Run(0.4f);
        InputManager.ActiveDevice.Release(InputControlType.DPadDown);
        Assert.Equal(0f, rect.anchoredPosition.y);

        Click(() => lineup.MuteAudio());
        Assert.True(Active("LineupSoundOff"));
        Click(() => lineup.ScrollDown());
        // ReturnToMap is called right after ScrollDown, without running a frame, so the lineup
        // closes in the middle of a scroll. The last block checks that the next visit can scroll
        // the full 320 again.
        Click(() => lineup.ReturnToMap());
        Assert.True(Active("Map"));
        Assert.False(Active("Lineup"));

        // Closed mid-scroll, the lineup scrolls again on the next visit.
        Click(() => UI.ShowLineup());
        Click(() => Get<LineupBotonEscenario>("Stage1").PerformAction());
        Click(() => lineup.ScrollDown());
        Run(0.3f);
        Assert.Equal(320f, rect.anchoredPosition.y);
    }

    [Fact]
    public void ALineupNotYetPublishedShowsItsNotice()
    {
        string file = Path.Combine(SaveFolder, "database.json");
        // The database copy sets LineUpStatus to 0. This makes the lineup count as not yet
        // published, so it shows the notice text and loads no stages.
        File.WriteAllText(file, File.ReadAllText(FirebaseDatabase.JsonFile).Replace("\"LineUpStatus\": 1", "\"LineUpStatus\": 0"));
        FirebaseDatabase.JsonFile = file;
        Assert.Equal(Code.NoError, SignIn());

        Click(() => UI.ShowLineup());
        RunUntil(() => Active("Notification"));

        Assert.StartsWith("La información sobre el Lineup", Get<Text>("NotificationText").text);
        Assert.Empty(Database.LineUpList);
        Click(() => UI.lineupScreen.ReturnToMenu());
        Assert.True(Active("MainMenu"));
    }
}
