using UnityEngine;

/// <summary>
/// Spawns the equipped character and the current level, and ends the game at the level's finish
/// or below loseY.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public GameObject[] Characters;
    public GameObject[] Levels;
    public Color[] bgColors;
    public float loseY;
    public bool gameStarted;
    public int moneysFromLastGame;

    PlayerController player;
    GameObject level;
    float finishX;

    private void Awake()
    {
        Instance = this;
        // The first skin and colour are owned from the first run, so the shop never sells them.
        if (!PlayerPrefs.HasKey("Level"))
        {
            PlayerPrefs.SetInt("Level", 1);
            PlayerPrefs.SetInt("Character0", 1);
            PlayerPrefs.SetInt("Color0", 1);
        }
    }

    void Start()
    {
        Instantiate(Characters[PlayerPrefs.GetInt("Character")]);
        RefreshSpawnedChar();
    }

    void Update()
    {
        if (gameStarted)
        {
            Vector3 position = player._rbBot.transform.position;
            MenuController.Instance.UpdateProgress(position.x);
            if (position.x >= finishX)
            {
                gameStarted = false;
                int completed = PlayerPrefs.GetInt("Level");
                PlayerPrefs.SetInt("Level", completed + 1);
                MenuController.Instance.GoToWin(completed);
            }
            else if (position.y < loseY)
            {
                LoseGame(true);
            }
        }
    }

    public void StartGame()
    {
        Destroy(FindObjectOfType<PlayerController>().gameObject);
        Instantiate(Characters[PlayerPrefs.GetInt("Character")]);
        Velcro.canCollision = true;
        RefreshSpawnedChar();
        moneysFromLastGame = 0;
        level = Instantiate(Levels[(PlayerPrefs.GetInt("Level") - 1) % Levels.Length]);
        Camera.main.backgroundColor = bgColors[PlayerPrefs.GetInt("Color")];
        finishX = level.transform.Find("Finish").position.x;
        MenuController.Instance.RefreshIngame(finishX);
        ADSManager.Instance.ShowBottomBanner();
        gameStarted = true;
    }

    public void LoseGame(bool showWindow)
    {
        gameStarted = false;
        if (showWindow)
        {
            MenuController.Instance.GoToLose();
        }
    }

    public void StopGame()
    {
        gameStarted = false;
    }

    public void DestroyLevel()
    {
        Destroy(level);
    }

    public void ResetTimeScale()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// A character spawned this frame has not run Start, so PlayerController.Instance still names
    /// the old one. The new one is the PlayerController that is not followed yet.
    /// </summary>
    public void RefreshSpawnedChar()
    {
        foreach (var spawned in FindObjectsOfType<PlayerController>())
        {
            if (spawned != player)
            {
                player = spawned;
                return;
            }
        }
    }
}
