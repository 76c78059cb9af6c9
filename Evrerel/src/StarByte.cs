/*
 * Holds a star's position, RGBA colour, number and magnitude; the constructor casts int channels
 * to byte, keeping only the low eight bits.
 */
using UnityEngine;

public struct StarByte {
	public Vector3 position;
	public byte red;
	public byte green;
	public byte blue;
	public byte alpha;
	public int number;
	public float magnitude;


	public StarByte (Vector3 _position, int _red, int _green, int _blue, int _alpha, int _number, float _magnitude) {
		position = _position;
		red = (byte)_red;
		green = (byte)_green;
		blue = (byte)_blue;
		alpha = (byte)_alpha;
		number = _number;
		magnitude = _magnitude;
	}
}
