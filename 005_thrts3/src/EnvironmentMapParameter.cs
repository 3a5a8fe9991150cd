/*
 * Names an environment map and its irradiance and radiance texture paths.
 */
using System;

namespace thrts3
{
    public class EnvironmentMapParameter
    {
        public string Name = String.Empty;

        public string IrradiancePath = String.Empty;

        public string RadiancePath = String.Empty;
    }
}
