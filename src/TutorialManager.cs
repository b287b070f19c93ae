/*
 * Runs a scripted tutorial in the phase chosen by fase: Start finds the scene objects, flags the
 * player as in tutorial and tunes Fuoco's rates for that phase, then Update moves
 * player.tutorialCoordinates every frame.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    private Vento vento;
    private Player player;
    private Fuoco fuoco;
    private LogSpawner logSpawner;
    private Pioggia pioggia;

    public enum Fase { Ricarica, Vento, Pioggia }
    public Fase fase;

    private float tempoIntervalloFaseRicarica = 6;

    void Start()
    {
        vento = FindObjectOfType<Vento>();
        player = FindObjectOfType<Player>();
        fuoco = FindObjectOfType<Fuoco>();
        logSpawner = FindObjectOfType<LogSpawner>();
        pioggia = FindObjectOfType<Pioggia>();

        player.tutorial = true;

        if (fase == Fase.Vento)
        {
            // Angle 90 and infinite duration keep the wind blowing from one fixed direction for
            // the whole tutorial.
            vento.AvviaEvento(20f, Mathf.Infinity, 90);
            fuoco.vitaDecayRateBase = -9;
            fuoco.vitaDecayRateVento = 16;
        }
        else if (fase == Fase.Ricarica)
        {
            fuoco.vitaDecayRateBase = 3;
            fuoco.logHealingEffect = 50;
            player.transform.position = new Vector3(-0.01f, 0);
        }
        else if (fase == Fase.Pioggia)
        {
            fuoco.vitaDecayRateBase = -9;
            fuoco.vitaDecayRatePioggia = 25;
            player.transform.position = new Vector3(-18, 0);
            pioggia.AvviaEvento();
        }
    }

    bool logSpawned = false;
    private void OnGUI()
    {
    }
    void Update()
    {
        if (fase == Fase.Vento)
        {
            player.tutorialCoordinates.x = 8;
            // Sine with an 8 s period mapped from [-1,1] to [0,6]: t=0 gives y=3, t=2 gives 6, t=6
            // gives 0.
            player.tutorialCoordinates.y = ((Mathf.Sin(Time.time * Mathf.PI / 4) + 1) / 2) * 6;
        }
        else if (fase == Fase.Ricarica)
        {
            player.tutorialCoordinates.y = 0;
            // Alternates every 6 s: in even windows (0–6 s, 12–18 s) x is 0 and the flag resets;
            // in odd windows x is -14 and one log spawns there once per window.
            if ((int)(Time.time / tempoIntervalloFaseRicarica) % 2 == 0)
            {
                player.tutorialCoordinates.x = 0;
                logSpawned = false;
                return;
            }

            player.tutorialCoordinates.x = -14;

            if (!logSpawned)
            {
                logSpawner.spawnLog(player.tutorialCoordinates);
                logSpawned = true;
            }
        }
        else if (fase == Fase.Pioggia)
        {
            player.tutorialCoordinates.y = 0;

            // While Fuoco is still wet the target stays near it; once dry, the player is sent back
            // and rain restarts.
            if (fuoco.bagnato > 0)
            {
                player.tutorialCoordinates.x = -3;
            }
            else
            {
                player.tutorialCoordinates.x = -18;
                pioggia.AvviaEvento();
            }

        }
    }
}
