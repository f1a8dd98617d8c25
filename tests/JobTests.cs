/*
 * End-to-end scenarios that start the game with Launch, sometimes after writing a save or choosing
 * a LANG value. They then feed it scripted Do steps such as play, goal, won, lost, pause, quit,
 * wait, click, drag, stick and press. Each one checks what the player would see or keep: Game
 * state, MenuManager panels, InputManager direction, named texts, popups and the save file. The
 * order of the steps matters, because each step acts on the scene left by the one before it, and
 * waits are needed wherever a panel or a button appears only after a delay.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, driven as the start drives the game.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void LaunchLoadsProgressBuildsMenusPoolsKeepersAndSpawnsSkinAndGoal()
    {
        // A version-2 save with high score 30, character 3 selected and a 60-entry character list;
        // loading it must build the player from the Skin3 prefab.
        WriteSave(2, new DataV2 { highScore = 30, characterSelected = 3, listOfCharacters = new bool[60] });
        Launch();

        Assert.Equal(30, Game.highScore);
        Assert.Equal("Skin3(Clone)", Game.player.name);
        Assert.Equal("Goal(Clone)", Game.cageGoal.name);
        Assert.False(Game.player.activeSelf || Game.cageGoal.activeSelf);
        // The five keepers are pooled along the lane at z 3, 5, 7, 9 and 11, two apart, and all
        // stay hidden until a level starts.
        Assert.Equal(new float[] { 3, 5, 7, 9, 11 }, Game.enemies.Select(keeper => keeper.transform.position.z));
        Assert.All(Game.enemies, keeper => Assert.False(keeper.activeSelf));
        Assert.True(MenuManager.env.startMenu.activeSelf);
        Assert.False(MenuManager.env.gameOverMenu.activeSelf);
        // With no language passed to Launch, the start menu label SM001 is in English.
        Assert.Equal("BEST LEVEL", TextOf("SM001"));
    }

    [Fact]
    public void ProgressIsSavedOnFirstLaunchOnPauseAndOnQuitThenLoaded()
    {
        Launch();
        // A first launch with no save writes one at once, already at version 2.
        Assert.Equal(2, ReadSave().version);

        // One goal and then a loss make the high score 1, and pausing must already have stored it.
        Do("play", "goal", "lost", "pause");
        Assert.Equal(1, ReadSave().data.highScore);

        Do("won", "quit");
        // Quit saves again, so the fresh launch reads back both the high score and the level just
        // won.
        Launch();
        Assert.Equal((1, 1), (Game.highScore, Game.highLevel));
    }

    [Fact]
    public void StartingALevelTurnsTheCameraAndLaysOutBallsKeepersAndOverlay()
    {
        Launch();
        Do("play");
        var keepers = Game.enemies.Where(keeper => keeper.activeSelf).ToArray();
        // Positions are taken before the wait so that the check below can show that every active
        // keeper moved.
        var start = keepers.Select(keeper => keeper.transform.position.x).ToArray();
        Do("wait 1");

        Assert.Equal(new Vector3(12, 0, 0), Game.gameCamera.transform.rotation.eulerAngles);
        Assert.Equal(5, Game.ballons.Length);
        // Level 1 shows as many keepers as its nbRank, which must be one or two.
        Assert.Equal(Game.level.nbRank, keepers.Length);
        Assert.InRange(keepers.Length, 1, 2);
        Assert.All(keepers.Select((keeper, i) => keeper.transform.position.x - start[i]), moved => Assert.NotEqual(0, moved));
        Assert.Equal("LEVEL 1", TextOf("Level"));
        Assert.Equal("0", TextOf("Score"));
        Assert.Equal(5, GameObject.Find("Balls").transform.childCount);
    }

    [Fact]
    public void EachMovePatternSweepsTheLaneAndCleanSceneStopsTheKeeperAtItsPooledSpot()
    {
        Launch();
        Do("play");
        var keeper = Game.enemies[0];
        // Patterns 1 to 5 are forced in turn on the first keeper, and each is sampled 200 times by
        // Sweep.
        for (var move = 1; move <= 5; move++)
        {
            var xs = Sweep(move, 200);

            // The whole span must exceed 2 units, and the span after the first 125 samples must
            // still exceed 1, so a pattern that stops early fails; every sample stays within LEFT
            // to RIGHT with a 0.1 margin.
            Assert.True(xs.Max() - xs.Min() > 2, "pattern " + move);
            Assert.True(xs.Skip(125).Max() - xs.Skip(125).Min() > 1, "pattern " + move + " goes on");
            Assert.All(xs, x => Assert.InRange(x, GoalieController.LEFT - 0.1f, GoalieController.RIGHT + 0.1f));

            // After CleanScene and a further second, the keeper must sit exactly at its pooled
            // spot, z 3 on the centre line.
            Game.CleanScene();
            Do("wait 1");
            Assert.Equal(new Vector3(0, 0, 3), keeper.transform.position);
        }
    }

    [Fact]
    public void AGoalScoresWithAPopupAndFillsTheGauge()
    {
        Launch();
        Do("play", "wait 1.5", "goal");
        Assert.Equal(1, Game.score);

        // The second goal comes within a second of the first and scores 2, so the total goes from
        // 1 to 3 (shown as + 1 then + 2); the gauge reads 0.4 after two goals out of five balls,
        // checked to three decimals.
        Do("goal", "wait 0.3");
        Assert.Equal(2, Game.score);
        Assert.Equal(new[] { "+ 1", "+ 2" }, Popups());
        Assert.Equal(0.4f, GameObject.Find("Gauge").GetComponent<Image>().fillAmount, 3);
    }

    [Fact]
    public void WinningALevelShowsFireworksAndTheBannerThenLoadsTheNextLevel()
    {
        Launch();
        Do("play", "wait 0.5", "won");
        // A win spawns two Fireworks roots, raises the high level to 1 and blocks play while the
        // LEVEL 2 banner shows.
        Assert.Equal(2, Host.Roots.Count(root => root.name.StartsWith("Fireworks")));
        Assert.Equal(1, Game.highLevel);
        Assert.False(MenuManager.env.canPlay);
        Assert.Equal("LEVEL 2", TextOf("LevelUp"));

        // Two seconds later the banner is gone, play resumes and level 2 is laid out, again with
        // five balls.
        Do("wait 2");
        Assert.False(MenuManager.env.levelWon.activeSelf);
        Assert.True(MenuManager.env.canPlay);
        Assert.Equal("LEVEL 2", TextOf("Level"));
        Assert.Equal(5, GameObject.Find("Balls").transform.childCount);
    }

    [Fact]
    public void GameOverRecordsTheHighScoreAndShowsResultsThenRestartAndHome()
    {
        Launch();
        Do("play", "wait 1.5", "goal", "lost");
        Assert.Equal(1, Game.highScore);
        Assert.False(MenuManager.env.infosLevel.activeSelf);
        // The results texts, read in the order level, score, highScore, highLevel, are LEVEL 1, 1,
        // 1 and 0, because no level was won.
        Assert.Equal(new[] { "LEVEL 1", "1", "1", "0" }, new[] { "level", "score", "highScore", "highLevel" }.Select(TextOf));
        // Neither button exists right after the loss; Restart and Home appear only after the
        // one-second wait, with the camera tilted to -35 on x.
        Assert.Null(GameObject.Find("Restart"));
        Assert.Null(GameObject.Find("SecondChance"));

        Do("wait 1");
        Assert.NotNull(GameObject.Find("Restart"));
        Assert.NotNull(GameObject.Find("Home"));
        Assert.Equal(new Vector3(-35, 0, 0), Game.gameCamera.transform.rotation.eulerAngles);
    }

    [Fact]
    public void SecondChanceReplaysTheLevelKeepingTheScoreForFiveDiamonds()
    {
        Launch();
        // Five diamonds are exactly the price, so the assertion below expects the count to fall to
        // 0.
        Game.diamonds = 5;
        Do("play", "wait 1.5", "goal", "lost", "wait 1");
        Assert.NotNull(GameObject.Find("PayByDiamonds"));

        Do("click SecondChance");
        // The replay keeps score 1 and level 1 and spends all five diamonds.
        Assert.Equal((1, 1, 0), (Game.score, Game.currentLevel, Game.diamonds));
        Assert.True(MenuManager.env.canPlay);
        Assert.False(MenuManager.env.gameOverMenu.activeSelf);
        Assert.Equal(5, Game.ballons.Length);
    }

    [Fact]
    public void RestartStartsAgainFromLevelOneWithNoScore()
    {
        Launch();
        // The run passes level 1 before losing, so Restart has to reset both the level and the
        // score.
        Do("play", "wait 1.5", "goal", "won", "wait 2", "lost", "wait 1", "click Restart", "wait 0.1");
        Assert.Equal((0, 1), (Game.score, Game.currentLevel));
        Assert.True(MenuManager.env.canPlay);
        Assert.False(MenuManager.env.gameOverMenu.activeSelf);
        Assert.Equal("LEVEL 1", TextOf("Level"));
    }

    [Fact]
    public void HomeBringsBackTheStartMenuAndHidesPlayerAndGoal()
    {
        Launch();
        Do("play", "won", "wait 2", "lost", "wait 1", "click Home");
        Assert.True(MenuManager.env.startMenu.activeSelf);
        Assert.False(Game.player.activeSelf || Game.cageGoal.activeSelf);
        // Home leaves currentLevel at 1, even though level 1 was won before the loss.
        Assert.Equal(1, Game.currentLevel);
        Assert.All(Game.enemies, keeper => Assert.False(keeper.activeSelf));
    }

    /// <summary>
    /// Arabic maps to a SystemLanguage value, yet its label stays English, as for any language
    /// without its own text.
    /// </summary>
    [Theory]
    [InlineData("fr_FR.UTF-8", "PARTIE TERMINÉE")]
    [InlineData("de_DE.UTF-8", "SPIEL IST AUS")]
    [InlineData("es_ES.UTF-8", "JUEGO TERMINADO")]
    [InlineData("ar_EG.UTF-8", "GAME OVER")]
    public void LabelsFollowTheSystemLanguageWithEnglishForAnyOther(string lang, string gameOver)
    {
        Launch(lang);
        Do("play", "lost");
        Assert.Equal(gameOver, TextOf("GO001"));
    }

    [Fact]
    public void DragOrStickSetsTheDirectionReleaseZeroesItAndAPressFiresUnlessOverTheUI()
    {
        Launch();
        var presses = 0;
        InputManager.pressEvent += () => presses++;

        // A drag sets the direction as given, release zeroes it, and a stick value is taken as is;
        // a press over the UI is not counted, while a plain press fires pressEvent once.
        Do("drag 3 4");
        Assert.Equal(new Vector2(3, 4), InputManager.instance.direction);
        Do("release");
        Assert.Equal(Vector2.zero, InputManager.instance.direction);
        Do("stick 0.5 -1");
        Assert.Equal(new Vector2(0.5f, -1), InputManager.instance.direction);
        Do("press ui");
        Assert.Equal(0, presses);
        Do("press");
        Assert.Equal(1, presses);
    }

    [Fact]
    public void TheHandFollowsTheSelectedButtonAndHidesInPlay()
    {
        Launch();
        var hand = MenuManager.env.handMain;
        Do("wait 0.1");
        // The hand starts at y -0.25 on the start menu, hides during play and returns at y -1.25
        // on the game-over menu.
        Assert.Equal(new Vector3(0, -0.25f, 0), hand.transform.position);

        Do("play", "wait 0.1");
        Assert.False(hand.activeSelf);

        Do("lost", "wait 0.1");
        Assert.True(hand.activeSelf);
        Assert.Equal(new Vector3(0, -1.25f, 0), hand.transform.position);
    }

    [Fact]
    public void TheConsentScreenOpensTheTermsAndOnAcceptRecordsConsentAndGoes()
    {
        Launch();
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured because Application.OpenURL only prints the address; the
        // finally block restores it so that a failing click cannot leave later output in the
        // StringWriter.
        Console.SetOut(output);
        try
        {
            Do("click Terms");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("https://example.com/terms", output.ToString());

        Do("click Accept");
        Assert.Null(GameObject.Find("Consent"));
        // PlayerPrefs lives in playerprefs.json in the data folder, so the consent flag reads back
        // as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("ConsentGame"));
    }

    [Fact]
    public void TheMenuBallShakesEndlesslyAndPausesWhileDisabled()
    {
        Launch();
        var ball = Game.BallonMenu.transform;
        // The shaking must still be running after 31 seconds, checked over the next 0.1 s.
        Do("wait 31");
        var position = ball.position;
        Do("wait 0.1");
        Assert.NotEqual(position, ball.position);

        // While the ball is inactive, its position must hold for a whole second, and it must move
        // again once reactivated.
        ball.gameObject.SetActive(false);
        position = ball.position;
        Do("wait 1");
        Assert.Equal(position, ball.position);

        ball.gameObject.SetActive(true);
        Do("wait 0.1");
        Assert.NotEqual(position, ball.position);
    }
}
