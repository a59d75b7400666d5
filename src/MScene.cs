using UnityEngine;

/// <summary>
/// Base of the scene's scripts: getSound finds the sound of that name in the scene.
/// </summary>
public class MScene : MonoBehaviour
{
    public MSound getSound(string name)
    {
        return GameObject.Find(name).GetComponent<MSound>();
    }
}
