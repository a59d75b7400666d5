using UnityEngine;

/// <summary>
/// The finish screen: it shows the result, and shown stays true from then on.
/// </summary>
public class MFinish : MonoBehaviour
{
    public static bool shown;

    public void show(string text)
    {
        GetComponent<TextMesh>().text = text;
        shown = true;
    }
}
