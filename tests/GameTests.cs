/*
 * Runs the game end to end through a scene harness and checks menus, player physics, coins,
 * levels, ads and the shop. Load wipes saved preferences, stores a starting coin balance, loads
 * the scene and runs one frame. Run feeds text commands such as clicks, waits, swipes, touches and
 * moves to Scene.Run while capturing console output, so that ad calls printed as lines like "show
 * BANNER_BOTTOM" can be asserted. Each test reads shared static state: the controller singletons,
 * Time, PlayerPrefs and the global Console. The assembly attribute turns off parallel test runs so
 * that tests cannot interleave on that state.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// These properties read Instance again on every access, so after a scene reload they return
    /// whichever controllers are current.
    /// </summary>
    static MenuController Menu => MenuController.Instance;
    static GameController Game => GameController.Instance;

    /// <summary>
    /// Clearing every preference first means levels, purchases and selections saved by an earlier
    /// test do not carry over. Only Moneys is seeded. The single frame lets the menu fill in its
    /// texts before a test asserts them.
    /// </summary>
    static void Load(int moneys)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Moneys", moneys);
        Scene.Load();
        Engine.Frame();
    }

    /// <summary>
    /// Console.Out is swapped for a buffer and restored after the last command. Only text written
    /// while these commands run ends up in the returned string.
    /// </summary>
    static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands)
        {
            Scene.Run(command);
        }
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// Splitting on the substring gives one more piece than there are non-overlapping matches. For
    /// example, "show X, hide X" split on "X" gives 3 pieces, so the count is 2. Text without a
    /// match gives 1 piece, so the count is 0.
    /// </summary>
    static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void MenuShowsSavedCoinsAndLevel()
    {
        Load(42);
        Assert.True(Menu.w_Menu.activeSelf);
        Assert.Equal("42", Menu.menu_moneys.text);
        Assert.Equal("Level 1", Menu.menu_level.text);
        Assert.Equal("Level 1", Menu.menu_level.transform.GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void PlaySwapsMenuForGameInTwoPhases()
    {
        Load(7);
        // At 0.2 s after Play the menu is still up and the game view is not, yet the level is
        // already built. After 0.06 s more the menu is hidden and the game view is still growing.
        // It reaches full scale within another 0.3 s.
        Assert.Contains("show BANNER_BOTTOM", Run("click play", "wait 0.2"));
        Assert.True(Menu.w_Menu.activeSelf);
        Assert.False(Menu.w_Ingame.activeSelf);
        Assert.NotNull(GameObject.Find("Finish"));
        Assert.Equal((0, 100, 0), (Menu.ingame_progress.minValue, Menu.ingame_progress.maxValue, Menu.ingame_progress.value));
        Run("wait 0.06");
        Assert.False(Menu.w_Menu.activeSelf);
        Assert.Equal(0, Menu.w_Menu.transform.localScale.x);
        Assert.True(Menu.w_Ingame.activeSelf);
        Assert.False(Menu.menu_tap.activeSelf);
        Assert.True(Menu.w_Ingame.transform.localScale.x < 1);
        Run("wait 0.3");
        Assert.Equal(1, Menu.w_Ingame.transform.localScale.x);
        Assert.Equal("7", Menu.ingame_moneys.text);
        Assert.True(Menu.ingame_shop.activeSelf);
    }

    [Fact]
    public void SwipeFlingsTheFreeEndTwice()
    {
        Load(0);
        Run("click play", "wait 1");
        PlayerController player = PlayerController.Instance;
        Rigidbody bottom = player._rbBot;
        Assert.False(player.GetComponent<LineRenderer>().enabled);
        // A drag from screen centre to the far corner turns on the aim line, which starts at the
        // free end and is 20 units long. Releasing the drag flings that end at 50 * throwPower *
        // fixedDeltaTime.
        Engine.Press(new Vector3(540, 960, 0));
        Engine.Frame();
        Engine.Move(new Vector3(1080, 1920, 0));
        Engine.Frame();
        var line = player.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(bottom.transform.position, line.GetPosition(0));
        Assert.Equal(20, Vector3.Distance(line.GetPosition(0), line.GetPosition(1)), 3);
        Engine.Release(new Vector3(1080, 1920, 0));
        Run("wait 0.04");
        Assert.False(line.enabled);
        Assert.Equal(50 * player.throwPower * Time.fixedDeltaTime, bottom.velocity.magnitude, 2);
        Assert.All(player.GetComponentsInChildren<TrailRenderer>(), trail => Assert.True(trail.emitting));
        Assert.False(Menu.ingame_swipe.activeSelf);
        Assert.False(Menu.ingame_shop.activeSelf);
        bottom.velocity = Vector3.zero;
        // A 20-pixel horizontal swipe gives a push only along x of 10 * throwPower / 2 *
        // fixedDeltaTime. It also stops the trails. After this second fling no swaps remain, so
        // the next swipe leaves the velocity unchanged.
        Run("swipe 540 960 560 960");
        Assert.All(player.GetComponentsInChildren<TrailRenderer>(), trail => Assert.False(trail.emitting));
        Assert.Equal(new Vector3(10 * player.throwPower / 2 * Time.fixedDeltaTime, 0, 0), bottom.velocity);
        Run("swipe 540 960 900 1300");
        Assert.Equal(0, player.swapsAwailable);
        Assert.Equal(new Vector3(10 * player.throwPower / 2 * Time.fixedDeltaTime, 0, 0), bottom.velocity);
        bottom.velocity = Vector3.zero;
        // A zero-length swipe after touching a platform leaves the end at rest.
        Run("wait 0.2", "touch Top Platform", "swipe 540 960 540 960");
        Assert.Equal(Vector3.zero, bottom.velocity);
    }

    [Fact]
    public void VelcroSticksOnceUntilReleased()
    {
        Load(0);
        // After a fling the bottom end sticks to the spinner by a joint and its sphere collider
        // turns off, and swaps go back to 2. The top end touching the same spinner does not stick
        // while the bottom is held.
        Run("click play", "wait 1", "swipe 540 960 900 1300", "touch Bottom Spinner", "touch Top Spinner");
        PlayerController player = PlayerController.Instance;
        Rigidbody top = player._rbTop, bottom = player._rbBot;
        Assert.Same(GameObject.Find("Spinner").GetComponent<Rigidbody>(), bottom.GetComponent<FixedJoint>().connectedBody);
        Assert.False(bottom.GetComponent<SphereCollider>().enabled);
        Assert.Equal(2, player.swapsAwailable);
        Assert.Null(top.GetComponent<FixedJoint>());
        // The next swipe frees the bottom and flings the top. A wall does not catch the top, but a
        // rope part does, with both mass scales set to 10. That rope part moves to layer 15 and is
        // back on layer 14 after 3 s.
        Run("swipe 540 960 900 1300", "touch Top Spinner");
        Assert.Null(bottom.GetComponent<FixedJoint>());
        Assert.True(bottom.GetComponent<SphereCollider>().enabled);
        Assert.NotEqual(Vector3.zero, top.velocity);
        Assert.Null(top.GetComponent<FixedJoint>());
        Run("wait 0.2", "touch Top Wall");
        Assert.Null(top.GetComponent<FixedJoint>());
        Run("touch Top RopePart");
        GameObject ropePart = GameObject.Find("RopePart");
        Assert.Equal(15, ropePart.layer);
        Assert.Equal((10, 10), (top.GetComponent<FixedJoint>().massScale, top.GetComponent<FixedJoint>().connectedMassScale));
        Run("wait 3");
        Assert.Equal(14, ropePart.layer);
        Run("swipe 540 960 900 1300", "wait 0.2", "touch Bottom Skateboard");
        Assert.Equal(Vector3.zero, bottom.velocity);
        Assert.NotNull(bottom.GetComponent<FixedJoint>());
    }

    [Fact]
    public void JointedBodyHangsFromTheFirstEndThatSticks()
    {
        Load(0);
        Run("click play", "wait 1");
        Controller body = Controller.Instance;
        // Touching the bottom end first zeroes the body's motion and pins Parts[2], and every part
        // is chained by joints to the next. After a skip, touching only the top end pins Parts[0]
        // instead.
        body.Main.velocity = body.Main.angularVelocity = new Vector3(1, 2, 3);
        Run("touch SausageBottom Platform", "touch SausageTop Platform");
        Assert.Equal(Vector3.zero, body.Main.velocity);
        Assert.Equal(Vector3.zero, body.Main.angularVelocity);
        Assert.True(body.Parts[2].isKinematic);
        Assert.False(body.Parts[0].isKinematic);
        Assert.Same(body.Parts[1], body.Parts[0].GetComponent<FixedJoint>().connectedBody);
        Assert.Same(body.Parts[2], body.Parts[1].GetComponent<FixedJoint>().connectedBody);
        Assert.Null(body.Parts[2].GetComponent<FixedJoint>().connectedBody);
        Run("click ingame_skip", "touch SausageTop Platform");
        Assert.True(Controller.Instance.Parts[0].isKinematic);
    }

    [Fact]
    public void CoinPaysThreeToNine()
    {
        Load(10);
        // One coin adds between 3 and 9 to both the saved balance and the in-game counter, and the
        // coin object is removed.
        Run("click play", "wait 1", "touch Coin Bottom");
        int gained = Game.moneysFromLastGame;
        Assert.InRange(gained, 3, 9);
        Assert.Equal(10 + gained, PlayerPrefs.GetInt("Moneys"));
        Assert.Equal((10 + gained).ToString(), Menu.ingame_moneys.text);
        Assert.Null(GameObject.Find("Coin"));
    }

    [Fact]
    public void FinishWinsAndFallingLoses()
    {
        Load(0);
        // Moving the bottom end 40 units along x shows 40 on the 0 to 100 progress bar. Another
        // 150 units reaches the finish, saves Level 2 and shows the coins won. Falling 60 units on
        // the next level loses and leaves Level at 2.
        Run("click play", "wait 1", "move Bottom 40 0");
        Assert.Equal(40, Menu.ingame_progress.value);
        Run("touch Coin Bottom", "move Bottom 150 0", "wait 1");
        Assert.True(Menu.w_Win.activeSelf);
        Assert.Equal("LEVEL 1" + Environment.NewLine + "COMPLETED", Menu.win_level.text);
        Assert.Equal("+" + Game.moneysFromLastGame, Menu.win_moneys.text);
        Assert.NotEqual("+0", Menu.win_moneys.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Run("click win_next", "wait 1", "move Bottom 0 -60", "wait 1");
        Assert.True(Menu.w_Lose.activeSelf);
        Assert.False(Game.gameStarted);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void AfterGameButtonsShowAdsAndMoveOn()
    {
        Load(0);
        // Next after a win shows an interstitial and spawns a new player at x = 0. Returning to
        // the menu after a loss also shows one and removes the level. Leaving from the game menu
        // hides the banner and puts timeScale back to 1.
        Run("click play", "wait 1", "swipe 540 960 900 1300", "move Bottom 150 0", "wait 1");
        PlayerController first = PlayerController.Instance;
        Assert.Contains("show INTERSTITIAL", Run("click win_next", "wait 1"));
        Assert.NotSame(first, PlayerController.Instance);
        Assert.Equal(0, PlayerController.Instance._rbBot.transform.position.x);
        Assert.True(Game.gameStarted && Menu.ingame_shop.activeSelf);
        Assert.Contains("show INTERSTITIAL", Run("move Bottom 0 -60", "wait 1", "click lose_menu", "wait 1"));
        Assert.Null(GameObject.Find("Finish"));
        Assert.True(Menu.w_Menu.activeSelf);
        Run("click play", "wait 1");
        Time.timeScale = 0.5f;
        Assert.Contains("hide BANNER_BOTTOM", Run("click ingame_menu", "wait 1"));
        Assert.False(Game.gameStarted);
        Assert.Null(GameObject.Find("Finish"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RewardedVideosGiveTheirRewards()
    {
        Load(0);
        Run("click play", "wait 1", "move Bottom 40 0");
        // Invoking the skip button directly, outside Run, shows time paused at 0 until the next
        // frame. That frame restores time, advances the saved level and resets progress.
        GameObject.Find("ingame_skip").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, Time.timeScale);
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal(0, Menu.ingame_progress.value);
        Run("wait 1", "touch Coin Bottom", "move Bottom 150 0", "wait 1");
        int moneys = PlayerPrefs.GetInt("Moneys");
        // Doubling after a win shows a rewarded video and doubles the saved balance. Opening the
        // ad option for the next shop skin marks Character1 owned and offers Select instead.
        Assert.Contains("show REWARDED_VIDEO", Run("click win_double", "wait 1"));
        Assert.Equal(2 * moneys, PlayerPrefs.GetInt("Moneys"));
        Assert.True(Game.gameStarted);
        Run("click ingame_shop", "wait 1", "click shop_next", "click shop_openads");
        Assert.Equal(1, PlayerPrefs.GetInt("Character1"));
        Assert.True(Menu.shop_select.gameObject.activeSelf);
        Assert.False(Menu.shop_openads.gameObject.activeSelf);
    }

    [Fact]
    public void IdleMenuAndShopShowInterstitials()
    {
        Load(0);
        // 61 s idle on the menu gives one interstitial. 50 s on the menu and then 50 s in the shop
        // give none, but 11 s more in the shop give one. 61 s in a running game give none.
        Assert.Equal(1, Count(Run("wait 61"), "INTERSTITIAL"));
        Assert.Equal(0, Count(Run("wait 50", "click menu_shop", "wait 50"), "INTERSTITIAL"));
        Assert.Equal(1, Count(Run("wait 11"), "INTERSTITIAL"));
        Assert.Equal(0, Count(Run("click shop_exit", "wait 1", "click play", "wait 61"), "INTERSTITIAL"));
    }

    [Fact]
    public void ShopSellsAndEquipsSkinsAndColours()
    {
        // The shop camera uses size 38 at height 30, and leaving it restores size 55 at height 35.
        // The last skin shows only a donate button. Buying a skin takes 500 coins down to 200 and
        // equips it, and buying colours spends the rest. Selecting skin 0 again puts back
        // Character0, with a single player object.
        Load(500);
        Run("click menu_shop", "wait 1");
        Assert.Equal((38, 30), (Camera.main.orthographicSize, Camera.main.transform.position.y));
        Assert.False(Menu.shop_prev.interactable);
        Run("click shop_next", "click shop_next");
        Assert.False(Menu.shop_next.interactable);
        Assert.True(Menu.shop_donate.gameObject.activeSelf);
        Assert.False(Menu.shop_buy.gameObject.activeSelf || Menu.shop_select.gameObject.activeSelf || Menu.shop_openads.gameObject.activeSelf);
        Run("click shop_colors");
        Assert.False(Menu.shop_donate.gameObject.activeSelf);
        Run("click shop_skins", "click shop_prev", "click shop_colors");
        Assert.False(Menu.shop_openads.gameObject.activeSelf);
        Run("click shop_skins", "click shop_buy");
        Assert.Equal((200, 1, 1), (PlayerPrefs.GetInt("Moneys"), PlayerPrefs.GetInt("Character"), PlayerPrefs.GetInt("Character1")));
        Assert.False(Menu.shop_buy.gameObject.activeSelf || Menu.shop_select.gameObject.activeSelf);
        Run("click shop_colors", "click shop_next", "click shop_buy", "click shop_next", "click shop_buy");
        Assert.Equal((0, 1, 1, 0), (PlayerPrefs.GetInt("Moneys"), PlayerPrefs.GetInt("Color"), PlayerPrefs.GetInt("Color1"), PlayerPrefs.GetInt("Color2")));
        Run("click shop_skins", "click shop_prev", "click shop_select", "click shop_next");
        Assert.Equal(0, PlayerPrefs.GetInt("Character"));
        Run("click shop_exit", "wait 1");
        Assert.Equal("Character0(Clone)", PlayerController.Instance.gameObject.name);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerController>());
        Assert.Equal((55, 35), (Camera.main.orthographicSize, Camera.main.transform.position.y));
        Run("click play");
        Assert.Equal(Game.bgColors[1], Camera.main.backgroundColor);
    }

    [Fact]
    public void PurchaseWindowLogsWhereItOpened()
    {
        Load(0);
        // Each way into the purchase window writes a log line that names where it was opened from.
        Assert.Contains("Open from menu NOADS", Run("click menu_noads"));
        Assert.True(Menu.w_IAP.activeSelf);
        Run("click iap_close");
        Assert.False(Menu.w_IAP.activeSelf);
        Assert.Contains("Open from menu GUSENICA", Run("click menu_gusenica"));
        Assert.Contains("Open from shop", Run("click iap_close", "click menu_shop", "wait 1", "click shop_next", "click shop_next", "click shop_donate"));
        Assert.True(Menu.w_IAP.activeSelf);
    }

    [Fact]
    public void BonusWindowShowsItsCount()
    {
        Load(0);
        // OpenBonus shows its count with a leading plus sign.
        Menu.OpenBonus(25);
        Assert.Equal("+25", Menu.bonus_count.text);
        Assert.True(Menu.w_Bonus.activeSelf);
        Run("click bonus_close");
        Assert.False(Menu.w_Bonus.activeSelf);
    }

    [Fact]
    public void PlatformsTurnAsTheyAreTold()
    {
        Load(0);
        Run("click play", "wait 1");
        Transform platform = GameObject.Find("Platform").transform;
        // After one frame the platform's y angle is cleared and its z angle has gone from 30 to
        // 31. The spinner keeps only its x spin, so (1, 2, 3) becomes (1, 0, 0).
        platform.localEulerAngles = new Vector3(10, 20, 30);
        Rigidbody spinner = GameObject.Find("Spinner").GetComponent<Rigidbody>();
        spinner.angularVelocity = new Vector3(1, 2, 3);
        Engine.Frame();
        Assert.Equal(new Vector3(10, 0, 31), platform.localEulerAngles);
        Assert.Equal(new Vector3(1, 0, 0), spinner.angularVelocity);
    }
}
