// Trail particles: the trail texture in the particle's colour (premultiplied alpha).
uniform sampler2D Texture;

varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    gl_FragColor = texture2D(Texture, vTexCoord) * vColor;
}
