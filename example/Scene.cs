using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the part of the game's Unity scene: builds the scene objects and prefabs in code, with the
/// children and serialized fields the scripts look up, blank placeholders for art, and loads them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A fresh start: the engine's state and the game's static singletons and labels reset, then
    /// the scene objects loaded in order and the first frame run, which starts their scripts.
    /// </summary>
    public static void Load()
    {
        // Statics outlive a load, so each Load clears the engine and the singletons. Without this,
        // a second Load in the same process would find the last run's managers and events.
        Host.Reset();
        GameManager.env = null;
        MenuManager.env = null;
        BackupManager.env = null;
        InputManager.instance = null;
        InputManager.pressEvent = null;
        Lang._labelsNoChange.Clear();
        Lang.count = 0;

        var consent = new GameObject("Consent", typeof(GDPRScript));
        var gdpr = consent.GetComponent<GDPRScript>();
        gdpr.termsOfServiceURL = "https://example.com/terms";
        // Accept, at y 0, is the consent screen's first selection. Terms sits one unit below it.
        Set(gdpr, "firstSelected", AddButton(consent, "Accept", 0, gdpr.Kill));
        AddButton(consent, "Terms", -1, gdpr.OpenTOS);

        var menus = new GameObject("MenuManager", typeof(MenuManager));
        var menu = menus.GetComponent<MenuManager>();
        Set(menu, "panelGDPR", consent);
        menu.startMenu = AddLabels(new GameObject("StartMenu"), "SM001", "SM002");
        menu.choiceOfSkinMenu = new GameObject("SkinMenu", typeof(SkinChoiceMenuController));
        // There are 60 skins, as many as the saves' character lists. Skin i is named "Skin" + i,
        // so selected character 3 spawns Skin3(Clone).
        menu.choiceOfSkinMenu.GetComponent<SkinChoiceMenuController>().allOtherCharacter =
            Enumerable.Range(0, 60).Select(i => new GameObject("Skin" + i)).ToArray();
        menu.infosLevel = InfosLevel();
        menu.levelWon = LevelWon();
        menu.gameOverMenu = GameOverMenu();
        menu.popUpNote = AddLabels(new GameObject("RatePopup"), "PN001");
        menu.handMain = new GameObject("Hand");

        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 4, -10);
        var menuBall = new GameObject("MenuBall", typeof(AnimBallMenu));
        menuBall.transform.position = new Vector3(0, 2, 0);

        var game = new GameObject("GameManager", typeof(GameManager));
        var manager = game.GetComponent<GameManager>();
        manager.ball = Ball("Ball");
        manager.ballOnFire = Ball("FireBall");
        // The list is empty until a level loads its balls.
        manager.ballons = new GameObject[0];
        manager.gameCamera = camera;
        manager.BallonMenu = menuBall;
        manager.cageGoal = new GameObject("Goal");
        manager.cageGoal.transform.position = new Vector3(0, 0, 14);
        manager.goalie = new GameObject("Goalie", typeof(GoalieController));
        foreach (var part in new[] { "Goalie1", "Goalie2", "Goalie3", "Gem" })
            AddChild(manager.goalie, part);
        manager.fireworksFx = new[] { new GameObject("FireworksLeft"), new GameObject("FireworksRight") };

        // The objects are loaded in this order: EventSystem and the managers first, consent last.
        Host.Load(new GameObject("EventSystem", typeof(EventSystem)), new GameObject("BackupManager", typeof(BackupManager)),
            new GameObject("InputManager", typeof(InputManager)), menus, game, camera, menuBall, consent);
        // One frame of Time.deltaTime (0.02 s) starts the scripts.
        Host.Run(Time.deltaTime);
    }

    static GameObject Ball(string name)
    {
        var ball = new GameObject(name, typeof(MeshRenderer));
        ball.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
        ball.transform.position = new Vector3(-36, 0, -4);
        return ball;
    }

    static GameObject InfosLevel()
    {
        var overlay = AddLabels(new GameObject("InfosLevel", typeof(RectTransform), typeof(InfosLevelController)), "IL001", "IL002");
        var infos = overlay.GetComponent<InfosLevelController>();
        Set(infos, "level", AddText(overlay, "Level"));
        Set(infos, "score", AddText(overlay, "Score"));
        var popup = new GameObject("ButScore", typeof(TextMesh), typeof(MeshRenderer));
        popup.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        Set(infos, "butScore", popup);
        Set(infos, "ballonsEnumerator", AddChild(overlay, "Balls", typeof(RectTransform)));
        var fireBall = AddLabels(AddChild(overlay, "InfoFireBall", typeof(RectTransform)), "IL003");
        // The fire-ball notice starts scaled to zero.
        fireBall.transform.localScale = Vector3.zero;
        Set(infos, "infoFireBall", fireBall);
        var gauge = AddChild(overlay, "Gauge", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // The gauge starts empty. Each goal of a chain fills part of it.
        gauge.fillAmount = 0;
        Set(infos, "gauge", gauge);
        infos.ballonOnFireMat = new Material { name = "OnFire" };
        infos.ballonFireFx = new GameObject("FireFx");
        infos.baseImage = new GameObject("BallState", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        infos.ballonsState = new Image[0];
        return overlay;
    }

    /// <summary>Inactive, as its OnEnable needs the labels ready.</summary>
    static GameObject LevelWon()
    {
        var banner = new GameObject("LevelWon", typeof(RectTransform), typeof(LevelWonController));
        var won = banner.GetComponent<LevelWonController>();
        var slide = AddChild(banner, "Slide", typeof(RectTransform));
        ((RectTransform)slide.transform).anchoredPosition = new Vector2(-1500, 0);
        Set(won, "leftToRightAnim", slide.transform);
        Set(won, "levelUpBg", AddChild(slide, "Background", typeof(RectTransform), typeof(Image)).transform);
        var text = AddText(slide, "LevelUp");
        Set(won, "levelUpTxt", text.transform);
        Set(won, "levelUp", text);
        Set(won, "levelUpShadow", AddText(slide, "LevelUpShadow"));
        banner.SetActive(false);
        return banner;
    }

    static GameObject GameOverMenu()
    {
        var menu = AddLabels(new GameObject("GameOverMenu", typeof(RectTransform), typeof(Image), typeof(GameOverMenuController)), "GO001", "GO002");
        // The background is fully transparent (alpha 0).
        menu.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        var over = menu.GetComponent<GameOverMenuController>();
        foreach (var field in new[] { "level", "highLevel", "score", "highScore" })
            Set(over, field, AddText(menu, field));
        var secondChance = AddButton(menu, "SecondChance", 0, over.SecondChance).gameObject;
        Set(over, "buttonSecondChance", secondChance);
        Set(over, "counter", AddChild(secondChance, "Counter", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Set(over, "paymentByDiamond", AddChild(secondChance, "PayByDiamonds", typeof(RectTransform)));
        Set(over, "paymentByVideo", AddChild(secondChance, "PayByVideo", typeof(RectTransform)));
        var restart = AddButton(menu, "Restart", -1, over.ClickOnRestart);
        Set(over, "firstSelected", restart);
        Set(over, "buttonRestart", restart.gameObject);
        Set(over, "buttonHome", AddButton(menu, "Home", -2, over.ClickOnHome).gameObject);
        return menu;
    }

    static GameObject AddChild(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        // worldPositionStays is false, so the child keeps its local position, rotation and scale
        // under the parent, as a scene file gives them.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static Text AddText(GameObject parent, string name) =>
        AddChild(parent, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

    /// <summary>A NonChangingLabel on a Text for each label ID.</summary>
    static GameObject AddLabels(GameObject parent, params string[] ids)
    {
        foreach (var id in ids)
            AddChild(parent, id, typeof(RectTransform), typeof(Text), typeof(NonChangingLabel)).GetComponent<NonChangingLabel>()._idText = id;
        return parent;
    }

    static Button AddButton(GameObject parent, string name, float y, UnityAction onClick)
    {
        var button = AddChild(parent, name, typeof(RectTransform), typeof(Image), typeof(Button));
        // Buttons are stacked by y: a button passed -1 sits one unit below one passed 0.
        button.transform.localPosition = new Vector3(0, y, 0);
        button.GetComponent<Button>().onClick.AddListener(onClick);
        return button.GetComponent<Button>();
    }

    /// <summary>Sets a private serialized field, as the scene file would.</summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
