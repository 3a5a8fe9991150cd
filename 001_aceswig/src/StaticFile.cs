/*
 * Wraps a native file held in memory and exposes its contents as a raw unmanaged pointer plus a
 * size. Callers read the data by pairing GetData with GetSize, for example with Marshal.Copy.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class StaticFile : IReference {
        private HandleRef swigCPtr;

        internal StaticFile(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.StaticFile_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(StaticFile obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~StaticFile() {
            Dispose();
        }

        /// <summary>
        /// Only suppresses finalization, including when it runs from the finalizer above, so the
        /// native file is not released here.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }

        /// <summary>
        /// Returns an unmanaged address, not a managed copy of the data.
        /// </summary>
        public virtual IntPtr GetData() {
            IntPtr ret = ace_core_csPINVOKE.StaticFile_GetData(swigCPtr);
            return ret;
        }

        public virtual int GetSize() {
            int ret = ace_core_csPINVOKE.StaticFile_GetSize(swigCPtr);
            return ret;
        }
    }
}
