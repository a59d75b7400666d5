/*
 * Drives the game through the stub's frame loop and the same messages Unity sends. NewGame
 * rebuilds the scene from an emptied Engine, Hands replaces the random deal with fixed tiles, and
 * Put sends press, drag, trigger and release to a tile. FirstTile does all three with 6-6 on
 * help_field, then runs frames of two seconds. The game's state is static, so each test starts
 * with NewGame, directly or through FirstTile.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// One class, since the scene is static.
public class GameTests
{
    // A new game in a cleared scene: Game deals in the first frame, the tiles start in the second.
    static void NewGame()
    {
        // Clearing drops the previous test's objects, so Find and Tile see only this scene.
        Engine.Clear();
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("Game").AddComponent<Game>();
        Engine.Step(0);
        Engine.Step(0);
    }

    static DominoPrefab Tile(string name)
    {
        foreach (GameObject gameObject in Engine.objects)
        {
            DominoPrefab tile = gameObject.GetComponent<DominoPrefab>();
            // Tiles are dealt with i no greater than j, so only that order matches here, unlike
            // the console's commands.
            if (tile != null && tile.i + "-" + tile.j == name) return tile;
        }
        return null;
    }

    // The hands that a test needs, faces and colliders as dealt; a tile named nowhere leaves the game.
    static void Hands(string player, string bot1, string bot2, string boneyard)
    {
        List<DominoPrefab>[] lists = { Game.player, Game.bot1, Game.bot2, Game.trash };
        string[] names = { player, bot1, bot2, boneyard };
        for (int k = 0; k < 4; k++)
        {
            lists[k].Clear();
            foreach (string name in names[k].Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) lists[k].Add(Tile(name));
            // Only the player's tiles are face up with enabled colliders; a tile left out of every
            // list stays in the scene but in no hand.
            Game.instance.Collider(lists[k], k == 0);
            foreach (DominoPrefab tile in lists[k]) tile.GetComponent<TextMesh>().text = k == 0 ? tile.i + "|" + tile.j : null;
        }
    }

    // Press, drag onto the target, the trigger there, release: as Unity sends them.
    static void Put(string name, GameObject target)
    {
        GameObject tile = Tile(name).gameObject;
        tile.SendMessage("OnMouseDown");
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
        tile.SendMessage("OnMouseDrag");
        // Unlike the console, the trigger is sent whatever the distance, so the drop always
        // reaches the target.
        tile.SendMessage("OnTriggerEnter2D", target.GetComponent<BoxCollider2D>());
        tile.SendMessage("OnMouseUp");
    }

    static void FirstTile(string player, string bot1, string bot2, string boneyard, int seconds)
    {
        NewGame();
        Hands(player, bot1, bot2, boneyard);
        Put("6-6", GameObject.Find("help_field"));
        // One 2-second frame for every two seconds asked: 6 gives three frames, 2 one, 10 five.
        for (int k = 0; k < seconds; k += 2) Engine.Step(2);
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void StartDealsSevenToEachHandAndTheBoneyard()
    {
        NewGame();
        HashSet<string> tiles = new HashSet<string>();
        foreach (List<DominoPrefab> hand in new[] { Game.player, Game.bot1, Game.bot2, Game.trash })
        {
            Assert.Equal(7, hand.Count);
            foreach (DominoPrefab tile in hand)
            {
                tiles.Add(tile.i + "-" + tile.j);
                Assert.Equal(hand == Game.player ? tile.i + "|" + tile.j : null, tile.GetComponent<TextMesh>().text);
                Assert.Equal(hand == Game.player, tile.GetComponent<BoxCollider2D>().enabled);
            }
        }
        Assert.Equal(28, tiles.Count);
        Assert.Equal(Localization.getText("5"), Text("TextMove"));
    }

    [Fact]
    public void DraggedTileFollowsTheMouseInsideTheView()
    {
        NewGame();
        Transform tile = Game.player[0].transform;
        tile.gameObject.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(800, 450);
        tile.gameObject.SendMessage("OnMouseDrag");
        // Screen centre (800, 450) maps to world (0, 0).
        Assert.Equal(new Vector3(0, 0, -1), tile.position);

        MFinish.shown = true;
        Input.mousePosition = new Vector3(0, 0);
        tile.gameObject.SendMessage("OnMouseDrag");
        // With the finish shown, the drag leaves the tile where it was.
        Assert.Equal(new Vector3(0, 0, -1), tile.position);
        MFinish.shown = false;

        tile.position = new Vector3(100, -100);
        Engine.Step(0);
        // The tile is pulled back to the bottom-right corner. rightAngle is (8.89, -5): half of 10
        // × 1600 / 900 across and half of 10 down from the camera.
        Assert.Equal(new Vector3(Game.rightAngle.x, Game.rightAngle.y), tile.position);
    }

    [Fact]
    public void FirstTileOnHelpFieldStartsBothBots()
    {
        NewGame();
        // 5-6 lets bot 1 answer the 6 on the left and 4-6 lets bot 2 answer on the right; 5-5 then
        // fits the player.
        Hands("6-6 0-0 5-5", "5-6 1-1", "4-6 1-2", "0-3");
        // Another tile of the hand, touched on the way, rejects it before the drop.
        Tile("6-6").gameObject.SendMessage("OnTriggerEnter2D", Tile("0-0").GetComponent<BoxCollider2D>());
        Put("6-6", GameObject.Find("help_field"));
        Assert.Equal(GameObject.Find("help_field").transform.position, Tile("6-6").transform.position);
        Assert.Equal(6, Game.bonesLeft);
        Assert.Equal(6, Game.bonesRight);
        // Placing the first tile removes hand, which Program.Show checks before printing the ends.
        Assert.Null(GameObject.Find("hand"));
        Assert.False(Tile("0-0").GetComponent<BoxCollider2D>().enabled);

        // Each 2-second frame gives one bot its move; here bot 1 leaves 5 on the left.
        Engine.Step(2);
        Assert.Equal(5, Game.bonesLeft);
        Assert.Equal(new[] { Tile("1-1") }, Game.bot1);
        Assert.Equal(Game.massLeft[0].transform.position, Tile("5-6").transform.position);
        Assert.Equal("5|6", Tile("5-6").GetComponent<TextMesh>().text);

        Engine.Step(2);
        Assert.Equal(4, Game.bonesRight);
        Assert.Equal(new[] { Tile("1-2") }, Game.bot2);
        // The player's tiles stay locked from the first tile until both bots have moved.
        Assert.True(Tile("0-0").GetComponent<BoxCollider2D>().enabled);

        Engine.Step(2);
        Assert.True(Game.massLeft[1].GetComponent<BoxCollider2D>().enabled);
        Assert.True(Game.massRight[1].GetComponent<BoxCollider2D>().enabled);
        Assert.Null(Text("TextBlock"));
    }

    [Fact]
    public void TileOnAnEndJoinsOnlyWithAMatchingPip()
    {
        // The bots' 1-1 and 1-2 can't answer 6-6 and the boneyard is empty, so both pass and the
        // ends stay 6 and 6.
        FirstTile("6-6 3-6 2-2", "1-1", "1-2", "", 6);
        Vector3 start = Tile("2-2").transform.position;
        Put("2-2", Game.massRight[0]);
        Assert.True(GameObject.Find("fail_sound").GetComponent<AudioSource>().isPlaying);
        // A tile without a matching pip plays fail_sound and goes back where it started.
        Assert.Equal(start, Tile("2-2").transform.position);
        Assert.Contains(Tile("2-2"), Game.player);

        Put("3-6", Game.massRight[0]);
        // 3-6 joins by its 6 and leaves 3 at the right end.
        Assert.Equal(3, Game.bonesRight);
        Assert.Equal(1, Game.rightCollider);
        Assert.Equal(new[] { Tile("2-2") }, Game.player);
    }

    [Fact]
    public void BlockedPlayerDrawsUntilATileFits()
    {
        // After the bots the ends are 5 and 4, which 0-0 doesn't fit, so the player must draw.
        FirstTile("6-6 0-0", "5-6 1-1", "4-6 1-2", "0-3 0-5 0-6", 6);
        Assert.Equal(Localization.getText("12"), Text("TextBlock"));
        Assert.True(Tile("0-6").GetComponent<BoxCollider2D>().enabled);

        Tile("0-3").gameObject.SendMessage("OnMouseDown");
        Assert.Equal("0|3", Tile("0-3").GetComponent<TextMesh>().text);
        // 0-3 joins the hand face up but still fits neither end.
        Assert.Equal(Localization.getText("12"), Text("TextBlock"));

        Tile("0-5").gameObject.SendMessage("OnMouseDown");
        Assert.Null(Text("TextBlock"));
        Assert.Equal(new[] { Tile("0-0"), Tile("0-3"), Tile("0-5") }, Game.player);
        // 0-5 fits the left 5, so the message clears and the boneyard locks again.
        Assert.False(Tile("0-6").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void BotWithNoMoveDrawsUntilATileFits()
    {
        // Bot 1 draws 0-0, which doesn't fit 6, then 1-6, which it plays on the left; 3-3 stays in
        // the boneyard.
        FirstTile("6-6 5-5", "1-1 2-2", "1-2", "0-0 1-6 3-3", 2);
        Assert.Equal(1, Game.bonesLeft);
        Assert.Equal(new[] { Tile("1-1"), Tile("2-2"), Tile("0-0") }, Game.bot1);
        Assert.Null(Tile("0-0").GetComponent<TextMesh>().text);
        Assert.Equal(DominoPrefab.leftTrashPosition, Tile("0-0").transform.position);
        Assert.Equal(new[] { Tile("3-3") }, Game.trash);
    }

    [Fact]
    public void FishRevealsEveryHand()
    {
        // No hand answers 6 and the boneyard is empty, so nobody can move.
        FirstTile("6-6 0-0", "1-1", "2-2", "", 10);
        Assert.Equal("0|0", Tile("0-0").GetComponent<TextMesh>().text);
        Assert.Equal("1|1", Tile("1-1").GetComponent<TextMesh>().text);
        Assert.Equal("2|2", Tile("2-2").GetComponent<TextMesh>().text);
        Assert.True(MFinish.shown);
        Assert.Equal(Localization.getText("RAVWIN"), Text("finish"));
    }

    [Theory]
    [InlineData("6-6", "1-1", "2-2", "4")]
    [InlineData("6-6 0-0", "5-6", "2-2", "2")]
    [InlineData("6-6 0-0", "1-1", "5-6", "3")]
    public void LastTileWins(string player, string bot1, string bot2, string key)
    {
        // Key 4: the player's only tile empties the hand. Key 2: bot 1 plays 5-6 and empties its
        // hand. Key 3: bot 1 passes and bot 2 does the same.
        FirstTile(player, bot1, bot2, "", 10);
        Assert.Equal(Localization.getText(key), Text("finish"));
    }

    [Theory]
    [InlineData("", "5-6 1-3", "3-6 2-2", "2")]
    [InlineData("4-4", "5-6 1-3", "3-6 2-2", "2")]
    [InlineData("", "5-6 1-3 2-2", "3-6 1-1", "3")]
    public void BotWinningWhileThePlayerIsBlockedEndsTheBotLoop(string boneyard, string bot1, string bot2, string key)
    {
        // Bot 1 plays 5-6 and bot 2 plays 3-6, leaving ends 5 and 3 that 0-0 can't answer. The
        // bots then play on until one empties its hand: in the last case bot 1's 1-3 leaves 1,
        // which bot 2's 1-1 takes.
        FirstTile("6-6 0-0", bot1, bot2, boneyard, 6);
        if (boneyard != "") Tile(boneyard).gameObject.SendMessage("OnMouseDown");
        Engine.Step(4);
        Assert.Empty(key == "2" ? Game.bot1 : Game.bot2);
        Assert.Equal(Localization.getText(key), Text("finish"));
    }
}
