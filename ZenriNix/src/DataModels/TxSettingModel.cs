/*
 * Models one transmitter setting: where it sits in the register map, who may access it, and its
 * read and pending values as string or int. Assigning StringCurrentValue or IntCurrentValue also
 * overwrites the pending StringValue or IntValue, so both start equal. Range lists the choices,
 * taken either from a supplied RangeDictionary or built from IntMinValue to IntMaxValue.
 * SelectedIndexOfValue searches that same RangeDictionary, so without a custom range it depends on
 * Range having been read first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriNix.DataModels
{
    public class TxSettingModel
    {
        public SettingType SettingType { get; set; }
        public RegisterType RegisterType { get; set; }
        public RegisterByte RegisterByte { get; set; }
        public int RegisterAdd { get; set; }
        public string[] LegacySerialCommands { get; set; }
        public AccessLevel AccessLevel { get; set; }
        /// <summary>
        /// Each read without a custom range rebuilds and replaces RangeDictionary.
        /// </summary>
        public string[] Range { get { return GetRange(); } }
        public bool CustomRangeRequired { get; set; }
        public int SelectedIndexOfValue { get { return GetSelectedIndexOfNewValue(); } }
        public Dictionary<string, int> RangeDictionary { get; set; }
        private string mStringCurrentValue;
        public string StringCurrentValue
        {
            get { return mStringCurrentValue; }
            set
            {
                // Pending string value reset to the value just read.
                mStringCurrentValue = value;
                StringValue = value;
            }
        }
        public string StringValue { get; set; }
        public int MaxStringLength { get; set; }
        private int mIntCurrentValue;
        public int IntCurrentValue
        {
            get { return mIntCurrentValue; }
            set
            {
                // Pending int value reset to the value just read.
                mIntCurrentValue = value;
                IntValue = value;
            }
        }
        public int IntValue { get; set; }
        public int IntMaxValue { get; set; }
        public int IntMinValue { get; set; }

        private string[] GetRange()
        {
            // A custom range requires the caller to have filled RangeDictionary already; its keys
            // are returned as they stand.
            if (CustomRangeRequired)
                return RangeDictionary.Keys.ToArray();

            RangeDictionary = new Dictionary<string, int>();
            // Inclusive bounds: min 1 and max 3 give keys "1", "2", "3"; min above max gives an
            // empty array.
            for (int i = IntMinValue; i <= IntMaxValue; i++)
            {
                RangeDictionary.Add(i.ToString(), i);
            }
            return RangeDictionary.Keys.ToArray();
        }

        private int GetSelectedIndexOfNewValue()
        {
            int i = 0;
            // The position is counted in the dictionary's enumeration order, the same order Range
            // returns; -1 means IntValue is not among the values.
            foreach (KeyValuePair<string, int> pair in RangeDictionary)
            {
                if (pair.Value == IntValue)
                    return i;
                i++;
            }
            return -1;
        }
    }
}
