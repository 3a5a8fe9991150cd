/*
 * Names the sunny grassland environment map and points its irradiance and radiance lighting at the
 * diffuse and specular HDR textures.
 */
using System;
namespace thrts3.Parameter.EnvironmentMap {
    public class Grass_Sunny01 : EnvironmentMapParameter {
        public Grass_Sunny01() {
            Name = "晴天(草原)";
            IrradiancePath = "thrts3/Environment/Grass_Sunny01/Grass_Sunny01DiffuseHDR.dds";
            RadiancePath = "thrts3/Environment/Grass_Sunny01/Grass_Sunny01SpecularHDR.dds";
        }
    }
}
