// Ship parts drawn one at a time: ComplexEffect, and the NoInstancing techniques of the
// instancing effect (InstancedModelPart sets World and the colours for each instance).
uniform mat4 World;
uniform mat4 View;
uniform mat4 Projection;
uniform vec3 PrimaryColor;
uniform vec3 SecondaryColor;
uniform vec3 TertiaryColor;
uniform float Alpha;
uniform vec4 posFixup;

attribute vec4 Position; // POSITION0
attribute vec4 Normal; // NORMAL0
attribute vec4 TexCoord; // TEXCOORD0

varying vec3 vWorldPosition;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying vec3 vPrimary;
varying vec3 vSecondary;
varying vec3 vTertiary;
varying float vAlpha;

void main()
{
    // Row vector times matrix, as XNA's matrices are laid out.
    vec4 worldPosition = Position * World;
    vWorldPosition = worldPosition.xyz;
    vNormal = (vec4(Normal.xyz, 0.0) * World).xyz;
    vTexCoord = TexCoord.xy;
    vPrimary = PrimaryColor;
    vSecondary = SecondaryColor;
    vTertiary = TertiaryColor;
    vAlpha = Alpha;
    gl_Position = worldPosition * View * Projection;

    // MonoGame's fix-up: flip for render targets, pixel offset, depth from [0,1] to [-1,1].
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
