/*
 * Fixes an 8-byte layout: a uint at offset 0, an int count at offset 4.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct StarRendererArrays {
	[FieldOffset(0)] public uint Stars;
	[FieldOffset(4)] public int count;
}
