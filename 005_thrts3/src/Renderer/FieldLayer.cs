/*
 * Sets up the 3D layer for the game field: one camera, one directional light, SSAO values,
 * environment cubemaps and the model caches that building, unit and accessory objects load from.
 * Callers write the public camera, light, ambient, tone and buffer fields, and OnUpdated copies
 * them into the engine objects on every update. RenderSettings choose whether HDR, light bloom and
 * colour correction run and whether models load without AO; ChangeRenderSettings rebuilds the post
 * effects from a new set. The static camera helpers only forward to CameraUtils.
 */
using System;
using ace;
using thrts3.Utils;

namespace thrts3.Renderer
{
    /// <summary>
    /// Bloom and HDR are on only when LightBloom is true and LightweightMode is false; models load
    /// without AO when LightweightMode is true or AO is false.
    /// </summary>
    public struct RenderSettings
    {
        public bool LightweightMode;
        public bool LightBloom;
        public bool AO;
        public bool MinimumObjects;

        private RenderSettings(bool state = false)
        {
            LightweightMode = false;
            LightBloom = true;
            AO = true;
        }
    }

    /// <summary>
    /// 環境光を表す。
    /// </summary>
    public class EnvironmentParameter
    {
        /// <summary>
        /// 光の塊のしきい値
        /// </summary>
        public float LightBloomThreshold = 0.375f;

        /// <summary>
        /// 光の塊のべき乗
        /// </summary>
        public float LightBloomPower = 1.0f;

        /// <summary>
        /// 光の塊の強さ
        /// </summary>
        public float LightBloomIntensity = 8;

        /// <summary>
        /// ライティングの強さ
        /// </summary>
        public float DirecitonalLightIntensity = 5.0f;

        /// <summary>
        /// ライティングの上下の角度
        /// </summary>
        public float DirectionalLightRotationX = 45.0f;

        /// <summary>
        /// ライティングの左右の角度
        /// </summary>
        public float DirectionalLightRotationY = 45.0f + 90.0f;

        /// <summary>
        /// 環境光の拡散の強さ
        /// </summary>
        public float EnvironmentDiffuseIntensity = 0.25f;

        /// <summary>
        /// 環境光の反射の強さ
        /// </summary>
        public float EnvironmentSpecularIntensity = 1.0f;
    }

    public class FieldLayer : Layer3D
    {
        CameraObject3D cameraObj;

        /// <summary>
        /// Copied to the camera object on every update; CalcCameraParameters can produce a matching
        /// set of these values from a focus, distance and rotation.
        /// </summary>
        public Vector3DF CameraFocus;
        public Vector3DF CameraPosition;
        public float CameraFieldOfView;
        public float CameraZFar;
        public float CameraZNear;

        DirectionalLightObject3D lightObj;

        /// <summary>
        /// 環境光（空）の色
        /// </summary>
        public Color SkyEnvironmentColor;

        /// <summary>
        /// 環境光（地面）の色
        /// </summary>
        public Color GroundEnvironmentColor;

        /// <summary>
        /// 環境光の明るさ
        /// </summary>
        public float EnvironmentColorIntensity;

        /// <summary>
        /// Its light, environment and bloom values overwrite the engine objects' settings on every
        /// update, so changes here take effect on the next frame.
        /// </summary>
        public EnvironmentParameter EnvironmentParameter = new EnvironmentParameter();

        public VisualizedBufferType VisualizedBuffer;

        PostEffectLightBloom lightBloom;
        
        ColorCorrection colorCorrection;

        /// <summary>
        /// Written to all three channel minimums and maximums of the colour correction each update
        /// while bloom exists; the defaults 0 and 1.5 map a channel value of 1.5 to 1.0.
        /// </summary>
        public float ToneMin;
        public float ToneMax = 1.5f;

        /// <summary>
        /// Created once per layer and used by every object that loads its model through this layer.
        /// </summary>
        internal BuildingModelContainer BuildingModelContainer { get; private set; }
        internal ModelContainer ModelContainer { get; private set; }
        internal MassModelContainer MassModelContainer { get; private set; }
        internal CharactorModelContainer CharactorModelContainer { get; private set; }
        internal MassCharactorModelContainer MassCharactorModelContainer { get; private set; }
        internal EffectContainer EffectContainer { get; private set; }

        RenderSettings renderSettings;

