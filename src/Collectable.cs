using UnityEngine;

/// <summary>
/// Bobbing pickup. Touching the player hands the log over. The object is destroyed only when the
/// player accepts it.
/// </summary>
public class Collectable : MonoBehaviour
{
    // side-to-side or up-down movement
    private float animationSpeed = 1f;
    private float displacementStrength = 0.1f;
    private float originalPosition;
    private float originalShadowPosition;

    // we need to be able to find the shadow if a child of object with OI script
    private GameObject shadow;

    // Start is called before the first frame update
    void Start()
    {
        originalPosition = transform.position.y;
        // Requires a child named "shadow"; the lookup throws without it.
        shadow = transform.Find("shadow").gameObject;
        originalShadowPosition = shadow.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // Amplitude 0.1 units; one full cycle takes 2 / animationSpeed seconds, so 2 s at the
        // default.
        float displacement = displacementStrength * Mathf.Sin(Time.time * Mathf.PI * animationSpeed);
        pos.y = originalPosition + displacement;
        transform.position = pos;

        // The shadow is a child and moves with the log, so its world y is pinned back each frame
        // to keep it on the ground.
        Vector3 shadowPos = shadow.transform.position;
        shadowPos.y = originalShadowPosition;
        shadow.transform.position = shadowPos;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // PickupLog refuses while a log is already carried, and then the log stays in the scene.
        if (other.GetComponent<Player>() && other.GetComponent<Player>().PickupLog())
        {
            Destroy(gameObject);
        }
    }
}
