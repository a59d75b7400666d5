/*
 * Plays the game from standard input. An optional first argument seeds Unity's Random, so the same
 * number gives the same deal. Main builds the camera and Game and runs two frames. Each typed line
 * is then matched to a tile, from the player's hand for put or the boneyard for take, and to a
 * target. The tile gets the mouse and trigger messages, then ten simulated seconds of frames run.
 * After each command Show prints the status texts, the chain's ends once the first tile is down,
 * and every hand, with face-down tiles as ??.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Does Unity's part on a console: makes the scene's camera and the object holding Game, runs
// frames, and turns typed commands into the mouse and trigger messages that Unity would send.
class Program
{
    static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        // At z -10, the viewport points that Game asks for at depth 10 land at world z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("Game").AddComponent<Game>();
        // Game deals in the first frame, the tiles start in the second.
        Engine.Step(0);
        Engine.Step(0);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            bool put = words.Length == 3 && words[0] == "put";
            List<DominoPrefab> from = put ? Game.player : words.Length == 2 && words[0] == "take" ? Game.trash : null;
            // A tile matches in either order, so 3-5 and 5-3 name the same tile.
            DominoPrefab tile = from == null ? null : from.Find(d => d.i + "-" + d.j == words[1] || d.j + "-" + d.i == words[1]);
            GameObject target = !put ? null : words[2] == "first" ? GameObject.Find("help_field")
                : words[2] == "left" ? Game.massLeft[Game.leftCollider] : words[2] == "right" ? Game.massRight[Game.rightCollider] : null;
            if (tile == null || put && target == null)
            {
                Console.WriteLine("usage: put A-B first|left|right, or take A-B");
                continue;
            }
            // Unity's mouse only hits enabled colliders.
            if (tile.GetComponent<BoxCollider2D>().enabled)
            {
                tile.gameObject.SendMessage("OnMouseDown");
                if (put)
                {
                    Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
                    tile.gameObject.SendMessage("OnMouseDrag");
                    Vector3 gap = tile.transform.position - target.transform.position;
                    // The trigger is sent only when the drag left the tile within about 0.32 units
                    // of an enabled target (squared distance under 0.1).
                    if (gap.x * gap.x + gap.y * gap.y < 0.1f && target.GetComponent<BoxCollider2D>().enabled)
                        tile.gameObject.SendMessage("OnTriggerEnter2D", target.GetComponent<BoxCollider2D>());
                }
                tile.gameObject.SendMessage("OnMouseUp");
            }
            // A hundred frames of 0.1 s give ten simulated seconds, so the bots' timed moves are
            // done before the next prompt.
            for (int k = 0; k < 100; k++) Engine.Step(0.1f);
            Show();
        }
    }

    static void Show()
    {
        Console.WriteLine("TextMove: " + DominoPrefab.txt.text);
        Console.WriteLine("TextBlock: " + DominoPrefab.txt1.text);
        if (MFinish.shown) Console.WriteLine("Finish: " + GameObject.Find("finish").GetComponent<TextMesh>().text);
        // The hand object is removed when the first tile is placed, so the ends print only from
        // then on.
        if (GameObject.Find("hand") == null) Console.WriteLine("Ends: " + Game.bonesLeft + " and " + Game.bonesRight);
        Console.WriteLine("You: " + Tiles(Game.player));
        Console.WriteLine("Bot 1: " + Tiles(Game.bot1));
        Console.WriteLine("Bot 2: " + Tiles(Game.bot2));
        Console.WriteLine("Boneyard: " + Game.trash.Count + " tiles");
    }

    static string Tiles(List<DominoPrefab> hand)
    {
        string tiles = "";
        foreach (DominoPrefab tile in hand)
        {
            string face = tile.GetComponent<TextMesh>().text;
            // Faces are stored as i|j; swapping | for - prints them the way commands name tiles.
            tiles += (face == null ? "??" : face.Replace('|', '-')) + " ";
        }
        return tiles;
    }
}
