using UnityEngine;

/// <summary>
/// Plays and stops the game's sounds, one AudioSource each.
/// </summary>
public class Tank3DSoundManager : MonoBehaviour
{
    public enum Sound { TankFire, HitExplosion, TankMove }
    public AudioSource TankFire;
    public AudioSource HitExplosion;
    public AudioSource TankMove;

    // A sound already playing goes on, so calling this every frame keeps one sound.
    public void Play(Sound sound)
    {
        AudioSource source = Source(sound);
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    public void Stop(Sound sound)
    {
        Source(sound).Stop();
    }

    AudioSource Source(Sound sound)
    {
        return new[] { TankFire, HitExplosion, TankMove }[(int)sound];
    }
}
