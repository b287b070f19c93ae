using UnityEngine;

public class CreditsScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime * 35f, transform.position.z);
        // Rises 35 units per second. Position is compared in screen pixels, so the menu loads past
        // about 1.05 screen heights.
        if (transform.position.y - Screen.height >= Screen.height / 20)
        {
            FindObjectOfType<LevelManager>().LoadLevel("Menu");
        }
    }
}
