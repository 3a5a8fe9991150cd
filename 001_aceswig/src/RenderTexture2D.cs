/*
 * Wraps a native render target as a Texture2D. It overrides the size and texture class queries to
 * use the RenderTexture2D native entry points, while the other Texture2D calls stay on the base
 * wrapper.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class RenderTexture2D : Texture2D {
        private HandleRef swigCPtr;

        internal RenderTexture2D(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.RenderTexture2D_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(RenderTexture2D obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~RenderTexture2D() {
            Dispose();
        }

        /// <summary>
        /// Only suppresses finalization, so after the finalizer or an explicit call the native
        /// object and the handle are unchanged.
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
            Vector2DI ret = ace_core_csPINVOKE.RenderTexture2D_GetSize(swigCPtr);
            return ret;
        }

        /// <summary>
        /// Casts the native int result to eTextureClassType without checking its range.
        /// </summary>
        public override eTextureClassType GetType() {
            eTextureClassType ret = (eTextureClassType)ace_core_csPINVOKE.RenderTexture2D_GetType(swigCPtr);
            return ret;
        }
    }
}