        public FieldLayer(int width, int height ,RenderSettings rs)
            : base(null)
        {
            this.renderSettings = rs;

            this.BuildingModelContainer = new BuildingModelContainer();
            this.ModelContainer = new ModelContainer();
            this.MassModelContainer = new MassModelContainer();
            this.CharactorModelContainer = new CharactorModelContainer();
            this.MassCharactorModelContainer = new MassCharactorModelContainer();
            this.EffectContainer = new EffectContainer();

            cameraObj = new CameraObject3D();
            cameraObj.WindowSize = new Vector2DI(width, height);
            AddObject(cameraObj);

            // HDR and bloom are decided from the same settings before the base render settings are
            // built.
            ChangeHDR(IsHDREnabled(rs));
            ChangeLightBloom(IsLightBloomEnabled(rs));
            
            var settings = new ace.RenderSettings();
            // Starts with no buffer visualized; OnUpdated then applies the VisualizedBuffer field
            // on each update.
            settings.VisualizedBuffer = ace.VisualizedBufferType.No;
            if (rs.LightweightMode)
            {
                settings.IsLightweightMode = true;
            }
            this.Settings = settings;

            lightObj = new DirectionalLightObject3D();
            // These start values match EnvironmentParameter's defaults of 45 and 135 degrees and
            // intensity 5, so the first update does not visibly change the light.
            lightObj.Rotation = new Vector3DF(45, 45 + 90, 0);
            lightObj.Color = new Color(220, 220, 255, 255);
            lightObj.Intensity = 5.0f;
            AddObject(lightObj);

            this.SSAO_Bias = 0.375f;
            this.SSAO_Intensity = 20;
            this.SSAO_FarPlain = 400;
            this.SSAO_Radius = 2;

            // Ambient starts black, leaving lighting to the diffuse and specular cubemaps until
            // OnUpdated writes the ambient fields.
            this.SetSkyAmbientColor(new Color(0, 0, 0, 255));
            this.SetGroundAmbientColor(new Color(0, 0, 0, 255));
            var diffuse = Engine.Graphics.CreateCubemapTextureFromSingleImageFile("thrts3/Environment/Sunny01/Sunny01DiffuseHDR.dds");
            var specular = Engine.Graphics.CreateCubemapTextureFromSingleImageFile("thrts3/Environment/Sunny01/Sunny01SpecularHDR.dds");
            this.SetEnvironmentColor(diffuse, specular);
            this.SetEnvironmentColorIntensity(1, 1);
        }

        /// <summary>
        /// Pushes the public fields into the engine objects in a fixed order: camera, light,
        /// ambient and environment, bloom with colour correction, then buffer visualization.
        /// </summary>
        protected override void OnUpdated()
        {
            cameraObj.Focus = CameraFocus;
            cameraObj.Position = CameraPosition;
            cameraObj.FieldOfView = CameraFieldOfView;
            cameraObj.ZFar = CameraZFar;
            cameraObj.ZNear = CameraZNear;

            lightObj.Intensity = EnvironmentParameter.DirecitonalLightIntensity;
            lightObj.Rotation = new Vector3DF(
                EnvironmentParameter.DirectionalLightRotationX,
                EnvironmentParameter.DirectionalLightRotationY,
                0);

            this.SetAmbientColorIntensity(EnvironmentColorIntensity);
            this.SetSkyAmbientColor(SkyEnvironmentColor);
            this.SetGroundAmbientColor(GroundEnvironmentColor);
            this.SetEnvironmentColorIntensity(
                EnvironmentParameter.EnvironmentDiffuseIntensity,
                EnvironmentParameter.EnvironmentSpecularIntensity);
            
            // Bloom and colour correction are created together in ChangeLightBloom, so a non-null
            // bloom is taken to mean the colour correction exists too; the bloom's start values
            // 0.25, 1 and 10 are replaced here by the EnvironmentParameter ones.
            if (lightBloom != null)
            {
                lightBloom.Threshold = EnvironmentParameter.LightBloomThreshold;
                lightBloom.Power = EnvironmentParameter.LightBloomPower;
                lightBloom.Intensity = EnvironmentParameter.LightBloomIntensity;
                
                colorCorrection.RMin = ToneMin;
                colorCorrection.GMin = ToneMin;
                colorCorrection.BMin = ToneMin;
                colorCorrection.RMax = ToneMax;
                colorCorrection.GMax = ToneMax;
                colorCorrection.BMax = ToneMax;
            }

            // The settings are read, changed and assigned back as a whole; the cast converts
            // VisualizedBuffer by its numeric value.
            var s = this.Settings;
            s.VisualizedBuffer = (ace.VisualizedBufferType)VisualizedBuffer;
            this.Settings = s;
        }


