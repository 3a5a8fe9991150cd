/*
 * Wraps a native profiler that marks measured sections with Start and End calls keyed by an
 * integer id. The base class receives the pointer converted by Profiler_SWIGUpcast, and GetPtr
 * exposes the unconverted one.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Profiler : ReferenceObject {
        private HandleRef swigCPtr;

        internal Profiler(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Profiler_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Profiler obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Only suppresses finalization under the lock. The handle and the native object are left
        /// as they are, and base.Dispose is not called.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }

        public virtual void Start(int id) {
            ace_core_csPINVOKE.Profiler_Start(swigCPtr, id);
        }

        public virtual void End(int id) {
            ace_core_csPINVOKE.Profiler_End(swigCPtr, id);
        }
    }
}
