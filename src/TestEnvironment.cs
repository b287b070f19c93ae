/*
 * Debug helper that starts environment events by hand: public methods start a wind event, start
 * rain events in turn or add or remove Fuoco health, and Start can hide the player while keeping
 * its sound child.
 */
using UnityEngine;

public class TestEnvironment : MonoBehaviour
{
    public bool nascondiGiocatore;

    public Vento vento;
    public float ventoForza = 25;
    public float ventoDurata = 10;

    public Pioggia[] pioggia;
    private int lastPioggiaIndex = -1;

    private Fuoco fuoco;

    void Awake()
    {
        fuoco = FindObjectOfType<Fuoco>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (nascondiGiocatore)
        {
            Player player = FindObjectOfType<Player>();
            if (player != null)
            {
                // Hides the player by turning off its renderer, collider and every child object
                // except the one named Suoni, so that child keeps working.
                player.GetComponent<SpriteRenderer>().enabled = false;
                player.GetComponent<CircleCollider2D>().enabled = false;
                for (int i = 0; i < player.transform.childCount; i++)
                {
                    var child = player.transform.GetChild(i).gameObject;
                    if (child.name != "Suoni")
                    {
                        child.SetActive(false);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AvviaVento()
    {
        vento.AvviaEvento(ventoForza, ventoDurata);
    }

    public void AvviaPioggia()
    {
        // Cycles through the rain array: from -1 the first call uses index 0, then 1, and wraps to
        // 0 after the last; the array needs at least one element.
        lastPioggiaIndex = (lastPioggiaIndex + 1) % pioggia.Length;
        pioggia[lastPioggiaIndex].AvviaEvento();
    }

    public void RicaricaFuoco()
    {
        if (fuoco != null)
        {
            fuoco.AumentaVita(20);
        }
    }

    public void DanneggiaFuoco()
    {
        if (fuoco != null)
        {
            fuoco.AumentaVita(-20);
        }
    }
}
