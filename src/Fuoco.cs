using UnityEngine;

/// <summary>
/// Fire health. It drains by a base rate plus wind and rain unless the umbrella blocks them. The
/// game ends at -5.
/// </summary>
public class Fuoco : MonoBehaviour
{
    // interfaccia grafica
    private FuocoUI ui;

    // vita del fuoco
    [Range(0, 100)]
    public float vita = 100;
    public float vitaMax = 100;

    // log healing effect: quanto viene aumentata la vita del fuoco quando viene passato un log. In caso di ravvivamento scaleranno tutti allo stesso modo
    public float logHealingEffect = 20f;

    // velocità: vento = fattore di amplificazione, pioggia = velocità fissa (dipende dal numero di nuvole applicate)
    public float vitaDecayRateBase = 1f;
    public float vitaDecayRateVento = 10f;
    public float vitaDecayRatePioggia = 20f;

    // la pioggia non bagna perchè l'utente porta l'ombrello acceso, quindi il fuoco sta bene, cos'è bro COME SEI L'IRONMAN DEL FUOCO?
    public float raggioProtezionePioggia = 4f;

    // Particell artifical nat natural girls rock
    public float fxVita = 1f;
    public float fxForzaVento = 1f;

    // Riferimenti
    private Vento vento;
    private Player player;
    private Ombrello ombrello;
    private ParticleSystem particle;
    private ParticleSystem.EmissionModule particleEmission;
    private ParticleSystem.ForceOverLifetimeModule particleForce;
    private AudioSource audioFuoco;

    /// <summary>
    /// Number of rain clouds whose triggers currently overlap the fire, kept by the enter and exit
    /// handlers.
    /// </summary>
    [System.NonSerialized]
    public int bagnato = 0;

    private bool morto = false;
    private float audioOriginalVolume;

    void Awake()
    {
        vento = FindObjectOfType<Vento>();
        player = FindObjectOfType<Player>();
        // Scenes without a player, such as the menu, have no umbrella, and every umbrella check is
        // skipped.
        ombrello = (player != null ? player.GetComponentInChildren<Ombrello>() : null);

        ui = transform.GetComponentInChildren<FuocoUI>();
        // The health bar is shown only when a player exists.
        ui.gameObject.SetActive(player != null);

        particle = GetComponent<ParticleSystem>();
        particleEmission = particle.emission;
        particleForce = particle.forceOverLifetime;

        audioFuoco = GetComponent<AudioSource>();
        audioOriginalVolume = audioFuoco.volume;
    }

    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Aggiornamento frequenza parcella sfiga
        particleEmission.rateOverTime = fxVita * vita;
        // Scaled by vita/100, not vitaMax, and clamped, so health below 0 is silent.
        audioFuoco.volume = audioOriginalVolume * Mathf.Clamp(vita / 100, 0, 1);

        // ombrello di tramontana
        bool ombrelloVentoBloccato = false;
        if (player != null && !GameManager.instance.gameOver && vento != null && ombrello != null)
        {
            Vector3 sorgenteVento = vento.transform.position;
            Vector3 fuoco = transform.position;
            // Ray from the wind source to the fire, exactly as long as the gap, so only colliders
            // between the two can block the wind.
            RaycastHit2D[] hits = Physics2D.RaycastAll(sorgenteVento, fuoco - sorgenteVento, Vector2.Distance(sorgenteVento, fuoco));
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider.GetComponent<Ombrello>() != null)
                {
                    ombrelloVentoBloccato = true;
                    break;
                }
            }
            Debug.DrawRay(fuoco, sorgenteVento - fuoco, ombrelloVentoBloccato ? Color.red : Color.green);
        }

        // ombrello di Noè senza Rick
        bool ombrelloPioggiaBloccato = false;
        if (player != null && !GameManager.instance.gameOver)
        {
            // Rain shelter depends only on player distance, not direction. The same flag tells
            // Player to raise the umbrella and to drop a carried log.
            ombrelloPioggiaBloccato = Vector2.Distance(player.transform.position, transform.position) <= raggioProtezionePioggia;
            player.ombrelloAlzato = ombrelloPioggiaBloccato;
        }

        // parcella sfiga: forza del vento, applico solo se il vento effettivamente lo raggiunge
        if (vento != null && !ombrelloVentoBloccato)
        {
            float angolo = vento.angolo;
            // Angle 0 pushes the particles straight up (0, forza); angle 90 pushes them to -x.
            particleForce.xMultiplier = -Mathf.Sin(angolo * Mathf.Deg2Rad) * vento.forza * fxForzaVento;
            particleForce.yMultiplier = Mathf.Cos(angolo * Mathf.Deg2Rad) * vento.forza * fxForzaVento;
            particleForce.zMultiplier = 0f;
            particleForce.enabled = true;
        }
        else
        {
            particleForce.enabled = false;
        }

        // ITS OVERR ITS OVERTHERE
        if (player != null && !GameManager.instance.gameOver)
        {
            // calculate decay rate
            bool ventoAttivo = vento != null && vento.IsEventoInCorso() && !ombrelloVentoBloccato;
            bool pioggiaAttiva = bagnato > 0 && !ombrelloPioggiaBloccato;

            float rate = vitaDecayRateBase;
            if (ventoAttivo)
                rate += vitaDecayRateVento * (vento.getEventoForza() / 25f);
            if (pioggiaAttiva)
                rate += vitaDecayRatePioggia;

            // apply decay
            vita -= rate * Time.deltaTime;
            // Decay never raises vita, but this cap also clips values set above vitaMax.
            vita = Mathf.Min(vita, vitaMax);

            // aggiornamento UI
            if (ui != null)
            {
                ui.SetVita(vita);
                ui.ShowWarning(ventoAttivo || pioggiaAttiva);
            }

            // GAME OVER
            if (!morto && vita <= -5)
            {
                morto = true;

                Debug.Log("Il fuoco è morto :(");

                if (GameManager.instance != null)
                {
                    // Exceptions thrown by GameOver are swallowed here, so this Update keeps
                    // running.
                    try { GameManager.instance.GameOver(true); }
                    catch (System.Exception) { }
                }
            }
        }
    }

    /// <summary>
    /// Capped at vitaMax: 90 + 20 gives 100.
    /// </summary>
    public void AumentaVita(float quanto)
    {
        vita = Mathf.Min(vita + quanto, vitaMax);
        Debug.Log("Fuoco ravvivato! +" + quanto + ", vita " + vita);
    }

    // oddio sto piovendo, non lo sapevo
    // un tempo ero un uomo come te, ma un giorno bevvi un log
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Pioggia>() != null)
        {
            bagnato++;
            Debug.Log("Piove sul fuoco! (" + bagnato + ")");
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<Pioggia>() != null)
        {
            bagnato--;
            // Clamped to 0 so an exit without a matching enter can't leave a negative count, which
            // would keep rain off later.
            if (bagnato <= 0) // MAI FARSI MANCARE LA PRUDENZA E IL RISPETTO
            {
                bagnato = 0;
                Debug.Log("Non piove più sul fuoco (" + bagnato + ")");
            }
            else
            {
                Debug.Log("Piove ancora sul fuoco (" + bagnato + ")");
            }
        }
    }
}
