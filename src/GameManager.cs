/*
 * Runs a round of the stacking game from touch input. Each Update first delays input with a frame
 * counter. A touch that begins stops the moving cube, or after game over offers a rewarded ad or
 * restarts. A long hold calls FreezeBlock and may show the swipe-up hint. A release spawns the
 * next cube from alternating spawners, then reads the gesture as a tap or swipe, and an upward
 * swipe spends 10 coins kept in PlayerPrefs. Start seeds first-run PlayerPrefs values, hooks the
 * rewarded video events and keeps one persistent canvas and games object across scene reloads,
 * which resetGame triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Raised after each cube spawned on release; starting with an empty delegate lets it be
    /// invoked without a null check when nothing subscribes.
    /// </summary>
    public static event System.Action OnCubeSpawned = () => { };
    /// <summary>
    /// The release code indexes 0 and 1, so the scene needs at least two CubeSpawner objects.
    /// </summary>
    CubeSpawner[] spawners;

    /// <summary>
    /// Flips between 0 and 1 on every release during play, so cubes come alternately from the two
    /// spawners.
    /// </summary>
    int spawnerIndex;
    CubeSpawner currentSpawner;
    Vector3 fp; //First touch position
    Vector3 lp; //Last touch position
    float dragDistance;  //minimum distance for a swipe to be registered
    /// <summary>
    /// Set when a touch lands on UI before the first cube or after game over; it blocks tap and
    /// swipe handling until that touch's release clears it.
    /// </summary>
    private bool touchingUI;
    private bool allowTouch;
    /// <summary>
    /// Reused by Update as a frame delay: 10 frames before touches are accepted at scene start, 50
    /// frames after game over.
    /// </summary>
    int startCount;
    /// <summary>
    /// Frames a touch has been held; reset when a touch begins or ends.
    /// </summary>
    int heldFrames;
    [SerializeField] Material iceColor;

    [SerializeField] Canvas adCanvas;
    [SerializeField] Button yesButton;
    [SerializeField] Button noButton;
    [SerializeField] TextMeshProUGUI coinCount;
    [SerializeField] TextMeshProUGUI hintText;
    [SerializeField] Canvas howToPlayCanvas;
    [SerializeField] Canvas swipeUpHintCanvas;

    public RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set by the first accepted touch, which also hides the hint text and the persistent canvas.
    /// </summary>
    bool gameStarted;

    /// <summary>
    /// Survives scene reloads; Start finds it by tag or creates it from the prefab.
    /// </summary>
    GameObject GooglePlayCanvas;
    [SerializeField] GameObject GooglePlayCanvasPrefab;

    // Start is called before the first frame update
    void Start()
    {
        // Only the first launch shows the how-to-play canvas, and Update withholds touches while
        // it is active.
        if (!PlayerPrefs.HasKey("previous_player"))
        {
            howToPlayCanvas.gameObject.SetActive(true);
            PlayerPrefs.SetInt("previous_player", 1);
        }

        if (!PlayerPrefs.HasKey("ice_blocks"))
        {
            // Written only when the key is absent, so a saved count is never overwritten.
            PlayerPrefs.SetInt("ice_blocks", 5);
        }

        // Integer maths: a 1920-pixel-high screen gives 1920*15/100 = 288, so a release within 288
        // pixels of the start on both axes counts as a tap.
        dragDistance = Screen.height * 15 / 100;
        // Yes shows the rewarded video; no restarts at once.
        yesButton.onClick.AddListener(UserOptToWatchAd);
        noButton.onClick.AddListener(resetGame);

        // The handlers added here are removed in resetGame before the reload, so each new manager
        // subscribes once to the shared ad instance.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        // The integer Random.Range excludes its upper bound, so randNum is 1 to 4 and a video is
        // requested on about one scene load in four.
        int randNum = Random.Range(1, 5);
        Debug.Log("Random Ad: " + randNum);
        if (randNum == 2)
        {
            this.RequestRewardBasedVideo();
        }

        // DontDestroyOnLoad carries both objects into each reloaded scene, so they are looked up
        // before being created to avoid duplicates.
        if (GameObject.FindGameObjectWithTag("googlePlayCanvas") == null)
        {
            Debug.Log("Google Play Canvas Gameobject created");
            GooglePlayCanvas = Instantiate(GooglePlayCanvasPrefab);
            DontDestroyOnLoad(GooglePlayCanvas);
        }
        else
        {
            Debug.Log("Google Play Canvas Gameobject already present");
            GooglePlayCanvas = GameObject.FindGameObjectWithTag("googlePlayCanvas");
        }

        if (GameObject.Find("googleGamesObject") == null)
        {
            Debug.Log("Google Games Gameobject created");
            GameObject gamesObject = new GameObject("googleGamesObject");
            gamesObject.AddComponent<PlayGames>();
            DontDestroyOnLoad(gamesObject);
        }
        else
        {
            Debug.Log("Google Games Gameobject already present");
        }

        // Shown at every scene load; the first accepted touch hides it.
        GooglePlayCanvas.SetActive(true);
    }

    private void Awake()
    {
        // Awake runs before Start and Update, so spawners is filled before any touch is handled.
        spawners = FindObjectsOfType<CubeSpawner>();
    }

    // Update is called once per frame
    void Update()
    {
        // At scene start startCount climbs 0 to 10 with touch blocked, then the next branch
        // enables touch and keeps startCount at 0 during play. After game over it counts to 50
        // again with touch blocked.
        if (!allowTouch && !MovingCube.gameOver && startCount < 10)
        {
            startCount++;
        }
        else if (!MovingCube.gameOver)
        {
            startCount = 0;
            allowTouch = true;
        }
        else
        {
            swipeUpHintCanvas.gameObject.SetActive(false);
            if (startCount < 50)
            {
                startCount++;
                allowTouch = false;
            }
            else
            {
                allowTouch = true;
            }
        }

        // The how-to-play canvas overrides the delay and blocks all touch input while shown.
        if (howToPlayCanvas.isActiveAndEnabled){
            allowTouch = false;
        }

        // UI hits are checked only before the first cube and after game over; during play the flag
        // is cleared every frame.
        if (!gameStarted || MovingCube.gameOver)
        {
            foreach (Touch t in Input.touches)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId))
                {
                    Debug.Log("Touching UI");
                    touchingUI = true;
                }
            }
        }
        else
        {
            touchingUI = false;
        }

        if (allowTouch)
        {
            // Only single-finger input is handled; with two or more fingers nothing happens this
            // frame.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                if (!touchingUI && touch.phase == TouchPhase.Began)
                {
                    heldFrames = 0;

                    if (!MovingCube.gameOver)
                    {
                        //stop current block
                        if (MovingCube.CurrentCube != null)
                        {
                            MovingCube.CurrentCube.Stop();
                        }
                    }
                    else
                    {
                        // The ad prompt opens only when a video is loaded, otherwise the round
                        // restarts immediately.
                        Debug.Log("Game over click initiated");
                        //ad will be shown only if its loaded
                        if (rewardBasedVideo.IsLoaded())
                        {
                            adCanvas.gameObject.SetActive(true);
                        }
                        else
                        {
                            resetGame();
                        }

                    }

                    // Both ends start at the touch-down point, so a release with no movement
                    // measures zero and counts as a tap.
                    fp = touch.position;
                    lp = touch.position;

                    if (!gameStarted)
                    {
                        //Disable small hint text when game is about to start
                        hintText.enabled = false;

                        //Disable persistant google play and ad banner at the botton on tap
                        GooglePlayCanvas.SetActive(false);

                        gameStarted = true;
                    }
                }
                else
                {
                    if (!touchingUI)
                    {
                        //Hint on block swipe up
                        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                        {
                            // From the 11th frame of Moved or Stationary, FreezeBlock is called
                            // every frame on the current cube, and the hint shows if at least 10
                            // coins are saved.
                            heldFrames++;
                            lp = touch.position;
                            if (heldFrames > 10) //does the job approx.
                            {
                                if (MovingCube.CurrentCube != null)
                                {
                                    MovingCube.CurrentCube.FreezeBlock(true, true, true);
                                }

                                // A missing coins key reads as 0, so the hint stays hidden until
                                // coins are earned.
                                if (PlayerPrefs.GetInt("coins") >= 10)
                                {
                                    swipeUpHintCanvas.gameObject.SetActive(true);
                                }
                            }
                        }
                    }

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (!touchingUI)
                        {
                            heldFrames = 0;
                            swipeUpHintCanvas.gameObject.SetActive(false);

                            //spawning new block or manipulating an existing one
                            if (!MovingCube.gameOver)
                            {
                                // The first release uses spawners[1], since spawnerIndex starts at
                                // 0.
                                spawnerIndex = spawnerIndex == 0 ? 1 : 0;
                                currentSpawner = spawners[spawnerIndex];
                                currentSpawner.SpawnCube();
                                OnCubeSpawned();
                            }

                            // The release point, not the last hold point, decides the swipe.
                            lp = touch.position;

                            //if swipe is of longer distance
                            if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                            {
                                //if swipe is horizontal
                                if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                                {
                                    // The dominant axis must also exceed 200 pixels. With
                                    // dragDistance 150 on a 1000-pixel screen, a 180-pixel
                                    // horizontal swipe passes the first test but makes no call
                                    // here.
                                    if (Mathf.Abs(lp.x - fp.x) > 200)
                                    {
                                        //If swipe is right
                                        if ((lp.x > fp.x))
                                        {
                                            MovingCube.CurrentCube.FreezeBlock(false, false, false);
                                        }
                                        else   //swipe is left
                                        {
                                            MovingCube.CurrentCube.FreezeBlock(false, false, false);
                                        }
                                    }
                                }
                                //swipe is vertical
                                else if (Mathf.Abs(lp.y - fp.y) > 200)
                                {
                                    //If swipe is up
                                    if (lp.y > fp.y)
                                    {
                                        Debug.Log("Up Swipe");
                                        // The block just spawned is tagged too, so only more than
                                        // two tagged cubes mean the base block is not the top one.
                                        if (GameObject.FindGameObjectsWithTag("cube").Length > 2)
                                        {

                                            // With 25 coins the balance becomes 15,
                                            // MovingCube.LastCube gets the ice material,
                                            // FreezeBlock gets a true third argument, and the new
                                            // balance is saved and shown.
                                            int coins = PlayerPrefs.GetInt("coins");
                                            Debug.Log("coins = " + coins);

                                            if (coins >= 10)
                                            {
                                                coins -= 10;

                                                MovingCube.LastCube.gameObject.GetComponent<Renderer>().material = iceColor;
                                                MovingCube.CurrentCube.FreezeBlock(false, false, true);
                                                PlayerPrefs.SetInt("coins", coins);
                                                coinCount.text = "" + coins;
                                            }
                                            else
                                            {
                                                // Under 10 coins the swipe acts like a tap.
                                                MovingCube.CurrentCube.FreezeBlock(false, false, false);
                                            }
                                        }

                                    }
                                    else   //swipe was down
                                    {
                                        MovingCube.CurrentCube.FreezeBlock(false, false, false);
                                    }
                                }
                            }
                            else   //tap
                            {
                                Debug.Log("Tap");

                                // The null check covers a release with no current cube.
                                if (MovingCube.CurrentCube != null)
                                {
                                    MovingCube.CurrentCube.FreezeBlock(false, false, false);
                                }
                            }

                            //if a collectible is atop stack when it is picked up we freeze the block and make it ice
                            if (SpinningInPlace.collectingCollectible)
                            {
                                Debug.Log("Block is made of ice");
                                MovingCube.CurrentCube.FreezeBlock(false, false, true);
                                // Clearing the flag keeps the ice effect to this one release.
                                SpinningInPlace.collectingCollectible = false;
                            }
                        }

                        else
                        {
                            // A release that began over UI is consumed here, so the next touch is
                            // handled normally.
                            touchingUI = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the persistent canvas again, unhooks this manager from the shared ad instance before
    /// the reload destroys it, and clears MovingCube's static flags, which would otherwise survive
    /// the scene load.
    /// </summary>
    void resetGame()
    {
        GooglePlayCanvas.SetActive(true);

        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;

        MovingCube.gameOver = false;
        MovingCube.gameStarted = false;
        SceneManager.LoadScene(0);
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        // Loading finishes later; the game-over touch checks IsLoaded to decide whether to offer
        // the ad.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        
    }

    /// <summary>
    /// Closing the video restarts the round whether or not a reward was granted.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        resetGame();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Adds 10 coins, the cost of one upward swipe; a missing key starts from 0.
        int coins = PlayerPrefs.GetInt("coins") + 10;
        PlayerPrefs.SetInt("coins", coins);
        Debug.Log("Reward iceBlocks value = " + coins);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }

    public void UserOptToWatchAd()
    {
        // Does nothing unless a video is loaded, leaving the ad canvas open.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// Takes the target object as a parameter, so a UI event can name which object to switch on or
    /// off.
    /// </summary>
    public void EnableButton(GameObject onButton)
    {
        onButton.SetActive(true);
    }

    public void DisableButton(GameObject offButton)
    {
        offButton.SetActive(false);
    }
}
