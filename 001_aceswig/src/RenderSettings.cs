/*
 * Holds native rendering options that CreateLayer3D in the factory takes as input. The public
 * constructor allocates a native settings object that this wrapper owns. The two properties read
 * and write their values directly on that native object, so nothing is cached on the managed side.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class RenderSettings : IDisposable {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal RenderSettings(IntPtr cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(RenderSettings obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~RenderSettings() {
            Dispose();
        }

        public virtual void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        ace_core_csPINVOKE.delete_RenderSettings(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Each get and set is a separate native call, so a value read here always reflects the
        /// native object's current state.
        /// </summary>
        public bool IsLightweightMode {
            set {
                ace_core_csPINVOKE.RenderSettings_IsLightweightMode_set(swigCPtr, value);
            } 
            get {
                bool ret = ace_core_csPINVOKE.RenderSettings_IsLightweightMode_get(swigCPtr);
                return ret;
            } 
        }

        /// <summary>
        /// The enum crosses the boundary as an int in both directions, and the cast does not check
        /// that the int matches a defined VisualizedBufferType member.
        /// </summary>
        public VisualizedBufferType VisualizedBuffer {
            set {
                ace_core_csPINVOKE.RenderSettings_VisualizedBuffer_set(swigCPtr, (int)value);
            } 
            get {
                VisualizedBufferType ret = (VisualizedBufferType)ace_core_csPINVOKE.RenderSettings_VisualizedBuffer_get(swigCPtr);
                return ret;
            } 
        }

        /// <summary>
        /// Passes true, so Dispose or the finalizer calls delete_RenderSettings on the newly
        /// allocated object.
        /// </summary>
        public RenderSettings() : this(ace_core_csPINVOKE.new_RenderSettings(), true) {
        }
    }
}
