// Ship parts: the primary team colour, with the secondary and tertiary colours where the red and
// green channels of the insignia map mark them, lit by BasicEffect's three-light rig (ambient,
// diffuse and specular), and faded by alpha (premultiplied, for BlendState.AlphaBlend).
uniform vec3 CameraPosition;
uniform vec3 AmbientLightColor;
uniform vec3 DirLight0Direction;
uniform vec3 DirLight0DiffuseColor;
uniform vec3 DirLight0SpecularColor;
uniform vec3 DirLight1Direction;
uniform vec3 DirLight1DiffuseColor;
uniform vec3 DirLight1SpecularColor;
uniform vec3 DirLight2Direction;
uniform vec3 DirLight2DiffuseColor;
uniform vec3 DirLight2SpecularColor;
uniform vec3 SpecularColor;
uniform float SpecularPower;
uniform sampler2D Texture;

varying vec3 vWorldPosition;
varying vec3 vNormal;
varying vec2 vTexCoord;
varying vec3 vPrimary;
varying vec3 vSecondary;
varying vec3 vTertiary;
varying float vAlpha;

vec3 diffuse;
vec3 specular;

void AddLight(vec3 direction, vec3 diffuseColor, vec3 specularColor, vec3 normal, vec3 toEye)
{
    vec3 toLight = -normalize(direction);
    float facing = dot(normal, toLight);
    if (facing > 0.0)
    {
        diffuse += facing * diffuseColor;
        specular += pow(max(dot(normal, normalize(toLight + toEye)), 0.0), SpecularPower) * specularColor;
    }
}

void main()
{
    vec3 normal = normalize(vNormal);
    vec3 toEye = normalize(CameraPosition - vWorldPosition);
    diffuse = AmbientLightColor;
    specular = vec3(0.0);
    AddLight(DirLight0Direction, DirLight0DiffuseColor, DirLight0SpecularColor, normal, toEye);
    AddLight(DirLight1Direction, DirLight1DiffuseColor, DirLight1SpecularColor, normal, toEye);
    AddLight(DirLight2Direction, DirLight2DiffuseColor, DirLight2SpecularColor, normal, toEye);

    vec4 map = texture2D(Texture, vTexCoord);
    vec3 color = mix(mix(vPrimary, vSecondary, map.r), vTertiary, map.g);
    gl_FragColor = vec4((color * diffuse + specular * SpecularColor) * vAlpha, vAlpha);
}
