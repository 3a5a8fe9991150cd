/*
 * Buffer the renderer visualizes; FinalImage is zero and the rest count up from it.
 */
using System;

namespace thrts3.Renderer
{
	/// <summary>
	/// 可視化バッファの種類
	/// </summary>
	public enum VisualizedBufferType
	{
		FinalImage = 0,
		DiffuseColor,
		SpecularColor,
		Normal,
		Smoothness,
		Environment,
		Occulusion,
	}
}
