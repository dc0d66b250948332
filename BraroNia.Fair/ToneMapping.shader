Shader "Hidden/ToneMapping"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _Exposure ("Exposure", Float) = 1
    }

    CGINCLUDE
    #include "UnityCG.cginc"

    sampler2D _MainTex;
    float _Exposure;

    // Narkowicz's fit of the ACES filmic curve.
    float3 FilmACES(float3 x) { return saturate((x * (2.51 * x + 0.03)) / (x * (2.43 * x + 0.59) + 0.14)); }
    float3 Linear(float3 x) { return saturate(x); }
    float3 Uncharted2(float3 x)
    {
        const float A = 0.15, B = 0.50, C = 0.10, D = 0.20, E = 0.02, F = 0.30;
        return (x * (A * x + C * B) + D * E) / (x * (A * x + B) + D * F) - E / F;
    }
    // White point 11.2 maps to 1.
    float3 Hable(float3 x) { return Uncharted2(x) / Uncharted2(11.2); }
    // Hejl and Burgess-Dawson; the result already carries the gamma.
    float3 Filmic(float3 x)
    {
        x = max(0, x - 0.004);
        return (x * (6.2 * x + 0.5)) / (x * (6.2 * x + 1.7) + 0.06);
    }
    float3 Reinhard(float3 x) { return x / (1 + x); }
    // Reinhard on the luminance; the colour is scaled by the same factor.
    float3 Luma(float3 x) { return x / (1 + Luminance(x)); }
    float3 Photographic(float3 x) { return 1 - exp(-x); }

    #define TONE_MAPPING(name, curve) \
        float4 name(v2f_img i) : SV_Target \
        { \
            float4 color = tex2D(_MainTex, i.uv); \
            return float4(curve(color.rgb * _Exposure), color.a); \
        }

    TONE_MAPPING(fragFilmACES, FilmACES)
    TONE_MAPPING(fragLinear, Linear)
    TONE_MAPPING(fragHable, Hable)
    TONE_MAPPING(fragFilmic, Filmic)
    TONE_MAPPING(fragReinhard, Reinhard)
    TONE_MAPPING(fragLuma, Luma)
    TONE_MAPPING(fragPhotographic, Photographic)
    ENDCG

    SubShader
    {
        Cull Off ZWrite Off ZTest Always

        // One pass per MappingFunction, in the enum's order: the script blits with the enum's value as the pass.
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragFilmACES
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragLinear
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragHable
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragFilmic
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragReinhard
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragLuma
            ENDCG }
        Pass { CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragPhotographic
            ENDCG }
    }
}
