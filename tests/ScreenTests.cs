/*
 * Tests the menu and UI scripts: how Menu loads its Submenus and shows or hides them through their
 * CanvasGroup, how the game UI switches screens as the round's states start, the radial graph's
 * drawing and animation, the full-screen toggle on each platform, the title link, and the
 * per-player input display. The results are read from stub state such as CanvasGroup alpha, Screen
 * size and captured console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    /// <summary>
    /// The alpha of each contained submenu's CanvasGroup, in list order; 1 means shown.
    /// </summary>
    private static float[] Alphas(Menu menu) => menu.containedMenus.Select(m => m.GetComponent<CanvasGroup>().alpha).ToArray();

    [Fact]
    public void MenusLoadTheirSubmenusAndShowAndHideThem()
    {
        var splash = Make<SplashscreenMenu>("Splash");
        var inside = new[] { Make<Submenu>("A", splash.transform), Make<Submenu>("B", splash.transform) };
        var outside = Make<Submenu>("C");
        var found = Make<Menu>("Found");
        found.loadSubmenus = LoadSubmenusOption.findType;
        var manual = Make<Menu>("Manual");
        manual.loadSubmenus = LoadSubmenusOption.manual;
        manual.containedMenus.Add(outside);
        Engine.Frame();
        // By default the splash menu loads only its own child submenus. The findType option takes
        // every Submenu in the scene, C included. The manual option keeps the list it was given.
        Assert.Equal(inside, splash.containedMenus);
        Assert.Equal(inside.Append(outside), found.containedMenus);
        Assert.Equal(new[] { outside }, manual.containedMenus);

        var events = "";
        outside.OnShow.AddListener(() => events += "show ");
        outside.OnHide.AddListener(() => events += "hide ");
        var group = outside.GetComponent<CanvasGroup>();
        manual.HideMenu(outside);
        // Hiding sets alpha, interactable and blocksRaycasts to off, and showing sets them back
        // on. Each raises its own event in order.
        Assert.Equal((0f, false, false), (group.alpha, group.interactable, group.blocksRaycasts));
        manual.ShowMenu(outside);
        Assert.Equal((1f, true, true), (group.alpha, group.interactable, group.blocksRaycasts));
        Assert.Equal("hide show ", events);
    }

    [Fact]
    public void GameUiShowsTheScreenOfEachPhaseOfTheRound()
    {
        var ui = Make<GameuiMenu>("GameUI");
        for (var i = 0; i < 3; i++)
            Make<Submenu>("Screen" + i, ui.transform);
        var scene = new RoundScene(0.2f, 0.2f);
        // Each state's start event is wired to the UI method for that phase. With 0.2 s per phase,
        // the screens are expected to step from scramble to rebuild to results.
        scene.states[0].GetComponent<ScrambleState>().onStateStart.AddListener(ui.ShowScrambleScreen);
        scene.states[1].GetComponent<RebuildState>().onStateStart.AddListener(ui.OnPhaseTwoStarted);
        scene.states[2].GetComponent<ResultsState>().onStateStart.AddListener(ui.OnGameEnd);

        Engine.Frame();
        Assert.Equal(new[] { 1f, 0f, 0f }, Alphas(ui));
        Engine.Run(0.2f);
        Assert.Equal(new[] { 0f, 1f, 0f }, Alphas(ui));
        Engine.Run(0.3f);
        Assert.Equal(new[] { 0f, 0f, 1f }, Alphas(ui));
        // ResetView hides all three screens.
        ui.ResetView();
        Assert.Equal(new[] { 0f, 0f, 0f }, Alphas(ui));
    }

    [Fact]
    public void RadialGraphDrawsSectionsByShareAndAnimatesThem()
    {
        var graph = Make<RadialGraph>("Graph");
        graph.graphSectionPrefab = Engine.Prefab("Section").AddComponent<Image>();
        graph.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        Engine.Frame();
        var colors = new[] { Color.red, Color.green };
        var set = new DataSet(new List<DataPoint> { new DataPoint(1, colors[0]), new DataPoint(3, colors[1]) });
        Image[] Sections() => Enumerable.Range(0, graph.transform.childCount).Select(i => graph.transform.GetChild(i).GetComponent<Image>()).ToArray();

        graph.DrawGraph(set);
        var drawn = Sections();
        // Values 1 and 3 share a total of 4, so the sections fill 0.25 and 0.75. The second
        // section is turned by 0.25 × 360 = 90° back, which reads 270.
        Assert.Equal(new[] { 0.25f, 0.75f }, drawn.Select(section => section.fillAmount));
        Assert.Equal(colors, drawn.Select(section => section.color));
        Assert.Equal(new[] { 0f, 270f }, drawn.Select(section => MathF.Round(section.transform.localEulerAngles.z, 3)));
        // Drawing an empty set is expected to leave the existing sections in place.
        graph.DrawGraph(new DataSet(new List<DataPoint>()));
        Engine.Frame();
        Assert.Equal(drawn, Sections());

        // Over 1 s on a linear curve, half-time shows half of each fill: 0.125 and 0.375. Just
        // past the end, the full 0.75 is reached.
        graph.AnimateGraph(1f, set);
        Engine.Run(0.5f);
        Assert.Equal(new[] { 0.125f, 0.375f }, drawn.Select(section => MathF.Round(section.fillAmount, 3)));
        Engine.Run(0.6f);
        Assert.Equal(0.75f, drawn[1].fillAmount);
    }

    [Fact]
    public void FullScreenButtonTogglesTheScreenAndTheTitleOpensItsLink()
    {
        var button = Make<GE_ToggleFullScreenUI>("FullScreen");
        var title = Make<Text>("Text Package Title");
        var responder = Make<GE_UIResponder>("Responder");
        responder.m_PackageTitle = "Cakes";
        responder.m_TargetURL = "localhost/cakes";
        // The text object named "Text Package Title" is expected to receive the package title.
        Engine.Frame();
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal("Cakes", title.text);

        // The toggle takes effect a frame later: first 1920×1080 full screen, then back to
        // 1280×720 windowed.
        button.OnButton_ToggleFullScreen();
        Assert.False(Screen.fullScreen);
        Engine.Frame();
        Assert.Equal((true, 1920, 1080), (Screen.fullScreen, Screen.width, Screen.height));
        button.OnButton_ToggleFullScreen();
        Engine.Frame();
        Assert.Equal((false, 1280, 720), (Screen.fullScreen, Screen.width, Screen.height));

        // Standard output is captured around the call, and the target URL is expected to appear in
        // it.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        responder.OnButton_AssetName();
        Console.SetOut(console);
        Assert.Contains("localhost/cakes", output.ToString());
    }

    [Fact]
    public void FullScreenButtonHidesOnOtherPlayersAndShowsItsChildrenInTheEditor()
    {
        // On Android, the full-screen button hides itself.
        Application.platform = RuntimePlatform.Android;
        var hidden = Make<GE_ToggleFullScreenUI>("Hidden");
        Engine.Frame();
        Assert.False(hidden.gameObject.activeSelf);

        // In the editor, the button is expected to stay visible but not interactable, with its
        // inactive child activated and the screen left windowed at 1280.
        Application.isEditor = true;
        var button = Make<Button>("Editor");
        var child = Make<Transform>("Child", button.transform).gameObject;
        child.SetActive(false);
        var toggle = button.gameObject.AddComponent<GE_ToggleFullScreenUI>();
        Engine.Frame();
        toggle.OnButton_ToggleFullScreen();
        Engine.Frame();
        Assert.True(toggle.gameObject.activeSelf);
        Assert.False(button.interactable);
        Assert.True(child.activeSelf);
        Assert.Equal((false, 1280), (Screen.fullScreen, Screen.width));
    }

    [Fact]
    public void InputTestShowsEachPlayersAxesAndEat()
    {
        var test = Make<InputTest>("InputTest");
        test.input1 = Enumerable.Range(1, 4).Select(i => Make<Text>("Player" + i)).ToArray();
        Input.SetAxis("Horizontal_3", 0.5f);
        Input.SetAxis("Vertical_3", -1f);
        Input.SetButton("Eat_2", true);
        Engine.Frame();
        // Each Text shows the player number and both axes, such as "3: 0.5,-1". Only player 2,
        // whose Eat button is down, turns green.
        Assert.Equal("3: 0.5,-1", test.input1[2].text);
        Assert.Equal("1: 0,0", test.input1[0].text);
        Assert.Equal(new[] { Color.black, Color.green, Color.black, Color.black }, test.input1.Select(text => text.color));
    }
}
