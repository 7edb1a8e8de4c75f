/*
 * Sprite dictionary choices with no Length member. Values follow list order and not the numbers in
 * the names: d16 is 17 and d512 is 1.
 */
using UnityEngine;

public enum SpriteDict
{
	None,
	d512,
	d512_512,
	d1024,
	d1024_1024,
	d1024_1024_512,
	d1024_512,
	d1024_1024_1024_1024,
	d1024_1024_256,
	d1024_1024_1024,
	d128_128,
	d64,
	d128,
	d32,
	d256,
	d2048,
	d2048_512,
	d2048_1024,
	d2048_2048,
	d16,
	d2048_2048_2048,
	d2048_2048_2048_2048
}
