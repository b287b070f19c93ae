using UnityEngine;

/// <summary>
/// Background music, one instance kept across scene loads: a copy met in a later scene removes
/// itself. instance is set in Awake, before MuteButton.Start reads it.
/// </summary>
public class BackgroundMusicPlayer : MonoBehaviour
{
    public static BackgroundMusicPlayer instance;
    public bool mute = false;

    private AudioSource musica;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        musica = GetComponent<AudioSource>();
    }

    public void Toggle()
    {
        mute = !mute;
        musica.mute = mute;
    }
}
