/*
 * Each test gets a new class instance, whose constructor sends all console output into that test's
 * own log and calls Program.Start, so every test begins at the menu with the static engine state
 * reset. Because that state is static, the assembly attribute runs the tests one at a time. Tests
 * drive the game through Program.Command, through Engine.Frame in Until and MoveTo, and through
 * direct calls such as UI_Manager.AddScore. They read results from the logged status and messages,
 * the HUD labels and the clones in Engine.Objects. Positions are compared rounded to two decimals,
 * and times are counted in frames of Engine.Step, 0.02 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing that the player and the robbers do, each playing the scenes that the host in example/ builds as a player would,
// then the rules that these rest on. Robbers come on random lanes, so the player reads a robber's lane and goes there.
public class GameTests
{
    /// <summary>
    /// Collects the printed statuses and whatever the scripts send to Debug.Log, which the asserts
    /// search for words such as Game Over.
    /// </summary>
    readonly StringWriter log = new();

    public GameTests()
    {
        // Redirected before Start, so even the first menu status lands in this test's log.
        Console.SetOut(log);
        Program.Start();
    }

    [Fact]
    public void DirectionToIndex_CutsEightSlicesCounterclockwiseFromUp()
    {
        var directions = new[] { Vector2.up, new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0) };
        // Each quarter turn is two slices of 45 degrees: up gives 0, left 2, down 4 and right 6.
        Assert.Equal(new[] { 0, 2, 4, 6 }, directions.Select(d => Player_Renderer.DirectionToIndex(d, 8)));
        // the edges of the first slice lie 22.5 degrees either side of up
        Assert.Equal(new[] { 0, 1, 0, 7 }, new[] { 22.4f, 22.6f, -22.4f, -22.6f }.Select(Slice));
    }

    [Fact]
    public void Menu_PlayLoadsTheGameWithAFreshHudAndHiddenBorders()
    {
        Play("wait 0.1");
        Assert.Contains("menu", log.ToString());
        StartGame();
        Assert.Null(GameObject.Find("Menu"));
        // StartGame's wait printed this status: the HUD starts fresh, and the player stands at
        // (-2.5, -1).
        Assert.Contains("Score: 0 | HP: 100 | player (-2.50, -1.00)", log.ToString());
        Assert.False(GameObject.Find("Tilemap - Graveyard Border").GetComponent<Renderer>().enabled);
        Assert.False(GameObject.Find("Tilemap - Grass Border").GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void Move_TheAxesWalkThePlayerAndPickItsAnimation()
    {
        StartGame();
        Play("Horizontal 1", "wait 1");
        // An axis of 1 held for 1 s, 50 frames, moves the player 1 unit, so x goes from -2.5 to
        // -1.5.
        Assert.Equal((-1.5f, -1f), XY(Player));
        Assert.Equal("Run E", Animation(Player));
        // Vertical -3 held for 0.5 s moves only 0.5, not 1.5, so the speed does not grow past that
        // of an axis of 1.
        Play("Horizontal 0", "Vertical -3", "wait 0.5");
        Assert.Equal((-1.5f, -1.5f), XY(Player));
        Assert.Equal("Run S", Animation(Player));
        Play("Vertical 0", "wait 0.1");
        // With both axes at 0, the animation keeps the last direction but turns static.
        Assert.Equal("Static S", Animation(Player));
        Assert.Equal(Player_Renderer.runDirections.Select(Animator.StringToHash), Player_Renderer.AnimatorStringArrayToHashArray(Player_Renderer.runDirections));
    }

    [Fact]
    public void ThrowBones_OneEachOneAndAHalfSecondsFliesUpRightTillPastX5_5()
    {
        StartGame();
        // Off the lanes, no robber can catch a bone before the asserts count it.
        StepOffTheLanes();
        Play("Space", "wait 1");
        var bone = All("Bone_Thrown").Single();
        Assert.Equal((-1.27f, -2.76f), XY(bone));
        // Presses 1.0 s and 1.4 s after the first throw make nothing; the one at 1.6 s, past the
        // 1.5 s wait, throws the second bone.
        Play("Space", "wait 0.4", "Space", "wait 0.2");
        Assert.Single(All("Bone_Thrown"));
        Play("Space", "wait 0.02");
        Assert.Equal(2, All("Bone_Thrown").Length);
        // The first bone is still there 7.6 s after its throw and gone by 7.7 s, once it has
        // passed x 5.5.
        Play("wait 6.1");
        Assert.Contains(bone, Engine.Objects);
        Play("wait 0.1");
        Assert.DoesNotContain(bone, Engine.Objects);
        Assert.Single(All("Bone_Thrown"));
    }

    [Fact]
    public void RobbersCome_OneEachFourSecondsFromThreeThenTwoWaves()
    {
        StartGame();
        float start = Time.time;
        StepOffTheLanes();
        Until(() => All("Enemy_Graverobber").Any(), 1);
        // A precision of 2 compares to two decimals, within one frame.
        Assert.Equal(3f, Time.time - start, 2);
        Assert.Contains(XY(All("Enemy_Graverobber").Single()), Spawns);
        Play("wait 4.1");
        // Robbers have come at 3 s and 7 s.
        Assert.Equal(2, All("Enemy_Graverobber").Length);
        Play("wait 37.7");
        // At 44.8 s these are the single robbers of 3, 7, ..., 43 s; by 45.1 s two more have come
        // and Wave1 is logged.
        Assert.Equal(11, All("Enemy_Graverobber").Length);
        Assert.DoesNotContain("Wave1", log.ToString());
        Play("wait 0.3");
        Assert.Equal(13, All("Enemy_Graverobber").Length);
        Assert.Contains("Wave1", log.ToString());
        Play("wait 1.5");
        Assert.Equal(14, All("Enemy_Graverobber").Length);
        Play("wait 45");
        Assert.Equal(33, All("Enemy_Graverobber").Length);
        Assert.Contains("Wave2", log.ToString());
    }

    [Fact]
    public void RobbersAct_ARobberWalksDownLeftTurnsBackAtTheGraveyardAndEndsTheGameAtTheGrass()
    {
        StartGame();
        StepOffTheLanes();
        Until(() => All("Enemy_Graverobber").Any(), 1);
        var robber = All("Enemy_Graverobber").Single();
        var spawn = At(robber);
        Play("wait 1");
        // In 1 s a robber moves 0.3 left and 0.15 down, along its lane that rises 1 in 2.
        Assert.Equal((MathF.Round(spawn.x - 0.3f, 2), MathF.Round(spawn.y - 0.15f, 2)), XY(robber));
        Until(() => Animation(robber) == "Robber_returning", 30);
        // -4 + 0.1 + 0.2 = -3.7 is where the robber's 0.4 wide box meets the 0.2 wide graveyard
        // border centred at x -4.
        Assert.Equal(-3.7f, At(robber).x, 1);
        // Likewise 4.5 - 0.1 - 0.2 = 4.2 is where it meets the grass border.
        Until(() => At(robber).x > 4.2f, 30);
        var stop = XY(robber);
        Play("wait 1");
        // After Game Over the robber stands still, and the health stays 100, so reaching the grass
        // alone ends the game.
        Assert.Equal(stop, XY(robber));
        Assert.Contains("Game Over", log.ToString());
        Assert.Equal("HP: 100", Program.Label("HP_Text"));
    }

    [Fact]
    public void Bones_TheFirstTakesHalfARobbersHealthAndTheSecondKillsItForTenScore()
    {
        var robber = FirstRobber();
        GoAhead(robber);
        // The first bone takes half the health: the robber lives, and the score stays 0.
        Play("Space", "wait 0.02");
        Until(() => !All("Bone_Thrown").Any(), 3);
        Assert.Contains(robber, Engine.Objects);
        Assert.Equal("Score: 0", Program.Label("Score_Text"));
        // The 1.5 s wait lets the player throw again.
        Play("wait 1.5", "Space", "wait 0.02");
        Until(() => !Engine.Objects.Contains(robber), 3);
        Assert.Equal("Score: 10", Program.Label("Score_Text"));
        Assert.Equal("HP: 100", Program.Label("HP_Text"));
    }

    [Fact]
    public void Bats_KnockARobberBackAndTheRobberTearsDownTheCaveItReaches()
    {
        var robber = FirstRobber();
        // 40 is the price of a cave, as the build test shows.
        Ui.AddScore(40);
        BuildAhead(robber, "Alpha1");
        var cave = All("Defense_Batcave").Single();
        var before = At(robber);
        // Keeps before at the robber's leftmost spot until x rises, which marks the knockback.
        Until(() => { var now = At(robber); bool back = now.x > before.x; before = back ? before : now; return back; }, 5);
        // The jump back is 0.16 minus one frame of walking: 0.3 per s times 0.02 s = 0.006.
        Assert.Equal(0.16f - 0.006f, At(robber).x - before.x, 3);
        Assert.Empty(All("Defense_Bat"));
        Until(() => !Engine.Objects.Contains(cave), 15);
        Assert.Contains(robber, Engine.Objects);
    }

    [Fact]
    public void Ghosts_HalveARobbersSpeedOnlyOnceAndTurnItsColour()
    {
        var robber = FirstRobber();
        // 50 is the price of a tombstone.
        Ui.AddScore(50);
        BuildAhead(robber, "Alpha2");
        Until(() => All("Defense_Ghost").Any(), 2);
        var ghost = All("Defense_Ghost").Single();
        Until(() => !Engine.Objects.Contains(ghost), 5);
        // The ghost's hit turns the robber to the colour the host gave the robber prefab.
        Assert.Equal(new Color(0.5f, 0.6f, 1f, 1f), robber.GetComponent<Renderer>().material.color);
        Until(() => All("Defense_Ghost").Any(), 6);
        ghost = All("Defense_Ghost").Single();
        Until(() => !Engine.Objects.Contains(ghost), 5);
        var from = At(robber);
        Play("wait 1");
        // After two ghosts the robber walks 0.15 per s, half of 0.3 and not a quarter.
        Assert.Equal(0.15f, from.x - At(robber).x, 3);
    }

    [Fact]
    public void Build_TheHighlightFollowsThePlayersCellAndTheKeysBuildForScore()
    {
        StartGame();
        var highlight = GameObject.Find("Build_Tile");
        // The corner of the player's cell: x -2.5, and y 0.2 - 5 × 0.25 = -1.05.
        Assert.Equal((-2.5f, -1.05f), XY(highlight));
        Play("Horizontal 1", "wait 0.6", "Horizontal 0", "R", "wait 0.02");
        // At x -1.9 the player is in cell floor(-1.9 / 0.5) = -4, whose corner is at x -2.
        Assert.Equal((-2f, -1.05f), XY(highlight));
        // The first R turns the highlight off, and a second R turns it on again.
        Assert.False(highlight.GetComponent<Renderer>().enabled);
        Play("R", "wait 0.02");
        Assert.True(highlight.GetComponent<Renderer>().enabled);
        Ui.AddScore(90);
        Play("Alpha1", "wait 0.02");
        Assert.Equal((-2f, -1.05f), XY(All("Defense_Batcave").Single()));
        // A cave costs 40, so 90 leaves 50, and the tombstone then takes the remaining 50.
        Assert.Equal("Score: 50", Program.Label("Score_Text"));
        Play("Horizontal 1", "wait 0.5", "Horizontal 0", "Alpha2", "wait 0.02");
        Assert.Equal((-1.5f, -1.05f), XY(All("Defense_Tombstone").Single()));
        Assert.Equal("Score: 0", Program.Label("Score_Text"));
    }

    [Fact]
    public void Build_NothingIsBuiltWithoutTheScoreOrOnACellThatADefenceHolds()
    {
        StartGame();
        // 39 is one short of a cave and of a tombstone.
        Ui.AddScore(39);
        Play("Alpha1", "Alpha2", "wait 0.1");
        Assert.Empty(All("Defense_Batcave"));
        // With 90 the tombstone is built for 50; the cave is then refused on that cell, although
        // the 40 left would pay for it.
        Ui.AddScore(51);
        Play("Alpha2", "wait 0.1", "Alpha1", "wait 0.1");
        Assert.Single(All("Defense_Tombstone"));
        Assert.Empty(All("Defense_Batcave"));
        Assert.Equal("Score: 40", Program.Label("Score_Text"));
        Play("Horizontal 1", "wait 0.6", "Horizontal 0", "Alpha1", "wait 0.02");
        Assert.Single(All("Defense_Batcave"));
        Assert.Equal("Score: 0", Program.Label("Score_Text"));
    }

    [Fact]
    public void DefencesFire_BatsEachFourSecondsGhostsEachFiveFromOneSecondOnTillPastX5_5()
    {
        StartGame();
        StepOffTheLanes();
        Ui.AddScore(90);
        // A cave goes on the player's cell, then a tombstone 0.5 further left.
        Play("Alpha1", "wait 0.02", "Horizontal -1", "wait 0.5", "Horizontal 0", "Alpha2", "wait 0.5");
        Assert.Empty(All("Defense_Bat"));
        // The first bat leaves about 1 s after its cave is built, and the first ghost about 1 s
        // after its tombstone.
        Play("wait 0.1");
        var bat = All("Defense_Bat").Single();
        var from = At(bat);
        Assert.Empty(All("Defense_Ghost"));
        Play("wait 0.5");
        Assert.Single(All("Defense_Ghost"));
        // In 0.5 s the bat flies 0.375 right and 0.1875 up, 0.75 per s in x along a 1-in-2 lane.
        Assert.Equal((MathF.Round(from.x + 0.375f, 2), MathF.Round(from.y + 0.1875f, 2)), XY(bat));
        Play("wait 3.5");
        // Caves send a bat every 4 s and tombstones a ghost every 5 s.
        Assert.Equal(2, All("Defense_Bat").Length);
        Assert.Single(All("Defense_Ghost"));
        Play("wait 1.5");
        Assert.Equal(2, All("Defense_Ghost").Length);
        Until(() => !Engine.Objects.Contains(bat), 6);
        // A bat moves 0.015 in x per frame, so it is gone within one frame of passing 5.5.
        Assert.InRange(At(bat).x, 5.5f, 5.52f);
    }

    [Fact]
    public void PlayerHealth_EachRobberTakes50AndAt0ThePlayerDies()
    {
        Meet(FirstRobber());
        Assert.Equal("HP: 50", Program.Label("HP_Text"));
        Assert.DoesNotContain("Game Over", log.ToString());
        Meet(All("Enemy_Graverobber").OrderBy(r => At(r).x).First());
        Assert.Equal("HP: 0", Program.Label("HP_Text"));
        // Two robbers taking 50 each bring the health to 0 and play the death animation.
        Assert.Equal("Player_Death", Animation(Player));
        Assert.Contains("Game Over", log.ToString());
        var dead = XY(Player);
        // A dead player neither moves nor throws.
        Play("Horizontal 1", "Space", "wait 0.5");
        Assert.Equal(dead, XY(Player));
        Assert.Empty(All("Bone_Thrown"));
        Assert.Equal("Player_Death", Animation(Player));
    }

    [Fact]
    public void GameOverAndWin_ShowRestartAndROnlyThenLoadsTheGameAgain()
    {
        StartGame();
        StepOffTheLanes();
        // R before the game ends reloads nothing: the player stays where it stepped.
        Play("R", "wait 0.1");
        Assert.Equal((-2.5f, -3.5f), XY(Player));
        Until(() => log.ToString().Contains("Game Over"), 60);
        var stopped = XY(Player);
        // After Game Over the axes no longer move the player, and the restart text appears about 2
        // s later.
        Play("Horizontal 1", "wait 1.9");
        Assert.Equal(stopped, XY(Player));
        Assert.Null(GameObject.Find("Restart_Text"));
        Play("wait 0.2");
        Assert.NotNull(GameObject.Find("Restart_Text"));
        var image = GameObject.Find("Game_Over_Image");
        float low = 1, high = 0;
        // Over 400 frames, 8 s, the image swings between y 0.4 and 0.6 around its start at 0.5.
        for (int frames = 0; frames < 400; frames++, Engine.Frame()) (low, high) = (MathF.Min(low, At(image).y), MathF.Max(high, At(image).y));
        Assert.Equal(0.4f, low, 2);
        Assert.Equal(0.6f, high, 2);
        // the game ends once, however many robbers reach the grass
        Until(() => All("Enemy_Graverobber").Count(r => At(r).x > 4.2f) > 1, 30);
        Assert.Single(log.ToString().Split('\n'), line => line.Trim() == "Game Over");
        // Now R reloads the game, and the status shows a fresh game.
        Play("Horizontal 0", "R", "wait 0.04");
        Assert.Contains("Score: 0 | HP: 100 | player (-2.50, -1.00) Static N | game over image hidden | restart hidden | robbers 0", log.ToString());

        // Without the spawn manager no robber comes, so the player can only win, which happens
        // about 150 s into the game.
        UnityEngine.Object.Destroy(GameObject.Find("Enemy_Spawn_Manager"));
        Play("wait 149.8");
        Assert.DoesNotContain("Player Wins", log.ToString());
        Play("wait 0.3");
        Assert.Contains("Player Wins", log.ToString());
        Assert.NotNull(GameObject.Find("Restart_Text"));
        // A win shows the restart text but not the game over image.
        Assert.Null(GameObject.Find("Game_Over_Image"));
        Play("Horizontal 1", "Space", "wait 0.5");
        // After a win, input is ignored just as after death.
        Assert.Equal((-2.5f, -1f), XY(Player));
        Assert.Empty(All("Bone_Thrown"));
        Play("Horizontal 0", "R", "wait 0.04");
        Assert.Null(GameObject.Find("Restart_Text"));
        Assert.Equal("HP: 100", Program.Label("HP_Text"));
    }

    /// <summary>
    /// Seven spawn points, each 0.5 right and 0.25 down from the one before, so each starts its own
    /// lane rising 1 in 2.
    /// </summary>
    static readonly (float, float)[] Spawns = { (1f, 2.2f), (1.5f, 1.95f), (2f, 1.7f), (2.5f, 1.45f), (3f, 1.2f), (3.5f, 0.95f), (4f, 0.7f) };

    static GameObject Player => GameObject.Find("Player");
    static UI_Manager Ui => GameObject.Find("UI_Manager").GetComponent<UI_Manager>();
    static Vector3 At(GameObject gameObject) => gameObject.transform.position;
    static (float, float) XY(GameObject gameObject) => (MathF.Round(At(gameObject).x, 2), MathF.Round(At(gameObject).y, 2));
    static string Animation(GameObject gameObject) => gameObject.GetComponent<Animator>().state;
    /// <summary>
    /// Only clones are matched, by their (Clone) suffix.
    /// </summary>
    static GameObject[] All(string prefab) => Engine.Objects.Where(o => o.name == prefab + "(Clone)").ToArray();

    /// <summary>
    /// A unit vector turned the given degrees counterclockwise from up: 90 gives (-1, 0), pointing
    /// left.
    /// </summary>
    static int Slice(float degrees) =>
        Player_Renderer.DirectionToIndex(new Vector2(-MathF.Sin(degrees * MathF.PI / 180), MathF.Cos(degrees * MathF.PI / 180)), 8);

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
    }

    /// <summary>
    /// Two frames of 0.02 s: a scene load marked by the click happens at the end of the first, and
    /// the game's objects start in the second.
    /// </summary>
    static void StartGame() => Play("click", "wait 0.04");

    // runs the frames until it is done, within the seconds given
    static void Until(Func<bool> done, float seconds)
    {
        // The budget is seconds divided by Step, in frames. done is checked before each frame, and
        // the assert fails once the budget runs out first.
        for (int frames = (int)MathF.Round(seconds / Engine.Step); !done(); frames--)
        {
            Assert.True(frames > 0, "not done in time");
            Engine.Frame();
        }
    }

    // walks the player straight there with the axes
    static void MoveTo(float x, float y)
    {
        var way = new Vector2(x, y) - (Vector2)At(Player);
        // At a speed of 1 per s a frame covers at most Step, so 2.5 units take 125 frames.
        int frames = (int)MathF.Ceiling(way.magnitude / Engine.Step);
        // Scales the axes so the whole way takes exactly those frames; Math.Max keeps a zero way
        // from dividing by zero.
        var axes = way / Math.Max(frames * Engine.Step, Engine.Step);
        Engine.Axis("Horizontal", axes.x);
        Engine.Axis("Vertical", axes.y);
        for (; frames > 0; frames--) Engine.Frame();
        // Zeroed so that the player stops where the frames end.
        Engine.Axis("Horizontal", 0);
        Engine.Axis("Vertical", 0);
    }

    // below every lane, where no robber comes and nothing that flies meets one
    static void StepOffTheLanes() => MoveTo(-2.5f, -3.5f);

    // onto the robber's lane ahead of it, in the middle of a cell that the lane crosses corner to corner
    static Vector2 GoAhead(GameObject robber)
    {
        var at = At(robber);
        // Takes 3 units left of the robber but not past -3, rounds down to a multiple of 0.5, then
        // adds 0.25 to reach the middle of a 0.5 wide cell. For a robber at (2, 1.7): -1 becomes
        // -0.75, and y is 1.7 + (-0.75 - 2) / 2 = 0.325, the middle of the grid row from 0.2 to
        // 0.45.
        float x = MathF.Floor(MathF.Max(at.x - 3, -3) * 2) / 2 + 0.25f;
        var spot = new Vector2(x, at.y + (x - at.x) / 2);
        MoveTo(spot.x, spot.y);
        return spot;
    }

    static GameObject FirstRobber()
    {
        StartGame();
        // The first robber comes at 3 s.
        Play("wait 3.1");
        return All("Enemy_Graverobber").Single();
    }

    // builds on the robber's lane ahead of it, so that what the defence sends flies at the robber, and steps aside
    static void BuildAhead(GameObject robber, string key)
    {
        var spot = GoAhead(robber);
        Play(key, "wait 0.02");
        // 1.5 below the lane, out of the way of what the defence sends.
        MoveTo(spot.x, spot.y - 1.5f);
    }

    static void Meet(GameObject robber)
    {
        string health = Program.Label("HP_Text");
        GoAhead(robber);
        // Waits up to 15 s for a robber to change the health label.
        Until(() => Program.Label("HP_Text") != health, 15);
    }
}
