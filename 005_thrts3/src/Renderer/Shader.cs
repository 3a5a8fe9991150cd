/*
 * Compiles four embedded HLSL pixel shaders, for map terrain, buildings, objects and characters,
 * into engine shaders and wraps each in a material kept in shared static fields. Initialize must
 * run before any of these fields is read, because until then every shader and material field is
 * null. The building and object sources are each compiled twice, once with ENABLED_AO prepended
 * and once without, which gives six shader and material pairs. Each source writes a shadow-depth
 * pair, a single color or four G-buffer targets, depending on the EXPORT_DEPTH and LIGHTWEIGHT
 * symbols, which this class never defines itself.
 */
namespace thrts3.Renderer
{
    /// <summary>
    /// Holds only static state, so every caller shares the same compiled shaders and materials.
    /// </summary>
    public class Shader
    {
        /// <summary>
        /// Returns at once when the flag is already set, so repeated calls do not recreate
        /// anything. The flag is set only after every pair exists. If a creation call throws
        /// partway through, the flag stays false, and the next call rebuilds every pair from the
        /// start, including pairs that were already created.
        /// </summary>
        public static void Initialize()
        {
            if (Initialized) return;

            // The define and a CRLF go in front so the define sits on its own line ahead of the
            // source's first line. This turns on the ENABLED_AO branches, which declare the t4 AO
            // texture and sample it at UVSub.
            BuildingShader = ace.Engine.Graphics.CreateShader3D("#define ENABLED_AO 1 \r\n" + buildingShader);
            // The material is built from the shader created on the line above, so each shader must
            // be created before its material.
            BuildingMaterial = ace.Engine.Graphics.CreateMaterial3D(BuildingShader);

            // Without the define, ao is fixed at 1.0, and 1 cubed is still 1, so the diffuse color
            // leaves this variant unscaled.
            BuildingShader_WithoutAO = ace.Engine.Graphics.CreateShader3D(buildingShader);
            BuildingMaterial_WithoutAO = ace.Engine.Graphics.CreateMaterial3D(BuildingShader_WithoutAO);

            // Follows the same AO and no-AO pattern as the building pair, using the object source.
            ObjectShader = ace.Engine.Graphics.CreateShader3D("#define ENABLED_AO 1 \r\n" + objectShader);
            ObjectMaterial = ace.Engine.Graphics.CreateMaterial3D(ObjectShader);

            ObjectShader_WithoutAO = ace.Engine.Graphics.CreateShader3D(objectShader);
            ObjectMaterial_WithoutAO = ace.Engine.Graphics.CreateMaterial3D(ObjectShader_WithoutAO);

            // The character and map sources get no ENABLED_AO variant. The character source
            // declares t4 unconditionally, and the map source never samples an AO texture.
            CharactorShader = ace.Engine.Graphics.CreateShader3D(charactorShader);
            CharactorMaterial = ace.Engine.Graphics.CreateMaterial3D(CharactorShader);

            MapShader = ace.Engine.Graphics.CreateShader3D(mapShader);
            MapMaterial = ace.Engine.Graphics.CreateMaterial3D(MapShader);

            // Set last so the early return in this method only skips work once all six pairs
            // exist.
            Initialized = true;
        }

        /// <summary>
        /// Compiled with ENABLED_AO, so its AO texture darkens the diffuse output.
        /// </summary>
        internal static ace.Shader3D BuildingShader;

        internal static ace.Material3D BuildingMaterial;

        /// <summary>
        /// Compiled from the same building source without the define, so it skips the t4 AO
        /// texture.
        /// </summary>
        internal static ace.Shader3D BuildingShader_WithoutAO;

        internal static ace.Material3D BuildingMaterial_WithoutAO;

        /// <summary>
        /// Object variant with AO sampling; unlike buildings, it has no team-color mask.
        /// </summary>
        internal static ace.Shader3D ObjectShader;

        internal static ace.Material3D ObjectMaterial;

