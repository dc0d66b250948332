Shader "Hidden/ChromaticAberrations"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _Intensity ("Intensity", Range(0, 1)) = 1
        _Amount ("Amount", Range(0, 1)) = 0.05
        _Samples ("Samples", Int) = 3
        _SpectralLut ("Spectral Lut", 2D) = "white" {}
        _Mode ("Mode", Int) = 2
        _Direction ("Direction", Vector) = (1, 0, 0, 0)
    }

    SubShader
    {
        Cull Off ZWrite Off ZTest Always

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #pragma multi_compile __ USE_TEXTURE
            #include "UnityCG.cginc"

            sampler2D _MainTex;
            sampler2D _SpectralLut;
            float _Intensity;
            float _Amount;
            int _Samples;
            int _Mode;
            float4 _Direction;

            // Weight of the spectrum at t in [0, 1], running red, green, blue.
            float3 Spectrum(float t)
            {
            #if USE_TEXTURE
                return tex2Dlod(_SpectralLut, float4(t, 0.5, 0, 0)).rgb;
            #else
                return saturate(float3(1 - 2 * t, 1 - abs(2 * t - 1), 2 * t - 1));
            #endif
            }

            // _Mode is the script's Mode enum: 0 Direction, 1 Center, 2 Photology.
            float2 Offset(float2 uv)
            {
                float2 fromCenter = uv - 0.5;
                if (_Mode == 0) return _Direction.xy * _Amount;
                if (_Mode == 1) return fromCenter * _Amount;
                // As a lens does, the offset grows with the squared distance from the centre.
                return fromCenter * dot(fromCenter, fromCenter) * _Amount;
            }

            float4 frag(v2f_img i) : SV_Target
            {
                float4 source = tex2D(_MainTex, i.uv);
                float2 offset = Offset(i.uv);
                float3 sum = 0;
                float3 weights = 0;
                for (int s = 0; s < _Samples; s++)
                {
                    float t = s / (float)(_Samples - 1);
                    float3 weight = Spectrum(t);
                    sum += tex2Dlod(_MainTex, float4(i.uv + offset * t, 0, 0)).rgb * weight;
                    weights += weight;
                }
                float3 color = sum / max(weights, 1e-4);
                return float4(lerp(source.rgb, color, _Intensity), source.a);
            }
            ENDCG
        }
    }
}
