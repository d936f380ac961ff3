/*
 * Pauses the game on F7 by setting the time scale to 0 and resumes it on F8. On F9 it saves a PNG
 * at twice the screen resolution, numbered past any existing files.
 */
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    private int screenshotCount;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("f7"))
        {
            Time.timeScale = 0;
        }
        if (Input.GetKeyDown("f8"))
        {
            Time.timeScale = 1;
        }
        if (Input.GetKeyDown("f9"))
        {
            // Take PNG screenshot in high resolution
            string fileName;
            do
            {
                screenshotCount++;
                fileName = "C:/Screenshots/screenshot" + screenshotCount + ".png";
            } while (File.Exists(fileName));
            Application.CaptureScreenshot(fileName, 2);
        }
    }
}
