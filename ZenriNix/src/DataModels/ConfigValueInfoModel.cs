/*
 * Describes one bit field of the packed config value: its width, its position, and maps between
 * option names, raw values and model-number fragments.
 */
using System;
using System.Collections.Generic;

namespace ZenriNix.DataModels
{
    public class ConfigValueInfoModel
    {
        public ConfigParam Name { get; set; }
        public Dictionary<string, int> ConfigValues { get; set; }
        public Dictionary<int, string> ModelNoValues { get; set; }
        public int NbrOfBits { get; set; }
        public int BitOffset { get; set; }
        /// <summary>
        /// Subtraction binds tighter than the shift, so NbrOfBits 4 and BitOffset 28 give (16 - 1)
        /// &lt;&lt; 28, the bit pattern 0xF0000000.
        /// </summary>
        public int BitMask { get { return (int)Math.Pow(2, NbrOfBits) - 1 << BitOffset; } }
    }
}
