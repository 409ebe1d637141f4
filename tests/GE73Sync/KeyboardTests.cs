/*
 * Checks the PELRAVEL_NB_GE73 driver through the log of HID opens and reports it writes. The tests
 * confirm that Init opens the expected device and that the colour methods split keys into
 * fixed-layout feature reports followed by one output report. Each test gets a fresh temp log
 * named through PELRAVELHID_LOG and a fresh driver. Init is called before any colour call, and
 * Dispose closes the device and deletes the log. Reports parses the log back into byte arrays, so
 * the assertions can check report lengths, key counts and per-key records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GE73_Sync;
using Xunit;

namespace Tests.GE73Sync
{
    // The keyboard driver talks to the PelravelHid stand-in, which appends every open and report to
    // the file named by PELRAVELHID_LOG.
    public class KeyboardTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own temp file and logs
        /// never mix.
        /// </summary>
        readonly string log = Path.GetTempFileName();
        readonly PELRAVEL_NB_GE73 keyboard = new PELRAVEL_NB_GE73();

        /// <summary>
        /// The variable is set here, before any test body calls Init, so the driver's first open
        /// already goes to this file.
        /// </summary>
        public KeyboardTests() { Environment.SetEnvironmentVariable("PELRAVELHID_LOG", log); }

        public void Dispose() { keyboard.CloseDevice(); File.Delete(log); }

        /// <summary>
        /// Keeps the lines whose first word is kind and parses the remaining space-separated words
        /// as decimal bytes. For example, "feature 0 14 0 2" yields {0, 14, 0, 2}.
        /// </summary>
        List<byte[]> Reports(string kind) => File.ReadAllLines(log).Where(l => l.StartsWith(kind + " "))
            .Select(l => l.Split(' ').Skip(1).Select(byte.Parse).ToArray()).ToList();

        /// <summary>
        /// Each key record is 12 bytes. Record k has red, green and blue at 5+12k to 7+12k, a 1 at
        /// 14+12k and the key code at 16+12k, so record 1 uses bytes 17 to 19, 26 and 28.
        /// </summary>
        static void AssertRecord(byte[] report, int k, byte key, byte r, byte g, byte b)
        {
            Assert.Equal(new[] { r, g, b }, report.Skip(5 + 12 * k).Take(3));
            Assert.Equal(1, report[14 + 12 * k]);
            Assert.Equal(key, report[16 + 12 * k]);
        }

        /// <summary>
        /// Checks the single output report sent after the feature reports: its length and two fixed
        /// bytes.
        /// </summary>
        static void AssertClosingOutput(byte[] output)
        {
            Assert.Equal(65, output.Length);
            Assert.Equal(13, output[1]);
            Assert.Equal(2, output[3]);
        }

        [Fact]
        public void Init_opens_the_keyboard_by_its_VID_and_PID()
        {
            Assert.True(keyboard.Init());
            Assert.Equal("open 4152 4386 0 0 1", File.ReadAllLines(log)[0]);
        }

        [Fact]
        public void Set_Keyboard_Color_All_sends_one_report_per_key_group_then_the_output_report()
        {
            keyboard.Init();
            Assert.True(keyboard.Set_Keyboard_Color_All(10, 20, 30));
            var groups = new[] { PELRAVEL_NB_GE73.Group1_Offset, PELRAVEL_NB_GE73.Group2_Offset, PELRAVEL_NB_GE73.Group3_Offset,
                PELRAVEL_NB_GE73.Group4_Offset, PELRAVEL_NB_GE73.Group5_Offset, PELRAVEL_NB_GE73.Group6_Offset };
            var features = Reports("feature");
            Assert.Equal(6, features.Count);
            for (int g = 0; g < 6; g++)
            {
                Assert.Equal(525, features[g].Length);
                Assert.Equal(14, features[g][1]);
                // Byte 3 holds the number of keys in the report, which must equal the size of each
                // group table.
                Assert.Equal(groups[g].Length, features[g][3]);
                for (int k = 0; k < groups[g].Length; k++)
                    AssertRecord(features[g], k, groups[g][k], 10, 20, 30);
            }
            AssertClosingOutput(Assert.Single(Reports("output")));
        }

        [Fact]
        public void Set_Keyboard_Color_Free_sends_42_keys_a_report()
        {
            keyboard.Init();
            var table = new byte[100, 4];
            for (int i = 0; i < 100; i++)
            {
                table[i, 0] = (byte)(i + 1);
                table[i, 1] = (byte)i;
                table[i, 2] = 7;
                table[i, 3] = 200;
            }
            Assert.True(keyboard.Set_Keyboard_Color_Free(table));
            var features = Reports("feature");
            // 100 keys at 42 per report give key counts of 42, 42 and 16 in byte 3 of the three
            // reports.
            Assert.Equal(new byte[] { 42, 42, 16 }, features.Select(f => f[3]));
            for (int i = 0; i < 100; i++)
                AssertRecord(features[i / 42], i % 42, (byte)(i + 1), (byte)i, 7, 200);
            AssertClosingOutput(Assert.Single(Reports("output")));
        }

        [Fact]
        public void Set_Keyboard_Color_Free_stops_at_the_first_key_0()
        {
            keyboard.Init();
            // The third row has key 0, so the fourth row (key 22) must never be written even
            // though a valid row follows it.
            Assert.True(keyboard.Set_Keyboard_Color_Free(new byte[,] { { 26, 255, 0, 0 }, { 4, 0, 255, 0 }, { 0, 0, 0, 0 }, { 22, 0, 0, 255 } }));
            var report = Assert.Single(Reports("feature"));
            AssertRecord(report, 0, 26, 255, 0, 0);
            AssertRecord(report, 1, 4, 0, 255, 0);
            Assert.DoesNotContain(Enumerable.Range(0, 42).Select(k => report[16 + 12 * k]), key => key == 22);
        }

        [Fact]
        public void Set_Keyboard_Color_Free_lights_F7_and_F8_by_their_HID_codes()
        {
            keyboard.Init();
            keyboard.Set_Keyboard_Color_Free(new byte[,] { { (byte)PELRAVEL_NB_GE73.Keys.CLK_F7, 255, 0, 0 }, { (byte)PELRAVEL_NB_GE73.Keys.CLK_F8, 0, 0, 255 } });
            var report = Assert.Single(Reports("feature"));
            // The enum values for F7 and F8 must reach the report as codes 0x40 and 0x41.
            AssertRecord(report, 0, 0x40, 255, 0, 0);
            AssertRecord(report, 1, 0x41, 0, 0, 255);
        }

        [Fact]
        public void Set_Keyboard_Color_Free_refuses_a_short_table_and_fails_on_a_closed_device()
        {
            keyboard.Init();
            // A table with three columns has no blue column, so it must be refused before any
            // feature report is logged.
            Assert.False(keyboard.Set_Keyboard_Color_Free(new byte[5, 3]));
            Assert.Empty(Reports("feature"));
            Assert.True(keyboard.CloseDevice());
            // After CloseDevice, even a valid one-row table must return false.
            Assert.False(keyboard.Set_Keyboard_Color_Free(new byte[,] { { 26, 255, 0, 0 } }));
        }
    }
}
