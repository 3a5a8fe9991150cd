/*
 * Managed wrapper for a native 2D shader that adds no operations beyond exposing its unconverted
 * pointer through GetPtr. Dispose only suppresses finalization and leaves the native object alone.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Shader2D : IReference {
        private HandleRef swigCPtr;

        internal Shader2D(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Shader2D_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Shader2D obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }
    }
}
