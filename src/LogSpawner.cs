using UnityEngine;

public class LogSpawner : MonoBehaviour
{
    public GameObject log;
    public int spawnInitial; // quanti log spawnare all'inizio della scena

    public float spawnRadius = 20f;
    public float spawnInterval = 10f;
    public float spawnIntervalVariance = 5f;

    private float lastSpawn;
    private float nextSpawn;

    // se si tratta della scena tutorial, disabilita tutto cioè gli spawn
    public bool tutorial = false;

    // Start is called before the first frame update
    void Start()
    {
        lastSpawn = Time.time;
        // Next spawn at now + 10 ± 5 s with the defaults.
        nextSpawn = lastSpawn + spawnInterval + Random.Range(-spawnIntervalVariance, spawnIntervalVariance);

        // Each retry draws a new point. A LogSpawner-layer collider must lie within spawnRadius,
        // or the loop never ends.
        for (int i = 0; i < spawnInitial; i++)
            while (!spawnLog());
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, spawnRadius);
    }

    // Update is called once per frame
    void Update()
    {
        // The tutorial flag stops only timed spawns; Start still places the initial logs.
        if (!tutorial && !GameManager.instance.gameOver)
        {
            if (Time.time >= nextSpawn)
                while (!spawnLog());
        }
    }

    // Genera un log in una posizione casuale
    // restituisce false se nella posizione scelta non c'è nulla sul layer LogSpawner e quindi non è riuscito, true altrimenti
    public bool spawnLog()
    {
        lastSpawn = Time.time;
        // Rescheduled even when the attempt fails.
        nextSpawn = lastSpawn + spawnInterval + Random.Range(-spawnIntervalVariance, spawnIntervalVariance);

        // The square root spreads points evenly over the disc's area; half land within 20/√2 ≈
        // 14.1 units.
        float distanza = spawnRadius * Mathf.Sqrt(Random.value);
        float angolo = Random.value * 2*Mathf.PI;
        Vector3 posizione = new Vector3(transform.position.x + distanza * Mathf.Cos(angolo), transform.position.y + distanza * Mathf.Sin(angolo));

        // A zero-direction cast acts as an overlap test of radius 0.1 at the point.
        RaycastHit2D hit = Physics2D.CircleCast(posizione, 0.1f, Vector2.zero, Mathf.Infinity, LayerMask.GetMask("LogSpawner"));
        if (hit.collider == null)
        {
            return false;
        }
        GameObject newLog = Instantiate(log, posizione, Quaternion.identity);
        // Logs are parented to the spawner.
        newLog.transform.parent = gameObject.transform;
        return true;
    }

    /// <summary>
    /// Same layer test at a given point. Returns false without spawning when the point is off the
    /// layer.
    /// </summary>
    public bool spawnLog(Vector3 spawnPosition)
    {
        lastSpawn = Time.time;
        nextSpawn = lastSpawn + spawnInterval + Random.Range(-spawnIntervalVariance, spawnIntervalVariance);

        RaycastHit2D hit = Physics2D.CircleCast(spawnPosition, 0.1f, Vector2.zero, Mathf.Infinity, LayerMask.GetMask("LogSpawner"));
        if (hit.collider == null)
        {
            return false;
        }
        GameObject newLog = Instantiate(log, spawnPosition, Quaternion.identity);
        newLog.transform.parent = gameObject.transform;
        return true;
    }
}
