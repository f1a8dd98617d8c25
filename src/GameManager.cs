/*
 * Sets up and runs each level of a ball game. A single persistent instance is reachable through
 * env. Start spawns the player, the goal cage and five goalie rows, all hidden. For each level,
 * LoadScene builds the level data, spawns the balls and starts the goalie movements. CleanScene
 * tears down the balls and goalies, and LevelUp or GameOver ends play and updates the progress
 * counters. Data loads on startup and is saved on quit or pause through BackupManager.
 */
using DG.Tweening;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first instance, and read by other scripts such as
    /// GoalieController.RandomStart.
    /// </summary>
    public static GameManager env;
    public GameObject ball;
    public GameObject ballOnFire;
    public bool firstOnFire;
    public int indexBallon;
    public GameObject[] ballons;
    public GameObject gameCamera;
    public GameObject BallonMenu;
    public GameObject player;
    public GameObject cageGoal;
    public GameObject[] enemies = new GameObject[5];
    public GameObject goalie;
    public GameObject[] fireworksFx = new GameObject[2];

    public GameObject Player { get => player; }

    public Level level;

    /// <summary>
    /// Per-level settings: how many balls the player gets and how many goalie rows (nbRank) take
    /// part, up to the five in enemies.
    /// </summary>
    public struct Level
    {
        public int nbBallons;
        public int nbRank;
        public int goalMovement;
        public int score;

        /// <summary>
        /// Only ranks, ball count and score are written, so goalMovement keeps whatever value it
        /// already had.
        /// </summary>
        public void SetData(int ballons, int ranks)
        {
            score = 0;
            nbBallons = ballons;
            nbRank = ranks;
        }
    }

    public bool useSecondChance;
    public int notUseSecondChance;

    public SystemLanguage currentLang;
    public bool[] infosCharacters;
    public int characterSelected;

    public int currentLevel, highLevel, score;
    public int diamonds;

    public int highScore;
    public bool firstGame;

    bool highScoreIsReport;
    bool highLevelIsReport;
    public bool isNoted;

    public int note;
    public float timerNote;
    public float gameDuration = 0f;

    private void Awake()
    {
        // A second copy, e.g. from reloading the scene, destroys itself and loads nothing, so env
        // always points at the first instance and keeps its progress.
        if (env != null && env != this)
        {
            Destroy(gameObject);
            return;
        }
        else
            env = this;

        // The manager and all its children, including the spawned goalies, survive scene loads.
        DontDestroyOnLoad(gameObject);

        BackupManager.env.LoadData();

        // These come after LoadData, so every run starts at level 1 with score 0 whatever the
        // loaded data holds.
        score = 0;
        currentLevel = 1;

        firstOnFire = false;
        highScoreIsReport = false;
        highLevelIsReport = false;
    }

    void Start()
    {
        SetUpScene();

        useSecondChance = false;
        notUseSecondChance = 0;

        currentLang = Application.systemLanguage;
        Lang.Init();
        Lang.ChangeLabelsFromLang();
    }

    void Update()
    {
        // timerNote counts down in seconds every frame until isNoted becomes true.
        if (!isNoted)
        {
            timerNote -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs in Start rather than Awake, so MenuManager.env and characterSelected are ready.
    /// </summary>
    void SetUpScene()
    {
        var z = 3f;

        var skinMenu = MenuManager.env.choiceOfSkinMenu.GetComponent<SkinChoiceMenuController>();

        player = Instantiate(skinMenu.allOtherCharacter[characterSelected], transform);
        player.SetActive(false);

        // The field is replaced by the clone, so later code works on the instance, not the
        // assigned asset.
        cageGoal = Instantiate(cageGoal, transform);
        cageGoal.SetActive(false);

        // Rows spawn at z = 3, 5, 7, 9 and 11 at the manager's height. Each goalie records that
        // spot in its own Awake and returns to it when disabled.
        for (int i = 0; i < 5; i++)
        {
            enemies[i] = Instantiate(goalie, new Vector3(0, transform.position.y, z), Quaternion.identity, transform);
            enemies[i].GetComponent<GoalieController>().DisableAll();
            enemies[i].SetActive(false);
            z += 2f;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound. For example, level 7 gives 6 balls and 1 to
    /// 3 rows, and level 21 or higher gives 10 balls and 2 to 5 rows.
    /// </summary>
    void CreateLevel(int currentLevel)
    {
        switch (currentLevel)
        {
            case 1:

            case 2:

            case 3:

            case 4:

            case 5:
                level.SetData(5, UnityEngine.Random.Range(1, 3));
                break;

            case 6:

            case 7:

            case 8:

            case 9:

            case 10:
                level.SetData(6, UnityEngine.Random.Range(1, 4));
                break;

            case 11:

            case 12:

            case 13:

            case 14:

            case 15:
                level.SetData(7, UnityEngine.Random.Range(2, 5));
                break;

            case 16:

            case 17:

            case 18:

            case 19:

            case 20:
                level.SetData(8, UnityEngine.Random.Range(1, 5));
                break;

            default:
                level.SetData(10, UnityEngine.Random.Range(2, 6));
                break;
        }

        // Only the first nbRank rows are configured. typeMove indexes GoalieController's move
        // list, and from level 13 on any of 1 to 5 can come up. From level 7 on, the visible
        // goalie comes from BonusOrNot instead of always goalie2.
        for (int i = 0; i < level.nbRank; i++)
        {
            var goalieController = enemies[i].GetComponent<GoalieController>();

            switch (currentLevel)
            {
                case 1:

                case 2:

                case 3:
                    goalieController.typeMove = 1;
                    goalieController.goalie2.SetActive(true);
                    break;

                case 4:

                case 5:

                case 6:
                    goalieController.typeMove = UnityEngine.Random.Range(1, 3);
                    goalieController.goalie2.SetActive(true);
                    break;

                case 7:

                case 8:

                case 9:
                    goalieController.typeMove = UnityEngine.Random.Range(1, 4);
                    BonusOrNot(goalieController);
                    break;

                case 10:

                case 11:

                case 12:
                    goalieController.typeMove = UnityEngine.Random.Range(1, 5);
                    BonusOrNot(goalieController);
                    break;

                default:
                    goalieController.typeMove = UnityEngine.Random.Range(1, 6);
                    BonusOrNot(goalieController);
                    break;
            }
        }
    }

    /// <summary>
    /// With a one in three chance, the row shows goalie1, goalie3 and the gem together. Otherwise
    /// it shows only goalie2.
    /// </summary>
    void BonusOrNot(GoalieController scriptByEnemy)
    {
        if (UnityEngine.Random.Range(0, 3) == 1)
        {
            scriptByEnemy.goalie1.SetActive(true);
            scriptByEnemy.gem.SetActive(true);
            scriptByEnemy.goalie3.SetActive(true);
        }
        else
        {
            scriptByEnemy.goalie2.SetActive(true);
        }
    }

    /// <summary>
    /// Needs CreateLevel to run first, because the ball count and the row count it uses come from
    /// level.
    /// </summary>
    public void LoadScene()
    {
        CamToPlay();


        CreateLevel(currentLevel);

        // The old array is nulled and then replaced with one sized for this level. The old ball
        // objects themselves are destroyed in CleanScene.
        System.Array.Clear(ballons, 0, ballons.Length);
        ballons = new GameObject[level.nbBallons];

        // Subtracting Vector3.left moves along +x: ball i sits 6 × (i + 1) units right of the
        // prefab, e.g. the third ball at +18.
        ballons[0] = firstOnFire ? Instantiate(ballOnFire, ballOnFire.transform.position - Vector3.left * 6, Quaternion.identity, transform)
            : Instantiate(ball, ball.transform.position - Vector3.left * 6, Quaternion.identity, transform);
        for (int i = 1; i < level.nbBallons; i++)
        {
            ballons[i] = Instantiate(ball, ball.transform.position - Vector3.left * 6 * (i + 1), Quaternion.identity, transform);
        }

        for (int i = 0; i < level.nbRank; i++)
        {
            var goalieController = enemies[i].GetComponent<GoalieController>();

            // Jerky movement (type 4) places the goalie itself, so it skips the random spread.
            if (goalieController.typeMove != 4)
            {
                goalieController.RandomStart();
            }
            enemies[i].SetActive(true);
            goalieController.DoMovement();
        }

        // The level info panel is given the ball count before LevelStarted runs.
        MenuManager.env.infosLevel.GetComponent<InfosLevelController>().firedBallons = level.nbBallons;
        MenuManager.env.infosLevel.SetActive(true);
        MenuManager.env.infosLevel.GetComponent<InfosLevelController>().LevelStarted();

        if (firstOnFire)
        {
            MenuManager.env.infosLevel.GetComponent<InfosLevelController>().PopInfos();
        }

        // The fire ball applies only to the level that follows the flag being set.
        firstOnFire = false;
    }

    /// <summary>
    /// Handles all five rows, including ones that took no part in the level.
    /// </summary>
    public void CleanScene()
    {
        for (int i = 0; i < ballons.Length; i++)
        {
            Destroy(ballons[i]);
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            var goalieController = enemies[i].GetComponent<GoalieController>();

            // The tween modes tag their tweens with an id equal to their typeMove (1, 3, 4), so
            // killing by that id stops them. Types 2 and 5 move in FixedUpdate, so their flags are
            // cleared instead.
            if (goalieController.typeMove != 2 && goalieController.typeMove != 5)
            {
                DOTween.Kill(goalieController.typeMove);
            }
            else
            {
                goalieController.accelerate = false;
                goalieController.halfTurnRandom = false;
            }

            goalieController.DisableAll();
            enemies[i].SetActive(false);
        }
    }

    /// <summary>
    /// highLevel is compared before currentLevel is incremented, so it records the level just
    /// beaten.
    /// </summary>
    public void LevelUp()
    {
        Instantiate(fireworksFx[0]);
        Instantiate(fireworksFx[1]);

        if (currentLevel > highLevel)
            highLevel = currentLevel;

        MenuManager.env.canPlay = false;
        MenuManager.env.infosLevel.GetComponent<InfosLevelController>().Levelfinished();

        currentLevel++;
        MenuManager.env.levelWon.SetActive(true);

        if (!highLevelIsReport)
        {
            highLevelIsReport = true;
        }
    }

    public void GameOver()
    {
        if (firstGame)
        {
            firstGame = false;
        }
        if (!highScoreIsReport)
        {
            highScoreIsReport = true;
        }
        // Runs after the flags are set, and the score is not reset here.
        if (score > highScore)
        {
            highScore = score;
        }

        MenuManager.env.canPlay = false;
        MenuManager.env.infosLevel.SetActive(false);
        MenuManager.env.gameOverMenu.SetActive(true);
        CamToMenu();
    }

    void OnApplicationQuit()
    {
        BackupManager.env.SaveByVersion();
    }

    /// <summary>
    /// Saves only when the app is going into the background, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            BackupManager.env.SaveByVersion();
        }
    }

    /// <summary>
    /// Turns the camera to an x angle of 12 degrees over 0.85 s, while CamToMenu turns it to -35.
    /// </summary>
    public void CamToPlay()
    {
        gameCamera.transform.DORotate(new Vector3(12, 0, 0), 0.85f).SetEase(Ease.InOutBack);
    }

    public void CamToMenu()
    {
        gameCamera.transform.DORotate(new Vector3(-35, 0, 0), 0.85f).SetEase(Ease.InOutBack);
    }
}
