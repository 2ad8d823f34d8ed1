/*
 * Helpers of the banner canvas: a clock in milliseconds, and a copy of a sprite turned a quarter
 * turn, for pictures whose shape does not fit the screen's orientation.
 */
using System;
using UnityEngine;

namespace PelteTra.Unity.Api {
	public static class QuariToUtils {
		/// <summary>
		/// Milliseconds since 1970 (UTC).
		/// </summary>
		public static long getTime () {
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		}

		/// <summary>
		/// Turns the sprite's part of its texture a quarter turn into a new texture, clockwise or
		/// counter-clockwise; a w x h picture becomes h x w.
		/// </summary>
		public static Sprite RotateSprite (Sprite sprite, bool clockwise) {
			Rect rect = sprite.textureRect;
			int w = (int)rect.width;
			int h = (int)rect.height;
			int x0 = (int)rect.x;
			int y0 = (int)rect.y;

			Texture2D tex = new Texture2D (h, w);
			for (int y = 0; y < h; y++) {
				for (int x = 0; x < w; x++) {
					Color c = sprite.texture.GetPixel (x0 + x, y0 + y);
					if (clockwise) {
						tex.SetPixel (y, w - 1 - x, c);
					} else {
						tex.SetPixel (h - 1 - y, x, c);
					}
				}
			}
			tex.Apply ();

			return Sprite.Create (tex, new Rect (0, 0, h, w), new Vector2 (0.5f, 0.5f));
		}
	}
}
