/*
 * Wraps a native mouse side-button state and reads its MouseButtonState through
 * SideButton_GetButtonState. Wrappers made by the two public constructors allocate the native
 * object and own it, while those that Mouse_Imp hands out do not own theirs.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class SideButton : IMouseButtonState {
        private HandleRef swigCPtr;

        internal SideButton(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.SideButton_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(SideButton obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~SideButton() {
            Dispose();
        }

        /// <summary>
        /// Deletes the native button only when this wrapper owns it, then resets the handle so a
        /// later finalizer call skips the delete. The inherited ownership flag is cleared before
        /// base.Dispose runs.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        ace_core_csPINVOKE.delete_SideButton(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public override MouseButtonState GetButtonState() {
            // The native int is cast to MouseButtonState without checking its range.
            MouseButtonState ret = (MouseButtonState)ace_core_csPINVOKE.SideButton_GetButtonState(swigCPtr);
            return ret;
        }

        public SideButton() : this(ace_core_csPINVOKE.new_SideButton__SWIG_0(), true) {
        }

        /// <summary>
        /// Passes the state as its int value together with the double-click flag, and takes
        /// ownership (true).
        /// </summary>
        public SideButton(MouseButtonState mouseButtonState, bool doubleClicked) : this(ace_core_csPINVOKE.new_SideButton__SWIG_1((int)mouseButtonState, doubleClicked), true) {
        }
    }
}
