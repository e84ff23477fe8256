using System.IO;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    public class ProgressTests
    {
        public ProgressTests()
        {
            Content.Start();
        }

        /// <summary>
        /// A small count and a larger one must both end on exactly 100.
        /// </summary>
        [Theory]
        [InlineData(30)]
        [InlineData(150)]
        public void PackingEndsAtAHundredPercentWhateverTheNumberOfFiles(int iFiles)
        {
            string sSource = Content.NewFolder();
            for (int i = 0; i < iFiles; i++)
            {
                // Each file holds a single character; only the number of files changes.
                File.WriteAllText(Path.Combine(sSource, "f" + i + ".txt"), "x");
            }
            Compressor objCompressor = new Compressor();
            int iLastPct = -1;
            objCompressor.ProgressChanged += (objSender, iPct) => iLastPct = iPct;

            objCompressor.CompressFolder(Path.Combine(Content.NewFolder(), "Files.tar.gz"), sSource, null);

            Assert.Equal(100, iLastPct);
        }
    }
}
