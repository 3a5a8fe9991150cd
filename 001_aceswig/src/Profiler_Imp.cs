/*
 * Wraps the concrete native profiler. Create obtains one from the native side, and the Start and
 * End overrides go through the Profiler_Imp entry points instead of the Profiler ones.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Profiler_Imp : Profiler {
        private HandleRef swigCPtr;

        /// <summary>
        /// Keeps its own unconverted pointer in a private field. This field is separate from the
        /// same-named field in Profiler, which holds the pointer after Profiler_SWIGUpcast.
        /// </summary>
        internal Profiler_Imp(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Profiler_Imp_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Profiler_Imp obj) {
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

        public static Profiler_Imp Create() {
            IntPtr cPtr = ace_core_csPINVOKE.Profiler_Imp_Create();
            // The returned wrapper is non-owning (false). A zero pointer returns null.
            Profiler_Imp ret = (cPtr == IntPtr.Zero) ? null : new Profiler_Imp(cPtr, false);
            return ret;
        }

        public override void Start(int id) {
            ace_core_csPINVOKE.Profiler_Imp_Start(swigCPtr, id);
        }

        public override void End(int id) {
            ace_core_csPINVOKE.Profiler_Imp_End(swigCPtr, id);
        }
    }
}
