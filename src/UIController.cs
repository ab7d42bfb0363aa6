/*
 * The base for scene UI controllers, holding the current and previous panels, the sound-off icon,
 * the audio sources and a sound flag kept across scenes in GameManager.isSound. Awake sets the
 * local flag to the inverse of the stored one and then calls a toggle that flips it back, which
 * applies the stored setting to the volumes. Scenes with a bgmPlayer toggle both sources, and the
 * others toggle only effects. OnDestroy writes the flag back for the next scene.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public GameObject currentUI;
    public GameObject previousUI;

    public GameObject soundOff;

    public SFXPlayer sfxPlayer;
    public AudioSource bgmPlayer;

    private bool isSound;

    private void Awake()
    {
        // Without a GameManager the flag starts false, and the toggle below then turns sound on.
        if (GameManager.instance)
            isSound = !GameManager.instance.isSound;

        if (bgmPlayer)
            MuteSound();
        else
            MuteSFX();

    }

    private void OnDestroy()
    {
        if (GameManager.instance)
            GameManager.instance.isSound = isSound;
    }

    public void MuteSound()
    {
        isSound = !isSound;
        // The sound-off icon is visible exactly when sound is muted.
        soundOff.SetActive(!isSound);
        if (isSound)
        {
            sfxPlayer.sfxSource.volume = 1f;
            bgmPlayer.volume = 1f;
        }
        else
        {
            sfxPlayer.sfxSource.volume = 0f;
            bgmPlayer.volume = 0f;
        }
    }

    public void MuteSFX()
    {
        isSound = !isSound;
        soundOff.SetActive(!isSound);
        if (isSound)
            sfxPlayer.sfxSource.volume = 1f;
        else
            sfxPlayer.sfxSource.volume = 0f;
    }
}
