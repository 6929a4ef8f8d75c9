/*
 * Tests small helpers one at a time: transmitter id parsing, parsing of menu value lines, RSSI
 * averaging, signal strength buckets, dotted property paths and first or last string replacement.
 * Each test builds its own input and checks the result. Only the reflection test uses the nested
 * classes, which start from fixed defaults.
 */
using System;
using System.Collections.Generic;
using HelperLibrary;
using Xunit;
using ZenriNix.Helpers;
using ZenriNix.Protocols;

namespace EMTxConfig.Tests
{
    public class HelperTests
    {
        private class Inner { public int Level { get; set; } }
        private class Outer
        {
            /// <summary>
            /// These defaults give the reflection test a known start: Child.Level is 3, Name is the
            /// only string property, and Count is an int that a string-only filter must leave out.
            /// </summary>
            public Inner Child { get; set; } = new Inner { Level = 3 };
            public string Name { get; set; } = "tx";
            public int Count { get; set; } = 7;
        }

        [Fact]
        public void TxId_SplitsAtLastUnderscoreAndNeedsAByteAddress()
        {
            // Only the last underscore splits, so the earlier one stays in the id: "MB2_EMTx20"
            // and address 17.
            var txId = new TxId("MB2_EMTx20_17");
            Assert.Equal("MB2_EMTx20", txId.Id);
            Assert.Equal(17, txId.Address);

            // With no underscore, or with 300, which is past a byte's range of 0 to 255, Id is
            // null.
            Assert.Null(new TxId("EMTx20").Id);
            Assert.Null(new TxId("MB_EMTx_300").Id);
        }

        [Fact]
        public void GetValueLines_ReadsColonAndEqualsLines()
        {
            // Of the six lines, only the colon line and the two equals lines give values; the menu
            // line, the blank line and the prompt give none.
            var lines = new LegacyProtocol().GetValueLines(
                "menu\n\nVariant: EMTx20X\nfrequency setting = (10 x f) - 150 = 175\npower setting=3\n>");

            Assert.Equal(3, lines.Count);
            Assert.Equal("3", lines["power setting"]);
            Assert.Equal("EMTx20X", lines["Variant"]);
            // With several equals signs the split is at the last one, so the formula stays in the
            // key and only "175" is the value.
            Assert.Equal("175", lines["frequency setting = (10 x f) - 150"]);
        }

        [Fact]
        public void RssiFilter_AveragesTheNewestTwentyReadings()
        {
            // The first reading averages with the -100 seed: (-100 + -70) / 2 = -85. After 19 more
            // and one final -60, the newest twenty readings are all -60, so -100 and -70 no longer
            // count.
            var filter = new RssiFilter("00:11", -100);
            Assert.Equal(-85, filter.GetFilteredRssi(-70));
            for (int i = 0; i < 19; i++)
                filter.GetFilteredRssi(-60);
            Assert.Equal(-60, filter.GetFilteredRssi(-60));
        }

        [Fact]
        public void SignalStrength_BucketsAreExclusiveAtEachBound()
        {
            // Each bound falls into the weaker bucket, -65 being Good rather than Excellent. A
            // reading as strong as -27 counts as NoSignal.
            Assert.Equal(SignalStrength.Excellent, BleGenericHelper.GetSignalStrengthFromRssi(-64));
            Assert.Equal(SignalStrength.Good, BleGenericHelper.GetSignalStrengthFromRssi(-65));
            Assert.Equal(SignalStrength.Fair, BleGenericHelper.GetSignalStrengthFromRssi(-75));
            Assert.Equal(SignalStrength.Poor, BleGenericHelper.GetSignalStrengthFromRssi(-85));
            Assert.Equal(SignalStrength.NoSignal, BleGenericHelper.GetSignalStrengthFromRssi(-95));
            Assert.Equal(SignalStrength.NoSignal, BleGenericHelper.GetSignalStrengthFromRssi(-27));
        }

        [Fact]
        public void ReflectionHelper_WalksDottedPaths()
        {
            var outer = new Outer();
            outer.SetPropValue("Child.Level", 9);

            Assert.Equal(9, outer.GetPropValue("Child.Level"));
            // A name missing from the path gives null rather than an exception.
            Assert.Null(outer.GetPropValue("Child.Missing"));
            // Only properties whose type is in the list are kept, so Count (int) and Child (Inner)
            // drop out.
            Assert.Equal(new Dictionary<string, object> { { "Name", "tx" } },
                outer.GetDictionaryOfProperties(new List<Type> { typeof(string) }));
        }

        [Fact]
        public void StringHelper_ReplacesOnlyTheFirstOrLastMatch()
        {
            // " =" occurs twice: ReplaceFirst changes the first match and ReplaceLast the second,
            // and a string with no match comes back unchanged.
            Assert.Equal("a: b = c", "a = b = c".ReplaceFirst(" =", ":"));
            Assert.Equal("a = b: c", "a = b = c".ReplaceLast(" =", ":"));
            Assert.Equal("abc", "abc".ReplaceLast("x", "y"));
        }
    }
}