        /// <summary>
        /// Object variant without AO; its diffuse color is left unscaled by AO.
        /// </summary>
        internal static ace.Shader3D ObjectShader_WithoutAO;

        internal static ace.Material3D ObjectMaterial_WithoutAO;

        /// <summary>
        /// Character shader, compiled once with no extra define.
        /// </summary>
        internal static ace.Shader3D CharactorShader;

        internal static ace.Material3D CharactorMaterial;

        /// <summary>
        /// Map shader, compiled once with no extra define.
        /// </summary>
        internal static ace.Shader3D MapShader;

        internal static ace.Material3D MapMaterial;

        /// <summary>
        /// Written only by Initialize, which checks it to avoid creating the shaders twice.
        /// </summary>
        internal static bool Initialized = false;

        /// <summary>
        /// Map pixel shader. It multiplies the vertex color by the color texture and discards
        /// whenever alpha reaches zero after either step. Visibility is a four-tap cross blur of
        /// the viewing texture at UVSub, offset by blurOffset; for example, samples 1, 1, 0, 0
        /// average to 0.5 and halve RGB. The full path writes that visibility into
        /// SmoothnessMetalnessAO.z and 0 into NormalDepth.w. It then scales every target by the
        /// density texture, so a density of 0 zeroes all four outputs. The depth-export path writes
        /// depth only, ignoring both visibility and density.
        /// </summary>
        static string mapShader = @"

//<|| モデル共通レジスタ
Texture2D		g_colorTexture		: register( t0 );
SamplerState	g_colorSampler		: register( s0 );
//>||

#ifndef LIGHTWEIGHT
Texture2D		g_normalTexture		: register( t1 );
SamplerState	g_normalSampler		: register( s1 );

Texture2D		g_metalnessTexture		: register( t2 );
SamplerState	g_metalnessSampler		: register( s2 );

Texture2D		g_smoothnessTexture		: register( t3 );
SamplerState	g_smoothnessSampler		: register( s3 );
#endif

Texture2D		g_densityTexture		: register( t4 );
SamplerState	g_densitySampler		: register( s4 );

Texture2D		g_viewingTexture		: register( t5 );
SamplerState	g_viewingSampler		: register( s5 );

float			blurOffset;

#ifdef LIGHTWEIGHT
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 Color			: Color0;
	half2 UV				: TEXCOORD0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
};
#else
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 ProjPosition		: PROJPOSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
	half3 Binormal			: BINORMAL0;
	half3 Tangent			: TANGENT0;
};
#endif

#ifdef EXPORT_DEPTH
struct PS_Output
{
	float4 Depth					: SV_Target0;
};
#else
#ifdef LIGHTWEIGHT
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
};
#else
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
	float4 SmoothnessMetalnessAO		: SV_Target1;
	float4 NormalDepth					: SV_Target2;
	float4 AO_MatID						: SV_Target3;
};
#endif
#endif

#ifndef LIGHTWEIGHT
half3 CalculateNormal( half3 normal, half3 tangent, half3 binormal, float3 normalMap )
{
	half3 n = (normalMap - 0.5) * 2.0;
	return tangent * n.x + binormal * n.y + normal * n.z;
}
#endif

