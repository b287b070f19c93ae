using UnityEngine;

public class Sfighe : MonoBehaviour
{
    // Forza minima e massima: la forza del vento viene scelta casualmente all'interno di questo range seguendo una funzione lineare a tratti
    public float ventoForzaMinima = 10f;
    public float ventoForzaMassima = 100f;
    public float ventoForzaIncremento = 0.05f;

    // Durata minima e massima del vento
    public float ventoDurataMinima = 3f;
    public float ventoDurataMassima = 10f;
    public float ventoDurataIncremento = 0.05f;

    // Periodicità minima e massima del vento
    public float ventoPeriodoMinimo = 2f;
    public float ventoPeriodoMassimo = 15f;
    public float ventoPeriodoDecremento = 0.05f;

    // Periodicità minima e massima della pioggia
    public float pioggiaPeriodoMinimo = 5f;
    public float pioggiaPeriodoMassimo = 20f;
    public float pioggiaPeriodoDecremento = 0.05f;


    public Vento vento;
    public Pioggia[] pioggia;

    private float nextVento;
    private float nextPioggia;
    /// <summary>
    /// t counts seconds since Start; all schedules are kept in t.
    /// </summary>
    private float ts; // s = immutabile
    private float t;

    // Start is called before the first frame update
    void Start()
    {
        ts = Time.time;
        t = 0f;

        Debug.Log("[SFIGHE] Start @" + ts);

        // Schedula
        SchedulaVento();
        SchedulaPioggia();
    }

    // Update is called once per frame
    void Update()
    {
        t = Time.time - ts;

        // vento
        if (t >= nextVento)
        {
            // Wind is rescheduled after every trigger.
            AvviaVento();
            SchedulaVento();
        }

        // pioggia
        if (t >= nextPioggia && AvviaPioggia())
        {
            SchedulaPioggia();
        }

    }

    private void SchedulaVento()
    {
        // calcolo periodo
        float periodo = Mathf.Clamp(ventoPeriodoMassimo / (t * ventoPeriodoDecremento), ventoPeriodoMinimo, ventoPeriodoMassimo);

        // random variance
        periodo *= Random.Range(0.8f, 1.2f);

        // salva
        nextVento = t + periodo;

        Debug.Log("[SFIGHE] Il prossimo vento ci sarà tra " + periodo + "s");
    }

    private void SchedulaPioggia()
    {
        // calcolo periodo
        float periodo = Mathf.Clamp(pioggiaPeriodoMassimo / (t * pioggiaPeriodoDecremento), pioggiaPeriodoMinimo, pioggiaPeriodoMassimo);

        // random variance
        periodo *= Random.Range(0.8f, 1.2f);

        // salva
        nextPioggia = t + periodo;

        Debug.Log("[SFIGHE] La prossima pioggia ci sarà tra " + periodo + "s");
    }

    private void AvviaVento()
    {
        if (vento != null)
        {
            // calcolo forza
            float forza = Mathf.Clamp(ventoForzaMinima * (t * ventoForzaIncremento), ventoForzaMinima, ventoForzaMassima);

            // calcolo durata
            float durata = Mathf.Clamp(ventoDurataMinima * (t * ventoDurataIncremento), ventoDurataMinima, ventoDurataMassima);

            // random variance
            forza *= Random.Range(0.8f, 1.2f);
            durata *= Random.Range(0.8f, 1.2f);

            // avvio
            vento.AvviaEvento(forza, durata);
        }
    }

    private int lastPioggiaIndex = -1;

    // Se restituisce true l'operazione è andata a buon fine, false:
    //   - nessuna nuvola trovata, oppure
    //   - c'è già una nuvola che sta arrivando
    private bool AvviaPioggia()
    {
        if (pioggia.Length != 0)
        {
            // nuvole a rotazione
            lastPioggiaIndex = (lastPioggiaIndex + 1) % pioggia.Length;
            return pioggia[lastPioggiaIndex].AvviaEvento();
        }
        else
        {
            return false;
        }
    }
}
