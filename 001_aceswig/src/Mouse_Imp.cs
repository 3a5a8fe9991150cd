/*
 * Wraps a native mouse implementation behind the managed Mouse type and forwards each query
 * through ace_core_csPINVOKE with the stored native pointer. Create binds a mouse to a window's
 * native handle. RefreshInputState asks the native side to update its input state, and the button
 * and position getters then read that state.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Mouse_Imp : Mouse {
        private HandleRef swigCPtr;

        /// <summary>
        /// The base class receives the pointer converted by Mouse_Imp_SWIGUpcast, while this class
        /// keeps the unconverted pointer for calls on the derived type.
        /// </summary>
        internal Mouse_Imp(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Mouse_Imp_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Mouse_Imp obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~Mouse_Imp() {
            Dispose();
        }

        /// <summary>
        /// The handle is reset to zero after the first pass, so a second call, such as the
        /// finalizer after an explicit Dispose, skips the delete. The ownership flag is an
        /// inherited field and is turned off before the delete, so base.Dispose sees it already
        /// cleared.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        ace_core_csPINVOKE.delete_Mouse_Imp(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public static Mouse_Imp Create(Window_Imp window_Imp) {
            IntPtr cPtr = ace_core_csPINVOKE.Mouse_Imp_Create(Window_Imp.getCPtr(window_Imp));
            // Passes false for ownership, so disposing the returned wrapper does not delete the
            // native mouse through this class's Dispose. A zero pointer yields null.
            Mouse_Imp ret = (cPtr == IntPtr.Zero) ? null : new Mouse_Imp(cPtr, false);
            return ret;
        }

        public override SideButton GetLeftButton() {
            IntPtr cPtr = ace_core_csPINVOKE.Mouse_Imp_GetLeftButton(swigCPtr);
            // Each call builds a fresh non-owning SideButton wrapper around the pointer the native
            // side returns.
            SideButton ret = (cPtr == IntPtr.Zero) ? null : new SideButton(cPtr, false);
            return ret;
        }

        public override SideButton GetRightButton() {
            IntPtr cPtr = ace_core_csPINVOKE.Mouse_Imp_GetRightButton(swigCPtr);
            SideButton ret = (cPtr == IntPtr.Zero) ? null : new SideButton(cPtr, false);
            return ret;
        }

        public override MiddleButton GetMiddleButton() {
            IntPtr cPtr = ace_core_csPINVOKE.Mouse_Imp_GetMiddleButton(swigCPtr);
            MiddleButton ret = (cPtr == IntPtr.Zero) ? null : new MiddleButton(cPtr, false);
            return ret;
        }

        public override Vector2DF GetPosition() {
            Vector2DF ret = ace_core_csPINVOKE.Mouse_Imp_GetPosition(swigCPtr);
            return ret;
        }

        public void RefreshInputState() {
            ace_core_csPINVOKE.Mouse_Imp_RefreshInputState(swigCPtr);
        }
    }
}
