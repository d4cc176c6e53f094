/*
 * Caps the frame rate at 60 and shows a frames-per-second readout in Canvas/FPS, averaging over
 * each interval of at least fDeltaTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSShower : MonoBehaviour
{
    float fDeltaTime = 0.01f;
    float fLastUpdate = 0f;
    int nFrameUpdate = 0;
    float fFPS = 0f;
    Text text;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }
    void Start()
    {
        text = GameObject.Find("Canvas/FPS").GetComponent<Text>();
    }

    void Update()
    {
        nFrameUpdate++;
        if (Time.realtimeSinceStartup - fLastUpdate >= fDeltaTime)
        {
            // Frames counted divided by elapsed real time; e.g. 3 frames over 0.05 s gives 60.
            fFPS = nFrameUpdate / (Time.realtimeSinceStartup - fLastUpdate);
            nFrameUpdate = 0;
            fLastUpdate = Time.realtimeSinceStartup;
        }
        text.text = "FPS: " + ((int)fFPS).ToString();
    }
}
