/*
 * Exercises the game scene by scene through Engine. Engine.Load opens a scene by name, Run
 * advances simulated seconds and Frame advances a single frame. Mouse moves the pointer, Click
 * fires button listeners, and the tests then check health, positions, labels, scene names and
 * sounds. All tests share static engine state: the active scene, the pointer, Engine.quit and the
 * PlayerPrefs file set once in the static constructor. Gioco is the common start for gameplay
 * tests, and Calo turns a timed run into a loss rate.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, then the rules they rest on, each on the start's own scenes.
/// </summary>
public class GiocoTest
{
    static GiocoTest()
    {
        // Runs once, before any test, so saved keys such as TopScore go to a fresh empty temporary
        // file.
        PlayerPrefs.path = Path.GetTempFileName();
        Scenes.Registra();
    }

    /// <summary>
    /// Returns the first matching component found, or null if none exists; callers assume the scene
    /// holds exactly one.
    /// </summary>
    static T Trova<T>() where T : Component => Object.FindObjectOfType<T>();

    /// <summary>
    /// GameObject.Find only sees active objects, so a hidden or misspelled button throws here
    /// instead of being skipped; the listeners run directly, with no pointer events.
    /// </summary>
    static void Click(string nome) => GameObject.Find(nome).GetComponent<Button>().onClick.Invoke();

    // The pointer over a world point: the screen's centre is the origin, 20 pixels a unit.
    static void Mouse(float x, float y) => Input.mousePosition = new Vector3(400 + 20 * x, 300 + 20 * y);

    static string Scena => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Reads the label text as displayed, so callers compare formatted strings rather than numbers.
    /// </summary>
    static string Testo(string nome) => GameObject.Find(nome).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Visibility comes from the enabled flag of the child "Nuvola" renderer, not from whether the
    /// object is active.
    /// </summary>
    static bool Visibile(Pioggia nuvola) => nuvola.transform.Find("Nuvola").GetComponent<SpriteRenderer>().enabled;

    // Health lost per second over that time.
    static float Calo(Fuoco fuoco, float secondi)
    {
        // For example, health 100 before a 2-second run and 98 after gives (100 - 98) / 2 = 1 per
        // second; a gain gives a negative rate.
        float vita = fuoco.vita;
        Engine.Run(secondi);
        return (vita - fuoco.vita) / secondi;
    }

    // The Game scene, its first logs taken away so that none lies on the player's way.
    static Fuoco Gioco()
    {
        Engine.Load("Game");
        foreach (var log in Object.FindObjectsOfType<Collectable>())
            Object.Destroy(log.gameObject);
        // (0, -8) maps to screen (400, 140), below the fire; the single Frame lets both the
        // pointer move and Unity's deferred Destroy calls take effect.
        Mouse(0, -8);
        Engine.Frame();
        return Trova<Fuoco>();
    }

    [Fact]
    public void Gioca_IlGiocatoreSegueIlPuntatoreIlFuocoCalaIlRecordResta()
    {
        var fuoco = Gioco();
        // (6, -6) maps to screen (520, 180); the loss is compared to 1 per second to one decimal
        // place.
        Mouse(6, -6);
        Assert.Equal(1, Calo(fuoco, 2), 1);
        Assert.True(Vector3.Distance(Trova<Player>().transform.position, new Vector3(6, -6)) < 0.3f);
        // After the one setup frame and 2 simulated seconds, the countdown label shows elapsed
        // time with one decimal.
        Assert.Equal("2.0", Testo("CountdownTimer"));

        // The record defaults to 0 if never saved, so reaching at least 2 proves the 2-second run
        // was stored.
        float record = PlayerPrefs.GetFloat("TopScore", 0);
        Assert.True(record >= 2);
        Engine.Load("Game");
        Engine.Frame();
        // The label must match the stored float formatted as "0.0" with the invariant culture,
        // e.g. 2.03 becomes "2.0".
        Assert.Equal(record.ToString("0.0", CultureInfo.InvariantCulture), Testo("HighScoreLabel"));
    }

    [Fact]
    public void Logs_UnoAllaVoltaPortatoAlFuocoFinoAVitaMax()
    {
        var fuoco = Gioco();
        var spawner = Trova<LogSpawner>();
        var player = Trova<Player>();
        var suoni = player.GetComponentInChildren<SuoniPlayer>();
        // A log at x = 20 is refused while two at (6, -6) are accepted, so the player reaches two
        // logs together.
        Assert.False(spawner.spawnLog(new Vector3(20, 0)));
        Assert.True(spawner.spawnLog(new Vector3(6, -6)));
        Assert.True(spawner.spawnLog(new Vector3(6, -6)));

        Mouse(6, -6);
        Engine.Run(2);
        Assert.True(player.transform.Find("log").gameObject.activeSelf);
        // One Collectable left means only one of the two was picked up.
        Assert.Single(Object.FindObjectsOfType<Collectable>());
        Assert.True(suoni.logPick.isPlaying);

        // Starting at 95, one delivered log must land the health between 98 and 100.
        fuoco.vita = 95;
        Mouse(0, -2);
        Engine.Run(2);
        Assert.False(player.transform.Find("log").gameObject.activeSelf);
        Assert.True(player.ombrelloAlzato);
        Assert.InRange(fuoco.vita, 98, 100);
        Assert.True(suoni.logDrop.isPlaying && suoni.ombrelloSu.isPlaying);

        // Moving back to (0, -8) away from the fire lowers the umbrella.
        Mouse(0, -8);
        Engine.Run(1);
        Assert.True(suoni.ombrelloGiu.isPlaying);
    }

    [Fact]
    public void Vento_ConsumaIlFuocoSeLOmbrelloNonStaSullaLinea()
    {
        var fuoco = Gioco();
        Trova<Vento>().AvviaEvento(25, 10, 90);
        Engine.Run(1.5f);
        // A 1.5-second run comes before the measurement; loss is rounded to whole units, 11 per
        // second against the base 1.
        Assert.Equal(11, Calo(fuoco, 1), 0);
        Assert.NotNull(GameObject.Find("Warning"));

        // (8, 0) maps to screen (560, 300); there the loss drops back to the base rate and the
        // Warning object is gone.
        Mouse(8, 0);
        Engine.Run(1.5f);
        Assert.Equal(1, Calo(fuoco, 1), 0);
        Assert.Null(GameObject.Find("Warning"));
    }

    [Fact]
    public void Pioggia_ConsumaIlFuocoSeIlGiocatoreNonÈVicino()
    {
        var fuoco = Gioco();
        Assert.True(Trova<Pioggia>().AvviaEvento());
        // After 5.3 seconds the fire is wet, and a 0.2-second sample shows about 21 per second.
        Engine.Run(5.3f);
        Assert.Equal(1, fuoco.bagnato);
        Assert.Equal(21, Calo(fuoco, 0.2f), 0);
        Assert.NotNull(GameObject.Find("Warning"));

        Mouse(0, -2);
        Engine.Run(0.7f);
        Assert.Equal(1, Calo(fuoco, 0.5f), 0);
        Engine.Run(1);
        // One second after the player reaches (0, -2), the wet counter is back to 0.
        Assert.Equal(0, fuoco.bagnato);
    }

    [Fact]
    public void GameOver_AMenoCinqueFermaIlPunteggioERiprovaRicomincia()
    {
        var fuoco = Gioco();
        // At the base 1 per second, 0.5 seconds takes -4.9 to -5.4, past -5.
        fuoco.vita = -4.9f;
        Engine.Run(0.5f);
        Assert.NotNull(GameObject.Find("GameOverUI"));
        float punti = GameManager.instance.points;
        Engine.Run(1);
        // Points sampled after game over must not grow during a further second.
        Assert.Equal(punti, GameManager.instance.points);

        Click("Riprova");
        Engine.Frame();
        Assert.Equal("Game", Scena);
        Assert.Equal(100, Trova<Fuoco>().vita, 0);
        Assert.Null(GameObject.Find("GameOverUI"));
    }

    [Fact]
    public void Menu_IBottoniCaricanoLeScenePerNomeEPerOrdine()
    {
        // Menu is reloaded for each button so every click starts from a fresh scene.
        foreach (var (bottone, scena) in new[] { ("Gioca", "Game"), ("Tutorial", "Ricarica"), ("Crediti", "Credits") })
        {
            Engine.Load("Menu");
            Click(bottone);
            Engine.Frame();
            Assert.Equal(scena, Scena);
        }
        // Avanti from Ricarica must lead to Vento, the next tutorial scene.
        Engine.Load("Ricarica");
        Click("Avanti");
        Engine.Frame();
        Assert.Equal("Vento", Scena);

        Engine.Load("Menu");
        Click("Esci");
        Assert.True(Engine.quit);
        // Engine.quit is static and shared, so it is reset for later tests.
        Engine.quit = false;
    }

    [Fact]
    public void Crediti_SalgonoPoiTornaIlMenu()
    {
        Engine.Load("Credits");
        // Credits must still be showing after 17 seconds and replaced by Menu before 19.
        Engine.Run(17);
        Assert.Equal("Credits", Scena);
        Engine.Run(2);
        Assert.Equal("Menu", Scena);
    }

    [Fact]
    public void Mute_CambiaLaMusicaEDuraNellaScenaSeguente()
    {
        Engine.Load("Menu");
        var musica = BackgroundMusicPlayer.instance;
        // muto is the state expected after one toggle, whatever the starting state was.
        bool muto = !musica.mute;
        Click("MuteButton");
        Assert.Equal(muto, musica.GetComponent<AudioSource>().mute);
        Assert.Equal(muto ? "muted" : "unmuted", GameObject.Find("MuteButton").GetComponent<Button>().image.sprite.name);

        Click("Gioca");
        Engine.Run(0.1f);
        // After loading Game, exactly one player remains and it is the same instance, so the music
        // object survives the scene change.
        Assert.Same(musica, Assert.Single(Object.FindObjectsOfType<BackgroundMusicPlayer>()));
        Assert.Equal(muto ? "muted" : "unmuted", GameObject.Find("MuteButton").GetComponent<Button>().image.sprite.name);
        Click("MuteButton");
        Assert.Equal(!muto, musica.mute);
    }

    [Fact]
    public void Tutorial_OgniFaseSiGiocaDaSola()
    {
        Engine.Load("Ricarica");
        var fuoco = Trova<Fuoco>();
        bool ravvivato = false;
        // 48 half-second steps cover 24 seconds; at least one step must raise the fire's health.
        for (int i = 0; i < 48; i++)
        {
            float vita = fuoco.vita;
            Engine.Run(0.5f);
            ravvivato |= fuoco.vita > vita;
        }
        Assert.True(ravvivato);

        Engine.Load("Vento");
        Engine.Run(20);
        Assert.True(Trova<Vento>().IsEventoInCorso());
        Assert.Equal(90, Trova<Vento>().angolo);
        // After 20 seconds the player's x must be 8 to one decimal place.
        Assert.Equal(8, Trova<Player>().transform.position.x, 1);

        // Loaded at each of the six phases of 50 fixed steps in 60 frames: in one, the player's
        // first move comes after the manager has put its target where the player stands.
        for (int fase = 0; fase < 6; fase++)
        {
            Engine.Load("Pioggia");
            // Seven frames are one six-frame cycle plus one, so each reload starts one phase later
            // and six reloads cover every phase.
            Engine.Run(7 / 60f);
            Assert.False(float.IsNaN(Trova<Player>().transform.position.x));
        }
        fuoco = Trova<Fuoco>();
        int piogge = 0;
        // Across 30 seconds this counts each change of the wet counter from 0 to above 0.
        for (int i = 0; i < 60; i++)
        {
            int bagnato = fuoco.bagnato;
            Engine.Run(0.5f);
            if (bagnato == 0 && fuoco.bagnato > 0)
                piogge++;
        }
        Assert.True(piogge >= 2);
    }

    [Fact]
    public void Test_IBottoniAgisconoEIlGiocatoreÈNascostoTranneSuoni()
    {
        Engine.Load("Test");
        var player = Trova<Player>();
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(player.GetComponent<CircleCollider2D>().enabled);
        Assert.False(player.transform.Find("Ombrello").gameObject.activeSelf);
        Assert.True(player.transform.Find("Suoni").gameObject.activeSelf);

        var fuoco = Trova<Fuoco>();
        fuoco.vita = 50;
        // Each button changes health by 20: 50 becomes 70, then two damages give 30.
        Click("RicaricaFuoco");
        Assert.Equal(70, fuoco.vita);
        Click("DanneggiaFuoco");
        Click("DanneggiaFuoco");
        Assert.Equal(30, fuoco.vita);

        Click("AvviaVento");
        Click("AvviaPioggia");
        Engine.Run(2);
        Assert.True(Trova<Vento>().IsEventoInCorso());
        Assert.True(Visibile(Trova<TestEnvironment>().pioggia[0]));
    }

    [Fact]
    public void Sfighe_PeriodiEForzeSiStringonoColTempoEntroILimiti()
    {
        // The events write their timings to Console, so output is captured for 300 simulated
        // seconds and then restored.
        var console = Console.Out;
        var scritto = new StringWriter();
        Console.SetOut(scritto);
        Gioco();
        Engine.Run(300);
        Console.SetOut(console);
        // Collects the number after each occurrence of a prefix; the pattern accepts digits and
        // dots, parsed with the invariant culture.
        float[] Valori(string prima) => Regex.Matches(scritto.ToString(), prima + @"([\d.]+)")
            .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

        var periodiVento = Valori("prossimo vento ci sarà tra ");
        // The first and last periods show intervals shrinking over the run while every value stays
        // within bounds.
        Assert.InRange(periodiVento.First(), 12, 18);
        Assert.InRange(periodiVento.Last(), 1.6f, 2.4f);
        Assert.All(periodiVento, p => Assert.InRange(p, 1.6f, 18));
        var periodiPioggia = Valori("prossima pioggia ci sarà tra ");
        Assert.InRange(periodiPioggia.First(), 16, 24);
        Assert.InRange(periodiPioggia.Last(), 4, 6);
        // Forces and durations must stay within fixed ranges and end near their upper ends.
        var forze = Valori("a forza ");
        Assert.All(forze, f => Assert.InRange(f, 8, 120));
        Assert.InRange(forze.Last(), 80, 120);
        var durate = Valori("Vento avviato per ");
        Assert.All(durate, d => Assert.InRange(d, 2.4f, 12));
        Assert.InRange(durate.Last(), 8, 12);
    }

    [Fact]
    public void Nuvole_ATurnoSaltandoQuellaInArrivo()
    {
        Gioco();
        var nuvole = Trova<Sfighe>().pioggia;
        // After 14 seconds the first cloud can start; starting it again 0.1 seconds later is
        // refused.
        Engine.Run(14);
        Assert.True(nuvole[0].AvviaEvento());
        Engine.Run(0.1f);
        Assert.False(nuvole[0].AvviaEvento());
        Assert.False(Visibile(nuvole[1]));

        // Eleven seconds later the second cloud has taken its turn and is visible.
        Engine.Run(11);
        Assert.True(Visibile(nuvole[1]));
    }
}
