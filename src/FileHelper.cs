using System.IO;
using UnityEngine;

/// <summary>
/// Files under the app's data folder: deleting one and loading a PNG as a texture.
/// </summary>
public static class FileHelper
{
	public static void DeleteFile(string path, bool isLogged = true)
	{
		if (!File.Exists(path)) return;
		File.Delete(path);
		if (isLogged) Debug.Log("FileHelper:DeleteFile - " + path);
	}

	/// <summary>
	/// Null when the file is missing.
	/// </summary>
	public static Texture2D LoadPNG(string path)
	{
		if (!File.Exists(path)) return null;
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(path));
		texture.name = Path.GetFileName(path);
		return texture;
	}
}
