/*
 * Builds every scene in code: each builder creates GameObjects, adds the components that the
 * game's scripts look for and sets their fields and button listeners. Registra has to run before
 * the first Engine.Load, since it fills Engine.scenes and adds the user layers that NameToLayer
 * looks up. The order of the entries is the build order, so a scene's index is its place in that
 * list. Objects join the loaded scene as they are created, and Engine.Load wakes them only after
 * the builder returns, so every field set here is in place before any Awake or Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The game's scenes, built in code as Unity's scene files would build them, registered in build
/// order. Art and sounds are blank placeholder objects. The camera shows 800 x 600 pixels, 20 a
/// unit, centred on the fire at the origin.
/// </summary>
public static class Scenes
{
    public static void Registra()
    {
        // Appended after "Default", so OmbrelloVento becomes layer 1 and LogSpawner layer 2; a
        // name left out of this list gives -1 from NameToLayer.
        LayerMask.layers.AddRange(new[] { "OmbrelloVento", "LogSpawner" });
        Engine.scenes.Add(("Menu", Menu));
        // One scene for each Fase value, named after it and added in the enum's order, so the
        // tutorial scenes sit between Menu at index 0 and Game; the foreach variable is fresh each
        // pass, so each lambda builds its own phase.
        foreach (TutorialManager.Fase fase in Enum.GetValues(typeof(TutorialManager.Fase)))
            Engine.scenes.Add((fase.ToString(), () => Tutorial(fase)));
        Engine.scenes.Add(("Game", Gioco));
        Engine.scenes.Add(("Credits", Crediti));
        Engine.scenes.Add(("Test", Prova));
    }

    static void Menu()
    {
        Fuoco();
        var livelli = Livelli();
        Bottone("Gioca", null, () => livelli.LoadLevel("Game"));
        // Loads the scene registered under the name Ricarica, which exists only if a Fase value
        // has that name.
        Bottone("Tutorial", null, () => livelli.LoadLevel("Ricarica"));
        Bottone("Crediti", null, () => livelli.LoadLevel("Credits"));
        Bottone("Esci", null, livelli.QuitRequest);
        Musica();
    }

    static void Tutorial(TutorialManager.Fase fase)
    {
        var livelli = Giocabile();
        // The phase is set right after AddComponent, before Engine.Load runs Awake and Start.
        Oggetto("TutorialManager", 0, 0, null, typeof(TutorialManager)).GetComponent<TutorialManager>().fase = fase;
        Vento();
        Pioggia();
        // A small ground, radius 1 centred at x = -14, instead of the ring of radius 14 round the
        // fire in the Game scene.
        Spawner(-14, 1).tutorial = true;
        Bottone("Avanti", null, livelli.LoadNextLevel);
        Bottone("Menu", null, () => livelli.LoadLevel("Menu"));
    }

    static void Gioco()
    {
        Giocabile();
        Testo("CountdownTimer");
        Testo("HighScoreLabel");
        var sfighe = Oggetto("Sfighe", 0, 0, null, typeof(Sfighe)).GetComponent<Sfighe>();
        sfighe.vento = Vento();
        // Both rain objects start at the origin.
        sfighe.pioggia = new[] { Pioggia(), Pioggia() };
        Spawner(0, 14).spawnInitial = 3;
        Musica();
    }

    static void Crediti()
    {
        Livelli();
        Oggetto("Crediti", 0, 0, null, typeof(TextMeshProUGUI), typeof(CreditsScript));
    }

    static void Prova()
    {
        Giocabile();
        var test = Oggetto("TestEnvironment", 0, 0, null, typeof(TestEnvironment)).GetComponent<TestEnvironment>();
        test.nascondiGiocatore = true;
        test.vento = Vento();
        test.pioggia = new[] { Pioggia(), Pioggia() };
        Bottone("AvviaVento", null, test.AvviaVento);
        Bottone("AvviaPioggia", null, test.AvviaPioggia);
        Bottone("RicaricaFuoco", null, test.RicaricaFuoco);
        Bottone("DanneggiaFuoco", null, test.DanneggiaFuoco);
    }

    static GameObject Oggetto(string nome, float x, float y, GameObject padre, params Type[] componenti)
    {
        var oggetto = new GameObject(nome);
        oggetto.transform.parent = padre?.transform;
        oggetto.transform.position = new Vector3(x, y);
        foreach (var tipo in componenti)
            oggetto.AddComponent(tipo);
        return oggetto;
    }

    static void Cerchio(GameObject oggetto, float raggio, bool trigger)
    {
        var cerchio = oggetto.AddComponent<CircleCollider2D>();
        cerchio.radius = raggio;
        cerchio.isTrigger = trigger;
    }

    static void Bottone(string nome, GameObject padre, Action azione)
    {
        Oggetto(nome, 0, 0, padre, typeof(Button)).GetComponent<Button>().onClick.AddListener(azione);
    }

    static TextMeshProUGUI Testo(string nome) => Oggetto(nome, 0, 0, null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

    static LevelManager Livelli() => Oggetto("LevelManager", 0, 0, null, typeof(LevelManager)).GetComponent<LevelManager>();

    // What every scene with a player has: camera, LevelManager, GameManager with its hidden
    // GameOverUI panel, fire and player.
    static LevelManager Giocabile()
    {
        // With orthographicSize 15 the view is 30 units tall, so the 600 pixels give 20 a unit,
        // and the 800 pixels span x from -20 to 20.
        Oggetto("Main Camera", 0, 0, null, typeof(Camera)).GetComponent<Camera>().orthographicSize = 15;
        var livelli = Livelli();
        var gestore = Oggetto("GameManager", 0, 0, null, typeof(GameManager));
        var gameOver = Oggetto("GameOverUI", 0, 0, gestore);
        Bottone("Riprova", gameOver, livelli.RestartLevel);
        Bottone("Menu", gameOver, () => livelli.LoadLevel("Menu"));
        // Deactivated after its buttons are added: GameObject.Find sees only active objects, so
        // until a script activates the panel, "click Riprova" finds nothing and Stato prints no
        // GAME-OVER.
        gameOver.SetActive(false);
        gestore.GetComponent<GameManager>().GameOverUI = gameOver;
        Fuoco();
        Giocatore();
        return livelli;
    }

    static void Fuoco()
    {
        var fuoco = Oggetto("Fuoco", 0, 0, null, typeof(ParticleSystem), typeof(AudioSource), typeof(Fuoco));
        Cerchio(fuoco, 1.5f, true);
        var ui = Oggetto("UI", 0, 2, fuoco, typeof(FuocoUI));
        // Colore sits under Barra under UI, all at world y = 2; its x scale starts at 37, which
        // Stato prints as bar=37.0.
        Oggetto("Colore", 0, 2, Oggetto("Barra", 0, 2, ui)).transform.localScale = new Vector3(37, 1, 1);
        Oggetto("Warning", 0, 2, ui);
    }

    static void Giocatore()
    {
        // The player starts 6 units below the fire; fire radius 1.5 plus player radius 0.5 means
        // they overlap once the centres are closer than 2.
        var giocatore = Oggetto("Player", 0, -6, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Animator), typeof(Player));
        Cerchio(giocatore, 0.5f, false);
        // Hidden at first; Stato reads its activeSelf to print carrying-log.
        Oggetto("log", 0, -6, giocatore).SetActive(false);
        var ombrello = Oggetto("Ombrello", 0, -6, giocatore, typeof(Ombrello));
        ombrello.layer = LayerMask.NameToLayer("OmbrelloVento");
        Cerchio(ombrello, 1, false);
        var suoni = Oggetto("Suoni", 0, -6, giocatore, typeof(SuoniPlayer)).GetComponent<SuoniPlayer>();
        // Four sources on one object, each kept in its own field, since GetComponent<AudioSource>
        // would return only the first.
        suoni.ombrelloSu = suoni.gameObject.AddComponent<AudioSource>();
        suoni.ombrelloGiu = suoni.gameObject.AddComponent<AudioSource>();
        suoni.logPick = suoni.gameObject.AddComponent<AudioSource>();
        suoni.logDrop = suoni.gameObject.AddComponent<AudioSource>();
    }

    static Vento Vento()
    {
        var vento = Oggetto("Vento", 0, 0, null, typeof(ParticleSystem), typeof(AudioSource), typeof(Vento));
        Oggetto("Foglie", 0, 0, vento, typeof(ParticleSystem));
        return vento.GetComponent<Vento>();
    }

    static Pioggia Pioggia()
    {
        var pioggia = Oggetto("Pioggia", 0, 0, null, typeof(ParticleSystem), typeof(Rigidbody2D), typeof(AudioSource), typeof(Pioggia));
        Cerchio(pioggia, 4, true);
        Oggetto("Nuvola", 0, 0, pioggia, typeof(SpriteRenderer));
        return pioggia.GetComponent<Pioggia>();
    }

    // The spawner at the fire, with its log prefab and a round ground of the layer LogSpawner.
    static LogSpawner Spawner(float xTerreno, float raggioTerreno)
    {
        // The log template is built in the scene and then taken out by Engine.Prefab, so it is
        // neither found nor updated; only the copies made by Instantiate play.
        var log = Oggetto("log", 0, 0, null, typeof(Collectable));
        Cerchio(log, 0.5f, true);
        Oggetto("shadow", 0, -0.3f, log);
        var terreno = Oggetto("Terreno", xTerreno, 0, null);
        terreno.layer = LayerMask.NameToLayer("LogSpawner");
        Cerchio(terreno, raggioTerreno, false);
        var spawner = Oggetto("LogSpawner", 0, 0, null, typeof(LogSpawner)).GetComponent<LogSpawner>();
        spawner.log = Engine.Prefab(log);
        return spawner;
    }

    static void Musica()
    {
        // In a scene loaded after Menu, the new player's Awake destroys this object, because the
        // instance from Menu is kept across loads.
        Oggetto("BackgroundMusicPlayer", 0, 0, null, typeof(AudioSource), typeof(BackgroundMusicPlayer)).GetComponent<AudioSource>().Play();
        var muteButton = Oggetto("MuteButton", 0, 0, null, typeof(Button), typeof(MuteButton)).GetComponent<MuteButton>();
        muteButton.muted = new Sprite { name = "muted" };
        muteButton.unmuted = new Sprite { name = "unmuted" };
        // The listener is wired here, so a click calls Press.
        muteButton.GetComponent<Button>().onClick.AddListener(muteButton.Press);
    }
}
