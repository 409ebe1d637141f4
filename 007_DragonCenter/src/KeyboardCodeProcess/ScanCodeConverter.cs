/*
 * Translates keyboard scan codes between two numbering schemes named set 1 and set 2 through a
 * pair of dictionaries. The forward table is a fixed literal keyed by one-byte codes or by
 * two-byte codes that pack a prefix byte above the code byte. The reverse table is built by
 * swapping each forward key and value, so it must be built after the forward one. Both lookups
 * return 0 for unknown input.
 */
using System;
using System.Collections.Generic;

namespace KeyboardCodeProcess
{
    public class ScanCodeConverter
    {
        private Dictionary<UInt32, UInt32> Set1ToSet2;
        /// <summary>
        /// Stays null unless InitiateSet2ToSet1 runs.
        /// </summary>
        private Dictionary<UInt32, UInt32> Set2ToSet1;

        // Creates a new converter with both conversion tables
        public ScanCodeConverter()
        {
            // Order matters: InitiateSet2ToSet1 reads Set1ToSet2, so the forward table must exist
            // first.
            InitiateSet1ToSet2();
            InitiateSet2ToSet1();
        }

        // Creates a new converter; the set2 to set1 table is built only when requested
        public ScanCodeConverter(bool initSet1ToSet2 ,bool initSet2ToSet1)
        {
            InitiateSet1ToSet2();
            // When initSet2ToSet1 is false, Set2ToSet1 stays null and GetSet1FromSet2 throws
            // NullReferenceException.
            if (initSet2ToSet1)
            {
                InitiateSet2ToSet1();
            }
        }

        // Initiate the table for converting set1 code to set2 code
        private void InitiateSet1ToSet2()
        {
            // Prefixed codes are packed into one UInt32 with the prefix in bits 8 to 15, e.g.
            // 0xE01D. Set-2 values must stay unique because the reverse table cannot hold
            // duplicates. Key 0xFF maps to 0, the same value the lookups return for an unknown
            // code.
            Set1ToSet2 = new Dictionary<uint, uint>()
            {
                { 0xFF, 0 }, { 0x43, 1 }, { 0x41, 2 }, { 0x3F, 3 }, { 0x3D, 4 }, { 0x3B, 5 }, { 0x3C, 6 }, { 0x58, 7 },
                { 0x64, 8 }, { 0x44, 9 }, { 0x42, 10 }, { 0x40, 11 }, { 0x3E, 12 }, { 0x0F, 13 }, { 0x29, 14 }, { 0x59, 15 },
                { 0x65, 16 }, { 0x38, 17 }, { 0x2A, 18 }, { 0x70, 19 }, { 0x1D, 20 }, { 0x10, 21 }, { 0x02, 22 }, { 0x5A, 23 },
                { 0x66, 24 }, { 0x71, 25 }, { 0x2C, 26 }, { 0x1F, 27 }, { 0x1E, 28 }, { 0x11, 29 }, { 0x03, 30 }, { 0x5B, 31 },
                { 0x67, 32 }, { 0x2E, 33 }, { 0x2D, 34 }, { 0x20, 35 }, { 0x12, 36 }, { 0x05, 37 }, { 0x04, 38 }, { 0x5C, 39 },
                { 0x68, 40 }, { 0x39, 41 }, { 0x2F, 42 }, { 0x21, 43 }, { 0x14, 44 }, { 0x13, 45 }, { 0x06, 46 }, { 0x5D, 47 },
                { 0x69, 48 }, { 0x31, 49 }, { 0x30, 50 }, { 0x23, 51 }, { 0x22, 52 }, { 0x15, 53 }, { 0x07, 54 }, { 0x5E, 55 },
                { 0x6A, 56 }, { 0x72, 57 }, { 0x32, 58 }, { 0x24, 59 }, { 0x16, 60 }, { 0x08, 61 }, { 0x09, 62 }, { 0x5F, 63 },
                { 0x6B, 64 }, { 0x33, 65 }, { 0x25, 66 }, { 0x17, 67 }, { 0x18, 68 }, { 0x0B, 69 }, { 0x0A, 70 }, { 0x60, 71 },
                { 0x6C, 72 }, { 0x34, 73 }, { 0x35, 74 }, { 0x26, 75 }, { 0x27, 76 }, { 0x19, 77 }, { 0x0C, 78 }, { 0x61, 79 },
                { 0x6D, 80 }, { 0x73, 81 }, { 0x28, 82 }, { 0x74, 83 }, { 0x1A, 84 }, { 0x0D, 85 }, { 0x62, 86 }, { 0x6E, 87 },
                { 0x3A, 88 }, { 0x36, 89 }, { 0x1C, 90 }, { 0x1B, 91 }, { 0x75, 92 }, { 0x2B, 93 }, { 0x63, 94 }, { 0x76, 95 },
                { 0x55, 96 }, { 0x56, 97 }, { 0x77, 98 }, { 0x78, 99 }, { 0x79, 100 }, { 0x7A, 101 }, { 0x0E, 102 }, { 0x7B, 103 },
                { 0x7C, 104 }, { 0x4F, 105 }, { 0x7D, 106 }, { 0x4B, 107 }, { 0x47, 108 }, { 0x7E, 109 }, { 0x7F, 110 }, { 0x6F, 111 },
                { 0x52, 112 }, { 0x53, 113 }, { 0x50, 114 }, { 0x4C, 115 }, { 0x4D, 116 }, { 0x48, 117 }, { 0x01, 118 }, { 0x45, 119 },
                { 0x57, 120 }, { 0x4E, 121 }, { 0x51, 122 }, { 0x4A, 123 }, { 0x37, 124 }, { 0x49, 125 }, { 0x46, 126 }, { 0x54, 127 },

                // 0xE0 / 0xE1 prefixed keys
                { 0xE01D, 134 },  { 0xE038, 135 },  { 0xE037, 136 },  { 0xE11D, 137 },  { 0xE052, 138 },  { 0xE047, 139 },
                { 0xE049, 140 },  { 0xE053, 141 },  { 0xE04F, 142 },  { 0xE051, 143 },  { 0xE048, 144 },  { 0xE04B, 145 },
                { 0xE050, 146 },  { 0xE04D, 147 },  { 0xE035, 148 },  { 0xE01C, 149 },

                // 0xE0 prefixed keys
                { 0xE05E, 153 },  { 0xE05F, 154 },  { 0xE063, 155 },  { 0xE05B, 156 },  { 0xE05C, 157 },  { 0xE05D, 158 },
                { 0xE046, 159 },  { 0xE030, 160 },  { 0xE02E, 161 },  { 0xE019, 162 },  { 0xE010, 163 },  { 0xE024, 164 },
                { 0xE022, 165 },  { 0xE020, 166 },  { 0xE06D, 167 },  { 0xE06C, 168 },  { 0xE021, 169 },  { 0xE06B, 170 },
                { 0xE065, 171 },  { 0xE032, 172 },  { 0xE06A, 173 },  { 0xE069, 174 },  { 0xE068, 175 },  { 0xE067, 176 },
                { 0xE066, 177 }
            };
        }

