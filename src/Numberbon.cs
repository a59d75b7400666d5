using UnityEngine;

/// <summary>
/// A tile's face: NumberBones turns the tile face up by writing its pips on its TextMesh. A
/// face-down tile shows nothing.
/// </summary>
public class Numberbon : MonoBehaviour
{
    public void NumberBones(int i, int j)
    {
        GetComponent<TextMesh>().text = i + "|" + j;
    }
}
