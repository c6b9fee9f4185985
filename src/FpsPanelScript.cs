/*
 * Counts frames and, once accumulated time passes one second, writes the count to the label, keeps
 * the leftover fraction of a second and restarts the count.
 */
using TMPro;
using UnityEngine;

public class FpsPanelScript : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI TextFPS;

    private int fpsCounter;
    private float currentTime;

    private void Start()
    {
    }

    private void Update()
    {
        this.currentTime += Time.deltaTime;
        this.fpsCounter += 1;
        if (this.currentTime > 1f)
        {
            this.currentTime %= 1f;
            this.TextFPS.text = "FPS: " + this.fpsCounter;
            this.fpsCounter = 0;
        }
    }
}
