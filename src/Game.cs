using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table: player, bot1 and bot2 are the hands, trash the boneyard. bonesLeft and bonesRight
/// are the pips at the chain's ends, leftCollider and rightCollider the tiles placed on each
/// side, massLeft and massRight each side's slots.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game instance;
    public static List<DominoPrefab> player, bot1, bot2, trash;
    public static int bonesLeft, bonesRight, leftCollider, rightCollider;
    public static GameObject[] massLeft, massRight;
    /// <summary>The view's bottom-left and bottom-right corners.</summary>
    public static Vector3 leftAngle, rightAngle;
    MFinish finish;

    private void Start()
    {
        instance = this;
        player = new List<DominoPrefab>();
        bot1 = new List<DominoPrefab>();
        bot2 = new List<DominoPrefab>();
        trash = new List<DominoPrefab>();
        bonesLeft = bonesRight = leftCollider = rightCollider = 0;
        MFinish.shown = false;
        leftAngle = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 10));
        rightAngle = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 10));

        new GameObject("TextMove").AddComponent<TextMesh>().text = Localization.getText("5");
        new GameObject("TextBlock").AddComponent<TextMesh>();
        GameObject field = new GameObject("help_field");
        field.AddComponent<SpriteRenderer>();
        field.AddComponent<BoxCollider2D>();
        new GameObject("hand");
        foreach (string sound in new[] { "fail_sound", "tap_sound" })
        {
            GameObject source = new GameObject(sound);
            source.AddComponent<AudioSource>();
            source.AddComponent<MSound>();
        }
        GameObject screen = new GameObject("finish");
        screen.AddComponent<TextMesh>();
        finish = screen.AddComponent<MFinish>();

        // The slots run out from help_field on each side: five in a row, the sixth (index 5) at
        // the turn, where DominoPrefab rotates the tile, the rest running back. One more than
        // the tiles a side can take, as DominoPrefab indexes one past the tiles placed.
        massLeft = new GameObject[28];
        massRight = new GameObject[28];
        for (int k = 0; k < 28; k++)
        {
            Vector3 place = k < 5 ? new Vector3(k + 1, 0) : k == 5 ? new Vector3(6, 1) : new Vector3(11 - k, 2);
            massRight[k] = Slot("HintRight", place);
            massLeft[k] = Slot("HintLeft", new Vector3(-place.x, -place.y));
        }

        List<DominoPrefab> bones = new List<DominoPrefab>();
        for (int a = 0; a <= 6; a++)
        {
            for (int b = a; b <= 6; b++)
            {
                GameObject bone = new GameObject("bone");
                bone.AddComponent<TextMesh>();
                bone.AddComponent<Numberbon>();
                bone.AddComponent<BoxCollider2D>().enabled = false;
                DominoPrefab tile = bone.AddComponent<DominoPrefab>();
                tile.i = a;
                tile.j = b;
                // Each tile goes in at a random place, which shuffles the set.
                bones.Insert(Random.Range(0, bones.Count + 1), tile);
            }
        }
        // The player's tiles in a row at the bottom, each bot's by its side, the boneyard at the
        // top. DominoPrefab turns the player's face up.
        for (int k = 0; k < 7; k++)
        {
            player.Add(bones[k]);
            bot1.Add(bones[k + 7]);
            bot2.Add(bones[k + 14]);
            trash.Add(bones[k + 21]);
            bones[k].transform.position = new Vector3(k - 3, leftAngle.y + 1);
            bones[k + 7].transform.position = new Vector3(leftAngle.x + 1.5f, leftAngle.y + 1 + k);
            bones[k + 14].transform.position = new Vector3(rightAngle.x - 1.7f, rightAngle.y + 1 + k);
            bones[k + 21].transform.position = new Vector3(k - 3, leftAngle.y + 9);
        }
        Collider(player, true);
    }

    GameObject Slot(string tag, Vector3 position)
    {
        GameObject slot = new GameObject(tag);
        slot.tag = tag;
        slot.transform.position = position;
        slot.AddComponent<SpriteRenderer>().enabled = false;
        slot.AddComponent<BoxCollider2D>().enabled = false;
        return slot;
    }

    public void Collider(List<DominoPrefab> list, bool on)
    {
        foreach (DominoPrefab tile in list)
        {
            tile.GetComponent<BoxCollider2D>().enabled = on;
        }
    }

    public bool CheckPlayerBones(int left, int right, List<DominoPrefab> hand)
    {
        foreach (DominoPrefab tile in hand)
        {
            if (tile.i == left || tile.j == left || tile.i == right || tile.j == right) return true;
        }
        return false;
    }

    /// <summary>
    /// A bot's move: the first tile of hand that fits an end is played there as DominoPrefab
    /// plays the player's. Returns whether it moved.
    /// </summary>
    public bool FindMove(int left, int right, List<DominoPrefab> hand)
    {
        foreach (DominoPrefab tile in hand)
        {
            if (tile.i == left || tile.j == left)
            {
                Place(tile, massLeft[leftCollider], leftCollider, tile.i == left, hand);
                bonesLeft = tile.i == left ? tile.j : tile.i;
                leftCollider++;
                return true;
            }
            if (tile.i == right || tile.j == right)
            {
                Place(tile, massRight[rightCollider], rightCollider, tile.j == right, hand);
                bonesRight = tile.j == right ? tile.i : tile.j;
                rightCollider++;
                return true;
            }
        }
        return false;
    }

    // Face up onto the slot, turned by DominoPrefab's rule on the count before it: flipped
    // below 5, turned at 5, flipped the other way above 5.
    void Place(DominoPrefab tile, GameObject slot, int count, bool flip, List<DominoPrefab> hand)
    {
        tile.GetComponent<Numberbon>().NumberBones(tile.i, tile.j);
        tile.transform.position = slot.transform.position;
        if (count < 5)
        {
            tile.transform.localScale = new Vector3(0.4f, flip ? -0.4f : 0.4f);
        }
        else if (count == 5)
        {
            tile.transform.rotation *= Quaternion.Euler(0, 0, flip ? -90 : 90);
        }
        else
        {
            tile.transform.localScale = new Vector3(0.4f, flip ? 0.4f : -0.4f);
        }
        slot.GetComponent<BoxCollider2D>().enabled = false;
        hand.Remove(tile);
    }

    /// <summary>
    /// A bot that did not move draws from the boneyard, face down at position, until a tile
    /// fits, and plays it. With the boneyard empty it passes.
    /// </summary>
    public void SelectFromTrash(List<DominoPrefab> trash, List<DominoPrefab> hand, bool moved, Vector3 position)
    {
        while (!moved && trash.Count > 0)
        {
            DominoPrefab tile = trash[0];
            trash.RemoveAt(0);
            hand.Add(tile);
            tile.transform.position = position;
            moved = FindMove(bonesLeft, bonesRight, hand);
        }
    }

    /// <summary>Turns on the slot at each end, so the player can drop a tile there.</summary>
    public void IncludeHint(GameObject[] massLeft, GameObject[] massRight, int leftCount, int rightCount)
    {
        foreach (GameObject slot in new[] { massLeft[leftCount], massRight[rightCount] })
        {
            slot.GetComponent<SpriteRenderer>().enabled = true;
            slot.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void OpenDomino(List<DominoPrefab> list)
    {
        foreach (DominoPrefab tile in list)
        {
            tile.GetComponent<Numberbon>().NumberBones(tile.i, tile.j);
        }
    }

    public void showFinish(string key)
    {
        finish.show(Localization.getText(key));
    }
}
