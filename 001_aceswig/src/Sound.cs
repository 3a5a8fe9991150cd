/*
 * Wraps a native sound player. Play starts a SoundSource and returns an integer id, and the
 * per-playback methods take that id to query, stop, pause, resume, set the volume or fade. StopAll
 * takes no id.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class Sound : IReference {
        private HandleRef swigCPtr;

        internal Sound(IntPtr cPtr, bool cMemoryOwn) : base(ace_core_csPINVOKE.Sound_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(Sound obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// When this wrapper owns its native object, Dispose turns ownership off and throws
        /// MethodAccessException instead of deleting, so on that path the handle is not reset and
        /// base.Dispose is not reached. A non-owning wrapper resets its handle and continues to
        /// base.Dispose.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        throw new MethodAccessException("C++ destructor does not have public access");
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public virtual int Play(SoundSource soundSource) {
            // A null soundSource reaches the native side as a zero handle. The returned id is the
            // value the other methods expect.
            int ret = ace_core_csPINVOKE.Sound_Play(swigCPtr, SoundSource.getCPtr(soundSource));
            return ret;
        }

        public virtual bool IsPlaying(int id) {
            bool ret = ace_core_csPINVOKE.Sound_IsPlaying(swigCPtr, id);
            return ret;
        }

        public virtual void StopAll() {
            ace_core_csPINVOKE.Sound_StopAll(swigCPtr);
        }

        public virtual void Stop(int id) {
            ace_core_csPINVOKE.Sound_Stop(swigCPtr, id);
        }

        public virtual void Pause(int id) {
            ace_core_csPINVOKE.Sound_Pause(swigCPtr, id);
        }

        public virtual void Resume(int id) {
            ace_core_csPINVOKE.Sound_Resume(swigCPtr, id);
        }

        public virtual void SetVolume(int id, float volume) {
            ace_core_csPINVOKE.Sound_SetVolume(swigCPtr, id, volume);
        }

        /// <summary>
        /// The id and duration are forwarded unchanged, with no check in this wrapper.
        /// </summary>
        public virtual void FadeIn(int id, float second) {
            ace_core_csPINVOKE.Sound_FadeIn(swigCPtr, id, second);
        }

        public virtual void FadeOut(int id, float second) {
            ace_core_csPINVOKE.Sound_FadeOut(swigCPtr, id, second);
        }
    }
}
