/*
 * Keeps a single AudioManager alive across scene loads, destroying later copies, and replays one
 * clip unless the player turned sound off.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource = null;
    public static AudioManager am;

    private void Awake()
    {
        if (am == null)
        {
            am = this;
            DontDestroyOnLoad(am.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region PUBLIC

    public void PlaySound()
    {
        if (PlayerPrefsManager.SoundOff) return;

        // Stopping first makes a repeated call restart the clip from the beginning.
        audioSource.Stop();
        audioSource.Play();
    }

    #endregion
}
