/*
 * A capture tool. F2 steps through each configured resolution, saves one supersized screenshot per
 * size into a folder under the data path, and then restores the window size. F4 captures the
 * current screen at once. Both stamp filenames with the local time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ScreenShotTaker : MonoBehaviour
{
  [Serializable]
  public class Rez
  {
    public int width = 0;
    public int height = 0;

    public float AR => (float)width / height;
  }

  public Rez[] rezzes = default;

  public int pixels = default;

  private string timeString;

  public int superSize = 4;

  private void LateUpdate()
  {
    // Capture some screenshots
    if (Input.GetKeyDown(KeyCode.F2))
    {
      TaskScreenShots();
    }
    // Capture the current screen supersized
    else if(Input.GetKeyDown(KeyCode.F4))
    {
      // The sortable "s" format puts a T between the date and the time and separates the time with
      // colons; the replacements turn that into a filename-safe stamp.
      timeString = System.DateTime.Now.ToString("s");
      timeString = timeString.Replace("T", "_");
      timeString = timeString.Replace(":", "-");

      // The filename records the screen size, but superSize multiplies the saved image: 1920x1080
      // with superSize 4 writes 7680x4320.
      ScreenCapture.CaptureScreenshot(string.Format("{0}_{1}x{2}.png", timeString, Screen.width, Screen.height), superSize);
    }
  }

  public void TaskScreenShots()
  {
    timeString = System.DateTime.Now.ToString("s");
    timeString = timeString.Replace("T", "_");
    timeString = timeString.Replace(":", "-");
    StartCoroutine(screenshots());
  }

  System.Collections.IEnumerator screenshots()
  {
    // Saved so the window can return to its starting size after every resolution has been
    // captured.
    int w = UnityEngine.Screen.width;
    int h = UnityEngine.Screen.height;

    // The folder is created under the data path and the full capture path below writes
    // there.
    string path = Application.dataPath + "/ScreenShots/";
    if (!Directory.Exists(path))
    {
      Directory.CreateDirectory(path);
    }

    // Variable rez
    foreach (var rez in rezzes)
    {
      Screen.SetResolution(rez.width, rez.height, false);

      ScreenCapture.CaptureScreenshot(string.Format("{0}{1}_{2}x{3}.png", path, timeString, rez.width, rez.height), superSize);
      // Yielding gives each resolution its own frame before the next size is set.
      yield return null;
    }

    Screen.SetResolution(w, h, false);
  }
}