PS_Output main( const PS_Input Input )
{
	float4 diffuseColor = Input.Color;
	if(diffuseColor.a == 0.0f) discard;

	diffuseColor = diffuseColor * g_colorTexture.Sample(g_colorSampler, Input.UV);
	if(diffuseColor.a == 0.0f) discard;	

	// 視界処理
	float viewing0 = g_viewingTexture.Sample(g_viewingSampler, Input.UVSub + float2(+blurOffset,0)).x;
	float viewing1 = g_viewingTexture.Sample(g_viewingSampler, Input.UVSub + float2(0,-blurOffset)).x;
	float viewing2 = g_viewingTexture.Sample(g_viewingSampler, Input.UVSub + float2(-blurOffset,0)).x;
	float viewing3 = g_viewingTexture.Sample(g_viewingSampler, Input.UVSub + float2(0,+blurOffset)).x;
	float viewing = (viewing0+viewing1+viewing2+viewing3) / 4.0;
	diffuseColor.xyz = diffuseColor.xyz * viewing;


	PS_Output Output;

#ifdef LIGHTWEIGHT
	float projDepth = 0.0;
#else
	float projDepth = (Input.ProjPosition.z / Input.ProjPosition.w);
#endif

#ifdef EXPORT_DEPTH
	// VSM用二乗バッファ含む

	float dx = ddx(projDepth);
	float dy = ddy(projDepth);
	Output.Depth.x = projDepth;
	Output.Depth.y = projDepth * projDepth + 0.25*(dx*dx+dy*dy);
	Output.Depth.z = 0.0;
	Output.Depth.w = projDepth;
#else
	Output.DiffuseColor = diffuseColor;

#ifdef LIGHTWEIGHT

	float density = g_densityTexture.Sample(g_densitySampler, Input.UVSub).x;
	Output.DiffuseColor = Output.DiffuseColor * density;

#else

	Output.DiffuseColor = diffuseColor;

	Output.NormalDepth.xyz = CalculateNormal( Input.Normal, Input.Tangent, Input.Binormal, g_normalTexture.Sample(g_normalSampler, Input.UV).xyz );
	Output.NormalDepth.w = 0.0;

	//Output.NormalDepth.xy = Input.UV.xy;
	//Output.NormalDepth.z = 0.0;

	Output.SmoothnessMetalnessAO.x = g_smoothnessTexture.Sample(g_smoothnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.y = g_metalnessTexture.Sample(g_metalnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.z = 1.0 * viewing;
	Output.SmoothnessMetalnessAO.w = 1.0;

	Output.AO_MatID.x = 1.0;
	Output.AO_MatID.y = 0;
	Output.AO_MatID.z = 0;
	Output.AO_MatID.w = 0;

	float density = g_densityTexture.Sample(g_densitySampler, Input.UVSub).x;
	Output.DiffuseColor = Output.DiffuseColor * density;
	Output.NormalDepth.xyz = Output.NormalDepth.xyz * density;
	Output.SmoothnessMetalnessAO = Output.SmoothnessMetalnessAO * density;
	Output.AO_MatID = Output.AO_MatID * density;

	Output.NormalDepth.w = 0.0;
#endif

#endif

	return Output;
}

";


        /// <summary>
        /// Building pixel shader. It discards when colorIntensity.a is 0. The mask is scaled by 0.7
        /// and blends toward g_teamColor: mask 1 gives 30% texture plus 70% team color, and mask 0
        /// leaves the texture unchanged. The result is then multiplied by colorIntensity, alpha
        /// included. AO is cubed to strengthen it, so 0.5 becomes 0.125, and only RGB is scaled.
        /// CalculateNormal remaps a normal-map value from 0..1 to -1..1 (0.75 becomes 0.5) and
        /// combines the tangent basis. Depth export stores depth in x and depth squared plus
        /// 0.25(dx²+dy²) in y; depth 0.5 with flat derivatives gives y = 0.25.
        /// </summary>
        static string buildingShader = @"
		
Texture2D		g_colorTexture		: register( t0 );
SamplerState	g_colorSampler		: register( s0 );

Texture2D		g_normalTexture		: register( t1 );
SamplerState	g_normalSampler		: register( s1 );

Texture2D		g_metalnessTexture		: register( t2 );
SamplerState	g_metalnessSampler		: register( s2 );

Texture2D		g_smoothnessTexture		: register( t3 );
SamplerState	g_smoothnessSampler		: register( s3 );

#ifdef ENABLED_AO
Texture2D		g_aoTexture		: register( t4 );
SamplerState	g_aoSampler		: register( s4 );
#endif

Texture2D		g_maskTexture		: register( t5 );
SamplerState	g_maskSampler		: register( s5 );

float4			g_teamColor;
float4			colorIntensity;

#ifdef LIGHTWEIGHT
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
};

#else
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 ProjPosition		: PROJPOSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
	half3 Binormal			: BINORMAL0;
	half3 Tangent			: TANGENT0;
};

