/*
 * Wraps Facebook SDK calls for login permission requests, app activation and analytics events
 * behind one component. The Instance getter searches the scene only when no instance has
 * registered itself, while Awake registers the waking instance and keeps it across scene loads.
 * Both permission requests send their results to AuthCallback. The logging methods turn a
 * character index into a key through CharacterNames before sending it.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
    private static FacebookManager _instance;
    public static FacebookManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = (FacebookManager)FindObjectOfType(typeof(FacebookManager));
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Assigned unconditionally, so a second component that wakes later replaces the first as
        // Instance.
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void ActivateApp()
    {
        FB.ActivateApp();
    }

    public bool IsUserLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void RequestReadPermissions()
    {
        // Read permissions are requested only once the SDK is initialized; otherwise the call does
        // nothing.
        if (FB.IsInitialized)
        {
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");
            FB.LogInWithReadPermissions(permissions, AuthCallback);
        }
    }

    public void RequestPublishPermissions()
    {
        List<string> permissions = new List<string>();
        permissions.Add("publish_actions");
        FB.LogInWithPublishPermissions(permissions, AuthCallback);
    }

    public void LogCharacterPurchase(float purchasePrice, int characterIndex)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["Purchase_Character"] = CharacterNames.GetCharacterKey(characterIndex);
        // The price is reported in KRW, the ISO 4217 code for Korean won.
        FB.LogPurchase(purchasePrice, "KRW", parameters);
    }

    public void LogCharacterPick(bool isFirstPick, int characterIndex)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The same character key is sent under one of two parameter names, so first and repeat
        // picks can be told apart within one event name.
        if (isFirstPick)
        {
            parameters["New_Character"] = CharacterNames.GetCharacterKey(characterIndex);
        }
        else
        {
            parameters["Again_Character"] = CharacterNames.GetCharacterKey(characterIndex);
        }

        FB.LogAppEvent(
            "Pick_Character",
            100.0f,
            parameters
        );
    }

    private void AuthCallback(IResult result)
    {
        if(result == null)
        {
            return;
        }
        if(!string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        if(result.Cancelled)
        {
            return;
        }
        if(!string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }
        if(string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString))
        {
            return;
        }
    }

    public void OnApplicationPause(bool pauseStatus)
    { 
    }
}
