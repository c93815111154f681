/*
 * Opaque 24-byte native value type; its assignment and destruction take raw pointers and are
 * forwarded to native routines in Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Json
{
    [StructLayout(LayoutKind.Sequential, Size= 24), NativeCppClass]
    public unsafe struct Value
    {
        // operator=
        public static unsafe void Assign(Value* A_0, Value* A_1) =>
            Module1.aln(A_0, A_1);

        // dtor
        public static unsafe void Destroy(Value* A_0) { Module1.alu(A_0); }
    }



}