#endif

#ifdef EXPORT_DEPTH
struct PS_Output
{
	float4 Depth					: SV_Target0;
};
#else
#ifdef LIGHTWEIGHT
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
};
#else
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
	float4 SmoothnessMetalnessAO		: SV_Target1;
	float4 NormalDepth					: SV_Target2;
	float4 AO_MatID						: SV_Target3;
};
#endif
#endif

#ifndef LIGHTWEIGHT
half3 CalculateNormal( half3 normal, half3 tangent, half3 binormal, float3 normalMap )
{
	half3 n = (normalMap - 0.5) * 2.0;
	return tangent * n.x + binormal * n.y + normal * n.z;
}
#endif

PS_Output main( const PS_Input Input )
{
	float4 diffuseColor = Input.Color;
	if(diffuseColor.a == 0.0f) discard;
	if(colorIntensity.a == 0.0f) discard;

	diffuseColor = diffuseColor * g_colorTexture.Sample(g_colorSampler, Input.UV);
	if(diffuseColor.a == 0.0f) discard;	

	float mask = g_maskTexture.Sample(g_maskSampler, Input.UV).x;
	mask = mask * 0.7;

	diffuseColor.xyz = diffuseColor.xyz * (1.0-mask) + g_teamColor.xyz * mask;

	diffuseColor = diffuseColor *  colorIntensity;

	PS_Output Output;

#ifdef LIGHTWEIGHT
	float projDepth = 0.0;
#else
	float projDepth = (Input.ProjPosition.z / Input.ProjPosition.w);
#endif

#ifdef EXPORT_DEPTH
	// VSM用二乗バッファ含む

	float dx = ddx(projDepth);
	float dy = ddy(projDepth);
	Output.Depth.x = projDepth;
	Output.Depth.y = projDepth * projDepth + 0.25*(dx*dx+dy*dy);
	Output.Depth.z = 0.0;
	Output.Depth.w = projDepth;
#else
	Output.DiffuseColor = diffuseColor;

#ifndef LIGHTWEIGHT

#ifdef ENABLED_AO
	float ao = g_aoTexture.Sample(g_aoSampler,Input.UVSub).x;
#else
	float ao = 1.0;
#endif

	// ao強め
	ao = ao * ao * ao;

	diffuseColor = diffuseColor * float4(ao,ao,ao,1.0);
	Output.DiffuseColor = diffuseColor;

	Output.NormalDepth.xyz = CalculateNormal( Input.Normal, Input.Tangent, Input.Binormal, g_normalTexture.Sample(g_normalSampler, Input.UV).xyz );
	Output.NormalDepth.w = projDepth;

	//Output.NormalDepth.xy = Input.UV.xy;
	//Output.NormalDepth.z = 0.0;

	Output.SmoothnessMetalnessAO.x = g_smoothnessTexture.Sample(g_smoothnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.y = g_metalnessTexture.Sample(g_metalnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.z = 1.0;
	Output.SmoothnessMetalnessAO.w = 1.0;

	Output.AO_MatID.x = 1.0;
	Output.AO_MatID.y = 0;
	Output.AO_MatID.z = 0;
	Output.AO_MatID.w = 0;
#endif
#endif

	return Output;
}
		";

        /// <summary>
        /// Object pixel shader. It multiplies colorIntensity into the vertex color before the first
        /// discard, so an intensity alpha of 0 drops the pixel. There is no team-color mask. The AO
        /// cubing, normal-map decoding, depth export and G-buffer layout match the building source,
        /// with NormalDepth.w holding projected depth z/w.
        /// </summary>
        static string objectShader = @"
		
Texture2D		g_colorTexture		: register( t0 );
SamplerState	g_colorSampler		: register( s0 );

Texture2D		g_normalTexture		: register( t1 );
SamplerState	g_normalSampler		: register( s1 );

Texture2D		g_metalnessTexture		: register( t2 );
SamplerState	g_metalnessSampler		: register( s2 );

Texture2D		g_smoothnessTexture		: register( t3 );
SamplerState	g_smoothnessSampler		: register( s3 );

#ifdef ENABLED_AO
Texture2D		g_aoTexture		: register( t4 );
SamplerState	g_aoSampler		: register( s4 );
#endif

float4			colorIntensity;

#ifdef LIGHTWEIGHT
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
};

#else
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 ProjPosition		: PROJPOSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
	half3 Binormal			: BINORMAL0;
	half3 Tangent			: TANGENT0;
};

