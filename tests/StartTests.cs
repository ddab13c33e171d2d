/*
 * Covers the start and lost screens through Host, which resets shared state before each run: prefs
 * open with no file, Random is seeded with 1 and the scene list is rebuilt. Lost stores a
 * LastScore, queues scene index 2 and runs one frame to build it. The tests share static state, so
 * parallel runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host {
    public static string Run(params string[] commands) {
        PlayerPrefs.Open(null);
        UnityEngine.Random.InitState(1);
        Park.Start();
        // The fold drops each earlier screen, so it returns the last command's screen, or the
        // start screen when no command is given.
        return commands.Aggregate(Park.Screen(), (screen, command) => Park.Command(command));
    }

    public static IEnumerable<T> All<T>() => Engine.scene.Select(g => g.GetComponent<T>()).Where(c => c != null);
}

public class StartTests {
    static string Lost(int score) {
        PlayerPrefs.SetInt("LastScore", score);
        SceneManager.LoadScene(2);
        return Park.Command("wait 1");
    }

    [Fact]
    public void StartSavesTheNameOrPlayerAndLoadsGameplay() {
        Assert.StartsWith("[Gameplay", Host.Run("name Ann", "click Start"));
        Assert.Equal("Ann", PlayerPrefs.GetString("name"));
        // A bare name command empties the field, and the saved name is then Player.
        Host.Run("name Ann", "name", "click Start");
        Assert.Equal("Player", PlayerPrefs.GetString("name"));
    }

    [Fact]
    public void HelpShowsThePanelAndAMistakePrintsTheCommands() {
        Assert.DoesNotContain("W walks", Host.Run());
        Assert.Contains("W walks", Park.Command("click Help"));
        Assert.StartsWith("commands:", Park.Command("click Nope"));
    }

    [Fact]
    public void TheLostScreenKeepsTheBestScoresAcrossRuns() {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Host.Run();
        PlayerPrefs.Open(file);
        // Reopening the file reloads the saved best scores, so the 7 survives a later run that
        // scores 0. Rows with empty names print only 0000.
        Assert.EndsWith("Player  0007\n0000\n0000", Lost(7));
        PlayerPrefs.Open(file);
        Assert.EndsWith("Player  0007\n0000\n0000", Lost(0));
        File.Delete(file);
    }

    [Fact]
    public void ALastScoreTakesThePlaceOfTheFirstBestScoreItBeats() {
        Host.Run("name Bo", "click Start");
        foreach (int score in new[] { 9, 5, 7, 3 })
        {
            Lost(score);
        }
        // After the scores 9, 5, 7, 3 and 2, the best three show in order: 9, 7 and 5.
        Assert.EndsWith("Bo  0009\nBo  0007\nBo  0005", Lost(2));
    }

    [Fact]
    public void RestartAndRetryLoadGameplay() {
        Host.Run();
        Lost(0);
        Assert.StartsWith("[Gameplay", Park.Command("click Restart"));
        Lost(0);
        Assert.StartsWith("[Gameplay", Park.Command("click Retry"));
    }
}
