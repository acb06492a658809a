// Stand-in for the CrossPlatformInput touch buttons: the host presses a Button shown on screen, and GetButtonDown
// answers true for its name during the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class CrossPlatformInput
{
	internal static Dictionary<string, int> downFrames = new Dictionary<string, int>();

	public static bool GetButtonDown(string name)
	{
		int frame;
		return downFrames.TryGetValue(name, out frame) && frame == Time.frameCount;
	}
}

public class Button : MonoBehaviour
{
	public string buttonName;

	// For the host: a touch of this button, down in the next frame.
	public void Press() { CrossPlatformInput.downFrames[buttonName] = Time.frameCount + 1; }
}