#endif

#ifdef EXPORT_DEPTH
struct PS_Output
{
	float4 Depth					: SV_Target0;
};
#else
#ifdef LIGHTWEIGHT
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
};
#else
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
	float4 SmoothnessMetalnessAO		: SV_Target1;
	float4 NormalDepth					: SV_Target2;
	float4 AO_MatID						: SV_Target3;
};
#endif
#endif

#ifndef LIGHTWEIGHT
half3 CalculateNormal( half3 normal, half3 tangent, half3 binormal, float3 normalMap )
{
	half3 n = (normalMap - 0.5) * 2.0;
	return tangent * n.x + binormal * n.y + normal * n.z;
}
#endif

PS_Output main( const PS_Input Input )
{
	float4 diffuseColor = Input.Color * colorIntensity;
	if(diffuseColor.a == 0.0f) discard;

	diffuseColor = diffuseColor * g_colorTexture.Sample(g_colorSampler, Input.UV);
	if(diffuseColor.a == 0.0f) discard;	

	PS_Output Output;

#ifdef LIGHTWEIGHT
	float projDepth = 0.0;
#else
	float projDepth = (Input.ProjPosition.z / Input.ProjPosition.w);
#endif

#ifdef EXPORT_DEPTH
	// VSM用二乗バッファ含む

	float dx = ddx(projDepth);
	float dy = ddy(projDepth);
	Output.Depth.x = projDepth;
	Output.Depth.y = projDepth * projDepth + 0.25*(dx*dx+dy*dy);
	Output.Depth.z = 0.0;
	Output.Depth.w = projDepth;
#else
	Output.DiffuseColor = diffuseColor;

#ifndef LIGHTWEIGHT

#ifdef ENABLED_AO
	float ao = g_aoTexture.Sample(g_aoSampler,Input.UVSub).x;
#else
	float ao = 1.0;
#endif

	// ao強め
	ao = ao * ao * ao;

	diffuseColor = diffuseColor * float4(ao,ao,ao,1.0);
	Output.DiffuseColor = diffuseColor;

	Output.NormalDepth.xyz = CalculateNormal( Input.Normal, Input.Tangent, Input.Binormal, g_normalTexture.Sample(g_normalSampler, Input.UV).xyz );
	Output.NormalDepth.w = projDepth;

	//Output.NormalDepth.xy = Input.UV.xy;
	//Output.NormalDepth.z = 0.0;

	Output.SmoothnessMetalnessAO.x = g_smoothnessTexture.Sample(g_smoothnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.y = g_metalnessTexture.Sample(g_metalnessSampler, Input.UV).x;
	Output.SmoothnessMetalnessAO.z = 1.0;
	Output.SmoothnessMetalnessAO.w = 1.0;

	Output.AO_MatID.x = 1.0;
	Output.AO_MatID.y = 0;
	Output.AO_MatID.z = 0;
	Output.AO_MatID.w = 0;
#endif
#endif

	return Output;
}
		";

        /// <summary>
        /// Character pixel shader. It uses the constant 0.2 for both smoothness and metalness
        /// instead of texture samples. It passes the fixed map value (0.5, 0.5, 1) to
        /// CalculateNormal, which decodes to (0, 0, 1) and returns the vertex normal unchanged.
        /// Diffuse is not multiplied by AO, and the AO channel is fixed at 1.0. Its LIGHTWEIGHT
        /// input struct carries no UVSub.
        /// </summary>
        static string charactorShader = @"
		
Texture2D		g_colorTexture		: register( t0 );
SamplerState	g_colorSampler		: register( s0 );

Texture2D		g_normalTexture		: register( t1 );
SamplerState	g_normalSampler		: register( s1 );

Texture2D		g_metalnessTexture		: register( t2 );
SamplerState	g_metalnessSampler		: register( s2 );

Texture2D		g_smoothnessTexture		: register( t3 );
SamplerState	g_smoothnessSampler		: register( s3 );

Texture2D		g_aoTexture		: register( t4 );
SamplerState	g_aoSampler		: register( s4 );

float4			colorIntensity;

#ifdef LIGHTWEIGHT
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 Color			: Color0;
	half2 UV				: TEXCOORD0;
	half3 Normal			: NORMAL0;
};

