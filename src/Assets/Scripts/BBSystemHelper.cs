/*
 * Static helpers shared across the game: a lenient int conversion for values read from decoded
 * tables, reading and writing text files, cutting a path's extension, the camera's visible world
 * width, and debug dumps of ArrayList and Hashtable.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.IO;

public class BBSystemHelper {
	
	// numbers in decoded JSON are doubles, in archives ints, in hand written files strings
	public static int intFromHashObject(object value) {
		if (value == null) {
			return 0;
		}
		if (value is int) {
			return (int)value;
		}
		if (value is double) {
			// The cast truncates toward zero, so 2.9 gives 2 and -2.5 gives -2.
			return (int)(double)value;
		}
		if (value is float) {
			return (int)(float)value;
		}
		if (value is long) {
			return (int)(long)value;
		}
		if (value is bool) {
			return (bool)value ? 1 : 0;
		}
		// Any other value goes through its trimmed text: " 42 " gives 42, "3.7" fails as an int
		// and gives 3 through double, and text that is no number gives 0.
		string text = value.ToString().Trim();
		int intValue;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue)) {
			return intValue;
		}
		double doubleValue;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue)) {
			return (int)doubleValue;
		}
		return 0;
	}
	
	public static string documentsDirectory() {
		return Application.persistentDataPath + "/";
	}
	
	public static string stringWithContentsOfFile(string path) {
		// A missing file gives null rather than an exception, so callers can test for absent
		// saves.
		if (path == null || !File.Exists(path)) {
			return null;
		}
		return File.ReadAllText(path);
	}
	
	public static void saveStringToFile(string content, string path) {
		writeStringToFile(path, content, false);
	}
	
	public static void writeStringToFile(string path, string content, bool append) {
		string directory = Path.GetDirectoryName(path);
		// Missing parent folders are created first; a bare file name has no directory part and
		// skips this step.
		if (directory != null && directory.Length > 0 && !Directory.Exists(directory)) {
			Directory.CreateDirectory(directory);
		}
		if (append) {
			File.AppendAllText(path, content);
		} else {
			File.WriteAllText(path, content);
		}
	}
	
	public static string stringByRemovingPathExtension(string path) {
		if (path == null) {
			return null;
		}
		int dot = path.LastIndexOf('.');
		int slash = path.LastIndexOf('/');
		// Only '/' counts as a separator: "dir/book.json" gives "dir/book", while "a.b/file" and
		// ".hidden" come back unchanged because their last dot is not inside the file name.
		if (dot <= slash + 1) {
			return path;
		}
		return path.Substring(0, dot);
	}
	
	// width of the world the camera sees across the screen
	public static float worldScreenWidth(Camera aCamera) {
		float aspect = (float)Screen.width / (float)Screen.height;
		// orthographicSize is half the visible height, so a size of 5 on a 768x1024 screen gives
		// 10 * 0.75 = 7.5 world units.
		return aCamera.orthographicSize * 2.0f * aspect;
	}
	
	public static void debugArray(ArrayList array) {
		if (array == null) {
			Debug.Log("array: null");
			return;
		}
		string output = "array(" + array.Count + "): ";
		for (int i = 0; i < array.Count; i++) {
			if (i > 0) {
				output += ", ";
			}
			output += array[i];
		}
		Debug.Log(output);
	}
	
	public static void debugHashtable(Hashtable table) {
		if (table == null) {
			Debug.Log("hashtable: null");
			return;
		}
		ArrayList keys = new ArrayList();
		Hashtable values = new Hashtable();
		foreach (object key in table.Keys) {
			keys.Add(key.ToString());
			values[key.ToString()] = table[key];
		}
		// Keys are sorted as strings, so the same table always logs in the same order whatever the
		// hash order is.
		keys.Sort();
		string output = "hashtable(" + table.Count + "): {";
		for (int i = 0; i < keys.Count; i++) {
			if (i > 0) {
				output += ", ";
			}
			output += keys[i] + "=" + values[keys[i]];
		}
		Debug.Log(output + "}");
	}
	
	public static void log(string message) {
		Debug.Log(message);
	}
}
