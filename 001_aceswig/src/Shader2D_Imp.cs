/*
 * Wraps the concrete 2D shader. Create builds one natively from a graphics object, shader text, a
 * file name and a log, and returns it as a non-owning wrapper.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Shader2D_Imp : Shader2D {
        private HandleRef swigCPtr;

        internal Shader2D_Imp(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Shader2D_Imp_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Shader2D_Imp obj) {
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

        public static Shader2D_Imp Create(Graphics graphics, string shaderText, string shaderFileName, Log log) {
            // Null graphics or log arguments become zero handles through getCPtr, and the two
            // strings are marshalled by the p/invoke declaration. A zero result yields null.
            IntPtr cPtr = ace_core_csPINVOKE.Shader2D_Imp_Create(Graphics.getCPtr(graphics), shaderText, shaderFileName, Log.getCPtr(log));
            Shader2D_Imp ret = (cPtr == IntPtr.Zero) ? null : new Shader2D_Imp(cPtr, false);
            return ret;
        }
    }
}
