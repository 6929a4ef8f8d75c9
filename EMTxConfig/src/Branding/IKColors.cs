using System.Drawing;

namespace EMTxConfig.Branding
{
    /// <summary>
    /// Brand colors for OBRERO Color Code
    /// </summary>
    public static class OBRERO
    {
        /// <summary>
        /// Brand color black
        /// </summary>
        public static readonly Color BrandBlack = Color.FromArgb(35, 31, 32);

        /// <summary>
        /// Brand color dark grey
        /// </summary>
        public static readonly Color BrandDarkGrey = Color.FromArgb(98, 98, 99);

        /// <summary>
        /// Brand color pink
        /// </summary>
        public static readonly Color BrandPink = Color.FromArgb(231, 18, 148);

        /// <summary>
        /// Brand color silver
        /// </summary>
        public static readonly Color BrandSilver = Color.FromArgb(188, 189, 192);
    }
}

namespace EMTxConfig.Branding
{
    /// <summary>
    /// Colours are grouped into Main, Secondary and Accent. Each value is built from red, green and
    /// blue components from 0 to 255 with full opacity.
    /// </summary>
    public class NorleRo
    {
        /// <summary>
        /// OBRERO Rallato brand main colors
        /// </summary>
        public static class Main
        {
            /// <summary>
            /// OBRERO Rallato brand color primary grey dark
            /// </summary>
            public static readonly Color GreyDark = Color.FromArgb(11, 35, 44);
        }

        /// <summary>
        /// OBRERO Rallato brand color secondary
        /// </summary>
        public static class Secondary
        {
            /// <summary>
            /// OBRERO Rallato brand color secondary grey medium
            /// </summary>
            public static readonly Color GreyMedium = Color.FromArgb(53, 74, 85);

            /// <summary>
            /// OBRERO Rallato brand color secondary grey light
            /// </summary>
            public static readonly Color GreyLight = Color.FromArgb(95, 117, 129);

            /// <summary>
            /// OBRERO Rallato brand color secondary background
            /// </summary>
            public static readonly Color Background = Color.FromArgb(245, 245, 245);

            /// <summary>
            /// OBRERO Rallato brand color secondary steel dark
            /// </summary>
            public static readonly Color SteelDark = Color.FromArgb(48, 105, 128);

            /// <summary>
            /// OBRERO Rallato brand color secondary steel medium
            /// </summary>
            public static readonly Color SteelMedium = Color.FromArgb(139, 186, 211);

            /// <summary>
            /// OBRERO Rallato brand color secondary steel light
            /// </summary>
            public static readonly Color SteelLight = Color.FromArgb(197, 220, 234);
        }

        /// <summary>
        /// OBRERO Rallato brand color accent
        /// </summary>
        public static class Accent
        {
            /// <summary>
            /// OBRERO Rallato brand color accent blue
            /// </summary>
            public static readonly Color Blue = Color.FromArgb(0, 205, 246);
        }
    }
}
