using System.Runtime.InteropServices;

namespace lorrivik
{
	// Member Visibility.Internal
	// The one member of the native module that the marshalling helpers call.
	internal unsafe class UnmanagedMemory
	{
		public static void* Malloc(uint size) {
			return Marshal.AllocHGlobal((int) size).ToPointer();
		}
	}
}
