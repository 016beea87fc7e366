// Ship parts drawn for many instances at once (the HardwareInstancing technique of the
// instancing effect): each instance brings its transform and colours in a second vertex stream.
uniform mat4 View;
uniform mat4 Projection;
uniform float Alpha;
uniform vec4 posFixup;

attribute vec4 Position; // POSITION0
attribute vec4 Normal; // NORMAL0
attribute vec4 TexCoord; // TEXCOORD0
attribute vec4 InstanceRow0; // TEXCOORD1
attribute vec4 InstanceRow1; // TEXCOORD2
attribute vec4 InstanceRow2; // TEXCOORD3
attribute vec4 InstanceRow3; // TEXCOORD4
attribute vec4 InstancePrimary; // TEXCOORD5
attribute vec4 InstanceSecondary; // TEXCOORD6
attribute vec4 InstanceTertiary; // TEXCOORD7
attribute vec4 InstanceOther; // TEXCOORD8

varying vec3 vWorldPosition;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying vec3 vPrimary;
varying vec3 vSecondary;
varying vec3 vTertiary;
varying float vAlpha;

void main()
{
    // The rows of the instance's XNA matrix become the columns here, so world * v is XNA's v * M.
    mat4 world = mat4(InstanceRow0, InstanceRow1, InstanceRow2, InstanceRow3);
    vec4 worldPosition = world * Position;
    vWorldPosition = worldPosition.xyz;
    vNormal = (world * vec4(Normal.xyz, 0.0)).xyz;
    vTexCoord = TexCoord.xy;
    vPrimary = InstancePrimary.rgb;
    vSecondary = InstanceSecondary.rgb;
    vTertiary = InstanceTertiary.rgb;
    // InstanceOther: insignia, alpha, unused, unused.
    vAlpha = InstanceOther.y * Alpha;
    gl_Position = worldPosition * View * Projection;

    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
