/*
 * Checks the timing rules of Timeout and ActionTimer by setting a fixed frame time and stepping
 * Update by hand, then checks fight rules by driving scripted frames through the GameTests helpers
 * and reading the game state and floor index afterwards.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RulesTests
{
    // The helpers of GameTests serve here too.
    public RulesTests()
    {
        Engine.QuitRequested = false;
        Time.timeScale = 1;
    }

    [Fact]
    public void Timeout_IsSeenOnceByTimedOutNow_StaysTimedOut_AndCountsAsInactive()
    {
        // Each Update advances 0.1 s.
        Time.deltaTime = 0.1f;
        Timeout timeout = new Timeout();
        Assert.True(timeout.IsInactive());
        timeout.Start(0.15f);
        // 0.1 s has passed, short of 0.15, so the timeout is still running.
        timeout.Update();
        Assert.True(timeout.IsRunning());
        Assert.False(timeout.TimedOut());
        // 0.2 s is past 0.15, so TimedOutNow reports true on this frame only.
        timeout.Update();
        Assert.True(timeout.TimedOutNow());
        Assert.True(timeout.IsInactive());
        // A later frame keeps TimedOut true but no longer reports TimedOutNow.
        timeout.Update();
        Assert.False(timeout.TimedOutNow());
        Assert.True(timeout.TimedOut());
        // Abort clears the timed-out state.
        timeout.Abort();
        Assert.False(timeout.TimedOut());
    }

    [Fact]
    public void ActionTimer_RunsThroughItsPhases_StopActionBeginsTheCooldown()
    {
        Time.deltaTime = 0.1f;
        // The traced progress shows 0.2 s of anticipation, 0.4 s of action and 0.2 s of cooldown.
        ActionTimer timer = new ActionTimer(0.2f, 0.4f, 0.2f);
        Assert.Equal(ActionState.Inactive, timer.State);
        timer.Start();
        timer.Update();
        Assert.Equal(ActionState.Anticipation, timer.State);
        // 0.1 of 0.2 s of anticipation gives 0.5.
        Assert.Equal(0.5f, timer.StateProgress, 3);
        timer.Update();
        timer.Update();
        Assert.Equal(ActionState.Action, timer.State);
        // The third frame enters the action, and 0.1 of 0.4 s gives 0.25.
        Assert.Equal(0.25f, timer.StateProgress, 3);
        timer.StopAction();
        Assert.Equal(ActionState.Cooldown, timer.State);
        // Two frames of 0.1 s use up the 0.2 s cooldown.
        timer.Update();
        timer.Update();
        Assert.True(timer.IsInactive());
    }

    [Fact]
    public void Attack_FromBehindABlockerKills()
    {
        GameTests.Fight();
        GameTests.Run("40 d");
        Transform p2 = GameObject.Find("P2").transform;
        GameTests.Run("1 l f");
        for (int i = 0; i < 12; i++)
        {
            // P2's facing is set again before every frame, so it points along +x for all 12
            // frames.
            p2.forward = new Vector3(1, 0, 0);
            GameTests.Run("1 l");
        }
        Assert.Equal(GameState.FightToFightOver, GameTests.Mechanics().gameState);
        Assert.Equal(4, GameTests.Mechanics().currentFloorIdx);
    }

    [Fact]
    public void Attack_OnAnOpponentInItsAnticipationKills()
    {
        GameTests.Fight();
        GameTests.Run("40 d");
        GameTests.Run("5 f");
        GameTests.Run("5 k");
        Assert.Equal(GameState.FightToFightOver, GameTests.Mechanics().gameState);
        Assert.Equal(4, GameTests.Mechanics().currentFloorIdx);
    }

    [Fact]
    public void Dash_TwoDashesThrowBothApart()
    {
        GameTests.Fight();
        GameTests.Run("40 d");
        GameTests.Run("5 h j");
        Assert.False(GameTests.Player("P1").IsStunned());
        Assert.True(GameObject.Find("P2").transform.position.x - GameObject.Find("P1").transform.position.x > 2);
        Assert.Equal(GameState.Fight, GameTests.Mechanics().gameState);
    }

    [Fact]
    public void Mechanics_ASecondDeathInTheSameFightIsIgnored()
    {
        GameTests.Fight();
        GameTests.Player("P2").Die();
        // P1's death comes after P2's, so it should not move the floor index.
        GameTests.Player("P1").Die();
        GameTests.Player("P2").Die();
        // The floor index is the same as after a single kill in the attack tests.
        Assert.Equal(4, GameTests.Mechanics().currentFloorIdx);
    }
}
