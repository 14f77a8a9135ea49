using UnityEngine;

public static class Textures
{
	/// <summary>
	/// A download that is not an image gives an empty texture or the 8x8 "no image" texture;
	/// neither counts as valid.
	/// </summary>
	public static bool IsTextureValid(Texture2D t)
	{
		if (t == null)
			return false;
		if (t.width <= 0 || t.height <= 0)
			return false;
		if (t.width == 8 && t.height == 8)
			return false;
		return true;
	}
}
