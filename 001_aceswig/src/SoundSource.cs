/*
 * Wraps native sound data together with its loop settings. The loop start point, loop end point
 * and looping flag are stored and read on the native side, and GetLength returns the length as a
 * float. Instances are passed to Sound.Play to start playback.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class SoundSource : IReference {
        private HandleRef swigCPtr;

        internal SoundSource(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.SoundSource_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(SoundSource obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Only suppresses finalization. No native object is released here, and this class declares
        /// no finalizer of its own.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                GC.SuppressFinalize(this);
            }
        }

        public IntPtr GetPtr() {
            return swigCPtr.Handle;
        }

        public virtual float GetLoopStartingPoint() {
            float ret = ace_core_csPINVOKE.SoundSource_GetLoopStartingPoint(swigCPtr);
            return ret;
        }

        /// <summary>
        /// The value is forwarded without any check in this wrapper against GetLength or the loop
        /// end point.
        /// </summary>
        public virtual void SetLoopStartingPoint(float startingPoint) {
            ace_core_csPINVOKE.SoundSource_SetLoopStartingPoint(swigCPtr, startingPoint);
        }

        public virtual float GetLoopEndPoint() {
            float ret = ace_core_csPINVOKE.SoundSource_GetLoopEndPoint(swigCPtr);
            return ret;
        }

        public virtual void SetLoopEndPoint(float endPoint) {
            ace_core_csPINVOKE.SoundSource_SetLoopEndPoint(swigCPtr, endPoint);
        }

        public virtual bool GetIsLoopingMode() {
            bool ret = ace_core_csPINVOKE.SoundSource_GetIsLoopingMode(swigCPtr);
            return ret;
        }

        /// <summary>
        /// Only sets the flag. The loop points set separately are not changed by this call.
        /// </summary>
        public virtual void SetIsLoopingMode(bool isLoopingMode) {
            ace_core_csPINVOKE.SoundSource_SetIsLoopingMode(swigCPtr, isLoopingMode);
        }

        public virtual float GetLength() {
            float ret = ace_core_csPINVOKE.SoundSource_GetLength(swigCPtr);
            return ret;
        }
    }
}
