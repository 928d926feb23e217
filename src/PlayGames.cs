using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Activates Google Play Games as the social platform when enabled, wires the sign-in and
/// leaderboard buttons on the instantiated canvas, and shows sign-in state in their text. A
/// successful sign-in is remembered in PlayerPrefs, so later runs attempt a silent sign-in from
/// OnEnable. The sign-in button toggles between authenticating and signing out.
/// </summary>
public class PlayGames : MonoBehaviour
{
    private Transform parentCanvas;
    private Text signInButtonText;
    private TextMeshProUGUI authStatus;

    private GameObject signInButton;
    private GameObject leaderboardButton;
    private GameObject testButton;

    /// <summary>
    /// Needs the canvas clone and an object named authStatus to already exist in the scene when the
    /// component is enabled.
    /// </summary>
    void OnEnable()
    {
        //SocialPlatform already implemented for Android, activating it
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        // Activate makes Play Games the Social platform, so Social.localUser in SignInCallback
        // refers to the Play Games user.
        PlayGamesPlatform.Activate();

        //Get handles on buttons
        parentCanvas = GameObject.Find("GooglePlayCanvas(Clone)").GetComponent<Transform>();

        // Set up elements
        signInButton = parentCanvas.Find("signInButton").gameObject;
        signInButton.GetComponent<Button>().onClick.AddListener(SignIn);

        leaderboardButton = parentCanvas.Find("ldrButton").gameObject;
        leaderboardButton.GetComponent<Button>().onClick.AddListener(ShowLeaderboards);

        // Label on "Sign In" button
        signInButtonText = signInButton.GetComponentInChildren<Text>();

        // Indicator text whether signed in or not
        authStatus = GameObject.Find("authStatus").GetComponent<TextMeshProUGUI>();

        // Only users who signed in before get the silent attempt (second argument true); others
        // wait for a button press.
        if(PlayerPrefs.HasKey("authenticated_user")) {
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SignIn()
    {
        // Authenticate if we aren't logged in...
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Passing false allows the interactive sign-in flow, unlike the silent call in
            // OnEnable.
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
        // otherwise sign out!
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            signInButtonText.text = "Sign In";
            authStatus.text = "";
        }
    }

    /// <summary>
    /// Receives the result of both the silent and the interactive Authenticate calls.
    /// </summary>
    public void SignInCallback(bool success)
    {
        if (success)
        {
            Debug.Log("Signed in!");
            signInButtonText.text = "Sign out";
            authStatus.text = "Signed in as: " + Social.localUser.userName;
            // On success the sign-in button is hidden and the leaderboard button is shown.
            DisableButton(signInButton);
            EnableButton(leaderboardButton);
            // This flag is what OnEnable checks to try a silent sign-in on the next run.
            PlayerPrefs.SetInt("authenticated_user", 1);
        }
        else
        {
            Debug.Log("Sign-in failed...");
            signInButtonText.text = "Sign In";
            authStatus.text = "Sign-in failed";
        }
    }

    public void ShowLeaderboards()
    {
        // The leaderboard UI opens only for an authenticated user; otherwise the call just logs.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Cannot show leaderboard: not authenticated");
        }
    }
    public void EnableButton(GameObject onButton) {
        onButton.SetActive(true);
    }
    public void DisableButton(GameObject offButton) {
        offButton.SetActive(false);
    }
}
