/*
 * Drives the game through Host.Load and Host.Run one input line at a time, then checks the printed
 * output and scene objects found by name, such as Mechanics on _GM and ActionController on P1 and
 * P2. Run captures output by swapping Console.Out, and the constructor resets Engine and Time
 * statics that outlive each test. Both are shared by the whole process, so the assembly turns off
 * parallel runs. Fight gives the fighting tests one common starting point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job run from the start's levels with typed input lines, as a player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so these resets run before each one; without them a
    /// pause test that failed midway would leave timeScale at 0.001.
    /// </summary>
    public GameTests()
    {
        Engine.QuitRequested = false;
        Engine.LevelToLoad = null;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Runs one input line and returns what the start printed.
    /// </summary>
    internal static string Run(string line)
    {
        // Restored in finally so an exception from Host.Run cannot leave Console.Out captured for
        // later tests.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Host.Run(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// "Play" after its first level transition, in the fight.
    /// </summary>
    internal static void Fight()
    {
        // Run("121") stands for the match-flow test's Run("1") and Run("120 space"), here without
        // space; the assert stops any test whose setup missed the fight.
        Host.Load("Play");
        Run("121");
        Assert.Equal(GameState.Fight, Mechanics().gameState);
    }

    internal static Mechanics Mechanics()
    {
        return GameObject.Find("_GM").GetComponent<Mechanics>();
    }

    internal static ActionController Player(string name)
    {
        return GameObject.Find(name).GetComponent<ActionController>();
    }

    private static ButtonControler Button(string name)
    {
        return GameObject.Find(name).GetComponent<ButtonControler>();
    }

    [Fact]
    public void MainMenu_StickMovesTheHighlightAndWraps_Action1DoesTheButtonsAction()
    {
        Host.Load("Menu");
        Run("1");
        // Rounded to two places before comparing: the buttons stand 1.35 apart, with Play highest.
        Assert.Equal(new[] { 1.35f, 0f, -1.35f, -2.7f }, new[] { "Play", "Options", "Credits", "Quit" }
            .Select(text => (float)Math.Round(GameObject.Find(text).transform.position.y, 2)));
        Assert.Equal("Options", GameObject.Find("Options").GetComponent<TextMesh>().text);

        // stick=-1 from Play reaches Quit and stick=1 from Quit reaches Play, so the highlight
        // wraps at both ends; a line without the stick comes between moves.
        Run("1 stick=-1");
        Assert.True(Button("Quit").isActive());
        Run("1");
        Run("1 stick=1");
        Assert.True(Button("Play").isActive());
        Assert.False(Button("Quit").isActive());
        Run("1");
        Run("1 stick=-1");
        Assert.True(Button("Quit").isActive());

        Assert.Contains("quit", Run("1 action1"));
    }

    [Fact]
    public void MenuWindow_AClickOnItsButtonLoadsThatLevel()
    {
        Host.Load("Options");
        Assert.Contains("window Options, [Play], [Options], [Credits], [Quit]", Run("1"));
        // These are screen coordinates: GUI.Button subtracts the window's origin before testing
        // each button's rect, so this point must land on Credits once shifted.
        Assert.Contains("level: Credits", Run("1 click=500,380"));
    }

    [Fact]
    public void CreditsButton_HoverHighlightsIt_AClickGoesBackToTheMenu()
    {
        Host.Load("Credits");
        Run("1");
        // The hover shows both as a leading asterisk in the output and in the button's sprite.
        Assert.Contains("*Back to Menu", Run("1 hover=Back to Menu"));
        Assert.Equal("credits2", GameObject.Find("Back to Menu").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("level: Menu", Run("1 click=Back to Menu"));
    }

    [Fact]
    public void MatchFlow_TransitionFightKillBannerNextFloorAndTheMatchsEnd()
    {
        Host.Load("Play");
        Run("1");
        Assert.Equal(GameState.LevelTransition, Mechanics().gameState);
        // ArenaHUD's own transform comes first, then its descendants depth first, so indexes 3 and
        // 4 follow the HUD's child order.
        Transform[] markers = GameObject.Find("ArenaHUD").GetComponentsInChildren<Transform>();
        // Color has no Equals override, so these compare all four floats exactly.
        Assert.Equal(new Color(0.8f, 0.2f, 0.2f, 1.0f), markers[4].renderer.material.color);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), markers[3].renderer.material.color);
        Assert.Equal(0f, GameObject.Find("arrows").transform.position.x);

        Run("120 space");
        Assert.Equal(GameState.Fight, Mechanics().gameState);
        Run("40 d");
        Run("12 f");
        Assert.Equal(GameState.FightToFightOver, Mechanics().gameState);
        Color p1Color = GameObject.Find("_GM").GetComponent<ColorManager>().p1Color;
        Assert.Contains("Left player has won! " + p1Color + ", Press start button or space to continue", Run("61"));
        Run("1 space");
        Assert.Equal(GameState.LevelTransition, Mechanics().gameState);
        // A left win moves the floor index to 4 and the arrows from x 0 to 30; in the movement
        // test P1's fall moves it to 2.
        Assert.Equal(4, Mechanics().currentFloorIdx);
        Assert.Equal(30f, GameObject.Find("arrows").transform.position.x);

        // Setting index 6 skips to the last round; one more left win reaches 7, and space then
        // returns to the menu.
        Mechanics().currentFloorIdx = 6;
        Run("120");
        Run("40 d");
        Run("12 f");
        Run("61");
        Assert.Equal(7, Mechanics().currentFloorIdx);
        Assert.Contains("level: Menu", Run("1 space"));
    }

    [Fact]
    public void Moving_AHeldKeyMovesAndTurnsWithCappedSpeed_AFallKillsOnce()
    {
        Fight();
        Transform p1 = GameObject.Find("P1").transform;
        Run("20 w");
        Assert.True(p1.position.z > 0.5f);
        Assert.True(p1.forward.z > 0.5f);
        Assert.True(GameObject.Find("P1").GetComponent<Movement>().Velocity.magnitude <= 4.5f);
        Run("30");
        Vector3 stopped = p1.position;
        Run("10");
        // Assert.Equal uses the stub's Vector3.Equals, which allows a squared gap below 1e-10, so
        // P1 has come to rest.
        Assert.Equal(stopped, p1.position);

        string fall = Run("170 a");
        // However long a is held, the fall plays its sound on one output line only.
        Assert.Equal(1, fall.Split('\n').Count(l => l == "sound: fall"));
        Assert.Equal(2, Mechanics().currentFloorIdx);
    }

    [Fact]
    public void Attack_AFacingBlockerStunsAndThrowsBackTheAttacker_FacingAttacksThrowBothApart()
    {
        Fight();
        ActionController p1 = Player("P1");
        Run("40 d");
        Run("1 l");
        float before = p1.transform.position.x;
        // l holds P2's block while f makes P1 attack into it.
        Assert.Contains("sound: attackOnAttack", Run("18 l f"));
        Assert.True(p1.IsStunned());
        Assert.True(p1.transform.position.x < before - 1.5f);
        Assert.Equal(GameState.Fight, Mechanics().gameState);

        Run("30");
        Run("50 d");
        Run("12 f k");
        Run("15");
        Assert.Equal(GameState.Fight, Mechanics().gameState);
        Assert.True(Player("P2").transform.position.x - p1.transform.position.x > 7);
    }

    [Fact]
    public void Block_EndsOnReleaseOrAfterItsLongestTime_ItsCooldownHoldsTheNextBack()
    {
        Fight();
        ActionController p2 = Player("P2");
        // Held through Run("30 l"), the block has already ended, so a block has a longest time.
        Run("1 l");
        Assert.IsType<Block>(p2.Action);
        Run("30 l");
        Assert.IsType<Idle>(p2.Action);
        Run("1");
        // Right after, l is refused by the cooldown; after Run("60") it works again, and a line
        // without l ends the block at once.
        Run("1 l");
        Assert.IsType<Idle>(p2.Action);
        Run("60");
        Run("1 l");
        Assert.IsType<Block>(p2.Action);
        Run("1");
        Assert.IsType<Idle>(p2.Action);
    }

    [Fact]
    public void Dash_IntoAnIdleOpponent_ThrowsBackStunsAndTintsIt_TheTrailNarrowsAndGrowsBack()
    {
        Fight();
        ActionController p2 = Player("P2");
        Material p2Body = GameObject.Find("P2").transform.Find("body").renderer.material;
        TrailRenderer trail = GameObject.Find("P1").transform.Find("moveTrail").GetComponent<TrailRenderer>();
        Run("25 d");
        Assert.Contains("sound: dashIntoIdle", Run("5 h"));
        Assert.True(p2.IsStunned());
        Assert.True(p2.transform.position.x > 2.5f);
        // A stunned body is drawn black.
        Assert.Equal(0, p2Body.color.r + p2Body.color.g + p2Body.color.b);
        // During the dash the trail narrows below 0.2; after Run("80") and Run("40") it is back at
        // exactly 0.5.
        Assert.True(trail.startWidth < 0.2f);

        Run("80");
        Assert.False(p2.IsStunned());
        Assert.Equal(GameObject.Find("_GM").GetComponent<ColorManager>().p2Color, p2Body.color);
        Run("40");
        Assert.Equal(0.5f, trail.startWidth);
    }

    [Fact]
    public void Dash_IntoABlocker_StunsTheDasher_ItsCooldownHoldsTheNextBack()
    {
        Fight();
        ActionController p1 = Player("P1");
        Run("25 d");
        Run("1 l");
        Assert.Contains("sound: dashIntoBlock", Run("5 l h"));
        Assert.True(p1.IsStunned());

        Run("30");
        // Run("30") is too short for the dash cooldown; a further Run("130") is enough.
        Assert.DoesNotContain("dashStart", Run("1 h"));
        Run("130");
        Assert.Contains("sound: dashStart", Run("1 h"));
    }

    [Fact]
    public void Pause_EscapeSlowsTimeAndShowsTheButtons_ResumeGameUndoesIt()
    {
        Fight();
        Assert.Contains("paused | ", Run("1 escape"));
        // Pausing sets timeScale to 0.001, not zero.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Contains("buttons: Resume Game, Back to Menu, Quit", Run("1"));
        Run("1 click=Resume Game");
        Assert.DoesNotContain("Resume Game", Run("1"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayerColours_DifferAndAreDrawnAgainWithU()
    {
        Host.Load("Play");
        Run("1");
        Material p1Body = GameObject.Find("P1").transform.Find("body").renderer.material;
        Material p2Body = GameObject.Find("P2").transform.Find("body").renderer.material;
        Assert.NotEqual(p1Body.color, p2Body.color);
        Assert.Equal(p1Body.color, GameObject.Find("floor0").renderer.material.color);
        Assert.Equal(p2Body.color, GameObject.Find("floor6").renderer.material.color);

        HashSet<Color> drawn = new HashSet<Color>();
        // Each u redraw must keep the two players' colours apart, and over twenty redraws P1 must
        // get more than one colour; the HashSet relies on Color's default struct equality.
        for (int i = 0; i < 20; i++)
        {
            Run("1 u");
            Assert.NotEqual(p1Body.color, p2Body.color);
            drawn.Add(p1Body.color);
            Run("1");
        }
        Assert.True(drawn.Count > 1);
    }

    [Fact]
    public void PlayerColours_FewerThanTwoColoursOrAMaterialWithoutAColourPropertyStopWithAnError()
    {
        Host.Load("Play");
        // With one colour the next step raises UnityException, which Host.Run prints as an error
        // line instead of throwing.
        GameObject.Find("_GM").GetComponent<ColorManager>().colors = new[] { Color.blue };
        Assert.Contains("error: UnityException: ColorManager requires that at least two colors are defined", Run("1"));

        Host.Load("Play");
        Run("1");
        // A Material made without arguments has no colour property at all, which the u redraw then
        // reports.
        GameObject.Find("floor0").renderer.material = new Material();
        Assert.Contains("does not have _MainColor or _TintColor property", Run("1 u"));
    }

    [Fact]
    public void LevelProps_AWalkAnAttackAndADashEachPushTheProp()
    {
        Fight();
        Rigidbody crate = GameObject.Find("crate").rigidbody;
        Run("20 w");
        Assert.True(crate.velocity.z > 0);

        // Each push is measured from zero velocity with the crate placed anew, first at a fixed
        // spot, then two units along z from P1.
        crate.velocity = Vector3.zero;
        crate.transform.position = new Vector3(-2, 0.5f, 2.2f);
        Run("12 f");
        Assert.True(crate.velocity.z > 1);

        Run("30");
        crate.velocity = Vector3.zero;
        crate.transform.position = GameObject.Find("P1").transform.position + new Vector3(0, 0, 2);
        Run("5 w h");
        Assert.True(crate.velocity.z > 1);
    }

    [Fact]
    public void Flame_TurnsToTheMainCameraAndChangesItsSpriteCell()
    {
        Host.Load("Play");
        Transform flame = GameObject.Find("flame").transform;
        Material material = flame.renderer.material;
        int changes = 0;
        for (int i = 0; i < 120; i++)
        {
            Vector2 before = material.mainTextureOffset;
            Run("1");
            // Vector2 has no Equals override, so both floats are compared field by field.
            changes += before.Equals(material.mainTextureOffset) ? 0 : 1;
        }
        Assert.True(changes > 0);
        Vector3 toCamera = Camera.main.transform.position - flame.position;
        // Only the horizontal direction to the camera counts, within the stub's Vector3 tolerance.
        toCamera.y = 0;
        Assert.Equal(toCamera.normalized, flame.forward);
    }
}
