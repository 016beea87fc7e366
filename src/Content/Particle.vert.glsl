// Trail particles (ParticleSystem): a camera-facing quad of Size world units at each particle,
// turned by its rotation, in its team colour. Over its Duration the particle fades out, and the
// colours of the teams influencing the boid take over the oldest part of the trail: Color2 for
// the last SwitchTimes.x of its life, Color3 for the last SwitchTimes.y.
uniform mat4 View;
uniform mat4 Projection;
uniform float CurrentTime;
uniform float Duration;
uniform float Size;
uniform vec4 posFixup;

attribute vec4 Corner; // POSITION0
attribute vec4 Position; // POSITION1
attribute vec4 Color; // COLOR0
attribute vec4 Time; // TEXCOORD0
attribute vec4 Rotation; // TEXCOORD1
attribute vec4 Color2; // COLOR1
attribute vec4 Color3; // COLOR2
attribute vec4 SwitchTimes; // POSITION2

varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    float age = clamp((CurrentTime - Time.x) / Duration, 0.0, 1.0);
    vec4 color = Color;
    if (age > 1.0 - SwitchTimes.x)
        color = Color2;
    if (age > 1.0 - SwitchTimes.y)
        color = Color3;
    vColor = color * (1.0 - age);
    vTexCoord = vec2(1.0 + Corner.x, 1.0 - Corner.y) * 0.5;

    float c = cos(Rotation.x);
    float s = sin(Rotation.x);
    vec4 viewPosition = vec4(Position.xyz, 1.0) * View;
    viewPosition.xy += vec2(Corner.x * c + Corner.y * s, Corner.y * c - Corner.x * s) * Size * 0.5;
    gl_Position = viewPosition * Projection;

    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
