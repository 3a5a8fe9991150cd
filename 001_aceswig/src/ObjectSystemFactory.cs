/*
 * Wraps a native factory whose methods each create one scene, layer, object, effect or transition
 * on the native side and return it in a new managed wrapper. Every create method follows one
 * pattern: call the matching ace_core_csPINVOKE function, turn a zero pointer into null, and
 * otherwise wrap the pointer with an ownership flag. That flag is true for some methods and false
 * for others, so callers must check each method before relying on disposal to free the result.
 * Only CreateLayer3D takes an argument and checks for a pending native exception.
 */
namespace ace.swig {
    using System;
    using System.Runtime.InteropServices;

    internal class ObjectSystemFactory : IDisposable {
        /// <summary>
        /// Native pointer to the factory, reset to zero once Dispose has run. As a HandleRef it
        /// also keeps this wrapper reachable for the duration of each p/invoke call.
        /// </summary>
        private HandleRef swigCPtr;
        /// <summary>
        /// True when this wrapper must delete the native factory. It is set by the constructor and
        /// cleared just before the delete, so the delete runs at most once.
        /// </summary>
        protected bool swigCMemOwn;

        internal ObjectSystemFactory(IntPtr cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        /// <summary>
        /// Returns a zero handle for null, so native functions receive a null pointer rather than
        /// this method throwing.
        /// </summary>
        internal static HandleRef getCPtr(ObjectSystemFactory obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~ObjectSystemFactory() {
            Dispose();
        }

        /// <summary>
        /// lock(this) serializes an explicit call with the finalizer thread. The zero check makes
        /// repeated calls do nothing beyond suppressing finalization.
        /// </summary>
        public virtual void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        ace_core_csPINVOKE.delete_ObjectSystemFactory(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        public virtual CoreTextureObject2D CreateTextureObject2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateTextureObject2D(swigCPtr);
            // Marked as owning (true). Compare this with CreateCameraObject2D, whose wrapper is
            // marked non-owning (false).
            CoreTextureObject2D ret = (cPtr == IntPtr.Zero) ? null : new CoreTextureObject2D(cPtr, true);
            return ret;
        }

        public virtual CoreCameraObject2D CreateCameraObject2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateCameraObject2D(swigCPtr);
            // Marked non-owning (false), unlike the 3D camera, which is created with true.
            CoreCameraObject2D ret = (cPtr == IntPtr.Zero) ? null : new CoreCameraObject2D(cPtr, false);
            return ret;
        }

        public virtual CoreTextObject2D CreateTextObject2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateTextObject2D(swigCPtr);
            CoreTextObject2D ret = (cPtr == IntPtr.Zero) ? null : new CoreTextObject2D(cPtr, false);
            return ret;
        }

        public virtual CoreEffectObject2D CreateEffectObject2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateEffectObject2D(swigCPtr);
            CoreEffectObject2D ret = (cPtr == IntPtr.Zero) ? null : new CoreEffectObject2D(cPtr, false);
            return ret;
        }

        public virtual CoreMapObject2D CreateMapObject2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateMapObject2D(swigCPtr);
            CoreMapObject2D ret = (cPtr == IntPtr.Zero) ? null : new CoreMapObject2D(cPtr, false);
            return ret;
        }

        public virtual CoreLayer2D CreateLayer2D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateLayer2D(swigCPtr);
            // Marked as owning (true), as are the 3D layer, scene and post effect below.
            CoreLayer2D ret = (cPtr == IntPtr.Zero) ? null : new CoreLayer2D(cPtr, true);
            return ret;
        }

        public virtual CoreEffectObject3D CreateEffectObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateEffectObject3D(swigCPtr);
            CoreEffectObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreEffectObject3D(cPtr, false);
            return ret;
        }

        public virtual CoreModelObject3D CreateModelObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateModelObject3D(swigCPtr);
            CoreModelObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreModelObject3D(cPtr, true);
            return ret;
        }

        public virtual CoreCameraObject3D CreateCameraObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateCameraObject3D(swigCPtr);
            CoreCameraObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreCameraObject3D(cPtr, true);
            return ret;
        }

        public virtual CoreDirectionalLightObject3D CreateDirectionalLightObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateDirectionalLightObject3D(swigCPtr);
            CoreDirectionalLightObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreDirectionalLightObject3D(cPtr, true);
            return ret;
        }

        public virtual CoreMassModelObject3D CreateCoreMassModelObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateCoreMassModelObject3D(swigCPtr);
            // Marked non-owning (false), as are the terrain object and the transition.
            CoreMassModelObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreMassModelObject3D(cPtr, false);
            return ret;
        }

        public virtual CoreTerrainObject3D CreateCoreTerrainObject3D() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateCoreTerrainObject3D(swigCPtr);
            CoreTerrainObject3D ret = (cPtr == IntPtr.Zero) ? null : new CoreTerrainObject3D(cPtr, false);
            return ret;
        }

        public virtual CoreLayer3D CreateLayer3D(RenderSettings settings) {
            // A null settings argument reaches the native side as a zero handle through
            // RenderSettings.getCPtr.
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateLayer3D(swigCPtr, RenderSettings.getCPtr(settings));
            CoreLayer3D ret = (cPtr == IntPtr.Zero) ? null : new CoreLayer3D(cPtr, true);
            // Checked only after the wrapper is built, so an error recorded during the native call
            // is rethrown here as a managed exception instead of the result being returned.
            if (ace_core_csPINVOKE.SWIGPendingException.Pending) throw ace_core_csPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public virtual CoreScene CreateScene() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateScene(swigCPtr);
            CoreScene ret = (cPtr == IntPtr.Zero) ? null : new CoreScene(cPtr, true);
            return ret;
        }

        public virtual CorePostEffect CreatePostEffect() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreatePostEffect(swigCPtr);
            CorePostEffect ret = (cPtr == IntPtr.Zero) ? null : new CorePostEffect(cPtr, true);
            return ret;
        }

        public virtual CoreTransition CreateTransition() {
            IntPtr cPtr = ace_core_csPINVOKE.ObjectSystemFactory_CreateTransition(swigCPtr);
            CoreTransition ret = (cPtr == IntPtr.Zero) ? null : new CoreTransition(cPtr, false);
            return ret;
        }
    }
}
