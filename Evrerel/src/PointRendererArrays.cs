/*
 * Fixes a 16-byte layout: three uint fields at offsets 0, 4, 8, then an int count.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct PointRendererArrays {
	[FieldOffset(0)]public uint Points;
	[FieldOffset(4)]public uint Colors;
	[FieldOffset(8)]public uint Sizes;
	[FieldOffset(12)]public int count;
}
