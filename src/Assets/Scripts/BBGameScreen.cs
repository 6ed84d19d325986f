using UnityEngine;

// Screen size and mode. The UnityEngine stand-in has no display mode to switch, so SetResolution
// keeps its own record of the size and the fullscreen flag; until it is called, the size is Screen's.
public class BBGameScreen {
	
	private static bool fullscreen = false;
	private static bool hasResolution = false;
	private static int width;
	private static int height;
	
	public static float Width() {
		if (hasResolution) {
			return width;
		}
		return Screen.width;
	}
	
	public static float Height() {
		if (hasResolution) {
			return height;
		}
		return Screen.height;
	}
	
	public static bool isFullscreen() {
		return fullscreen;
	}
	
	public static void SetResolution(int newWidth, int newHeight, bool full, int preferredRefreshRate) {
		width = newWidth;
		height = newHeight;
		fullscreen = full;
		hasResolution = true;
	}
}
