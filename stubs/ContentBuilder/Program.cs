// Stand-in for MonoGame's content pipeline (MGCB, mgfxc), which can't run here: writes every
// asset the game loads as a MonoGame .xnb file under the folder given as the first argument.
// Textures are blank placeholders (transparent, thin grey outline) and sounds are silent, since
// the art and sound are missing; fonts are drawn from Debian's DejaVu Sans. Effects and models
// are written by EffectWriter and ModelWriter. Run by the game's build (src/Influence.csproj).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ContentBuilder
{
    public static class Program
    {
        /// <summary>
        /// Every asset: kind, names as the code loads them ("{a..b}" and "{x,y}" expand), and for a
        /// texture its width and height, for a font its size in pixels and its character spacing
        /// (the title font is spaced wide: screens narrow it by 10 to 30 for their titles).
        /// </summary>
        static readonly (string Kind, string Names, int A, int B)[] Table =
        {
            ("Texture", "fullScreen,fullScreenB,fullMatte", 1920, 1200),
            ("Texture", "endgame,endgameB", 1066, 600),
            ("Texture", "shade_wide,shade_wideB", 1066, 200),
            ("Texture", "serverList,serverListB", 1000, 260),
            ("Texture", "staff,staffB", 1000, 120),
            ("Texture", "grid_xlarge,grid_xlargeB", 900, 440),
            ("Texture", "chat,chatB", 760, 130),
            ("Texture", "grid_wide,grid_wideB", 600, 160),
            ("Texture", "gsLogo,bfLogo", 512, 256),
            ("Texture", "cheeves/cheeveBoxLight,cheeves/cheeveBoxDark", 400, 100),
            ("Texture", "grid_small,grid_smallB", 300, 260),
            ("Texture", "sliderBar", 250, 8),
            ("Texture", "box_blackWinner,box_blackWinnerB", 140, 70),
            ("Texture", "box_blackSmall,box_blackSmallB", 120, 60),
            ("Texture", "ringFilled", 128, 128),
            ("Texture", "idTypeSelectBG", 100, 200),
            ("Texture", "ring,ring_sh,Textures/{0..16},Textures/coreMap,Insignia/i{0..16}", 64, 64),
            ("Texture", "cheeves/{PartyAnimal,Socialite,Teamwork,Millionaire,DividedAttention,Crusader,Composer,Handicap,IronMan,FragileAgile,ToughNuttoCrack,SpeedDemon,SuperEgo,Snowflake,Indefatigable,MindControl,ComebackKing,BringontheNoise,Loner,SelfControl}", 64, 64),
            ("Texture", "smallRing,smallRing_sh,cursor,cursorDown,cursorBW,cursorDownBW,idTypeSelectCheckmark", 32, 32),
            ("Texture", "trail,singleTrail,tripleTrail,sextupleTrail", 32, 32),
            ("Texture", "tinyRing,tinyRingFilled,square", 16, 16),
            ("Texture", "scroller", 12, 40),
            ("Texture", "slider", 12, 30),
            ("Texture", "zoomBorder", 3, 64),
            ("Texture", "zoomBorderTB", 64, 3),
            ("Texture", "graphGradient", 2, 64),
            ("Texture", "dot,box", 2, 2),
            ("Sound", "Tones/boids/{1..16}_{1..11},Tones/bg/bg{0..5}_{1..5}", 0, 0),
            ("Sound", "Tones/interface/SoftNoise,Tones/interface/click,Tones/interface/mouseover", 0, 0),
            ("Font", "titlefont", 40, 30),
            ("Font", "bigfont", 30, 0),
            ("Font", "menufont", 22, 0),
            ("Font", "smallfont", 16, 0),
            ("Font", "descfont", 14, 0),
            ("Font", "tinyfont", 11, 0),
            ("Effect", "GaussianBlur,ComplexEffect,ParticleEffect", 0, 0),
            ("Model", "3DShips/idParts/{A0,A1,A3,A5,R1,R3,R5,S1,S3,S5},InstancedModels/{A0,A1,A3,A5,R1,R3,R5,S1,S3,S5}", 0, 0),
        };

        public static int Main(string[] args)
        {
            foreach (var row in Table)
            {
                foreach (string name in Expand(row.Names))
                {
                    string path = Path.Combine(args[0], name + ".xnb");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    switch (row.Kind)
                    {
                        case "Texture": Xnb.WriteTexture(path, row.A, row.B); break;
                        case "Sound": Xnb.WriteSound(path); break;
                        case "Font": Xnb.WriteFont(path, row.A, row.B); break;
                        case "Effect": EffectWriter.Write(name, path); break;
                        case "Model": ModelWriter.Write(name, path); break;
                    }
                }
            }
            return 0;
        }

        /// <summary>Splits at top-level commas and expands the first "{...}" of each name.</summary>
        static IEnumerable<string> Expand(string names)
        {
            foreach (string name in Regex.Split(names, @",(?![^{]*\})"))
            {
                Match m = Regex.Match(name, @"\{([^}]*)\}");
                if (!m.Success)
                {
                    yield return name;
                    continue;
                }
                Match range = Regex.Match(m.Groups[1].Value, @"^(\d+)\.\.(\d+)$");
                IEnumerable<string> parts = range.Success
                    ? Enumerable.Range(int.Parse(range.Groups[1].Value), int.Parse(range.Groups[2].Value) - int.Parse(range.Groups[1].Value) + 1).Select(i => i.ToString())
                    : m.Groups[1].Value.Split(',');
                foreach (string part in parts)
                    foreach (string expanded in Expand(name.Substring(0, m.Index) + part + name.Substring(m.Index + m.Length)))
                        yield return expanded;
            }
        }
    }
}
