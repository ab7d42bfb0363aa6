using UnityEngine;
using UnityEngine.UI;

public class SFXPlayer : MonoBehaviour
{
    public AudioClip[] sfxPlayList;
    public AudioSource sfxSource;
    
    // Start is called before the first frame update
    void Start()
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
