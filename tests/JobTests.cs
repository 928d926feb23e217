/*
 * Drives the game through scripted commands and checks its state after each step. Each test first
 * calls Launch, which resets the host and the cube's static flags, stores saved preferences, seeds
 * the random source, captures console output, launches the scene and runs twelve frames. Play then
 * passes commands such as tap, frames, hold, swipe, fall, coin, gem and click to Scene.Run, in
 * order. Assertions read positions, physics constraints, materials, PlayerPrefs values and UI
 * state, and Logged counts lines of the captured console output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's state is static, as in the engine: one test at a time, each from a fresh launch.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
    // With these seeds the first launch requests a rewarded ad, or does not.
    const int AdSeed = 3, NoAdSeed = 1;

    /// <summary>
    /// Collects everything written to the console once Launch redirects it, including Debug.Log,
    /// which the stub sends to Console.WriteLine.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// With returning false, "previous_player" is not stored, so the scene sees a first launch.
    /// Each key in savedKeys is stored with the value 1 before the scene starts.
    /// </summary>
    void Launch(bool returning = true, int seed = NoAdSeed, params string[] savedKeys)
    {
        Host.Reset();
        // These flags are static, so they keep their values from the previous test unless cleared
        // here.
        MovingCube.gameOver = false;
        MovingCube.gameStarted = false;
        foreach (string key in returning ? savedKeys.Append("previous_player") : savedKeys)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        // Seeding makes launch-time random choices repeat from run to run, which is how AdSeed and
        // NoAdSeed decide whether an ad is offered.
        UnityEngine.Random.InitState(seed);
        Console.SetOut(log);
        Scene.Launch();
        Play("frames 12");
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Scene.Run(command);
        }
    }

    /// <summary>
    /// Counts lines, not occurrences, so a line that holds the text twice counts once.
    /// </summary>
    int Logged(string text) => log.ToString().Split('\n').Count(l => l.Contains(text));

    /// <summary>
    /// Compares to two decimal places, so a traced value of -0.8333 passes as -0.83.
    /// </summary>
    static void AssertAt(float x, float y, float z, Vector3 v)
    {
        Assert.Equal(x, v.x, 2);
        Assert.Equal(y, v.y, 2);
        Assert.Equal(z, v.z, 2);
    }

    /// <summary>
    /// Takes the last object tagged "cube" as the newest block, so it depends on the order in which
    /// FindGameObjectsWithTag returns objects.
    /// </summary>
    static MovingCube Newest() => GameObject.FindGameObjectsWithTag("cube").Last().GetComponent<MovingCube>();

    static float[] CoinHeights() => GameObject.FindGameObjectsWithTag("coin").Select(c => c.transform.position.y).ToArray();

    /// <summary>
    /// xUnit calls this after each test, so the account name set by the sign-in test does not reach
    /// later tests.
    /// </summary>
    public void Dispose() => Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", null);

    [Fact]
    public void LaunchShowsHowToPlayOnceSeedsPrefsAndMakesThePersistentObjects()
    {
        Launch(returning: false);

        Assert.True(Scene.howToPlay.isActiveAndEnabled);
        Assert.True(PlayerPrefs.HasKey("previous_player"));
        // A first launch stores 5 ice blocks and 50 coins, and the coin label shows the same 50.
        Assert.Equal(5, PlayerPrefs.GetInt("ice_blocks"));
        Assert.Equal(50, PlayerPrefs.GetInt("coins"));
        Assert.Equal("50", Scene.coinCount.text);
        Assert.Equal(5, CoinHeights().Length);
        Assert.Equal(2.5f, CoinHeights().Min());
        Assert.Single(GameObject.FindGameObjectsWithTag("googlePlayCanvas"));
        Assert.NotNull(GameObject.Find("googleGamesObject"));
        Assert.Equal(1, Logged("Mobile Ads initialised"));
        Assert.Equal(1, Logged("shown at the Bottom"));

        Play("click close");
        Assert.False(Scene.howToPlay.isActiveAndEnabled);
    }

    [Fact]
    public void TapsDropBlocksAndSpawnTheNextFromEachSpawnerInTurn()
    {
        Launch();
        Play("tap");
        Assert.False(Scene.hintText.isActiveAndEnabled);
        Assert.False(Scene.overlay.activeSelf);
        MovingCube first = Newest();
        Assert.Equal(MoveDirection.X, first.MoveDirection);
        AssertAt(-1.5f, 0.8f, 0, first.transform.position);

        // Sixty frames at the fixed 1/60 s step make one second, in which the first block moves
        // from x -1.5 to -0.5, one unit per second.
        Play("frames 60", "tap");
        AssertAt(-0.5f, 0.8f, 0, first.transform.position);
        Assert.Same(first, MovingCube.LastCube);
        Assert.False(first.GetComponent<Rigidbody>().isKinematic);
        MovingCube second = Newest();
        Assert.Equal(MoveDirection.Z, second.MoveDirection);
        AssertAt(-0.5f, 0.8f, -1.5f, second.transform.position);
        Assert.Equal(0.25f, Scene.gameOverCollider.transform.position.y);

        Play("frames 40", "tap");
        // Forty frames take z from -1.5 to -0.83, again 40/60 of a unit, so the second block moves
        // at the same speed along z.
        AssertAt(-0.5f, 0.8f, -0.83f, second.transform.position);
        AssertAt(1.75f, 2.25f, 2, Scene.camera.transform.position);
        AssertAt(-0.5f, 1.5f, 0, Scene.collectible.transform.position);
        // The third block starts at y 1.05, which is 0.25 above the first two at 0.8.
        AssertAt(-2, 1.05f, -0.83f, Newest().transform.position);
    }

    [Fact]
    public void AHeldBlockHangsAndASwipeUpBuysItAsIce()
    {
        Launch();
        Play("tap", "frames 5", "tap", "frames 5", "hold 12");
        // The frozen constraints appear only in the log, while the hold lasts; after it they are
        // back to None.
        Assert.Contains("constraints=FreezePositionX, FreezePositionY, FreezePositionZ, FreezeRotation", log.ToString());
        Assert.Contains("swipeUpHint=shown", log.ToString());
        Assert.Equal(RigidbodyConstraints.None, MovingCube.LastCube.GetComponent<Rigidbody>().constraints);
        Assert.False(Scene.swipeUpHint.isActiveAndEnabled);

        Play("swipe down");
        Assert.Equal(RigidbodyConstraints.None, MovingCube.LastCube.GetComponent<Rigidbody>().constraints);

        Play("swipe up");
        // Buying ice costs ten coins, 50 down to 40, and the label follows the stored value.
        Assert.Equal(40, PlayerPrefs.GetInt("coins"));
        Assert.Equal("40", Scene.coinCount.text);
        Assert.Same(Scene.ice, MovingCube.LastCube.GetComponent<Renderer>().material);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, MovingCube.LastCube.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void CoinsTrailTheTopBlockPayOneEachAndRefillHigher()
    {
        Launch();
        float[] first = CoinHeights();
        // Pairing each height with the next checks that neighbouring coins are 1 to 1.5 apart.
        Assert.All(first.Zip(first.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 1, 1.5f));

        Play("tap", "frames 30", "tap", "frames 30");
        Assert.All(GameObject.FindGameObjectsWithTag("coin"), c => Assert.InRange(c.transform.position.x, -1, -0.01f));

        // Each collected coin adds one, 50 to 52, and removes that coin, 5 to 3.
        Play("coin", "coin");
        Assert.Equal(52, PlayerPrefs.GetInt("coins"));
        Assert.Equal("52", Scene.coinCount.text);
        Assert.Equal(3, CoinHeights().Length);

        Play("coin");
        // After the third coin two remain, and skipping them leaves the five new ones, which
        // relies on the survivors being returned first.
        float[] refill = CoinHeights().Skip(2).ToArray();
        Assert.Equal(5, refill.Length);
        // The refill starts 1 to 1.5 above the highest coin of the first set, and its coins are
        // spaced more tightly, 0.5 to 1 apart.
        Assert.InRange(refill[0] - first.Max(), 1, 1.5f);
        Assert.All(refill.Zip(refill.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 0.5f, 1));
    }

    [Fact]
    public void TheCollectibleCatchesABlockTurnsTheTowerToIceAndMovesUp()
    {
        Launch();
        Play("tap", "frames 40", "gem");
        MovingCube caught = MovingCube.CurrentCube;
        Vector3 at = caught.transform.position;
        // A caught block keeps FreezePositionY as well as FreezeRotation; the ten frames that
        // follow confirm that it does not move.
        Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation, caught.GetComponent<Rigidbody>().constraints);
        Assert.All(GameObject.FindGameObjectsWithTag("cube"), c => Assert.Same(Scene.ice, c.GetComponent<Renderer>().material));
        Assert.InRange(Scene.collectible.transform.position.y, 4.5f, 6.5f);

        Play("frames 10");
        AssertAt(at.x, at.y, at.z, caught.transform.position);

        Play("tap");
        // The next tap releases the caught block and leaves only FreezeRotation.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, caught.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void AFastFallEndsTheRoundOnceAndATapAfterFiftyFramesReplays()
    {
        Launch();
        GameObject overlay = Scene.overlay;
        Play("tap", "frames 5", "tap", "frames 1");
        MovingCube current = MovingCube.CurrentCube;
        // Falling twice still logs GAME OVER only once, and the last dropped block becomes
        // LastCube.
        Play("fall", "fall");
        Assert.True(MovingCube.gameOver);
        Assert.Equal(1, Logged("GAME OVER"));
        Assert.Same(current, MovingCube.LastCube);
        Assert.False(Scene.camera.orthographic);
        Assert.Empty(CoinHeights());
        Assert.True(Scene.collectible == null);

        // Forty-five frames after the fall a tap leaves the round over; after five more frames,
        // fifty in all, the next tap starts a new round.
        Play("frames 45", "tap");
        Assert.True(MovingCube.gameOver);

        Play("frames 5", "tap", "frames 1");
        Assert.False(MovingCube.gameOver);
        Assert.False(MovingCube.gameStarted);
        Assert.True(Scene.camera.orthographic);
        // The new round has a single block and the coin total is back at 50. The overlay is the
        // same object as before, and the Google Games object was created only once.
        Assert.Single(GameObject.FindGameObjectsWithTag("cube"));
        Assert.Equal(50, PlayerPrefs.GetInt("coins"));
        Assert.Same(overlay, GameObject.FindGameObjectWithTag("googlePlayCanvas"));
        Assert.True(overlay.activeSelf);
        Assert.Equal(1, Logged("Google Games Gameobject created"));
    }

    [Fact]
    public void TheRewardedAdIsOfferedAfterGameOverAndPaysTenCoinsOnce()
    {
        Launch(seed: AdSeed);
        Play("tap", "frames 5", "tap", "fall", "frames 50", "tap");
        Assert.True(Scene.adCanvas.isActiveAndEnabled);

        // Declining the ad ends game over without changing the coins.
        Play("click no", "frames 12");
        Assert.False(MovingCube.gameOver);
        Assert.Equal(50, PlayerPrefs.GetInt("coins"));

        Play("tap", "frames 5", "tap", "fall", "frames 50", "tap", "click yes", "frames 1");
        // Accepting the ad in the second round adds exactly ten coins, 50 to 60, and closes the ad
        // canvas.
        Assert.Equal(60, PlayerPrefs.GetInt("coins"));
        Assert.False(MovingCube.gameOver);
        Assert.False(Scene.adCanvas.isActiveAndEnabled);
    }

    [Fact]
    public void SignInShowsTheLeaderboardButtonAndIsSilentForAReturningPlayer()
    {
        // The sign-in flow takes its account name from this variable.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", "Ada");
        Launch();
        Play("click signin", "click leaderboard");
        Assert.Equal("Signed in as: Ada", Scene.InOverlay<TMPro.TextMeshProUGUI>("authStatus").text);
        Assert.False(Scene.InOverlay<Button>("signInButton").isActiveAndEnabled);
        Assert.True(Scene.InOverlay<Button>("ldrButton").isActiveAndEnabled);
        Assert.True(PlayerPrefs.HasKey("authenticated_user"));
        Assert.Equal(1, Logged("Leaderboard shown"));

        // The second launch stores "authenticated_user" itself, and the leaderboard button is
        // already shown without a sign-in click.
        Launch(true, NoAdSeed, "authenticated_user");
        Assert.True(Scene.InOverlay<Button>("ldrButton").isActiveAndEnabled);
    }

    [Fact]
    public void SwipeUpBuysNothingOnTheBaseBlockOrWithUnderTenCoins()
    {
        Launch();
        // A swipe up while only the base block stands buys nothing, and the base keeps the plain
        // material.
        Play("swipe up", "frames 1");
        Assert.Equal(50, PlayerPrefs.GetInt("coins"));
        Assert.Same(Scene.plain, MovingCube.LastCube.GetComponent<Renderer>().material);

        // Nine coins is one short of the ten that ice costs, so the held block stays plain and
        // unfrozen.
        PlayerPrefs.SetInt("coins", 9);
        Play("hold 12", "swipe up");
        Assert.Contains("swipeUpHint=hidden", log.ToString());
        Assert.Equal(9, PlayerPrefs.GetInt("coins"));
        Assert.Same(Scene.plain, MovingCube.LastCube.GetComponent<Renderer>().material);
        Assert.Equal(RigidbodyConstraints.None, MovingCube.LastCube.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void ASlowFallDoesNotEndTheRound()
    {
        Launch();
        // Falls at 0.9 leave the round running, whereas a plain fall ends it.
        Play("tap", "frames 5", "tap", "fall 0.9");
        Assert.False(MovingCube.gameOver);
    }

    [Fact]
    public void NoTouchReachesTheGameWhileHowToPlayIsOpen()
    {
        Launch(returning: false);
        // While How to Play is open, the tap does not start the game and the hint stays visible.
        Play("tap", "hold 12", "swipe up");
        Assert.False(MovingCube.gameStarted);
        Assert.True(Scene.hintText.isActiveAndEnabled);
        Assert.Single(GameObject.FindGameObjectsWithTag("cube"));
    }

    [Fact]
    public void WithoutSignInThereIsNoLeaderboard()
    {
        Launch();
        // Calls the button's listeners through UnityEvent.Invoke, without going through a scripted
        // click.
        Scene.InOverlay<Button>("ldrButton").onClick.Invoke();
        Assert.Equal(1, Logged("Cannot show leaderboard"));
        Assert.Equal(0, Logged("Leaderboard shown"));

        // With no account variable set, sign-in reports failure, keeps the leaderboard button
        // hidden and stores no "authenticated_user" key.
        Play("click signin");
        Assert.Equal("Sign-in failed", Scene.InOverlay<TMPro.TextMeshProUGUI>("authStatus").text);
        Assert.False(Scene.InOverlay<Button>("ldrButton").isActiveAndEnabled);
        Assert.False(PlayerPrefs.HasKey("authenticated_user"));
    }
}
