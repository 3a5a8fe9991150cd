/*
 * Post effect that stretches each colour channel of the rendered image linearly: the pixel shader
 * maps a channel value c to (c − min) / (max − min) using the per-channel limits in the public
 * fields. OnDraw pushes the current limits and the source texture into the material on every draw,
 * so field changes show on the next frame. Only a DirectX 11 device is handled; construction
 * throws on any other device type.
 */
using System;
using ace;

namespace thrts3.Renderer
{
    /// <summary>
    /// 色を補正するポストエフェクト
    /// </summary>
    internal class ColorCorrection : PostEffect
    {
        /// <summary>
        /// Pixels with alpha exactly zero are discarded; e.g. with min 0 and max 1.5 a red of 0.75
        /// becomes 0.5 and 1.5 becomes 1.0.
        /// </summary>
        const string shader2d_dx_ps =
            @"

Texture2D		g_texture		: register( t0 );
SamplerState	g_sampler		: register( s0 );

float2			g_r		: register( c0 );
float2			g_g		: register( c1 );
float2			g_b		: register( c2 );

float4 main( const PS_Input Input ) : SV_Target
{
	float4 outputedColor = g_texture.Sample(g_sampler, Input.UV);
	if(outputedColor.a == 0.0f) discard;

	outputedColor.x = (outputedColor.x - g_r.x) / (g_r.y - g_r.x);
	outputedColor.y = (outputedColor.y - g_g.x) / (g_g.y - g_g.x);
	outputedColor.z = (outputedColor.z - g_b.x) / (g_b.y - g_b.x);
	
	return outputedColor;
}

";

        Shader2D m_shader;
        Material2D m_material2d;

        public float RMin;
        public float GMin;
        public float BMin;

        
        /// <summary>
        /// The defaults give the range 0..1, which leaves colours unchanged.
        /// </summary>
        public float RMax = 1.0f;
        public float GMax = 1.0f;
        public float BMax = 1.0f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ColorCorrection()
        {
            Graphics g = Engine.Graphics;

            if (g.GraphicsDeviceType == GraphicsDeviceType.DirectX11)
            {
                m_shader = g.CreateShader2D(shader2d_dx_ps);
            }
            else if (g.GraphicsDeviceType == GraphicsDeviceType.OpenGL)
            {
                throw new Exception();
            }
            else
            {
                throw new Exception();
            }

            m_material2d = g.CreateMaterial2D(m_shader);
        }

        /// <summary>
        /// 描画される際に実行される。
        /// </summary>
        public override void OnDraw(RenderTexture2D dst, RenderTexture2D src)
        {
            m_material2d.SetTexture2D("g_texture", src);
            // Each channel's limits travel as one vector of (min, max), matching the x and y the
            // shader reads.
            m_material2d.SetVector2DF("g_r", new Vector2DF(RMin, RMax));
            m_material2d.SetVector2DF("g_g", new Vector2DF(GMin, GMax));
            m_material2d.SetVector2DF("g_b", new Vector2DF(BMin, BMax));
            DrawOnTexture2DWithMaterial(dst, m_material2d);
        }
    }
}