#else
struct PS_Input
{
	float4 SV_Position		: SV_POSITION;

	float4 Position			: POSITION0;
	float4 ProjPosition		: PROJPOSITION0;
	float4 Color			: Color0;
	half2 UV				: UV0;
	half2 UVSub				: UVSub0;
	half3 Normal			: NORMAL0;
	half3 Binormal			: BINORMAL0;
	half3 Tangent			: TANGENT0;
};

#endif

#ifdef EXPORT_DEPTH
struct PS_Output
{
	float4 Depth					: SV_Target0;
};
#else
#ifdef LIGHTWEIGHT
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
};
#else
struct PS_Output
{
	float4 DiffuseColor					: SV_Target0;
	float4 SmoothnessMetalnessAO		: SV_Target1;
	float4 NormalDepth					: SV_Target2;
	float4 AO_MatID						: SV_Target3;
};
#endif
#endif

#ifndef LIGHTWEIGHT
half3 CalculateNormal( half3 normal, half3 tangent, half3 binormal, float3 normalMap )
{
	half3 n = (normalMap - 0.5) * 2.0;
	return tangent * n.x + binormal * n.y + normal * n.z;
}
#endif

PS_Output main( const PS_Input Input )
{
	float4 diffuseColor = Input.Color * colorIntensity;
	if(diffuseColor.a == 0.0f) discard;

	diffuseColor = diffuseColor * g_colorTexture.Sample(g_colorSampler, Input.UV);
	if(diffuseColor.a == 0.0f) discard;	

	//diffuseColor.xyz = diffuseColor.xyz * 1.4;

	PS_Output Output;

#ifdef LIGHTWEIGHT
	float projDepth = 0.0;
#else
	float projDepth = (Input.ProjPosition.z / Input.ProjPosition.w);
#endif

#ifdef EXPORT_DEPTH
	// VSM用二乗バッファ含む

	float dx = ddx(projDepth);
	float dy = ddy(projDepth);
	Output.Depth.x = projDepth;
	Output.Depth.y = projDepth * projDepth + 0.25*(dx*dx+dy*dy);
	Output.Depth.z = 0.0;
	Output.Depth.w = projDepth;
#else
	Output.DiffuseColor = diffuseColor;

#ifndef LIGHTWEIGHT

	float metalness = 0.2;
	float smoothness = 0.2;

	Output.DiffuseColor = diffuseColor;
	
	Output.NormalDepth.xyz = CalculateNormal( Input.Normal, Input.Tangent, Input.Binormal, float3(0.5,0.5,1) );
	Output.NormalDepth.w = projDepth;

	//Output.NormalDepth.xy = Input.UV.xy;
	//Output.NormalDepth.z = 0.0;

	Output.SmoothnessMetalnessAO.x = smoothness;
	Output.SmoothnessMetalnessAO.y = metalness;
	Output.SmoothnessMetalnessAO.z = 1.0;
	Output.SmoothnessMetalnessAO.w = 1.0;

	Output.AO_MatID.x = 1.0;
	Output.AO_MatID.y = 0;
	Output.AO_MatID.z = 0;
	Output.AO_MatID.w = 0;
#endif
#endif

	return Output;
}
		";
    }
}
