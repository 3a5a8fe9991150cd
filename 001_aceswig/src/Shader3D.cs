/*
 * Managed wrapper for a native 3D shader that adds nothing beyond exposing its unconverted pointer
 * through GetPtr. Dispose only suppresses finalization and leaves the native object alone.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Shader3D : IReference {
        private HandleRef swigCPtr;

        internal Shader3D(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Shader3D_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Shader3D obj) {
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
