using UnityEngine;

/// <summary>
/// One sound of the scene: play() plays its AudioSource.
/// </summary>
public class MSound : MonoBehaviour
{
    public void play()
    {
        GetComponent<AudioSource>().Play();
    }
}
