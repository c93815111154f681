/*
 * Opaque 8-byte native exception pointer whose copy and destruction are forwarded, through raw
 * pointers, to Module1's exception-pointer routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size= 8), NativeCppClass]
    internal unsafe struct exception_ptr
    {
        // operator=
        public static unsafe void Assign(exception_ptr* A_0, exception_ptr* A_1) =>
            Module1.__ExceptionPtrCopy(A_0, A_1);

        // dtor
        public static unsafe void Destroy(exception_ptr* A_0) =>
            Module1.__ExceptionPtrDestroy(A_0);
    }
}
