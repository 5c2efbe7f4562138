/*
 * How strong the bloom is: the brightness a part of the scene must pass to glow, how far the glow
 * spreads (in half-size pixels) and how much of the glow and of the scene make the final frame.
 */
namespace AlterEgoBradeRioWP7
{
    public class BloomSettings
    {
        public readonly float BloomThreshold;
        public readonly float BlurAmount;
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        public BloomSettings(float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity)
        {
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
        }

        public static BloomSettings[] PresetSettings =
        {
            //                threshold  blur  bloom  base
            new BloomSettings(0.25f,     4,    1.25f, 1),     //the usual glow
            new BloomSettings(0,         3,    1,     1),     //everything glows
            new BloomSettings(0.5f,      8,    2,     1),     //wide glow of the bright half
            new BloomSettings(0.25f,     4,    2,     1),     //strong glow
            new BloomSettings(0,         2,    1,     0.1f),  //glow over a dimmed scene
            new BloomSettings(0,         2,    2,     0.1f),  //strong glow over a dimmed scene
            new BloomSettings(0.5f,      2,    1,     1),     //tight glow of the bright half
            new BloomSettings(0.75f,     3,    1.5f,  1),     //lights only
            new BloomSettings(0.6f,      3,    1,     1),     //the game's: white menus and lamps
        };
    }
}
