using UnityEngine;

/// <summary>
/// The pause screen's flag: while shown, no tile can be dragged.
/// </summary>
public class MPause : MonoBehaviour
{
    public static bool shown;
}
