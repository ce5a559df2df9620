/*
 * Drives a chained Facebook-then-Firebase sign-in as a coroutine and records the outcome in
 * returnResult. SignInWithFacebook requests Facebook login and starts CheckingStatusLogin, which
 * polls integer status fields on the FBManager and DatabaseManager singletons, treating 0 as still
 * pending and 1 as success. Each stage starts only after the previous one reports success:
 * Facebook login, Firebase login with the Facebook token, Facebook profile fetch, then the
 * new-user check. Callers read returnResult, which stays Procesando until the coroutine has set a
 * final code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogInScreenController : MonoBehaviour
{
    Coroutine coroutineStatusRef;
    public PopupScreenController popupScreenController;

    /// <summary>
    /// Outcome codes written to returnResult; Procesando is the in-progress value and NoError
    /// covers both new and returning users.
    /// </summary>
    public enum lordatorLoginErrorCode
    {
        Procesando = 0,
        FacebookLoginError,
        DBLoginError,
        DataError,
        NoError

    }

    public lordatorLoginErrorCode returnResult;

    public void SignInWithFacebook()
    {
        // Reset first so that a caller polling returnResult does not see the result of an earlier
        // attempt while this one runs.
        returnResult = lordatorLoginErrorCode.Procesando;
        List<string> pedirPermisosListaAR = new List<string>() { "public_profile", "email" };
        BaseManager<FBManager>.GetInstance().LoginWithFacebookPermissions(pedirPermisosListaAR);
        coroutineStatusRef = StartCoroutine(CheckingStatusLogin());
    }

    IEnumerator CheckingStatusLogin()
    {
        DebugInDebugging("Waiting answer...");
        // WaitUntil re-checks the predicate every frame with no timeout, so the coroutine waits
        // for as long as the status stays 0; any non-zero value other than 1 is treated as a
        // Facebook login failure.
        yield return new WaitUntil(() => BaseManager<FBManager>.GetInstance().nStatusOfLogIn != 0);

        if(BaseManager<FBManager>.GetInstance().nStatusOfLogIn == 1)
        {
            //Facebook Login Successful
            //Do Login Firebase
            DebugInDebugging("Starting process of LogIn Firebase");
            BaseManager<DatabaseManager>.GetInstance().LogInWithFBProvider(BaseManager<FBManager>.GetInstance().FacebookToken);
            yield return new WaitUntil(() => BaseManager<DatabaseManager>.GetInstance().nStatusLogInWithFB != 0);

            if (BaseManager<DatabaseManager>.GetInstance().nStatusLogInWithFB == 1)
            {
                DebugInDebugging("Passing onto getting User data from Facebook...");
                BaseManager<FBManager>.GetInstance().GetUserDataFromFB();
                yield return new WaitUntil(() => BaseManager<FBManager>.GetInstance().nStatusDataCollection != 0);
                // Logged as soon as the status is non-zero, before the switch decides whether
                // collection actually succeeded.
                DebugInDebugging("Data collected correctly...");
                switch(BaseManager<FBManager>.GetInstance().nStatusDataCollection)
                {
                    case 1:
                        DebugInDebugging("Checking if this user is new...");
                        BaseManager<DatabaseManager>.GetInstance().IsUserNew();
                        yield return new WaitUntil(() => BaseManager<DatabaseManager>.GetInstance().nStatusCheckingNewUser != 0);
                        DebugInDebugging("Checking finished, processing results...");
                        // Status 1 means a new user and 2 an already registered one; both finish
                        // as NoError, and any other non-zero value becomes DataError.
                        if (BaseManager<DatabaseManager>.GetInstance().nStatusCheckingNewUser == 1)
                        {
                            DebugInDebugging("Everything went smooth and also, this is a new user");
                            returnResult = lordatorLoginErrorCode.NoError;
                        }
                        else if(BaseManager<DatabaseManager>.GetInstance().nStatusCheckingNewUser == 2)
                        {
                            returnResult = lordatorLoginErrorCode.NoError;
                            DebugInDebugging("Es un usuario ya registrado");
                        }
                    else
                    {
                        returnResult = lordatorLoginErrorCode.DataError;
                        DebugInDebugging($"An error occurred, couldn't upload picture to FIREBASE");
                    }
                        break;
                    case -1:
                        returnResult = lordatorLoginErrorCode.DataError;
                        DebugInDebugging($"An error occurred, couldn't fetch the profile image");
                        break;
                    case -2:
                        DebugInDebugging($"An error occurred, couldn't fetch any information from Facebook");
                        returnResult = lordatorLoginErrorCode.DataError;
                        break;
                    default:
                        returnResult = lordatorLoginErrorCode.DataError;
                        // Any data-collection status other than 1, -1 or -2 also ends as
                        // DataError.
                        DebugInDebugging($"You shouln't be here, your code is: {BaseManager<FBManager>.GetInstance().nStatusDataCollection}");
                        break;
                }
            }
            else
            {
                returnResult = lordatorLoginErrorCode.DBLoginError;
                DebugInDebugging($"An error occurred, couldn't log in with facebook to firebase");
            }
        }
        else
        {
            returnResult = lordatorLoginErrorCode.FacebookLoginError;
            DebugInDebugging($"An error occurred, couldn't log in to facebook");
        }

        yield break;
    }
    

    public static void DebugInDebugging(string _Message)
    {
        Debug.Log(_Message);
    }
}
