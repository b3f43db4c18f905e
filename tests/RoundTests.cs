/*
 * Tests a round's flow and scoring: the state machine's three states with their timers, the
 * Timer's countdown, pause, stop and clamping, the cake's VR score, and the GameManager's score
 * totals.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : EngineTest
{
    [Fact]
    public void RoundPlaysItsStatesAndShowsTheCakeScore()
    {
        // The first state lasts 1.5 s and the second 3 s. At 0.5 s the display shows 00:01 for 1.0
        // s left. At 1.6 s it shows 00:02 for 2.9 s left, so the display drops any fraction of a
        // second.
        var scene = new RoundScene(1.5f, 3f);
        Engine.Run(0.5f);
        Assert.True(scene.states[0].activeSelf);
        Assert.Equal("00:01", scene.timerTexts[0].text);
        Engine.Run(1.1f);
        Assert.False(scene.states[0].activeSelf);
        Assert.True(scene.states[1].activeSelf);
        Assert.Equal("00:02", scene.timerTexts[1].text);

        scene.ParkSlices();
        Engine.Run(2f);
        Assert.Equal("00:00", scene.timerTexts[1].text);
        Assert.True(scene.states[2].activeSelf);
        // Parking the slices before the timer runs out scores 600 on the results screen.
        Assert.Equal("Your Score: 600", scene.scoreText.text);
    }

    [Fact]
    public void TimerCountsDownPausesAndEndsOnce()
    {
        var timer = Make<Timer>("Timer");
        var text = Make<Text>("Text");
        Engine.Set(timer, "timerText", text);
        var ends = 0;
        timer.OnTimerEnd.AddListener(() => ends++);
        Engine.Frame();

        // The 1.5 s left after half a second shows as 00:01. Paused time stays frozen, and the
        // remaining 1.5 s runs out within the next 1.6 s. The end event fires only once, even as
        // more frames run.
        timer.StartTimer(2f);
        Engine.Run(0.5f);
        Assert.Equal("00:01", text.text);
        timer.PauseTimer();
        var paused = timer.timerTime;
        Engine.Run(1f);
        Assert.Equal(paused, timer.timerTime);
        timer.ContinueTimer();
        Engine.Run(1.6f);
        Assert.Equal("00:00", text.text);
        Assert.Equal(1, ends);
        Engine.Run(1f);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void TimerStopsWithoutEndAndKeepsTimeInRange()
    {
        var timer = Make<Timer>("Timer");
        var ends = 0;
        timer.OnTimerEnd.AddListener(() => ends++);
        Engine.Frame();

        timer.StartTimer(1f);
        Engine.Frame();
        // A stopped timer neither ends nor counts.
        timer.StopTimer();
        Engine.Run(2f);
        Assert.Equal(0, ends);
        Assert.Equal("00:00", timer.GetTimerTime());

        // 10 + 115 = 125 s shows as 02:05. Subtracting 200 clamps to 0. 3590 + 20 clamps to 3600,
        // and 4000 s is shown as 60:00.
        timer.SetTime(10f);
        timer.IncreaseTime(115);
        Assert.Equal("02:05", timer.GetTimerTime());
        timer.DecreaseTime(200);
        Assert.Equal(0f, timer.timerTime);
        timer.SetTime(3590f);
        timer.DecreaseTime(-20);
        Assert.Equal(3600f, timer.timerTime);
        Assert.Equal("60:00", timer.timeToMinutes(4000f));
    }

    [Fact]
    public void CakeDoublesSlicesInTheirOwnLayer()
    {
        var scene = new RoundScene(1f, 1f);
        Engine.Frame();
        // With nothing parked, the score is 0.
        Assert.Equal(0, scene.cake.ComputeScoreVR());

        // One matching slice on top and one mismatched on the bottom, the middle empty.
        scene.zones[4].currentParked = scene.slices[2];
        scene.zones[0].currentParked = scene.slices[1];
        Assert.Equal(300 + 50, scene.cake.ComputeScoreVR());
    }

    [Fact]
    public void ScoresAddUpForTheChefAndEachMouse()
    {
        // MouseScore(2, 7) fills index 1, so player numbers count from 1. The ChefScore event is
        // raised on each call, and playerScore sums the calls to 8.
        var manager = Make<GameManager>("GameManager");
        Engine.Set(manager, "mouseScore", new int[4]);
        var raised = 0;
        manager.OnChefScore.AddListener(() => raised++);

        manager.ChefScore(5);
        manager.ChefScore(3);
        manager.MouseScore(2, 7);
        Assert.Equal(8, manager.playerScore);
        Assert.Equal(2, raised);
        Assert.Equal(new[] { 0, 7, 0, 0 }, manager.mouseScore);
    }
}
