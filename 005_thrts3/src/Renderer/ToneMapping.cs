/*
 * A post effect that tone-maps the rendered image. The constructor builds a DirectX 11 pixel
 * shader and material and throws for any other device type. Each OnDraw binds the source texture
 * and Exposure to that material and draws into the destination.
 */
using System;
using ace;

namespace thrts3.Renderer
{
	class ToneMapping : PostEffect
	{
		Shader2D m_shader;
		Material2D m_material2d;

		public float Exposure = 0.4f;

		public ToneMapping()
		{
			var g = Engine.Graphics;
			if (g.GraphicsDeviceType == GraphicsDeviceType.DirectX11)
			{
				this.m_shader = g.CreateShader2D(shader2d_dx_ps);
			}
			else if (g.GraphicsDeviceType == GraphicsDeviceType.OpenGL)
			{
				throw new Exception();
			}
			else
			{
				throw new Exception();
			}
			this.m_material2d = g.CreateMaterial2D(this.m_shader);
		}

		public override void OnDraw(RenderTexture2D dst, RenderTexture2D src)
		{
			m_material2d.SetTexture2D("g_texture", src);
			m_material2d.SetFloat("g_Exposure", Exposure);
			DrawOnTexture2DWithMaterial(dst, m_material2d);
		}

		/// <summary>
		/// Pixels with zero alpha are discarded. Other pixels pass through a filmic curve applied
		/// to Exposure times color and are divided by the curve at W = 11.2, so with Exposure 0.4 a
		/// channel value of 28 maps to 1.
		/// </summary>
		static string shader2d_dx_ps = @"

Texture2D		g_texture		: register( t0 );
SamplerState	g_sampler		: register( s0 );

float			g_Exposure		: register( c0 );


float3 Uncharted2Tonemap_(float3 x)
{
	float A = 0.15;
	float B = 0.50;
	float C = 0.10;
	float D = 0.20;
	float E = 0.02;
	float F = 0.30;
	
   return ((x*(A*x+C*B)+D*E)/(x*(A*x+B)+D*F))-E/F;
}

float3 Uncharted2Tonemap(float3 color)
{
	float W = 11.2;
	float3 curr = Uncharted2Tonemap_(g_Exposure*color);
	float3 whiteScale = 1.0f / Uncharted2Tonemap_(W);
	color = curr*whiteScale;
	return color;
}

float3 ReinhardTonemap(float3 color)
{
	return color / ( float3(1.0,1.0,1.0) + color);
}

struct PS_Input
{
	float4 SV_Position	: SV_POSITION;
	float4 Position		: POSITION;
	float2 UV			: UV;
	float4 Color		: COLOR;
};

float4 main( const PS_Input Input ) : SV_Target
{
	float4 outputedColor = g_texture.Sample(g_sampler, Input.UV);
	if(outputedColor.a == 0.0f) discard;

	float3 color = Uncharted2Tonemap(outputedColor.xyz);

	outputedColor.xyz = color;

	return outputedColor;
}

";
	}
}
