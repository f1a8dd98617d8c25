using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene and runs it from commands on standard input, one a line. Some
/// commands are the host's (Unity's) events; play, goal, won and lost are the calls that the
/// game's ball and start-menu scripts make, which are not in these sources.
/// </summary>
public static class Program
{
    /// <summary>
    /// Loads the scene, echoes each press event to standard output, runs one command per line, and
    /// always ends with a quit, whether input ran out or "quit" was typed.
    /// </summary>
    public static void Main()
    {
        Scene.Load();
        InputManager.pressEvent += () => Console.WriteLine("press");
        string line;
        // A null line means input has ended. "quit" itself never reaches Do inside the loop, so
        // Do("quit") below runs it exactly once.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Do(line);
        Do("quit");
    }

    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Arguments are parsed with the invariant culture, so "0.5" reads the same under any
        // system language. A missing argument throws IndexOutOfRangeException, and a non-number
        // throws FormatException.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        var game = GameManager.env;
        var menus = MenuManager.env;
        // This runs for every command, even a blank line, so Scene.Load must have run before Do.
        var infos = menus.infosLevel.GetComponent<InfosLevelController>();
        switch (words.Length > 0 ? words[0] : "")
        {
            case "": break;
            case "wait": Host.Run(Number(1)); break;
            case "show": Show(); break;
            case "click":
                // A button that is not found only prints a message, and the run goes on.
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null)
                    Console.WriteLine("no active button " + words[1]);
                else
                    button.onClick.Invoke();
                break;
            case "drag":
                // A pressed control is fed as x = 1 in a Vector2. Release below zeroes both the
                // button and the delta.
                Host.Feed("<Mouse>/leftButton", new Vector2(1, 0));
                Host.Feed("<Pointer>/delta", new Vector2(Number(1), Number(2)));
                break;
            case "release":
                Host.Feed("<Mouse>/leftButton", Vector2.zero);
                Host.Feed("<Pointer>/delta", Vector2.zero);
                break;
            case "stick": Host.Feed("<Gamepad>/rightStick", new Vector2(Number(1), Number(2))); break;
            case "press":
                // This holds only for this one press and is cleared afterwards, so later presses
                // count again.
                EventSystem.current.pointerOverUI = words.Length > 1 && words[1] == "ui";
                // Press and release are fed in one command, which makes a full tap.
                Host.Feed("<Pointer>/press", new Vector2(1, 0));
                Host.Feed("<Pointer>/press", Vector2.zero);
                EventSystem.current.pointerOverUI = false;
                break;
            case "pause": Host.SendToAll("OnApplicationPause", true); break;
            case "resume": Host.SendToAll("OnApplicationPause", false); break;
            case "quit": Application.Quit(); break;
            // Stands in for the start menu's script. The player and goal are shown before
            // LoadScene, and play is allowed last.
            case "play":
                menus.startMenu.SetActive(false);
                game.player.SetActive(true);
                game.cageGoal.SetActive(true);
                game.LoadScene();
                menus.canPlay = true;
                break;
            case "goal":
                infos.firedBallons--;
                // With no argument the goal counts as 0. Tests pass 1 for a fire-ball goal.
                infos.But(words.Length > 1 ? int.Parse(words[1]) : 0);
                break;
            case "won": game.LevelUp(); break;
            case "lost": game.GameOver(); break;
            default: Console.WriteLine("unknown command " + words[0]); break;
        }
    }

    /// <summary>The active scene, each object with its position and its text or fill, then the game's state.</summary>
    static void Show()
    {
        foreach (var root in Host.Roots)
            Print(root, 0);
        var game = GameManager.env;
        Console.WriteLine($"score {game.score} level {game.currentLevel} highScore {game.highScore} highLevel {game.highLevel}"
            + $" diamonds {game.diamonds} canPlay {MenuManager.env.canPlay} direction {InputManager.instance.direction}"
            + $" selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
    }

    static void Print(GameObject gameObject, int depth)
    {
        // An inactive object hides its whole subtree.
        if (!gameObject.activeInHierarchy)
            return;
        // A UI Text is used first, then a world TextMesh.
        var text = gameObject.GetComponent<Text>()?.text ?? gameObject.GetComponent<TextMesh>()?.text;
        var image = gameObject.GetComponent<Image>();
        Console.WriteLine(new string(' ', 2 * depth) + gameObject.name + " " + gameObject.transform.position
            + (text != null ? " \"" + text + "\"" : "")
            + (image != null ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        for (var i = 0; i < gameObject.transform.childCount; i++)
            Print(gameObject.transform.GetChild(i).gameObject, depth + 1);
    }
}
