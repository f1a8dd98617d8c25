/*
 * Checks the rules the scenarios rest on: reading and migrating old saves and PlayerPrefs,
 * refusing a save of the wrong type, and dropping a second manager. It also covers the per-band
 * ball, keeper, pattern and gem tables, score gains and fire balls, and the second-chance
 * conditions. The table tests seed UnityEngine.Random and reload a level many times through
 * LoadLevel, so that each set of drawn values is repeatable and must match the expected set
 * exactly. Offered ends the current run, so calls to it are separated by Restart or SecondChance
 * clicks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A save whose data names a type other than the save's own.</summary>
[Serializable]
public class Forged
{
    /// <summary>
    /// Written at version 2, this type must be refused; its high score of 99 would show up if it
    /// were read.
    /// </summary>
    public int highScore = 99;
}

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void AVersionOneSaveIsReadAndRewrittenAtVersionTwo()
    {
        // In version 1 the diamonds are called gems; the load maps gems 6 to Game.diamonds, sets
        // firstGame and rewrites the file at version 2.
        WriteSave(1, new DataV1 { highScore = 9, highLevel = 4, gems = 6, characterSelected = 2, listOfCharacters = new bool[60] });
        Launch();

        Assert.Equal((9, 4, 6, 2), (Game.highScore, Game.highLevel, Game.diamonds, Game.characterSelected));
        Assert.True(Game.firstGame);
        var (version, saved) = ReadSave();
        Assert.Equal((2, 9), (version, saved.highScore));
    }

    [Fact]
    public void OlderPlayerPrefsAreTakenOnceAndCleared()
    {
        // Older keys, with each character entry stored as a JSON string holding isAcquired.
        File.WriteAllText(Path.Combine(data, "playerprefs.json"),
            """{"Diamonds": 12, "HighScore": 40, "HighLevel": 3, "CharacterSelected": 1, "ListCharacters1": "{\"isAcquired\":true}", "ListCharacters2": "{\"isAcquired\":false}"}""");
        Launch();

        Assert.Equal((12, 40, 3, 1), (Game.diamonds, Game.highScore, Game.highLevel, Game.characterSelected));
        // Character 0 is owned although no key names it; entries 1 and 2 take their isAcquired
        // values.
        Assert.Equal(new[] { true, true, false }, Game.infosCharacters.Take(3));
        // The keys are removed once copied, and the diamonds land in the save under gems.
        Assert.False(PlayerPrefs.HasKey("Diamonds"));
        Assert.Equal(12, ReadSave().data.gems);
    }

    [Fact]
    public void ASaveNamingAnotherTypeIsRefusedAndTheDefaultsStay()
    {
        WriteSave(2, new Forged());
        Launch();

        // A refused save leaves high score 0 and the default 60 characters, with the first one
        // owned.
        Assert.Equal(0, Game.highScore);
        Assert.Equal(60, Game.infosCharacters.Length);
        Assert.True(Game.infosCharacters[0]);
    }

    [Fact]
    public void AnEmptySaveLeavesTheDefaultsAndTheGameStartsAtLevelOne()
    {
        WriteSave();
        Launch();

        Assert.Equal((0, 1), (Game.highScore, Game.currentLevel));
        Assert.Equal(60, Game.infosCharacters.Length);
    }

    [Fact]
    public void ASecondManagerFromASceneReloadGoesAndLeavesTheProgress()
    {
        Launch();
        Do("play", "wait 1.5", "goal", "lost");
        // Instantiating the manager's object stands for a scene reload; the copy must switch
        // itself off while the first manager keeps high score 1.
        var copy = UnityEngine.Object.Instantiate(Game.gameObject);

        Assert.False(copy.activeInHierarchy);
        Assert.Equal(1, Game.highScore);
    }

    [Fact]
    public void BallAndRankCountsFollowTheLevelBandWithTenBallsPastTwenty()
    {
        Launch();
        Do("play");
        UnityEngine.Random.InitState(1);
        // Each band is tried at both of its ends; for example, levels 11 and 15 must give 7 balls
        // and rank counts of exactly 2, 3 and 4 over the 40 loads.
        foreach (var (levels, balls, ranks) in new[]
        {
            (new[] { 1, 5 }, 5, new[] { 1, 2 }),
            (new[] { 6, 10 }, 6, new[] { 1, 2, 3 }),
            (new[] { 11, 15 }, 7, new[] { 2, 3, 4 }),
            (new[] { 16, 20 }, 8, new[] { 1, 2, 3, 4 }),
            (new[] { 21, 40 }, 10, new[] { 2, 3, 4, 5 }),
        })
            foreach (var level in levels)
            {
                var drawn = new SortedSet<int>();
                for (var i = 0; i < 40; i++)
                {
                    LoadLevel(level);
                    Assert.Equal(balls, Game.ballons.Length);
                    drawn.Add(Game.level.nbRank);
                }
                Assert.Equal(ranks, drawn);
            }
    }

    [Fact]
    public void KeeperPatternsWidenByBandAndGemsComeOnlyFromLevelSeven()
    {
        Launch();
        Do("play");
        UnityEngine.Random.InitState(2);
        // Level 3 draws only pattern 1, levels 4 and 6 draw 1 to 2, levels 7 and 9 draw up to 3,
        // levels 10 and 12 up to 4, and level 13 up to 5; gems show only from level 7.
        foreach (var (level, patterns, gems) in new[] { (3, 1, false), (4, 2, false), (6, 2, false), (7, 3, true), (9, 3, true), (10, 4, true), (12, 4, true), (13, 5, true) })
        {
            var drawn = new SortedSet<int>();
            var gem = false;
            for (var i = 0; i < 60; i++)
            {
                LoadLevel(level);
                // Only the first nbRank keepers are in play, so only they are sampled.
                foreach (var goalie in Game.enemies.Take(Game.level.nbRank).Select(keeper => keeper.GetComponent<GoalieController>()))
                {
                    drawn.Add(goalie.typeMove);
                    gem |= goalie.gem.activeSelf;
                }
            }
            Assert.Equal(Enumerable.Range(1, patterns), drawn);
            Assert.Equal(gems, gem);
        }
    }

    [Fact]
    public void ARandomHalfTurnTurnsTheKeeperMidLaneOnEitherSide()
    {
        Launch();
        Do("play");
        UnityEngine.Random.InitState(3);
        var xs = Sweep(2, 5000);

        // A turn is a sample where the step before it and the step after it have opposite signs;
        // only turns within 5 of the centre count, and some must fall on each side.
        var turns = Enumerable.Range(1, xs.Count - 2)
            .Where(i => (xs[i] - xs[i - 1]) * (xs[i + 1] - xs[i]) < 0 && Math.Abs(xs[i]) < 5)
            .Select(i => xs[i]).ToList();
        Assert.Contains(turns, x => x < 0);
        Assert.Contains(turns, x => x > 0);
    }

    [Fact]
    public void GoalsWithinASecondAddThreeThreeThenSixAtLevelThreeAndAPauseRestartsTheGain()
    {
        Launch();
        // At level 3 the gain is 3. The goals at 0 s and 0.5 s give 3 and 6, the one 0.9 s later
        // adds 6 to make 12, and a goal after a 1.1 s pause adds only 3, giving 15.
        Game.currentLevel = 3;
        Do("play", "wait 1.5");
        var scores = new List<int>();
        foreach (var wait in new[] { "wait 0", "wait 0.5", "wait 0.9" })
        {
            Do(wait, "goal");
            scores.Add(Game.score);
        }
        Assert.Equal(new[] { 3, 6, 12 }, scores);

        Do("wait 1.1", "goal");
        Assert.Equal(15, Game.score);
    }

    [Fact]
    public void AFireBallGoalGainsFiveTimesTheGain()
    {
        Launch();
        Game.currentLevel = 3;
        // The goal with argument 1 scores with a fire ball, so five times the gain of 3 gives 15,
        // shown as + 15.
        Do("play", "wait 1.5", "goal 1");
        Assert.Equal(15, Game.score);
        Assert.Equal(new[] { "+ 15" }, Popups());
    }

    [Fact]
    public void TheFifthChainedGoalSetsTheNextLevelsFirstBallOrTheNextBallOnFire()
    {
        Launch();
        Game.currentLevel = 5;
        // Five chained goals at level 5 set firstOnFire; after the win, the next level's first
        // ball is a FireBall and the flag clears.
        Do("play", "wait 1.5", "goal", "goal", "goal", "goal", "goal");
        Assert.True(Game.firstOnFire);

        Do("won", "wait 2");
        Assert.Equal("FireBall(Clone)", Game.ballons[0].name);
        Assert.False(Game.firstOnFire);

        // Five chained goals within a level instead set the sixth ball on fire, tagged
        // BallonOnFire and given the OnFire material.
        Do("wait 1.5", "goal", "goal", "goal", "goal", "goal");
        Assert.Equal("BallonOnFire", Game.ballons[5].tag);
        Assert.Equal("OnFire", Game.ballons[5].GetComponent<Renderer>().sharedMaterial.name);
        Assert.False(Game.firstOnFire);

        // Level 11 has seven balls; a lone goal, then five chained: the seventh is the next to fire.
        Game.currentLevel = 10;
        Do("won", "wait 2", "wait 1.5", "goal", "wait 1.5", "goal", "goal", "goal", "goal", "goal");
        Assert.Equal("BallonOnFire", Game.ballons[6].tag);
        Assert.Equal("Untagged", Game.ballons[5].tag);
    }

    [Fact]
    public void SecondChanceNeedsSixtyPercentOrThreeGamesWithoutItAndFiveDiamondsAndComesOncePerRun()
    {
        Launch();
        // With high score 10, a score of 5 gets no offer and 6 does. The later runs follow
        // Restart, which resets the score to 0; the one with only 4 diamonds gets nothing, and the
        // next, with 10 diamonds, is offered again.
        Game.highScore = 10;
        Game.diamonds = 10;
        Do("play");

        Game.score = 5;
        Assert.False(Offered());
        Do("click Restart");
        Game.score = 6;
        Assert.True(Offered());
        Do("click Restart");
        Assert.False(Offered());
        Do("click Restart");
        Game.diamonds = 4;
        Assert.False(Offered());
        Do("click Restart");
        Game.diamonds = 10;
        Assert.True(Offered());

        // Once the second chance is taken, losing again in that run brings no new offer.
        Do("click SecondChance");
        Assert.False(Offered());
    }

    /// <summary>
    /// Loses the current run and waits the second the game-over buttons need to appear, then
    /// reports whether SecondChance is shown.
    /// </summary>
    static bool Offered()
    {
        Do("lost", "wait 1");
        return GameObject.Find("SecondChance") != null;
    }

    /// <summary>
    /// Clears the scene before setting the level, so LoadScene lays out the chosen level from
    /// scratch without a win in between.
    /// </summary>
    static void LoadLevel(int level)
    {
        Game.CleanScene();
        Game.currentLevel = level;
        Game.LoadScene();
    }
}
