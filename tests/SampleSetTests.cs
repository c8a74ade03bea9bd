/*
 * Checks that a SampleSet written by Save comes back unchanged through Load, and that Load rejects
 * a damaged file without altering the set it was called on. Each test writes to its own temp file
 * and deletes it at the end.
 */
using System.IO;
using Xunit;

namespace Chronoport.Tests
{
    public class SampleSetTests
    {
        [Fact]
        public void SavedSetOpensAgain()
        {
            Application.SampleSet saved = Application.SampleSet.CreateTestSet();
            saved.BeatRateValue = "+5.0 s/d";
            saved.ModeValue = "21600 bph";
            string path = Path.GetTempFileName();
            saved.Save(path);

            Application.SampleSet opened = new Application.SampleSet();
            opened.Load(path);

            Assert.Equal(saved.Blocks.Count, opened.Blocks.Count);
            // Compares one block's bytes near the end, at index 5999, so this relies on
            // CreateTestSet producing at least 6000 blocks.
            Assert.Equal(saved.Blocks[5999].bytes, opened.Blocks[5999].bytes);
            Assert.Equal(saved.LogLines, opened.LogLines);
            Assert.Equal("+5.0 s/d", opened.BeatRateValue);
            Assert.Equal("21600 bph", opened.ModeValue);
            File.Delete(path);
        }

        [Fact]
        public void BadOrCutShortFileLeavesTheSetUnchanged()
        {
            string path = Path.GetTempFileName();
            Application.SampleSet.CreateTestSet().Save(path);
            byte[] whole = File.ReadAllBytes(path);
            // Dropping the last 3 bytes leaves a file that ends partway through its content.
            byte[] cut = new byte[whole.Length - 3];
            System.Array.Copy(whole, cut, cut.Length);
            byte[] notARecording = (byte[])whole.Clone();
            // Changing the first byte damages the start of the file while keeping its full length.
            notARecording[0] = (byte)'X';
            Application.SampleSet set = Application.SampleSet.CreateBitPatterns();
            // Serves as a marker: if Load changes any field before it fails, this value will be
            // different.
            set.ModeValue = "kept";

            foreach (byte[] bytes in new[] { cut, notARecording })
            {
                File.WriteAllBytes(path, bytes);
                Assert.ThrowsAny<System.Exception>(() => set.Load(path));
                // 64 is assumed to be the block count CreateBitPatterns gave the set, so any other
                // count means Load replaced blocks before it threw.
                Assert.Equal(64, set.Blocks.Count);
                Assert.Equal("kept", set.ModeValue);
                Assert.Empty(set.LogLines);
            }
            File.Delete(path);
        }
    }
}
