/*
 * Steers the player each physics step toward the mouse, or a fixed point in the tutorial, and
 * keeps it facing the fire. It carries at most one log: Collectable calls PickupLog, and DropLog
 * hands it to the fire as soon as Fuoco marks the umbrella raised, which happens within the fire's
 * protection radius. Two flags make each umbrella change toggle the sprite and sound once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public float speed = 10.0f;
    public float slownessDistance = 0.8f; // sotto questa distanza il player rallenterà in vista del target. distanza è aumentata ulteriormente se lerp passa l'uggia
    private float minAnimationDistance = 0.3f;

    // Riferimenti
    private Camera camera;
    private Fuoco fuoco;
    private Animator animator;
    private SuoniPlayer suoni;
    private GameObject log;
    private GameObject ombrello;

    private bool hasLog = false;

    /// <summary>
    /// Written every frame by Fuoco while the game runs.
    /// </summary>
    public bool ombrelloAlzato = false;

    /// <summary>
    /// Exactly one of these two flags is true, so each raise or lower branch runs once per change.
    /// </summary>
    private bool ombrelloDaAlzare = true;
    private bool ombrelloDaAbbassare = false;
    private float currentAngleGiroOmbrelloSuGiu = -90f;

    public bool tutorial = false;
    public Vector3 tutorialCoordinates;

    void Start()
    {
        camera = FindObjectOfType<Camera>();
        fuoco = FindObjectOfType<Fuoco>();
        animator = GetComponent<Animator>();
        log = transform.Find("log").gameObject;
        ombrello = transform.Find("Ombrello").gameObject;
        suoni = GetComponentInChildren<SuoniPlayer>();

        // Applies to every object on the Default and OmbrelloVento layers, not only the player.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OmbrelloVento"));
    }

    void FixedUpdate()
    {
        if (!GameManager.instance.gameOver)
        {
            // input
            Vector3 mousePos = camera.ScreenToWorldPoint(Input.mousePosition);

            if (tutorial)
            {
                mousePos = tutorialCoordinates;
            }

            mousePos.z = 0f; // QUESTA RIGA L'HO SCRITTA IO

            Vector3 lerpPos = mousePos;

            // Never zero: standing on the target would divide 0 by 0 below and make the position NaN.
            float originalTargetDistance = Mathf.Max(Vector3.Distance(lerpPos, transform.position), float.Epsilon);
            float projectedSpeed = speed;
            // Within slownessDistance the speed equals the distance, so each step covers deltaTime
            // of the gap: 0.4 away with a 0.02 step moves 2%, easing in; farther, it moves speed *
            // deltaTime units, 0.2 with the defaults.
            if (originalTargetDistance <= slownessDistance)
            {
                projectedSpeed = originalTargetDistance;
            }
            
            lerpPos.x = Mathf.Lerp(transform.position.x, lerpPos.x, projectedSpeed * Time.deltaTime / originalTargetDistance);
            lerpPos.y = Mathf.Lerp(transform.position.y, lerpPos.y, projectedSpeed * Time.deltaTime / originalTargetDistance);

            // Aggiornamento posizione e direzione
            transform.position = lerpPos;
            LookAt(fuoco.transform.position);

            // Animazioni di camminata
            animator.SetBool("Walking", Vector3.Distance(lerpPos, mousePos) >= minAnimationDistance);
            animator.speed = Mathf.Clamp(0.5f * Vector3.Distance(lerpPos, mousePos), 0.4f, 1.6f);

            // gestisci se ha un log
            if (hasLog && ombrelloAlzato)
            {
                DropLog();
            }

            // animazioni ombrello. Salvataggio di stato locali per effettuare solo le operazioni desiderate
            if (!hasLog)
            {
                // Animazioni ombrello alzato
                animator.SetBool("OmbrelloAlzato", ombrelloAlzato);

                // gestisci se lo sta alzando
                if (ombrelloDaAlzare && ombrelloAlzato)
                {
                    // Raising hides the carried umbrella object.
                    ombrello.SetActive(false);
                    ombrelloDaAlzare = false;
                    ombrelloDaAbbassare = true;
                    suoni.PlayOmbrelloSu();
                }

                // gestisci se lo sta abbassando
                if (ombrelloDaAbbassare && !ombrelloAlzato)
                {
                    ombrello.SetActive(true);
                    ombrelloDaAlzare = true;
                    ombrelloDaAbbassare = false;
                    suoni.PlayOmbrelloGiu();
                }
            }
        }
    }

    private void LookAt(Vector3 target)
    {
        Vector3 lookPos = target - transform.position;
        Vector3 angles = transform.eulerAngles;
        currentAngleGiroOmbrelloSuGiu = Mathf.LerpAngle(
            currentAngleGiroOmbrelloSuGiu,
            (ombrelloAlzato || hasLog ? 90f : -90f),
            Time.deltaTime * 10f
        );
        // Atan2(x, y) is the heading from +Y toward +X, 90 for a fire straight right; the eased
        // offset adds half a turn while the umbrella is up or a log is held.
        float angle = currentAngleGiroOmbrelloSuGiu - Mathf.Atan2(lookPos.x, lookPos.y) * Mathf.Rad2Deg;

        transform.eulerAngles = new Vector3(angles.x, angles.y, angle);
    }

    public bool PickupLog()
    {
        // Returning false makes Collectable leave its log in the scene.
        if (hasLog)
            return false;

        hasLog = true;
        log.SetActive(true);
        animator.SetBool("Armless", true);
        ombrello.SetActive(false);
        suoni.PlayLogPick();

        return true;
    }

    public void DropLog()
    {
        hasLog = false;
        log.SetActive(false);
        animator.SetBool("Armless", false);
        ombrello.SetActive(true);
        // Healing is capped at vitaMax inside AumentaVita.
        fuoco.AumentaVita(fuoco.logHealingEffect);
        suoni.PlayLogDrop();
    }
}
