/*
 * Wraps the concrete native render texture and forwards size, format and reference counting to the
 * RenderTexture2D_Imp entry points. The reference count lives on the native object, so AddRef and
 * Release change it there and GetRef reads it back.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class RenderTexture2D_Imp : RenderTexture2D {
        private HandleRef swigCPtr;

        internal RenderTexture2D_Imp(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.RenderTexture2D_Imp_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(RenderTexture2D_Imp obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Leaves the handle and native object alone and does not call Release. Any reference this
        /// wrapper stands for must be released explicitly.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }

        public override Vector2DI GetSize() {
            Vector2DI ret = ace_core_csPINVOKE.RenderTexture2D_Imp_GetSize(swigCPtr);
            return ret;
        }

        public override TextureFormat GetFormat() {
            TextureFormat ret = (TextureFormat)ace_core_csPINVOKE.RenderTexture2D_Imp_GetFormat(swigCPtr);
            return ret;
        }

        /// <summary>
        /// Returns the count as the native side reports it, because the wrapper keeps no count of
        /// its own.
        /// </summary>
        public override int GetRef() {
            int ret = ace_core_csPINVOKE.RenderTexture2D_Imp_GetRef(swigCPtr);
            return ret;
        }

        public override int AddRef() {
            int ret = ace_core_csPINVOKE.RenderTexture2D_Imp_AddRef(swigCPtr);
            return ret;
        }

        /// <summary>
        /// Returns the count the native side reports after the release. Dispose does not call this
        /// method.
        /// </summary>
        public override int Release() {
            int ret = ace_core_csPINVOKE.RenderTexture2D_Imp_Release(swigCPtr);
            return ret;
        }
    }
}
