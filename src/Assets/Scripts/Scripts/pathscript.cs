/*
 * Static helpers that give game data paths under the user's Documents folder and the application
 * data folder. Image loaders turn a file into a texture or a sprite and return false when the file
 * is missing or cannot be decoded.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.IO;

public class pathscript : MonoBehaviour
{
	public static string customRadioFolder = "CustomRadio";
	public static string imageMapHeightName = "_height";
	public static string imageMapColorName = "_color";
	public static string[] imageMapFormats = new string[] { ".png", ".jpg" };
	#region paths
	public static string path()
	{
		// DoNotVerify returns the path even when the folder does not exist.
		return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify) + "/" + "TheLongDrive";
	}
	public static string languagePath()
	{
		return Application.dataPath + "/Languages/";
	}
	public static string mapPath()
	{
		return path() + "/" + "Maps";
	}
	public static string LogPath1()
	{
		return path() + "/" + "log1.txt";
	}
	public static string LogPath2()
	{
		return path() + "/" + "log2.txt";
	}
	public static string LogPath3()
	{
		return path() + "/" + "log3.txt";
	}
	#endregion
	public static bool LoadImage(string _path, out Texture2D _texture)
	{
		// Texture2D.LoadImage resizes this 2x2 texture to the decoded image. On failure, _texture
		// still holds the new 2x2 texture.
		_texture = new Texture2D(2, 2);
		if (File.Exists(_path))
		{
			byte[] _bytes = File.ReadAllBytes(_path);
			if (_texture.LoadImage(_bytes))
			{
				return true;
			}
		}
		return false;
	}
	public static bool LoadImage(string _path, out Sprite _sprite)
	{
		Texture2D _tex;
		if (LoadImage(_path, out _tex))
		{
			// The sprite covers the whole texture and has its pivot at the centre.
			_sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), Vector2.one/2);
			return true;
		}
		_sprite = null;
		return false;
	}
}
