using UnityEngine;

/// <summary>
/// The game's sound effects, played one-shot through one AudioSource.
/// </summary>
public class Audios : MonoBehaviour
{
    public AudioClip PingPongEnemy;
    public AudioClip PingPongPlayer;
    public AudioClip Lose;
    public AudioClip AfterLose;
    public AudioClip AfterWin;

    public AudioSource AudioSource;

    public void PlaySfx(AudioClip clip)
    {
        AudioSource.PlayOneShot(clip);
    }
}
