/*
 * Keeps a button's sprite in step with the background music's mute flag; Press toggles the music
 * first, then redraws, so the icon shows the state after the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{
    public Sprite muted;
    public Sprite unmuted;

    private Button button;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();

        UpdateGraphic();
    }

    public void Press()
    {
        BackgroundMusicPlayer.instance.Toggle();

        UpdateGraphic();
    }

    private void UpdateGraphic()
    {
        if (BackgroundMusicPlayer.instance.mute)
            button.image.sprite = muted;
        else
            button.image.sprite = unmuted;
    }
}
