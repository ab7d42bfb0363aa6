using UnityEngine;
using UnityEngine.UI;

// Wakes before other scripts, so UIController's Awake finds the source already set.
[DefaultExecutionOrder(-1)]
public class SFXPlayer : MonoBehaviour
{
    public AudioClip[] sfxPlayList;
    public AudioSource sfxSource;
    
    void Awake()
    {
        if (sfxSource == null)
        {
            // The fallback takes whichever AudioSource the scene search finds first.
            sfxSource = GameObject.FindObjectOfType<AudioSource>();
        }
    }

    public void PlaySFX(int index)
    {
        // index must lie within sfxPlayList.
        sfxSource.PlayOneShot(sfxPlayList[index]);
    }
}
