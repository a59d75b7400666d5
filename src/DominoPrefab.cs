/*
 * Drives one domino tile for the human player. The tile is dragged with the mouse and dropped onto
 * a board trigger, where it is checked against the open end values, then placed and turned; after
 * that the turn passes to two bots through chained coroutines. Every tile reads and writes shared
 * static state on Game: bonesLeft, bonesRight, the player, bot1, bot2 and trash lists, and the
 * leftCollider and rightCollider counters. The turn order is OnTriggerEnter2D, then PlayBot1 after
 * 2 s, PlayBot2 after 2 s more, and CheckPlayer after 1.1 s. Drawing from the trash happens in
 * OnMouseDown, and both OnMouseDown and CheckPlayer can detect a blocked game and reveal all
 * hands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DominoPrefab : MScene
{
    /// <summary>
    /// Gates OnMouseDrag. It is cleared as soon as the tile enters the help field or a hint
    /// trigger, and OnMouseDown sets it again on the next press.
    /// </summary>
    private bool exitDrag;
    /// <summary>
    /// Starts true and is cleared by any trigger entry, so OnMouseUp can tell whether the tile
    /// touched anything at all.
    /// </summary>
    private bool collid;
    /// <summary>
    /// True after an accepted placement and false after a rejected one; OnMouseUp reads it once
    /// collid is false.
    /// </summary>
    private bool collidFake;
    /// <summary>
    /// i and j are compared against Game.bonesLeft and Game.bonesRight and passed to NumberBones.
    /// </summary>
    public int i;
    public int j;
    /// <summary>
    /// Static, so it is shared by all tiles and holds the position of the tile pressed last, which
    /// OnMouseUp returns it to.
    /// </summary>
    static Vector3 StartPosition;
    /// <summary>
    /// Set in Start to ±90° about z and multiplied into the rotation when a side's slot counter is
    /// exactly 5.
    /// </summary>
    Quaternion rightTurn;
    Quaternion leftTurn;
    /// <summary>
    /// Holds a bot's FindMove result, which is then passed to SelectFromTrash.
    /// </summary>
    bool checkMove;
    /// <summary>
    /// Worked example: with Game.leftAngle at (-8, -4), leftTrashPosition becomes (-6.5, 2).
    /// </summary>
    public static Vector3 leftTrashPosition;
    public static Vector3 rightTrashposition;
    public static TextMesh txt;
    public static TextMesh txt1;
    /// <summary>
    /// finish1 and finish2 hold the FindMove results for bot1 and bot2 in OnMouseDown's loop;
    /// finish3 and finish4 do the same in CheckPlayer. They start true so each loop can be entered,
    /// and both being false marks a blocked game.
    /// </summary>
    bool finish1, finish2, finish3, finish4;
    /// <summary>
    /// Every tile runs this, so the static text meshes and trash positions are assigned again each
    /// time with the same values.
    /// </summary>
    private void Start()
    {
        txt = GameObject.Find("TextMove").GetComponent<TextMesh>();
        txt1 = GameObject.Find("TextBlock").GetComponent<TextMesh>();
        leftTrashPosition = new Vector3(Game.leftAngle.x + 1.5f, Game.leftAngle.y + 6);
        rightTrashposition = new Vector3(Game.rightAngle.x - 1.7f, Game.rightAngle.y + 6);

        

        rightTurn = Quaternion.Euler(0, 0, 90);
        leftTurn = Quaternion.Euler(0, 0, -90);
        // With collid true, a drop that touches nothing snaps the tile back in OnMouseUp.
        exitDrag = true;
        collid = true;
        collidFake = true;

        finish1 = true;
        finish2 = true;
        finish3 = true;
        finish4 = true;
        
        
        
        // At start only tiles already in the player's hand (Game.player) get NumberBones; a drawn
        // tile gets it in OnMouseDown.
        if (Game.player.Contains(gameObject.GetComponent<DominoPrefab>()))
        {
            GetComponent<Numberbon>().NumberBones(i, j);
        }
    }
    /// <summary>
    /// Does nothing while a finish or pause screen is shown. ScreenToWorldPoint with z 0 returns
    /// the camera's own depth, so z is reset to -1.
    /// </summary>
    private void OnMouseDrag()
    {
        if (MFinish.shown || MPause.shown) return;

        
        if (!exitDrag) return;
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        world.z = -1f;
        transform.position = world;
    }


    /// <summary>
    /// Pressing a tile that is still in the trash draws it into the player's hand. Every press,
    /// including one on a hand tile, then re-enables dragging and records the start position.
    /// </summary>
    private void OnMouseDown()
    {
        if (Game.trash.Contains(GetComponent<DominoPrefab>()))
        {
            print("Fuck Yeah!");
            Game.player.Add(GetComponent<DominoPrefab>());
            Game.trash.Remove(GetComponent<DominoPrefab>());

            // Needed here because Start only calls NumberBones for tiles that were already in the
            // hand.
            GetComponent<Numberbon>().NumberBones(i, j);




            
            // The drawn tile matches an open end, so the draw prompt is cleared and Collider is
            // called on the trash with false.
            if (Game.bonesLeft == this.i || Game.bonesLeft == this.j || Game.bonesRight == this.i || Game.bonesRight == this.j)
            {
                if (Game.trash.Count >= 0)
                {
                    txt1.text = null;
                    Game.instance.Collider(Game.trash, false);
                }
            }
            else if (Game.trash.Count == 0 && Game.bonesLeft != this.i && Game.bonesLeft != this.j && Game.bonesRight != this.i && Game.bonesRight != this.j)
            {
                txt1.text = null;



                print("игрок без ходов");
                print(finish1 + string.Empty + finish2);
                // Each pass gives bot1 and then bot2 one FindMove. A bot that empties its hand
                // ends the game with its result code; otherwise IncludeHint refreshes the hints
                // after both have moved.
                while (Game.instance.CheckPlayerBones(Game.bonesLeft, Game.bonesRight, Game.player) == false && (finish1 == true ||
                    finish2 == true || (finish1 == true && finish2 == true)))
                {
                    print("пока компам есть чем ходить");
                    finish1 = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot1);
                    if (Game.bot1.Count > 0)
                    {
                        finish2 = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot2);
                        if (Game.bot2.Count == 0)
                        {
                            StartCoroutine(FinalText("3"));
                            break;
                        }
                    }
                    else
                    {
                        StartCoroutine(FinalText("2"));
                        break;
                    }
                    Game.instance.IncludeHint(Game.massLeft, Game.massRight, Game.leftCollider, Game.rightCollider);
                }
                // Both bots failed in the same pass and the player still cannot move, so all three
                // hands are opened and the blocked-game result is shown.
                if (finish1 == false && finish2 == false)
                {
                    print("это рыба");
                    txt.text = null;
                    Game.instance.OpenDomino(Game.player);
                    Game.instance.OpenDomino(Game.bot1);
                    Game.instance.OpenDomino(Game.bot2);

                    StartCoroutine(FinalText("RAVWIN"));
                }
            }
        }
        exitDrag = true;
        StartPosition = transform.position;
    }
    /// <summary>
    /// Snaps back if nothing was touched (collid still true) or if a trigger rejected the tile
    /// (collidFake false).
    /// </summary>
    private void OnMouseUp()
    {
        if (collid == true || (collid == false && collidFake == false))
        {
            transform.position = StartPosition;
        }
    }
    /// <summary>
    /// Accepts the help field as the first tile regardless of pips. HintRight and HintLeft accept
    /// the tile only when one of its halves equals that side's open end.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        collid = false;
        
        if (other.name == "help_field")
        {
            // The help_field branch has no return, so it falls through to the shared placement
            // steps below.
            Destroy(GameObject.Find("hand"));
            other.transform.GetComponent<SpriteRenderer>().enabled = false;
            exitDrag = false;
            collidFake = true;
            gameObject.transform.position = other.transform.position;
            // Worked example: a first tile with i 2 and j 5 sets bonesLeft to 2 and bonesRight to
            // 5.
            Game.bonesRight = j;
            Game.bonesLeft = i;
            Game.player.Remove(GetComponent<DominoPrefab>());
            print(collid + string.Empty + collidFake);
        }
        else
        if (other.tag == "HintRight")
        {
            // Dragging stops as soon as a hint is entered, even if the tile is then rejected.
            exitDrag = false;
            // The right end equals j, so i becomes the new end; for example, bonesRight 5 and tile
            // 3|5 give bonesRight 3. Below slot 5 the y-scale is negative, at slot 5 the tile
            // turns left, and above 5 the scale is positive.
            if (Game.bonesRight == j)
            {
                collidFake = true;
                Game.bonesRight = i;

                if (Game.rightCollider < 5)
                {
                    transform.localScale = new Vector3(0.4f, -0.4f);
                }
                else if (Game.rightCollider == 5)
                {
                    print("сюды");
                    transform.rotation *= leftTurn;

                }
                else if (Game.rightCollider > 5)
                {
                    transform.localScale = new Vector3(0.4f, 0.4f);
                }
            }
            else if (Game.bonesRight == i)
            {
                // This is the mirror branch: below slot 5 the scale is positive, slot 5 turns the
                // tile right, and above 5 the scale is negative.
                collidFake = true;


                if (Game.rightCollider < 5)
                {
                    transform.localScale = new Vector3(0.4f, 0.4f);
                }
                else if (Game.rightCollider == 5)
                {
                    print("туды");
                    transform.rotation *= rightTurn;
                }
                else if (Game.rightCollider > 5)
                {
                    transform.localScale = new Vector3(0.4f, -0.4f);
                }

                // bonesRight equalled i, so j is the newly exposed end.
                Game.bonesRight = j;
            }
            else
            {
                // Rejected: the open ends and counters are left unchanged, and OnMouseUp returns
                // the tile.
                collidFake = false;
                print("не подходит1");
                getSound("fail_sound").play();
                return;
            }
            // The tile sits on the hint, and the incremented counter selects the next right slot
            // and orientation branch.
            Game.player.Remove(GetComponent<DominoPrefab>());
            transform.position = other.transform.position;
            Game.rightCollider++;
        }
        else if (other.tag == "HintLeft")
        {
            exitDrag = false;
            // Mirror of the right side with the halves swapped; for example, bonesLeft 4 and tile
            // 4|1 give bonesLeft 1.
            if (Game.bonesLeft == i)
            {
                collidFake = true;
                Game.bonesLeft = j;
                if (Game.leftCollider < 5)
                {
                    transform.localScale = new Vector3(0.4f, -0.4f);
                }
                else if (Game.leftCollider == 5)
                {
                    print("сюды");
                    transform.rotation *= leftTurn;
                    
                }
                else if (Game.leftCollider > 5)
                {
                    transform.localScale = new Vector3(0.4f, 0.4f);
                }
            }
            else if (Game.bonesLeft == j)
            {
                collidFake = true;
                Game.bonesLeft = i;
                if (Game.leftCollider < 5)
                {
                    transform.localScale = new Vector3(0.4f, 0.4f);
                }
                else if (Game.leftCollider == 5)
                {
                    print("туды");
                    transform.rotation *= rightTurn;
                }
                else if (Game.leftCollider > 5)
                {
                    transform.localScale = new Vector3(0.4f, -0.4f);
                }
            }
            else
            {
                collidFake = false;
                print("не подходит2");
                getSound("fail_sound").play();
                return;
            }

            
            Game.player.Remove(GetComponent<DominoPrefab>());
            transform.position = other.transform.position;
            Game.leftCollider++;
        }
        else
        {
            // Any other trigger rejects the tile without changing any state.
            collidFake = false;
            print("не подходит3");
            getSound("fail_sound").play();
            return;
        }

        // Reached only after an accepted placement; both colliders are switched off so the pair
        // cannot trigger again.
        getSound("tap_sound").play();
        GetComponent<BoxCollider2D>().enabled = false;
        other.GetComponent<BoxCollider2D>().enabled = false;
        Game.player.Remove(GetComponent<DominoPrefab>());
        txt.text = null;
        // The sprite arrays are indexed by the updated counters, so this resets the next free slot
        // on each side.
        Game.massRight[Game.rightCollider].GetComponent<SpriteRenderer>().sortingLayerName = "default";
        Game.massLeft[Game.leftCollider].GetComponent<SpriteRenderer>().sortingLayerName = "default";

        // The hand is passed to Collider with false here; PlayBot2 calls it with true once the
        // turn comes back.
        Game.instance.Collider(Game.player, false);




        StartCoroutine(PlayBot1());
        
    }
    /// <summary>
    /// Each frame, x is clamped between viewport 0 and 1, and y between the viewport bottom and
    /// top, both taken at the tile's depth from the camera.
    /// </summary>
    private void Update()
    {
        float dist = (transform.position - Camera.main.transform.position).z;

        float leftBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, dist)).x;
        float rightBorder = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, dist)).x;

        float topBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, dist)).y;
        float bottomBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, dist)).y;

        transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, leftBorder, rightBorder),
            Mathf.Clamp(transform.position.y, topBorder, bottomBorder),
            transform.position.z
            );
    }
    /// <summary>
    /// If the player's hand is empty, the player has won. Otherwise bot1 moves, and if its hand is
    /// then empty it wins; if not, its FindMove result goes to SelectFromTrash with
    /// leftTrashPosition and bot2 is started.
    /// </summary>
    IEnumerator PlayBot1()
    {
        yield return new WaitForSeconds(2);
        if (Game.player.Count > 0)
        {
            checkMove = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot1);
            if (Game.bot1.Count > 0)
            {
                print(checkMove);
                Game.instance.SelectFromTrash(Game.trash, Game.bot1, checkMove, leftTrashPosition);
                StartCoroutine(PlayBot2());
            }
            else
            {
                print("Победил первый бот");
                StartCoroutine(FinalText("2"));
            }
        }
        else
        {
            print("Игрок Иван победил");
            StartCoroutine(FinalText("4"));
        }
    }
    /// <summary>
    /// Bot2 plays the same way after 2 s, using rightTrashposition, and then starts CheckPlayer.
    /// </summary>
    IEnumerator PlayBot2()
    {
        print("second player");
        yield return new WaitForSeconds(2);
        checkMove = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot2);
        if (Game.bot2.Count > 0)
        {
            print(checkMove);
            Game.instance.SelectFromTrash(Game.trash, Game.bot2, checkMove, rightTrashposition);





            StartCoroutine(CheckPlayer());
        }
        else
        {
            print("Бот 2 победил");
            StartCoroutine(FinalText("3"));
        }
        // This runs even after bot2 has won: the turn prompt is set and the hand is passed to
        // Collider with true.
        txt.text = Localization.getText("5");
        Game.instance.Collider(Game.player, true);
    }
    /// <summary>
    /// Refreshes the hints and checks whether the player has a legal tile. If not, the player is
    /// prompted to draw while the trash is non-empty; otherwise the bots keep playing until someone
    /// can move or the game is blocked.
    /// </summary>
    IEnumerator CheckPlayer()
    {
        yield return new WaitForSeconds(1.1f);
        Game.instance.IncludeHint(Game.massLeft, Game.massRight, Game.leftCollider, Game.rightCollider);
        if (Game.instance.CheckPlayerBones(Game.bonesLeft, Game.bonesRight, Game.player) == false)
        {
            print("игроку нечем ходить");
            if(Game.trash.Count > 0)
            {
                txt1.text = Localization.getText("12");
                Game.instance.Collider(Game.trash, true);
            }
            else
            {

                txt.text = null;
                while (Game.instance.CheckPlayerBones(Game.bonesLeft, Game.bonesRight, Game.player) == false && (finish3 == true ||
                    finish4 == true || (finish3 == true && finish4 == true)))
                {
                    print("передача хода ботам и трэш пустой");
                    finish3 = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot1);
                    if (Game.bot1.Count > 0)
                    {
                        finish4 = Game.instance.FindMove(Game.bonesLeft, Game.bonesRight, Game.bot2);
                        if (Game.bot2.Count == 0)
                        {
                            print("победил бот 2");
                            StartCoroutine(FinalText("3"));
                            break;
                        }
                        Game.instance.IncludeHint(Game.massLeft, Game.massRight, Game.leftCollider, Game.rightCollider);

                    }
                    else
                    {
                        print("победил бот 1");
                        StartCoroutine(FinalText("2"));
                        break;
                    }
                }
                // As in OnMouseDown, a blocked game is detected only when both bots failed in the
                // same pass.
                if (finish3 == false && finish4 == false)
                {
                    print("это рыба2");
                    txt.text = null;
                    Game.instance.OpenDomino(Game.player);
                    Game.instance.OpenDomino(Game.bot1);
                    Game.instance.OpenDomino(Game.bot2);
                    StartCoroutine(FinalText("RAVWIN"));

                }
                else
                {
                    // Reached when the loop ended because the player can move or a bot won.
                    txt.text = Localization.getText("5");
                }
                
            }
        }
    }
    /// <summary>
    /// Delays the finish screen by 3 s, then passes the result code to showFinish.
    /// </summary>
    IEnumerator FinalText(string text)
    {
        yield return new WaitForSeconds(3f);
        Game.instance.showFinish(text);
    }
}
