// The start: it does Unity's part for the game. Unity's scene files cannot be had, so it builds the menu and game
// scenes in code from the scripts in src/, runs the frames of the stand-in engine and plays them from typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed for any line that matches none of the commands below.
    /// </summary>
    const string Usage = "usage: click | Space | Alpha1 | Alpha2 | R | Horizontal <value> | Vertical <value> | wait <seconds>";

    public static void Main()
    {
        Start();
        // ReadLine gives null at the end of input, which ends the program; each line runs as one
        // command.
        for (string line; (line = Console.ReadLine()) != null;) Command(line);
    }

    // registers the scenes and loads the menu
    public static void Start()
    {
        // With the invariant culture, float.TryParse reads "0.5" with a point, and Status prints
        // its numbers with a point on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Index 0 is the menu and index 1 the game; a scene load runs the builder stored under its
        // index.
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Game;
        // Engine state is static, so setting both axes to 0 here also clears values left by an
        // earlier run, as when each test calls Start again.
        Engine.Axis("Horizontal", 0);
        Engine.Axis("Vertical", 0);
        // LoadScene only marks the scene. This frame first runs any objects left over, then at its
        // end clears them and builds the menu, so the menu exists before the first command.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // Runs of spaces give no empty words, so "wait  1" is still two words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = 0;
        // value is read only when there are exactly two words; for "wait x" number stays false and
        // the line falls through to the usage.
        bool number = words.Length == 2 && float.TryParse(words[1], out value);
        // click acts only while an active object named Menu exists, so in the game it does
        // nothing. A one-word key name presses that key; Enum.TryParse also accepts a number, and
        // IsDefined turns away one that names no key, such as "9". In the axis branch the or
        // belongs to the pattern, so both names need a number.
        if (words is ["click"])
            GameObject.Find("Menu")?.GetComponent<MenuMenu>().LoadGame();
        else if (words.Length == 1 && Enum.TryParse(words[0], out KeyCode key) && Enum.IsDefined(key))
            Engine.Press(key);
        else if (number && words[0] is "Horizontal" or "Vertical")
            Engine.Axis(words[0], value);
        else if (number && words[0] == "wait")
        {
            // Seconds become whole frames of Time.deltaTime: wait 0.1 runs 0.1 / 0.02 = 5 frames,
            // and rounding absorbs float error such as 4.9999. Zero or a negative value runs no
            // frame but still prints the status.
            for (int frames = (int)MathF.Round(value / Time.deltaTime); frames > 0; frames--) Engine.Frame();
            Console.WriteLine(Status());
        }
        else
            Console.WriteLine(Usage);
    }

    // what a player sees
    static string Status()
    {
        var player = GameObject.Find("Player");
        // The player exists only in the game scene, so its absence means the menu is showing.
        if (player == null) return $"{Time.time:0.00}s | menu: click to play";
        // Find sees only active objects, so an object made inactive reads hidden.
        string Shows(string name) => GameObject.Find(name) != null ? "shows" : "hidden";
        // Counts clones by their (Clone) suffix, so the prefabs themselves never count.
        int Count(string name) => Engine.Objects.Count(o => o.name == name + "(Clone)");
        var position = player.transform.position;
        return $"{Time.time:0.00}s | {Label("Score_Text")} | {Label("HP_Text")} | player ({position.x:0.00}, {position.y:0.00}) {player.GetComponent<Animator>().state}" +
            $" | game over image {Shows("Game_Over_Image")} | restart {Shows("Restart_Text")} | robbers {Count("Enemy_Graverobber")}, bones {Count("Bone_Thrown")}," +
            $" bats {Count("Defense_Bat")}, ghosts {Count("Defense_Ghost")}, bat caves {Count("Defense_Batcave")}, tombstones {Count("Defense_Tombstone")}";
    }

    /// <summary>
    /// Throws NullReferenceException when no active object has that name.
    /// </summary>
    public static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static void Menu() => new GameObject("Menu").AddComponent<MenuMenu>();

    // the lanes of the robbers rise 1 in 2 to the right, so the cells are half as high as wide and their corners lie on the lanes
    static void Game()
    {
        // cell sizes the colliders of the highlight and the defences. inCell is half of the grid's
        // 0.5 by 0.25 cell, so such a collider sits centred in the grid cell whose corner is the
        // object's position.
        var cell = new Vector2(0.4f, 0.2f);
        var inCell = new Vector2(0.25f, 0.125f);
        var small = new Vector2(0.3f, 0.3f);

        // Each prefab gets its references before Engine.Prefab takes it out of the scene. Clones
        // copy field values, so every clone of a cave points at the bat prefab, and likewise for
        // the other prefabs.
        var bone = Flying("Bone_Thrown", small);
        bone.AddComponent<Bone_Thrown>();
        var bat = Flying("Defense_Bat", small);
        bat.AddComponent<Defense_Bat>();
        var ghost = Flying("Defense_Ghost", small);
        ghost.AddComponent<Defense_Ghost>();
        var batcave = Body("Defense_Batcave", cell, true, inCell);
        batcave.AddComponent<Defense_Batcave>().bat = bat;
        Engine.Prefab(batcave);
        var tombstone = Body("Defense_Tombstone", cell, true, inCell);
        tombstone.AddComponent<Defense_Tombstone>().ghost = ghost;
        Engine.Prefab(tombstone);
        var robber = Body("Enemy_Graverobber", new Vector2(0.4f, 0.4f), false);
        robber.AddComponent<Animator>();
        robber.AddComponent<Rigidbody2D>();
        robber.AddComponent<Renderer>();
        // Set looks the field up on the argument's static type, private fields included. A
        // misspelt name makes GetField return null, and SetValue then throws.
        Set(robber.AddComponent<Enemy_Graverobber>(), "colorToTurnTo", new Color(0.5f, 0.6f, 1f, 1f));
        Engine.Prefab(robber);

        // With cells 0.5 by 0.25 starting at (0, 0.2), the player's start (-2.5, -1) falls in cell
        // (-5, -5), since (-1 - 0.2) / 0.25 = -4.8 floors to -5. That cell's corner is (-2.5, 0.2
        // - 1.25) = (-2.5, -1.05).
        var grid = new GameObject("Grid").AddComponent<GridLayout>();
        grid.cellSize = new Vector3(0.5f, 0.25f, 0);
        grid.transform.position = new Vector3(0, 0.2f, 0);
        // The highlight stays in the scene, unlike the prefabs above, and carries the same centred
        // cell collider as the defences.
        var highlight = Body("Build_Tile", cell, true, inCell);
        highlight.AddComponent<Renderer>();
        highlight.AddComponent<Build_Tile>();

        // The player's box is a trigger, so its contacts arrive as trigger messages, never as
        // collisions.
        var player = Body("Player", small, true);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<Player_Renderer>();
        var movement = player.AddComponent<Player_Movement>();
        var attack = player.AddComponent<Player_Attack>();
        attack.bone = bone;
        attack.Player = player;
        player.AddComponent<Player_Attributes>();

        Set(new GameObject("Enemy_Spawn_Manager").AddComponent<Enemy_Spawn_Manager>(), "_enemyGraverobber", robber);
        // Two solid walls 0.2 wide, each with a renderer: one at the lower left and one at the
        // upper right of the field.
        Border("Tilemap - Graveyard Border", new Vector3(-4f, -1.75f, 0), 4.5f);
        Border("Tilemap - Grass Border", new Vector3(4.5f, 2.3f, 0), 4f);

        // Both start inactive, so Find does not see them, and Status reports them hidden until
        // something activates them.
        var gameOverImage = new GameObject("Game_Over_Image");
        gameOverImage.AddComponent<GameOverImage>();
        gameOverImage.transform.position = new Vector3(0, 0.5f, 0);
        gameOverImage.SetActive(false);
        var restartText = Text("Restart_Text", "Press R to restart");
        restartText.gameObject.SetActive(false);
        // Private fields are wired through Set, public ones directly.
        var ui = new GameObject("UI_Manager").AddComponent<UI_Manager>();
        ui.gridLayout = grid;
        ui.bat_cave = batcave;
        ui.tombstone = tombstone;
        Set(ui, "_player", player);
        Set(ui, "_highlight", highlight);
        Set(ui, "_scoreText", Text("Score_Text", "Score: 0"));
        Set(ui, "_playerHealthText", Text("HP_Text", "HP:"));
        Set(ui, "_gameOverImage", gameOverImage);
        Set(ui, "_restartText", restartText);

        var gameManager = new GameObject("Game_Manager").AddComponent<GameManager>();
        Set(gameManager, "playerMovement", movement);
        Set(gameManager, "playerAttack", attack);
    }

    /// <summary>
    /// offset defaults to zero, which centres the box on the object's position.
    /// </summary>
    static GameObject Body(string name, Vector2 size, bool isTrigger, Vector2 offset = default)
    {
        var body = new GameObject(name);
        var box = body.AddComponent<BoxCollider2D>();
        (box.size, box.offset, box.isTrigger) = (size, offset, isTrigger);
        return body;
    }

    // a prefab of a bone, bat or ghost
    static GameObject Flying(string name, Vector2 size)
    {
        var flying = Body(name, size, true);
        flying.AddComponent<Rigidbody2D>();
        Engine.Prefab(flying);
        return flying;
    }

    static void Border(string name, Vector3 position, float height)
    {
        var border = Body(name, new Vector2(0.2f, height), false);
        border.transform.position = position;
        border.AddComponent<Renderer>();
        border.AddComponent<Tilemap_Border>();
    }

    static Text Text(string name, string text)
    {
        var label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // sets a serialized field by name, as Unity's scene loading does
    static void Set<T>(T target, string field, object value) =>
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