        public RenderSettings GetRenderSettings()
        {
            return renderSettings;
        }

        /// <summary>
        /// Both post-effect lists are cleared first because ChangeLightBloom only adds effects and
        /// never removes them; without the clear, a second call with bloom on would add another
        /// bloom and colour correction to the camera.
        /// </summary>
        public void ChangeRenderSettings(RenderSettings rs)
        {
            ClearPostEffects();
            cameraObj.ClearPostEffects();

            ChangeLightBloom(IsLightBloomEnabled(rs));
            ChangeHDR(IsHDREnabled(rs));

            var settings = this.Settings;
            settings.IsLightweightMode = rs.LightweightMode;
            this.Settings = settings;

            // Stored last, so IsLoadingWithoutAO reports the new AO choice only to objects loaded
            // after this call; objects already loaded keep the materials they got.
            renderSettings = rs;
        }
        
        /// <summary>
        /// モデルとマテリアルのロード時に
        /// アンビエントオクルージョンを反映しないか
        /// </summary>
        internal bool IsLoadingWithoutAO()
        {
            // E.g. LightweightMode false and AO true gives false, so AO textures and materials are
            // used; lightweight mode or AO off gives true.
            return renderSettings.LightweightMode || !renderSettings.AO;
        }

        private bool IsLightBloomEnabled(RenderSettings rs)
        {
            // Same condition as IsHDREnabled, so HDR and bloom are switched together.
            return rs.LightBloom && !rs.LightweightMode;
        }

        /// <summary>
        /// 光の塊の表示を更新する。
        /// </summary>
        private void ChangeLightBloom(bool enabled)
        {
            // When disabled nothing is added, and removing earlier effects depends on the clear in
            // ChangeRenderSettings; each enabled call creates new effect instances.
            if (enabled)
            {
                lightBloom = new PostEffectLightBloom();
                lightBloom.Threshold = 0.25f;
                lightBloom.Power = 1.0f;
                lightBloom.Intensity = 10;

                cameraObj.AddPostEffect(lightBloom);

                colorCorrection = new ColorCorrection();
                // The range 0..1.5 matches the ToneMin and ToneMax defaults that OnUpdated writes
                // later.
                colorCorrection.RMin = 0;
                colorCorrection.RMax = 1.5f;

                colorCorrection.GMin = 0;
                colorCorrection.GMax = 1.5f;
                
                colorCorrection.BMin = 0;
                colorCorrection.BMax = 1.5f;

                cameraObj.AddPostEffect(colorCorrection);
            }
        }

        private bool IsHDREnabled(RenderSettings rs)
        {
            return rs.LightBloom && !rs.LightweightMode;
        }

        /// <summary>
        /// HDRの表示を更新する。
        /// </summary>
        private void ChangeHDR(bool enabled)
        {
            cameraObj.HDRMode = enabled;
        }


        /// <summary>
        /// Forwards to CameraUtils; the outputs fit the Camera* fields, which OnUpdated copies to
        /// the camera.
        /// </summary>
        public static void CalcCameraParameters(
            Vector3DF cameraFocus,
            float cameraDistance,
            float cameraRotation,
            out Vector3DF focus,
            out Vector3DF position,
            out float fov,
            out float znear,
            out float zfar)
        {
            CameraUtils.CalcCameraParameters(
                    cameraFocus,
                    cameraDistance,
                    cameraRotation,
                    out focus,
                    out position,
                    out fov,
                    out znear,
                    out zfar);
        }

        public static float GetCameraDistanceMax()
        {
            return CameraUtils.CameraDistanceMax;
        }

        public static float GetCameraDistanceMin()
        {
            return CameraUtils.CameraDistanceMin;
        }

        /// <summary>
        /// Forwards to CameraUtils.CalcMoving with the camera rotation and returns its two outputs
        /// unchanged.
        /// </summary>
        public static void MouseMove(
            float cameraRotation,
            float x,
            float y,
            out float dx,
            out float dy)
        {
            float ox, oy;
            CameraUtils.CalcMoving(cameraRotation, x, y, out ox, out oy);

            dx = ox;
            dy = oy;
        }

        /// <summary>
        /// Unlike intensity and rotation, the colour is not rewritten by OnUpdated, so a value set
        /// here persists; the start colour is (220, 220, 255, 255).
        /// </summary>
        public Color DirectionalLightColor
        {
            get
            {
                return lightObj.Color;
            }
            set
            {
                lightObj.Color = value;
            }
        }
    }
}
