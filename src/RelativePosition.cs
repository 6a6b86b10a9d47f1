/*
 * Position flags that combine bitwise, since each value from 1 to 32 is a distinct power of two.
 */
using System;

[Flags]
public enum RelativePosition
{
	Back = 1,
	Front = 2,
	Right = 4,
	Left = 8,
	Center = 16,
	Free = 32
}
