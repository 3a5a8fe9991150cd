/*
 * Wraps a native 2D texture and forwards size, format, saving and locking to the Texture2D entry
 * points. Lock fills a TextureLockInfomation struct passed by reference and returns a bool, and
 * Unlock ends the lock natively. RenderTexture2D derives from this class and overrides the size
 * and class type queries.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Texture2D : Texture {
        private HandleRef swigCPtr;

        internal Texture2D(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Texture2D_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Texture2D obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~Texture2D() {
            Dispose();
        }

        /// <summary>
        /// Only suppresses finalization, so both the finalizer and explicit calls leave the native
        /// texture alone.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }

        public virtual Vector2DI GetSize() {
            Vector2DI ret = ace_core_csPINVOKE.Texture2D_GetSize(swigCPtr);
            return ret;
        }

        public virtual TextureFormat GetFormat() {
            TextureFormat ret = (TextureFormat)ace_core_csPINVOKE.Texture2D_GetFormat(swigCPtr);
            return ret;
        }

        /// <summary>
        /// The path string is marshalled by the p/invoke declaration, and the result is the native
        /// call's bool.
        /// </summary>
        public virtual bool Save(string path) {
            bool ret = ace_core_csPINVOKE.Texture2D_Save(swigCPtr, path);
            return ret;
        }

        /// <summary>
        /// info is marshalled by reference, so values the native side writes appear in the caller's
        /// variable after the call.
        /// </summary>
        public virtual bool Lock(ref TextureLockInfomation info) {
            bool ret = ace_core_csPINVOKE.Texture2D_Lock(swigCPtr, ref info);
            return ret;
        }

        public virtual void Unlock() {
            ace_core_csPINVOKE.Texture2D_Unlock(swigCPtr);
        }

        public override eTextureClassType GetType() {
            eTextureClassType ret = (eTextureClassType)ace_core_csPINVOKE.Texture2D_GetType(swigCPtr);
            return ret;
        }
    }
}
