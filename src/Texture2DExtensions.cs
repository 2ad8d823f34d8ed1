using UnityEngine;

public static class Texture2DExtensions
{
    /// <summary>
    /// A sprite of the whole texture, pivot in the middle.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
