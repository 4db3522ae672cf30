/*
 * Plays the game's sound effects through one scene-wide instance that Awake publishes in Instance,
 * so that object must have woken before any Play method is called. Every Play method hands its
 * clip to the PlaySound coroutine, which borrows a pooled audio object for the clip's length and
 * then deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{

    public AudioClip error;
    public AudioClip touch;
    public AudioClip click;
    public AudioClip walk;
    public AudioClip Death;
    public AudioClip EnemyDie;
    public AudioClip Explosion;
    public AudioClip GameOver;
    public AudioClip Score;
    public AudioClip TouchBomb;
    public AudioClip Victory;

    public static AudioManager Instance { get; private set; }
    
    private void Awake()
    {
        // Each Awake overwrites Instance, so if a scene holds two managers, the one that wakes
        // last is used.
        Instance = this;
    }

    public void PlayError()
    {
        StartCoroutine(PlaySound(error));
    }

    public void PlayTouch()
    {
        StartCoroutine(PlaySound(touch));
    }

    public void PlayClick()
    {
        StartCoroutine(PlaySound(click));
    }

    public void PlayVictory()
    {
        StartCoroutine(PlaySound(Victory));
    }

    public void PlayTouchBomb()
    {
        StartCoroutine(PlaySound(TouchBomb));
    }

    public void PlayScore()
    {
        StartCoroutine(PlaySound(Score));
    }

    public void PlayGameOver()
    {
        StartCoroutine(PlaySound(GameOver));
    }

    public void PlayExplosion()
    {
        StartCoroutine(PlaySound(Explosion));
    }

    public void PlayEnemyDie()
    {
        StartCoroutine(PlaySound(EnemyDie));
    }

    public void PlayDeath()
    {
        StartCoroutine(PlaySound(Death));
    }

    public void PlayWalk()
    {
        StartCoroutine(PlaySound(walk));
    }


    /// <summary>
    /// Plays only while the MusicSound preference is 0. PlayerPrefs.GetInt also returns 0 for a key
    /// that was never saved, so effects are on by default. A null clip throws at clip.name.
    /// </summary>
    IEnumerator PlaySound(AudioClip clip)
    {
        if (PlayerPrefs.GetInt("MusicSound") == 0 && !ValriroUtil.isAudioExit(clip.name, 3))
        {
            GameObject go = ObjectPoolerManager.Instance.AudioPooler.GetPooledObject();
            go.SetActive(true);
            // While it plays, the pooled object carries the clip's name, the same name that was
            // handed to isAudioExit above.
            go.name = clip.name;
            go.GetComponent<AudioSource>().PlayOneShot(clip);
            // Waits the clip's full length so the pooled object is deactivated only after playback
            // ends.
            yield return new WaitForSeconds(clip.length);
            go.SetActive(false);
        }
    }
}
