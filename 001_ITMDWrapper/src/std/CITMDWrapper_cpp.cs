/*
 * Two native value structs, each with a CopyValue that passes its source and target pointers on to
 * a Module1 routine.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass, MiscellaneousBits(64),
		DebugInfoInPDB]
	internal unsafe struct NativeValueA
	{
		public static void CopyValue(NativeValueA* s, NativeValueA* t)
		{
			Module1.nv(s, t);
		}
	}

	[NativeCppClass, MiscellaneousBits(64),
		DebugInfoInPDB]
	internal unsafe struct NativeValueB
	{
		public static void CopyValue(NativeValueB* s, NativeValueB* t)
		{
			Module1.nw(s, t);
		}
	}

}
