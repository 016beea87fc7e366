// GaussianBlur: one pass of a separable gaussian blur, used as a SpriteBatch effect (Blur.cs).
// SpriteBatch keeps its own vertex shader; vTexCoord0 is that shader's texture coordinate.
// Blur.cs sets the weights and offsets of the 15 taps (the weights sum to one).
uniform vec4 SampleWeights[15]; // float
uniform vec4 SampleOffsets[15]; // vec2
uniform sampler2D TextureSampler;

varying vec4 vTexCoord0;

void main()
{
    vec4 color = vec4(0.0);
    for (int i = 0; i < 15; i++)
        color += texture2D(TextureSampler, vTexCoord0.xy + SampleOffsets[i].xy) * SampleWeights[i].x;
    gl_FragColor = color;
}
