using UnityEngine;

/// <summary>
/// The player's sounds, on its child "Suoni". Each sound has its own source, so one never cuts
/// another short.
/// </summary>
public class SuoniPlayer : MonoBehaviour
{
    public AudioSource ombrelloSu;
    public AudioSource ombrelloGiu;
    public AudioSource logPick;
    public AudioSource logDrop;

    public void PlayOmbrelloSu()
    {
        ombrelloSu.Play();
    }

    public void PlayOmbrelloGiu()
    {
        ombrelloGiu.Play();
    }

    public void PlayLogPick()
    {
        logPick.Play();
    }

    public void PlayLogDrop()
    {
        logDrop.Play();
    }
}
