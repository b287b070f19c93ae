using UnityEngine;

/// <summary>
/// Marker component: Fuoco's wind raycast looks for it to decide whether the wind is blocked.
/// </summary>
public class Ombrello : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
