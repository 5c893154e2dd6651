using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the game's sounds as children named by what they are for.
/// </summary>
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// One of the sounds kept under that name, at random where there are several.
    /// </summary>
    public AudioSource Any(string name)
    {
        AudioSource[] sources = GetComponentsInChildren<AudioSource>().Where(s => s.name == name).ToArray();
        return sources[Random.Range(0, sources.Length)];
    }

    public void PlayAny(string name)
    {
        this.Any(name).Play();
    }
}
