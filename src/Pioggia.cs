/*
 * A rain cloud launched by Sfighe: AvviaEvento places it on a circle of radius dimensioneScena
 * around the world origin, sends it toward the fire at a fixed speed and shows it. While visible
 * its collider lets Fuoco count it as rain, the sprite fades in over five seconds and the sound
 * grows as it nears the fire.
 */
using UnityEngine;

public class Pioggia : MonoBehaviour
{
    public float velocita = 5.0f;
    public float dimensioneScena = 30.0f;
    private Vector2 velocity = Vector2.zero;

    private Fuoco fuoco;
    private ParticleSystem particle;
    private Collider2D colliderPerFuoco;
    private Rigidbody2D rigidBody;
    private SpriteRenderer nuvolaRenderer;
    private AudioSource audioPioggia;

    private float fadeInStarted;
    private float fadeInOriginalAlpha;
    private float audioOriginalVolume;

    void Awake()
    {
        fuoco = FindObjectOfType<Fuoco>();
        particle = GetComponent<ParticleSystem>();
        colliderPerFuoco = GetComponent<Collider2D>();
        rigidBody = GetComponent<Rigidbody2D>();
        audioPioggia = GetComponent<AudioSource>();

        nuvolaRenderer = transform.Find("Nuvola").GetComponent<SpriteRenderer>();
        fadeInOriginalAlpha = nuvolaRenderer.material.color.a;

        audioOriginalVolume = audioPioggia.volume;
        
        // Starts hidden with the collider off, so the cloud does not count as rain until launched.
        SetVisibile(false);
    }

    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Effetto fade-in nuvola
        Color c = nuvolaRenderer.material.color;
        c.a = Mathf.Lerp(0f, fadeInOriginalAlpha, (Time.time - fadeInStarted) / 5f);
        nuvolaRenderer.material.color = c;

        // Gestione volume audio
        float proporzionePosizione = Mathf.Clamp(Vector2.Distance(fuoco.transform.position, transform.position) / (dimensioneScena / 1.3f), 0f, 1f);
        audioPioggia.volume = audioOriginalVolume * (1 - proporzionePosizione);
    }

    // Fisica
    private void FixedUpdate()
    {
        rigidBody.MovePosition(rigidBody.position + velocity * Time.fixedDeltaTime);
    }

    public bool AvviaEvento()
    {
        // se qualcos gia in arrivo no
        if (Vector2.Distance(fuoco.transform.position, transform.position) < dimensioneScena && isVisibile())
        {
            return false;
        }

        // Posizione
        float angolo = Random.Range(0f, 359.9f);
        // Angle 0 gives (0, -30) with the default size, straight below the origin.
        transform.position = new Vector2(Mathf.Sin(angolo * Mathf.Deg2Rad), -Mathf.Cos(angolo * Mathf.Deg2Rad)) * dimensioneScena;

        // traiettoria e particelle
        Vector2 traiettoria = (((fuoco != null) ? fuoco.transform.position : Vector3.zero) - transform.position).normalized;
        velocity = traiettoria * velocita;

        // Effetto fade-in nuvola
        fadeInStarted = Time.time;
        SetVisibile(true);
        AvviaAudio();

        Debug.Log("[PIOGGIA] In arrivo la pioggia!");
        return true;
    }

    // CALMATI
    private bool isVisibile()
    {
        return nuvolaRenderer.enabled;
    }

    private void SetVisibile(bool visibile)
    {
        colliderPerFuoco.enabled = visibile;
        nuvolaRenderer.enabled = visibile;
        if (visibile)
            particle.Play();
        else
            particle.Stop();
    }

    // tic toc
    private void AvviaAudio()
    {
        if (!audioPioggia.isPlaying)
        {
            audioPioggia.Stop();
            // Sound starts three seconds after launch; if it is already playing it keeps running.
            audioPioggia.PlayDelayed(3f);
        }
    }
}
