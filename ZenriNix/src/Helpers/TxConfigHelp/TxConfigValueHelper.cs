/*
 * Decodes and describes the transmitter's packed 32-bit config value. A static table gives each
 * ConfigParam its bit width, offset, option names with raw values, and model-number fragments, and
 * the extension methods look entries up in that table by name. GetModelNo reads the high and low
 * words through TxSettingHelper, cuts out each field with its mask and offset, and joins the
 * fragments into a model number. When there is no config high word, it falls back to the stored
 * ModelNo setting.
 */
using ZenriNix.DataModels;
using ZenriNix.Helpers.TxSettingHelp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriNix.Helpers.TxConfigHelp
{
    public static class TxConfigValueHelper
    {
        /// <summary>
        /// Holds one entry per ConfigParam; every lookup uses the first match by Name.
        /// </summary>
        public static List<ConfigValueInfoModel> ConfigValueInfoList { get; private set; } = new List<ConfigValueInfoModel>();
        static TxConfigValueHelper()
        {
            // Series nibble; raw 2 is EMTx50 and raw 3 is EMTx40, and the * in each fragment is
            // later replaced by the ATEX letter.
            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.TxSeries,
                NbrOfBits = 4,
                BitOffset = 28,
                ConfigValues = new Dictionary<string, int>() { { "EMTx20", 0 }, { "EMTx30", 1 },
                                                               { "EMTx40", 3 }, { "EMTx50", 2 } },
                ModelNoValues = new Dictionary<int, string>() { { 0, "EMTx20*-AA" }, { 1, "EMTx30*-0C" },
                                                                { 3, "EMTx40*-0D" }, { 2, "EMTx50*-0D" } }
            });

            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.Atex,
                NbrOfBits = 4,
                BitOffset = 24,
                ConfigValues = new Dictionary<string, int>() { { "ATEX", 0 }, { "NON ATEX", 1 } },
                ModelNoValues = new Dictionary<int, string>() { { 0, "X" }, { 1, "U" } }
            });

            // Raw 15 is the 28-cell pack; raw 6 to 14 have no fragment and decode as ?.
            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.CellCount,
                NbrOfBits = 4,
                BitOffset = 20,
                ConfigValues = new Dictionary<string, int>() { { "1 Cell", 0 }, { "2 Cell", 1 },
                                                               { "3 Cell", 2 }, { "4 Cell", 3 },
                                                               { "5 Cell", 4 }, { "6 Cell", 5 },
                                                               { "28 Cell Pack", 15 } },
                ModelNoValues = new Dictionary<int, string>() { { 0, "1" }, { 1, "2" }, { 2, "3" }, { 3, "4" },
                                                                { 4, "5" }, { 5, "6" }, { 15, "28" } }
            });

            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.CellChemistry,
                NbrOfBits = 4,
                BitOffset = 16,
                ConfigValues = new Dictionary<string, int>() { { "Alkaline", 0 }, { "Lithium", 1 } },
                ModelNoValues = new Dictionary<int, string>() { { 0, "S" }, { 1, "L" } }
            });

            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.HousingMaterial,
                NbrOfBits = 4,
                BitOffset = 12,
                ConfigValues = new Dictionary<string, int>() { { "316L Stainless", 0 }, { "Titanium", 1 },
                                                               { "Composite", 2 } },
                ModelNoValues = new Dictionary<int, string>() { { 0, "S" }, { 1, "T" }, { 2, "C" } }
            });

            // In the twelve-bit version field all ones (4095) means V00, so a raw 0 has no
            // fragment and decodes as ?.
            ConfigValueInfoList.Add(new ConfigValueInfoModel()
            {
                Name = ConfigParam.Version,
                NbrOfBits = 12,
                BitOffset = 0,
                ConfigValues = new Dictionary<string, int>() { { "V00", 4095 }, { "V01", 1 },
                                                               { "V02", 2 }, { "V03", 3 },
                                                               { "V04", 4 }, { "V05", 5 },
                                                               { "V06", 6 }, { "V07", 7 },
                                                               { "V08", 8 }, { "V09", 9 },
                                                               { "V10", 10 } },
                ModelNoValues = new Dictionary<int, string>() { { 4095, "V00" }, { 1, "V01" }, { 2, "V02" }, { 3, "V03" },
                                                                { 4, "V04" }, { 5, "V05" }, { 6, "V06" }, { 7, "V07" },
                                                                { 8, "V08" }, { 9, "V09" }, { 10, "V10" } }
            });
        }

        public static string GetModelNo()
        {
            // Without a config high word, the stored ModelNo string is used, or an empty string if
            // that is also absent.
            if (!TxSettingHelper.Exists(Setting.ConfigValue_H))
            {
                if (TxSettingHelper.Exists(Setting.ModelNo)) return TxSettingHelper.GetSetting(Setting.ModelNo).StringValue;
                else return "";
            }

            int config = (TxSettingHelper.GetIntValue(Setting.ConfigValue_H) << 16) +
                          TxSettingHelper.GetIntValue(Setting.ConfigValue_L);
            // An all-zero config value yields an empty string.
            if (config == 0) return "";

            // The series mask includes the sign bit and >> on int is arithmetic, so raw series 8
            // and above come out negative and decode as ?.
            int txSeriesValue = (config & ConfigParam.TxSeries.GetBitMask())
                                                                 >> ConfigParam.TxSeries.GetBitOffset();

            int atexValue = (config & ConfigParam.Atex.GetBitMask())
                                                                 >> ConfigParam.Atex.GetBitOffset();

            int cellCountValue = (config & ConfigParam.CellCount.GetBitMask())
                                                                 >> ConfigParam.CellCount.GetBitOffset();

            int cellChemistryValue = (config & ConfigParam.CellChemistry.GetBitMask())
                                                                 >> ConfigParam.CellChemistry.GetBitOffset();

            int housingMaterialValue = (config & ConfigParam.HousingMaterial.GetBitMask())
                                                                 >> ConfigParam.HousingMaterial.GetBitOffset();

            int versionValue = (config & ConfigParam.Version.GetBitMask())
                                                                 >> ConfigParam.Version.GetBitOffset();

            // For 0x11210FFF: series 1 and ATEX 1 turn EMTx30*-0C into EMTx30U-0C, then cells 2,
            // chemistry 1, housing 0 and version 4095 append 3, L, S, two spaces and V00, giving
            // EMTx30U-0C3LS  V00.
            string modelNo = ConfigParam.TxSeries.GetModelNoValue(txSeriesValue).Replace("*", ConfigParam.Atex.GetModelNoValue(atexValue));
            modelNo += ConfigParam.CellCount.GetModelNoValue(cellCountValue);
            modelNo += ConfigParam.CellChemistry.GetModelNoValue(cellChemistryValue);
            modelNo += ConfigParam.HousingMaterial.GetModelNoValue(housingMaterialValue);
            modelNo += "  ";
            modelNo += ConfigParam.Version.GetModelNoValue(versionValue);

            // Any field without a fragment turns the whole result into Unknown.
            if (modelNo.Contains("?")) return ("Unknown");
            else return (modelNo);
        }

        public static int GetBitMask(this ConfigParam paramName)
        {
            // FindIndex returns -1 for a name not in the table, and the indexer then throws
            // ArgumentOutOfRangeException.
            return ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].BitMask;
        }

        public static int GetBitOffset(this ConfigParam paramName)
        {
            return ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].BitOffset;
        }

        public static string GetModelNoValue(this ConfigParam paramName, int key)
        {
            // Both an unknown param and an unmapped key end in the catch and give ?, the marker
            // GetModelNo looks for.
            try
            {
                return ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].ModelNoValues[key];
            }
            catch
            {
                return ("?");
            }
        }

        public static int GetParamValue(this ConfigParam paramName, string key)
        {
            // Throws KeyNotFoundException when the option name is not in the table.
            return ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].ConfigValues[key];
        }

        public static string GetParamKey(this ConfigParam paramName, int value)
        {
            string key;
            try
            {
                // Reverse lookup by raw value; First throws when no option matches, and the catch
                // turns that into an empty string.
                KeyValuePair<string, int> keyValuePair = ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].ConfigValues.First(x => x.Value == value);
                key = keyValuePair.Key;
            }
            catch { return ""; }
            return key;
        }

        public static string[] GetConfigOptions(this ConfigParam paramName)
        {
            // Returns the option names, so Atex gives ATEX and NON ATEX.
            return ConfigValueInfoList[ConfigValueInfoList.FindIndex(x => x.Name == paramName)].ConfigValues.Keys.ToArray();
        }
    }
}
