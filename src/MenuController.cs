/*
 * Runs the UI windows for the menu, in-game HUD, shop, win, lose, IAP and bonus panels, and hands
 * game and ad actions to GameController and ADSManager. Every window switch goes through
 * ChangeWindow, and FixedUpdate then animates it in two phases: the current window shrinks to zero
 * and is hidden, then the new one is shown, grows to full size and becomes lastWindow. Money,
 * level, owned items and the equipped character and colour are read from and written to
 * PlayerPrefs. Instance is set in Awake so other components can reach this object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; Moneta and PlayerController call through it, and a second MenuController
    /// would replace it.
    /// </summary>
    public static MenuController Instance;

    public GameObject w_Menu;
    public Text menu_moneys;
    public GameObject menu_tap;
    public Text menu_level;

    public GameObject w_Ingame;
    public Text ingame_moneys;
    public Slider ingame_progress;
    public GameObject ingame_swipe;
    public GameObject ingame_shop;

    public GameObject w_Shop;
    public Text shop_moneys;
    public Button shop_prev;
    public Button shop_next;
    public Button shop_buy;
    public Text shop_price;
    public Button shop_select;
    public Button shop_skins;
    public Button shop_colors;
    public Button shop_openads;
    public Button shop_donate;

    public GameObject w_Win;
    public Text win_level;
    public Text win_moneys;

    public GameObject w_Lose;
    public Text lose_moneys;

    public GameObject w_IAP;
    public GameObject w_Bonus;
    public Text bonus_count;

    /// <summary>
    /// Seconds counted in FixedUpdate while the menu or shop is open; any click clears it, and once
    /// it passes 60 an interstitial is shown and it restarts at 0.
    /// </summary>
    float TimeWithoutAds = 0;
    bool startAnim = false;
    /// <summary>
    /// True during the shrink phase of a window switch, false during the grow phase.
    /// </summary>
    bool animFirst = true;
    RectTransform lastWindow;
    RectTransform newWindow;
    /// <summary>
    /// Shared interpolation value: it rises from 0 to 1 or slightly past while lastWindow shrinks,
    /// then falls back to 0 while newWindow grows.
    /// </summary>
    float lerpA = 0;
    /// <summary>
    /// Index of the character previewed in the shop, used for both prices and
    /// GameController.Characters.
    /// </summary>
    int selectedSausage;
    /// <summary>
    /// Skin prices by index; the skin at the last index is offered only through the donate button.
    /// </summary>
    public int[] prices;
    /// <summary>
    /// True while the shop shows skins, false while it shows colours; ShopNext, ShopPrev, ShopBuy
    /// and ShopSelect act on the matching index.
    /// </summary>
    bool skins = true;
    int selectedBg;
    public int[] bgPrices;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        RefreshMenu();
        lastWindow = w_Menu.GetComponent<RectTransform>();
    }
    private void FixedUpdate()
    {
        if (w_Menu.activeSelf || w_Shop.activeSelf)
        {
            if (TimeWithoutAds <= 60)
            {
                TimeWithoutAds += Time.fixedDeltaTime;
            }
            else
            {
                ADSManager.Instance.ShowInterstitial();
                TimeWithoutAds = 0;
            }
        }
        if (startAnim)
        {
            if (animFirst)
            {
                // At a 0.02 s fixed step lerpA gains 0.08 per step, so each phase lasts about 13
                // steps; Vector3.Lerp clamps, so an overshoot such as 1.04 still gives zero scale.
                lerpA += Time.fixedDeltaTime * 4;
                lastWindow.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, lerpA);
                if (lerpA >= 1)
                {
                    // The active window is swapped only once the old one has fully shrunk.
                    animFirst = false;
                    lastWindow.gameObject.SetActive(false);
                    newWindow.gameObject.SetActive(true);
                    TapDisabler();
                }
            }
            else
            {
                // newWindow's scale is one minus lerpA, so counting down grows it from zero to
                // full size.
                lerpA -= Time.fixedDeltaTime * 4;
                newWindow.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, lerpA);
                if (lerpA <= 0)
                {
                    lerpA = 0;
                    animFirst = true;
                    startAnim = false;
                    // The window just shown is the one the next switch will shrink.
                    lastWindow = newWindow;
                    TapDisabler();
                }
            }
        }
    }

    private void Update()
    {
        // Any left click or tap counts as activity and restarts the idle countdown for the
        // interstitial.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            TimeWithoutAds = 0;
        }
    }

    public void DisableInGameSwipe()
    {
        ingame_swipe.SetActive(false);
    }

    private void TapDisabler()
    {
        // Called at the end of each animation phase; the menu's tap prompt is hidden only when the
        // in-game window is the active one.
        if (w_Ingame.activeSelf)
        {
            menu_tap.SetActive(false);
        }
    }
    /// <summary>
    /// Starts the switch animation; the target window stays inactive until the current one has
    /// finished shrinking.
    /// </summary>
    void ChangeWindow(GameObject window)
    {
        startAnim = true;
        newWindow = window.GetComponent<RectTransform>();
        // Zero scale makes the target start invisible when FixedUpdate activates it.
        newWindow.localScale = Vector3.zero;
        // Going to the menu calls ResetTimeScale, since SkipLevelAds and DoubleMoneysAds set
        // Time.timeScale to 0, and hides the bottom banner.
        if (window == w_Menu)
        {
            GameController.Instance.ResetTimeScale();
            ADSManager.Instance.HideBottomBanner();
        }
    }

    //Game Scenes
    public void GoToIngame()
    {
        ChangeWindow(w_Ingame);
        GameController.Instance.StartGame();
    }

    /// <summary>
    /// Prepares the HUD for a level whose end lies at endX: the progress slider spans 0 to endX and
    /// starts at 0, UpdateProgress moves it, and the shop button stays visible until the first
    /// swipe hides it.
    /// </summary>
    public void RefreshIngame(float endX)
    {
        UpdateMoneysIngame();
        ingame_shop.SetActive(true);
        ingame_progress.minValue = 0;
        ingame_progress.maxValue = endX;
        ingame_progress.value = 0;
    }
    public void DisableInGameShop()
    {
        ingame_shop.SetActive(false);
    }
    public void UpdateProgress(float currentProgress)
    {
        ingame_progress.value = currentProgress;
    }
    public void UpdateMoneysIngame()
    {
        ingame_moneys.text = PlayerPrefs.GetInt("Moneys").ToString();
    }
    public void IngameToMenu()
    {
        ChangeWindow(w_Menu);
        RefreshMenu();
        GameController.Instance.StopGame();
        GameController.Instance.DestroyLevel();
        // A Velcro clears this static flag when it sticks, so it is set again here to let the next
        // player stick.
        Velcro.canCollision = true;
    }
    public void SkipLevelAds()
    {
        ADSManager.Instance.ShowRewardedVideo("SkipLevel");
        // Game time stops after the video request; returning to the menu calls ResetTimeScale
        // through ChangeWindow.
        Time.timeScale = 0;
    }
    public void DoubleMoneysAds()
    {
        ADSManager.Instance.ShowRewardedVideo("DoubleMoney");
        Time.timeScale = 0;
    }

    //Menu Section
    public void GoToMenu()
    {
        ChangeWindow(w_Menu);
        RefreshMenu();
    }
    void RefreshMenu()
    {
        menu_moneys.text = PlayerPrefs.GetInt("Moneys").ToString();
        menu_level.text = "Level " + PlayerPrefs.GetInt("Level");
        // The same label is also written into the first child's Text component, so both copies
        // show the same level.
        menu_level.transform.GetChild(0).GetComponent<Text>().text = "Level " + PlayerPrefs.GetInt("Level");
    }

    public void GoToWin(int levelCompleted)
    {
        ChangeWindow(w_Win);
        RefreshWin(levelCompleted);
    }

    void RefreshWin(int level)
    {
        // For level 5 this shows "LEVEL 5" and "COMPLETED" on two lines.
        win_level.text = "LEVEL " + level + Environment.NewLine + "COMPLETED";
        win_moneys.text = "+" + GameController.Instance.moneysFromLastGame;
    }
    public void GoToNextLevel(bool ShowAds)
    {
        // Tears down the finished level before starting the next one; the interstitial is shown
        // only when the caller asks for it.
        ChangeWindow(w_Ingame);
        GameController.Instance.DestroyLevel();
        GameController.Instance.StartGame();
        if (ShowAds)
        {
            ADSManager.Instance.ShowInterstitial();
        }
    }
    public void GoToMenuAfterGame()
    {
        ADSManager.Instance.ShowInterstitial();
        GameController.Instance.DestroyLevel();
        ChangeWindow(w_Menu);
        RefreshMenu();
    }

    public void GoToLose()
    {
        ChangeWindow(w_Lose);
        RefreshLose();
    }
    void RefreshLose()
    {
        lose_moneys.text = "+" + GameController.Instance.moneysFromLastGame;
    }
    //Shop Section
    public void GoToShop()
    {
        // Ends any running round and removes the level before the shop replaces the player with a
        // preview.
        GameController.Instance.LoseGame(false);
        GameController.Instance.DestroyLevel();
        ChangeWindow(w_Shop);
        // The preview opens on the skins tab with the equipped character and colour selected.
        selectedSausage = PlayerPrefs.GetInt("Character");
        selectedBg = PlayerPrefs.GetInt("Color");
        skins = true;
        RefreshShop();
        // Zooms and raises the camera for the preview; ShopExit restores size 55 and height 35.
        Camera.main.orthographicSize = 38;
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 30, Camera.main.transform.position.z);
    }
    /// <summary>
    /// Sets up the buttons for the previewed item. An unowned skin shows its price with buy and ad
    /// buttons, or donate for the last skin, and an unowned colour with buy alone. The equipped
    /// item shows no action button, and any other owned item shows select. An item counts as owned
    /// when its "Character"+index or "Color"+index key is non-zero.
    /// </summary>
    public void RefreshShop()
    {
        if (skins)
        {
            // Replaces the current player object with the selected character for preview; this
            // needs a PlayerController in the scene and re-enables Velcro sticking for the new
            // instance.
            Destroy(FindObjectOfType<PlayerController>().gameObject);
            Instantiate(GameController.Instance.Characters[selectedSausage]);
            Velcro.canCollision = true;
            GameController.Instance.RefreshSpawnedChar();
            shop_skins.interactable = false;
            shop_colors.interactable = true;
            // Prev and next are disabled at the ends because ShopNext and ShopPrev change the
            // index without bounds checks; this keeps it within 0 to prices.Length - 1.
            if (selectedSausage == 0)
            {
                shop_prev.interactable = false;
            }
            else
            {
                shop_prev.interactable = true;
            }
            if (selectedSausage == prices.Length - 1)
            {
                shop_next.interactable = false;
            }
            else
            {
                shop_next.interactable = true;
            }
            if(PlayerPrefs.GetInt("Character" + selectedSausage.ToString()) == 0)
            {
                shop_price.text = prices[selectedSausage].ToString();
                if (selectedSausage == prices.Length - 1)
                {
                    shop_buy.gameObject.SetActive(false);
                    shop_select.gameObject.SetActive(false);
                    shop_openads.gameObject.SetActive(false);
                    shop_donate.gameObject.SetActive(true);
                }
                else
                {
                    shop_buy.gameObject.SetActive(true);
                    shop_select.gameObject.SetActive(false);
                    shop_openads.gameObject.SetActive(true);
                    shop_donate.gameObject.SetActive(false);
                }
            }
            else if (PlayerPrefs.GetInt("Character") == selectedSausage)
            {
                shop_buy.gameObject.SetActive(false);
                shop_select.gameObject.SetActive(false);
                shop_openads.gameObject.SetActive(false);
                shop_donate.gameObject.SetActive(false);
            }
            else
            {
                shop_buy.gameObject.SetActive(false);
                shop_select.gameObject.SetActive(true);
                shop_openads.gameObject.SetActive(false);
                shop_donate.gameObject.SetActive(false);
            }
        }
        else
        {
            shop_skins.interactable = true;
            shop_colors.interactable = false;
            // Colours are never offered through ads or donation.
            shop_openads.gameObject.SetActive(false);
            shop_donate.gameObject.SetActive(false);
            if (selectedBg == 0)
            {
                shop_prev.interactable = false;
            }
            else
            {
                shop_prev.interactable = true;
            }
            if (selectedBg == bgPrices.Length - 1)
            {
                shop_next.interactable = false;
            }
            else
            {
                shop_next.interactable = true;
            }
            if (PlayerPrefs.GetInt("Color" + selectedBg.ToString()) == 0)
            {
                shop_buy.gameObject.SetActive(true);
                shop_price.text = bgPrices[selectedBg].ToString();
                shop_select.gameObject.SetActive(false);

            }
            else if (PlayerPrefs.GetInt("Color") == selectedBg)
            {
                shop_buy.gameObject.SetActive(false);
                shop_select.gameObject.SetActive(false);
            }
            else
            {
                shop_buy.gameObject.SetActive(false);
                shop_select.gameObject.SetActive(true);
            }
        }
        shop_moneys.text = PlayerPrefs.GetInt("Moneys").ToString();
    }

    /// <summary>
    /// The video name is the same string as the skin's ownership key, for example "Character3" for
    /// index 3.
    /// </summary>
    public void ShopSkinByADS()
    {
        ADSManager.Instance.ShowRewardedVideo("Character" + selectedSausage.ToString());
    }

    public void ShopNext()
    {
        if (skins)
        {
            selectedSausage++;
        }
        else
        {
            selectedBg++;
        }
        RefreshShop();
    }
    public void ShopPrev()
    {
        if (skins)
        {
            selectedSausage--;
        }
        else
        {
            selectedBg--;
        }
        RefreshShop();
    }
    /// <summary>
    /// With too little money nothing changes; otherwise the item is marked owned, its price is
    /// deducted and it is equipped at once, so 120 coins and a price of 100 leave 20.
    /// </summary>
    public void ShopBuy()
    {
        if (skins)
        {
            if (PlayerPrefs.GetInt("Moneys") >= prices[selectedSausage])
            {
                PlayerPrefs.SetInt("Character" + selectedSausage, 1);
                PlayerPrefs.SetInt("Moneys", PlayerPrefs.GetInt("Moneys") - prices[selectedSausage]);
                PlayerPrefs.SetInt("Character", selectedSausage);
                RefreshShop();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Moneys") >= bgPrices[selectedBg])
            {
                PlayerPrefs.SetInt("Color" + selectedBg, 1);
                PlayerPrefs.SetInt("Moneys", PlayerPrefs.GetInt("Moneys") - bgPrices[selectedBg]);
                PlayerPrefs.SetInt("Color", selectedBg);
                RefreshShop();
            }
        }
    }
    /// <summary>
    /// Equips the previewed item at no cost; the select button is shown only for owned items that
    /// aren't equipped.
    /// </summary>
    public void ShopSelect()
    {
        if (skins)
        {
            PlayerPrefs.SetInt("Character", selectedSausage);
        }
        else
        {
            PlayerPrefs.SetInt("Color", selectedBg);
        }
        RefreshShop();
    }
    public void ShopExit()
    {
        // If the preview differs from the equipped character, the preview is destroyed and the
        // equipped one is respawned, so leaving the shop always shows the saved character.
        if (PlayerPrefs.GetInt("Character") != selectedSausage)
        {
            Destroy(FindObjectOfType<PlayerController>().gameObject);
            Instantiate(GameController.Instance.Characters[PlayerPrefs.GetInt("Character")]);
            Velcro.canCollision = true;
            GameController.Instance.RefreshSpawnedChar();
        }
        ChangeWindow(w_Menu);
        RefreshMenu();
        Camera.main.orthographicSize = 55;
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 35, Camera.main.transform.position.z);
    }
    public void ShopSkins()
    {
        skins = true;
        RefreshShop();
    }
    public void ShopColors()
    {
        skins = false;
        RefreshShop();
    }

    /// <summary>
    /// Logs a "Donta open" analytics event naming where the panel was opened from, then shows it;
    /// gusenica picks the label only when the menu is open, and no event is sent from any other
    /// window.
    /// </summary>
    public void OpenIap(bool gusenica)
    {
        if (w_Shop.activeSelf)
        {
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("Donate Menu Open", "Open from shop");
            AppsFlyer.trackRichEvent("Donta open", eventValues);
        }
        if (w_Menu.activeSelf)
        {
            if (gusenica)
            {
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                eventValues.Add("Donate Menu Open", "Open from menu GUSENICA");
                AppsFlyer.trackRichEvent("Donta open", eventValues);
            }
            else
            {
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                eventValues.Add("Donate Menu Open", "Open from menu NOADS");
                AppsFlyer.trackRichEvent("Donta open", eventValues);
            }
        }
        w_IAP.SetActive(true);
    }
    public void CloseIap()
    {
        w_IAP.SetActive(false);
    }

    public void OpenBonus(int count)
    {
        w_Bonus.SetActive(true);
        // A count of 50 shows as "+50".
        bonus_count.text = "+" + count.ToString();
    }
    public void CloseBonus()
    {
        w_Bonus.SetActive(false);
    }
}
