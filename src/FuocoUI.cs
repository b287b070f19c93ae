/*
 * Shows a fire's health as a bar and a warning icon; Fuoco pushes health and warning state into it
 * each frame, and a missing child makes the matching call do nothing.
 */
using UnityEngine;

public class FuocoUI : MonoBehaviour
{
    private Transform barra;
    private Transform barraColore;
    private Transform warning;

    private bool showWarning;

    void Awake()
    {
        barra = transform.Find("Barra");
        barraColore = barra != null ? barra.Find("Colore") : null;
        warning = transform.Find("Warning");
        if (warning != null)
            warning.gameObject.SetActive(showWarning);
    }

    // Start is called before the first frame update
    void Start()
    {
        SetVita(100);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetVita(float vita)
    {
        if (barraColore != null)
        {
            Vector3 barraColoreScale = barraColore.localScale;
            // Health 100 fills the bar to x scale 37 and health 50 gives 18.5; values outside 0 to
            // 100 are clamped.
            barraColoreScale.x = 37 * Mathf.Clamp(vita / 100f, 0f, 1f);
            barraColore.localScale = barraColoreScale;
        }
    }

    public void ShowWarning(bool show)
    {
        if (warning != null)
            warning.gameObject.SetActive(show);
    }
}
