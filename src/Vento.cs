/*
 * Wind effect that each frame places and turns itself around the scene centre from angolo, derives
 * wind and leaf particle settings from forza, and fades its audio. AvviaEvento starts a timed
 * event whose start is delayed by an amount scaled to strength. Update zeroes forza before the end
 * and clears the event at the end. IsEventoInCorso and getEventoForza report the event only once
 * the delay has passed.
 */
using UnityEngine;

public class Vento : MonoBehaviour
{
    [Range(0, 100)]
    public float forza = 20;
    [Range(0, 360)]
    public float angolo;

    public float dimensioneScena = 30;

    // Variabili per particelle
    public float fxDensita = 1;

    public float fxVelocita = 1;
    public float fxVelocitaMinima = 30;
    public float fxCurva = 100;
    public float fxFoglieDensita = 0.5f;
    public float fxFoglieVelocita = 0.5f;

    private Player player;

    // Variabili per il vento
    private ParticleSystem particle;

    private ParticleSystem.MainModule particleMain;
    private ParticleSystem.EmissionModule particleEmission;
    private ParticleSystem.ShapeModule particleShape;
    private ParticleSystem.TriggerModule particleTrigger;
    private ParticleSystem.ForceOverLifetimeModule particleForce;

    // Variabili per  le foglie
    private ParticleSystem foglie;

    private ParticleSystem.MainModule foglieMain;
    private ParticleSystem.EmissionModule foglieEmission;
    private ParticleSystem.ShapeModule foglieShape;
    private ParticleSystem.ForceOverLifetimeModule foglieForce;

    //Sound
    private AudioSource audioVento;

    // Variabili per evento
    private bool evento = false;

    private float eventoStarted;
    private float eventoDurata;
    private float eventoForza;
    private float audioOriginalVolume;

    private float eventoDelay = 1;

    // awake is called before the first frame update
    void Awake()
    {
        player = FindObjectOfType<Player>();

        // Particelle vento
        particle = GetComponent<ParticleSystem>();

        particleMain = particle.main;
        particleEmission = particle.emission;
        particleShape = particle.shape;
        particleTrigger = particle.trigger;
        particleForce = particle.forceOverLifetime;

        foglie = transform.Find("Foglie").GetComponent<ParticleSystem>();

        foglieMain = foglie.main;
        foglieEmission = foglie.emission;
        foglieShape = foglie.shape;
        foglieForce = foglie.forceOverLifetime;

        audioVento = GetComponent<AudioSource>();
        audioOriginalVolume = audioVento.volume;
    }

    void Start()
    {
        
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, angolo);
        // Places the emitter on a circle of radius dimensioneScena: angolo 0 gives (0,-30), angolo
        // 90 gives (30,0) with the default size.
        transform.position = new Vector2(Mathf.Sin(angolo * Mathf.Deg2Rad), -Mathf.Cos(angolo * Mathf.Deg2Rad)) * dimensioneScena;

        particleMain.startSpeed = fxVelocitaMinima + fxVelocita * forza;
        // Lifetime falls as strength rises: forza 25 gives 5 s, 50 gives 2.5 s, and forza 0 gives
        // an infinite float.
        particleMain.startLifetime = 5 / (forza / 25);

        particleEmission.rateOverTime = new ParticleSystem.MinMaxCurve(fxDensita * forza);

        particleShape.radius = dimensioneScena;

        // Manipolazione del trigger delle particelle
        if (player != null)
        {
            float deltaAngle = Mathf.DeltaAngle(angolo, player.transform.rotation.eulerAngles.z + 90);
            // Particle triggers stay active only while the wind angle is within 80 degrees of the
            // player's z rotation plus 90.
            particleTrigger.enabled = Mathf.Abs(deltaAngle) < 80;  
        }

        // Manipolazione della curva delle particelle
        particleForce.enabled = true;
        // Horizontal force swings with sin(Time.time), a period of about 6.3 s, scaled by fxCurva
        // and by strength relative to 25.
        particleForce.xMultiplier = Mathf.Sin(Time.time) * fxCurva * (forza / 25);
        particleForce.yMultiplier = 0;
        particleForce.zMultiplier = 0;

        // Manipolazione delle foglie
        foglieMain.startSpeed = particleMain.startSpeed.constant * fxFoglieVelocita;
        foglieMain.startLifetime = particleMain.startLifetime;

        foglieEmission.rateOverTime = particleEmission.rateOverTime.constant * fxFoglieDensita;

        foglieShape.radius = particleShape.radius;

        foglieForce.enabled = true;
        // Leaf force scales by the square of fxFoglieVelocita, 0.25 with the default 0.5.
        foglieForce.xMultiplier = particleForce.xMultiplier * fxFoglieVelocita * fxFoglieVelocita;
        foglieForce.yMultiplier = 0;
        foglieForce.zMultiplier = 0;

        // Gestione evento
        if (evento && eventoStarted + eventoDurata - eventoDelay <= Time.time)
        {
            forza = 0;
        }

        var ventoSoffia = evento && forza > 0; 
        // Eases volume toward the original level at rate deltaTime/2 while blowing, and toward
        // silence four times faster otherwise.
        audioVento.volume = Mathf.Lerp(audioVento.volume, ventoSoffia ? audioOriginalVolume : 0, Time.deltaTime / (ventoSoffia ? 2 : 0.5f));

        if (evento && eventoStarted + eventoDurata <= Time.time)
        {
            evento = false;
            eventoStarted = 0;

            Debug.Log("[VENTO] Vento finito");
        }

    }

    public void AvviaEvento(float forza, float durata)
    {
        angolo = Random.Range(0, 359.9f);
        AvviaEvento(forza, durata, angolo);
    }

    public void AvviaEvento(float forza, float durata, float angolo)
    {
        eventoDurata = durata;
        // Delay shrinks with strength: forza 25 gives 1.3 s, 50 gives 0.65 s.
        eventoDelay = 1.3f / (forza / 25);
        eventoStarted = Time.time + eventoDelay;
        this.angolo = angolo;

        eventoForza = forza;
        this.forza = eventoForza;
        
        // Starts the audio at zero volume only when not already playing, so Update's fade brings
        // it up.
        if (!audioVento.isPlaying)
        {
            audioVento.volume = 0;
            audioVento.Play();
        }

        evento = true;

        Debug.Log($"[VENTO] Vento avviato per {eventoDurata}s a forza {forza}");
    }

    public bool IsEventoInCorso()
    {
        return evento && eventoStarted <= Time.time;
    }

    public float getEventoForza()
    {
        if (!IsEventoInCorso())
        {
            return 0;
        }

        return eventoForza;
    }

}
