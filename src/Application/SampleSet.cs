/*
 * Holds one recording (a list of fixed-size bit blocks, log lines and seven display strings) and
 * writes and reads it in a small binary format. Save writes a four-char signature, version 1, the
 * seven strings, the log line count and lines, then the block count, one block size and the raw
 * block bytes; Load reads back in the same order. The static Create methods build synthetic sets
 * for display tests.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Codec;

namespace Application
{
    public class SampleSet
    {
        public void Clear()
        {
            this.Blocks.Clear();
            this.LogLines.Clear();
            this.ProgressValue = "";
            this.BeatRateValue = "";
            this.BeatErrorValue = "";
            this.PeriodValue = "";
            this.BeatNumberValue = "";
            this.SelectedBeatNumberValue = "";
            this.ModeValue = "";
        }

        public void AddBlock(BitBlock block)
        {
            this.Blocks.Add(block);
        }

        public void SetLogText(string text)
        {
            this.LogLines.Clear();
            // Splits only on CRLF, so a bare LF stays inside a line, and a trailing CRLF gives a
            // final empty line.
            var lines = Regex.Split(text, "\r\n");
            foreach (string line in lines)
            {
                this.LogLines.Add(line);
            }
        }

        public void Save(string path)
        {
            // BinaryWriter writes each string with a length prefix and each int as four
            // little-endian bytes, which ReadString and ReadInt32 in Load expect in the same
            // order.
            using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create), Encoding.UTF8))
            {
                foreach (char c in FileSignature)
                {
                    writer.Write(c);
                }
                writer.Write(1); // version
                writer.Write(this.ProgressValue);
                writer.Write(this.BeatRateValue);
                writer.Write(this.BeatErrorValue);
                writer.Write(this.PeriodValue);
                writer.Write(this.BeatNumberValue);
                writer.Write(this.SelectedBeatNumberValue);
                writer.Write(this.ModeValue);
                writer.Write(this.LogLines.Count);
                foreach (string line in this.LogLines)
                {
                    writer.Write(line);
                }
                writer.Write(this.Blocks.Count);
                if (this.Blocks.Count > 0)
                {
                    // One size is stored for all blocks, taken from the first. Load reads every
                    // block with that size, so every block must have the first block's length.
                    int blockSize = this.Blocks[0].bytes.Length;
                    writer.Write(blockSize);
                    foreach (BitBlock block in this.Blocks)
                    {
                        writer.Write(block.bytes);
                    }
                }
            }
        }

        class SampleFileException : System.Exception
        {
            public SampleFileException() { }
            public SampleFileException(string message)
                : base(message)
            {
            }
            public SampleFileException(string message, System.Exception inner) : base(message, inner) { }
        }

        public void Load(string path)
        {
            // Reads into a fresh set and copies its fields over only after the whole file is read,
            // so a bad signature, version or short block throws and leaves this set unchanged.
            SampleSet loaded = new SampleSet();
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read), Encoding.UTF8))
            {
                for (int i = 0; i < 4; i++)
                {
                    if (FileSignature[i] != reader.ReadChar())
                    {
                        throw new SampleFileException();
                    }
                }
                int version = reader.ReadInt32();
                if (version != 1)
                {
                    throw new SampleFileException();
                }
                loaded.ProgressValue = reader.ReadString();
                loaded.BeatRateValue = reader.ReadString();
                loaded.BeatErrorValue = reader.ReadString();
                loaded.PeriodValue = reader.ReadString();
                loaded.BeatNumberValue = reader.ReadString();
                loaded.SelectedBeatNumberValue = reader.ReadString();
                loaded.ModeValue = reader.ReadString();
                int lineCount = reader.ReadInt32();
                loaded.LogLines.Capacity = lineCount;
                for (int i = 0; i < lineCount; i++)
                {
                    loaded.LogLines.Add(reader.ReadString());
                }
                int blockCount = reader.ReadInt32();
                // With zero blocks no size field is present, matching Save.
                int blockSize = blockCount > 0 ? reader.ReadInt32() : 0;
                // Keeps at least the default preallocation even for small files, as a new set has.
                loaded.Blocks.Capacity = Math.Max(blockCount, DefaultCapacity);
                for (int i = 0; i < blockCount; i++)
                {
                    byte[] data = reader.ReadBytes(blockSize);
                    // ReadBytes returns fewer bytes at the end of the stream, so a truncated file
                    // shows up here as a short array.
                    if (data.Length != blockSize)
                    {
                        throw new SampleFileException();
                    }
                    BitBlock block = new BitBlock(data);
                    loaded.Blocks.Add(block);
                }
            }
            this.LogLines = loaded.LogLines;
            this.Blocks = loaded.Blocks;
            this.ProgressValue = loaded.ProgressValue;
            this.BeatRateValue = loaded.BeatRateValue;
            this.BeatErrorValue = loaded.BeatErrorValue;
            this.PeriodValue = loaded.PeriodValue;
            this.BeatNumberValue = loaded.BeatNumberValue;
            this.SelectedBeatNumberValue = loaded.SelectedBeatNumberValue;
            this.ModeValue = loaded.ModeValue;
        }

        public string ProgressValue = "";
        public string BeatRateValue = "";
        public string BeatErrorValue = "";
        public string PeriodValue = "";
        public string BeatNumberValue = "";
        public string SelectedBeatNumberValue = "";
        public string ModeValue = "";

        /// <summary>
        /// Each new set preallocates 172,800 block slots.
        /// </summary>
        static readonly int DefaultCapacity = 60 * 60 * 24 * 2;

        public List<BitBlock> Blocks = new List<BitBlock>(DefaultCapacity);
        public List<string> LogLines = new List<string>(100);
        static readonly char[] FileSignature = new char[] { 'C', 'H', 'R', 'P' };

        /// <summary>
        /// Builds 64 blocks, each with just one bit set, in order: for i = 10, byte 10 &gt;&gt; 3 =
        /// 1 is set to 1 &lt;&lt; 2 = 4.
        /// </summary>
        public static SampleSet CreateBitPatterns()
        {
            SampleSet set = new SampleSet();
            for (int i = 0; i < 64; i++)
            {
                BitBlock block = new BitBlock();
                block.Clear();
                block.bytes[i >> 3] = (byte)(1 << (i & 7));
                set.AddBlock(block);
            }
            return set;
        }

        /// <summary>
        /// Builds 1000 blocks where only the low six bits of the first byte are random, giving
        /// values 0 to 63; the other bytes stay zero.
        /// </summary>
        public static SampleSet CreateRandom()
        {
            SampleSet set = new SampleSet();
            Random random = new System.Random();
            for (int i = 0; i < 1000; i++)
            {
                BitBlock block = new BitBlock();
                block.bytes[0] = (byte)(random.Next() & 0x3F);
                set.AddBlock(block);
            }
            return set;
        }

        /// <summary>
        /// Builds 6000 blocks whose first byte counts up and wraps (i = 300 stores 44), with both
        /// ends set to 200. The log's first entry holds an embedded CRLF, followed by ten numbered
        /// lines.
        /// </summary>
        public static SampleSet CreateTestSet()
        {
            SampleSet set = new SampleSet();
            for (int i = 0; i < 6000; i++)
            {
                BitBlock block = new BitBlock();
                block.bytes[0] = (byte)i;
                set.AddBlock(block);
            }
            set.Blocks[0].bytes[0] = 200;
            set.Blocks[5999].bytes[0] = 200;
            set.LogLines.Add("Test set 3.\r\nSample log:");
            for (int line = 1; line <= 10; line++)
            {
                set.LogLines.Add("Test line " + line + "/10");
            }
            return set;
        }
    }
}
