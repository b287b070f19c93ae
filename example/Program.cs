// The start: plays the host's part for the scripts on the engine stand-in. Opens the scene named
// as its argument (Menu by default), then reads commands from standard input, one a line:
// "mouse X Y" (pointer at that screen pixel), "click NAME" (presses the active button of that
// name), "wait SECONDS" (runs the game that long at 60 frames a second, then prints what the
// screen shows). The run ends at the end of input or when the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Registra();
Engine.Load(args.Length > 0 ? args[0] : "Menu");
for (string riga; !Engine.quit && (riga = Console.ReadLine()) != null;)
{
    var parole = riga.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (parole.Length == 3 && parole[0] == "mouse")
        Input.mousePosition = new Vector3(float.Parse(parole[1]), float.Parse(parole[2]));
    else if (parole.Length == 2 && parole[0] == "click")
    {
        var bottone = GameObject.Find(parole[1])?.GetComponent<Button>();
        if (bottone == null)
            Console.WriteLine("no active button " + parole[1]);
        else
            bottone.onClick.Invoke();
    }
    else if (parole.Length == 2 && parole[0] == "wait")
    {
        Engine.Run(float.Parse(parole[1]));
        Console.WriteLine(Stato());
    }
    else if (parole.Length > 0)
        Console.WriteLine("commands: mouse X Y | click NAME | wait SECONDS");
}

// One line of what the screen shows; what the scene lacks is left out.
static string Stato()
{
    string Punto(Vector3 p) => $"({p.x:0.0},{p.y:0.0})";
    string Testo(string nome) => GameObject.Find(nome)?.GetComponent<TextMeshProUGUI>().text;
    var stato = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}";
    var fuoco = Object.FindObjectOfType<Fuoco>();
    if (fuoco)
        stato += $" fire={fuoco.vita:0.0}";
    var colore = GameObject.Find("Colore");
    if (colore)
        stato += $" bar={colore.transform.localScale.x:0.0}";
    if (GameObject.Find("Warning"))
        stato += " WARNING";
    var timer = Testo("CountdownTimer");
    if (timer != null)
        stato += $" timer={timer} best={Testo("HighScoreLabel")}";
    if (GameObject.Find("GameOverUI"))
        stato += " GAME-OVER";
    var player = Object.FindObjectOfType<Player>();
    if (player)
        stato += $" player={Punto(player.transform.position)}" + (player.transform.Find("log").gameObject.activeSelf ? " carrying-log" : "")
            + (player.ombrelloAlzato ? " umbrella-up" : "");
    if (BackgroundMusicPlayer.instance)
        stato += " muted=" + (BackgroundMusicPlayer.instance.mute ? "yes" : "no");
    var vento = Object.FindObjectOfType<Vento>();
    if (vento && vento.IsEventoInCorso())
        stato += $" wind-from={Punto(vento.transform.position)}";
    var nuvole = Object.FindObjectsOfType<Pioggia>().Where(p => p.transform.Find("Nuvola").GetComponent<SpriteRenderer>().enabled);
    if (nuvole.Any())
        stato += " clouds=" + string.Concat(nuvole.Select(p => Punto(p.transform.position)));
    var logs = Object.FindObjectsOfType<Collectable>();
    if (logs.Any())
        stato += " logs=" + string.Concat(logs.Select(l => Punto(l.transform.position)));
    return stato;
}
