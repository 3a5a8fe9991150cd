/*
 * Names the sunny forest environment map and points its irradiance and radiance lighting at the
 * diffuse and specular HDR textures.
 */
using System;
namespace thrts3.Parameter.EnvironmentMap {
    public class Forest_Sunny01 : EnvironmentMapParameter {
        public Forest_Sunny01() {
            Name = "晴天(森)";
            IrradiancePath = "thrts3/Environment/Forest_Sunny01/Forest_Sunny01DiffuseHDR.dds";
            RadiancePath = "thrts3/Environment/Forest_Sunny01/Forest_Sunny01SpecularHDR.dds";
        }
    }
}