        // Initiate the table for converting set2 code to set1 code
        private void InitiateSet2ToSet1()
        {
            // Replaces any existing reverse table rather than adding to it.
            Set2ToSet1 = new Dictionary<UInt32, UInt32>();
            foreach (KeyValuePair<UInt32, UInt32> kv in Set1ToSet2)
            {
                // Dictionary.Add throws ArgumentException if two forward entries share a value;
                // e.g. { 0x43, 1 } becomes { 1, 0x43 }.
                Set2ToSet1.Add(kv.Value, kv.Key);
            }
        }

        // Accessor for set1 to set 2 conversion. Returns 0 if not found
        public UInt32 GetSet2FromSet1(UInt32 Set1Code)
        {
            // Example: 0x43 returns 1 and 0xE01D returns 134, while 0x80, absent from the table,
            // returns 0. Because 0xFF also maps to 0, a 0 result does not tell a miss apart from
            // that key.
            if (Set1ToSet2.TryGetValue(Set1Code, out UInt32 Set2Code))
            {
                // key has been found
                return Set1ToSet2[Set1Code];
            }
            else
            {
                // not found
                return 0x00;
            }
            
        }

        // Accessor for set2 to set 1 conversion. Returns 0 if not found
        public UInt32 GetSet1FromSet2(UInt32 Set2Code)
        {
            // Example: 1 returns 0x43 and 134 returns 0xE01D; input 0 returns 0xFF, while an
            // absent number such as 128 returns 0.
            if (Set2ToSet1.TryGetValue(Set2Code, out UInt32 Set1Code))
            {
                // key has been found
                return Set2ToSet1[Set2Code];
            }
            else
            {
                // not found
                return 0x00;
            }
        }
    }
}
