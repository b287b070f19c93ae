/*
 * Keeps the score as seconds since the scene started, saves the best score to PlayerPrefs under
 * "TopScore", and writes both into optional text labels each frame. Other scripts reach it through
 * the static instance and check gameOver; GameOver freezes the score and shows the game-over
 * panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Globalization;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public float points = 0;
    public float topScore = 0;
    public bool gameOver = false;
    public GameObject GameOverUI;
    private float timeStarted;
    private TextMeshProUGUI countdownTimerTextMesh;
    private TextMeshProUGUI HighScoreLabelTextMesh;
    private NumberFormatInfo nfi;

    void Awake()
    {
        instance = this;
        // Time scale is global and outlives scene loads, so each new scene starts at normal speed.
        Time.timeScale = 1f;

        GameObject CountdownTimer = GameObject.Find("CountdownTimer");
        if (CountdownTimer != null)
        {
            countdownTimerTextMesh = CountdownTimer.GetComponent<TextMeshProUGUI>();
        }

        GameObject HighScoreLabel = GameObject.Find("HighScoreLabel");
        if (HighScoreLabel != null)
        {
            HighScoreLabelTextMesh = HighScoreLabel.GetComponent<TextMeshProUGUI>();
        }

        nfi = new NumberFormatInfo();
        // Fixed separators keep labels like 12.3 the same on any device culture.
        nfi.NumberDecimalSeparator = ".";
        nfi.NumberGroupSeparator = "";
        nfi.CurrencyDecimalSeparator = ".";
        nfi.CurrencyGroupSeparator = "";

        topScore = PlayerPrefs.GetFloat("TopScore", 0);
    }

    void Start()
    {
        timeStarted = Time.time;
    }

    void Update()
    {
        if (!gameOver)
        {
            points = Time.time - timeStarted;
            // The best score is saved on every frame it grows, not only at game over.
            if (points > topScore)
            {
                topScore = points;
                PlayerPrefs.SetFloat("TopScore", topScore);
            }
        }

        if (countdownTimerTextMesh != null)
        {
            countdownTimerTextMesh.text = points.ToString("0.0", nfi);
        }

        if (HighScoreLabelTextMesh != null)
        {
            HighScoreLabelTextMesh.text = topScore.ToString("0.0", nfi);
        }

    }

    public void GameOver(bool lost)
    {
        GameOverUI.SetActive(true);
        gameOver = true;
    }


}
