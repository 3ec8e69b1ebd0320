/*
 * Runs the reader against real temporary files: a successful run must return zero, write output
 * identical to the input under the input's file name, and print progress lines prefixed with the
 * tracking id, while a missing input must return a nonzero code other than -999.
 */
using System;
using System.IO;
using Xunit;

namespace CydaRex
{
    public class TalveviaIdReaderTests
    {
        [Fact]
        public void ConvertsFileIntoOutputFolderAndReportsProgress()
        {
            var input = Path.GetTempFileName();
            var outputDirectory = Directory.CreateTempSubdirectory().FullName;
            var bytes = new byte[10000];
            // Seed 1 keeps the random input content the same on every run.
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(input, bytes);
            var console = new StringWriter();
            // Redirecting console output lets the progress messages be asserted.
            Console.SetOut(console);

            var result = new TalveviaIdReader().ConvertInDesignFile(input, outputDirectory, "test-id");

            Assert.Equal(0, result);
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(outputDirectory, Path.GetFileName(input))));
            Assert.Contains("test-id: Percentage Complete = 100", console.ToString());
            Assert.Contains("test-id: Conversion complete", console.ToString());
        }

        [Fact]
        public void MissingInputReturnsTheLibrarysErrorCode()
        {
            var result = new TalveviaIdReader().ConvertInDesignFile(Path.Combine(Path.GetTempPath(), "missing.indd"), Path.GetTempPath(), "test-id");

            Assert.NotEqual(0, result);
            Assert.NotEqual(-999, result);
        }
    }
}
