/*
 * Tests iPrintClientAccess's PPD parsing, driver-file zipping and driver-settings fetch against
 * files written into a temporary folder. xUnit builds a new instance of the class for each test,
 * so each test gets its own folder, and Dispose deletes that folder recursively afterward.
 */
using iPrintManage.Common;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace iPrintManage.Tests
{
    /// <summary>
    /// iPrintClientAccess over the native stand-in of stubs/native.
    /// </summary>
    public class ClientAccessTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Always writes the same file name, so a second call in one test overwrites the first. The
        /// returned full path is what the methods under test receive.
        /// </summary>
        private string WritePpd(string content)
        {
            string path = Path.Combine(_folder, "driver.ppd");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void PpdDetailsGiveTheModelAndTheNickname()
        {
            string ppd = WritePpd("*PPD-Adobe: \"4.3\"\n*NickName: \"Contoso 7 PS\"\n*ModelName: \"Contoso 7\"\n");
            string model = null;
            string nickname = null;

            // Both values come back through ref parameters, and the boolean reports whether
            // parsing worked. The file lists NickName before ModelName, and both are still
            // returned.
            Assert.True(iPrintClientAccess.GetPpdDriverDetails(ppd, ref model, ref nickname));

            Assert.Equal("Contoso 7", model);
            Assert.Equal("Contoso 7 PS", nickname);
        }

        [Fact]
        public void PpdDetailsFailWhenAKeyOrTheFileIsMissing()
        {
            // Seeded with non-null values so the asserts at the end can show that failing calls
            // leave both ref arguments untouched.
            string model = "unchanged";
            string nickname = "unchanged";

            // A file with ModelName but no NickName counts as a failure, not as a partial result.
            Assert.False(iPrintClientAccess.GetPpdDriverDetails(WritePpd("*ModelName: \"Contoso 7\"\n"), ref model, ref nickname));
            Assert.False(iPrintClientAccess.GetPpdDriverDetails(Path.Combine(_folder, "missing.ppd"), ref model, ref nickname));
            Assert.Equal("unchanged", model);
            Assert.Equal("unchanged", nickname);
        }

        [Fact]
        public void CompressedDriverFileIsAZipOfTheFile()
        {
            string ppd = WritePpd("*ModelName: \"Contoso 7\"\n");

            // The zip must hold one entry named after the source file, driver.ppd, with exactly
            // the same text.
            string zipPath = iPrintClientAccess.CompressDriverFile(ppd);

            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            using (StreamReader reader = new StreamReader(zip.GetEntry("driver.ppd").Open()))
            {
                Assert.Equal("*ModelName: \"Contoso 7\"\n", reader.ReadToEnd());
            }
            // Deleted here because the test makes no assumption that the zip lands inside _folder,
            // which is the only place Dispose clears.
            File.Delete(zipPath);
            // A missing source file gives null rather than an exception.
            Assert.Null(iPrintClientAccess.CompressDriverFile(Path.Combine(_folder, "missing.ppd")));
        }

        [Fact]
        public void DriverSettingsAreCopiedFromTheNativeBuffer()
        {
            byte[] settings = null;

            // Uses an empty second argument and the admin account. The returned bytes, read as
            // UTF-8, must include the URI that was passed in.
            Assert.True(iPrintClientAccess.GetDriverSettings("ipp://localhost/ipp/hidden", "", "admin", "Passw0rd", ref settings));
            Assert.Contains("ipp://localhost/ipp/hidden", Encoding.UTF8.GetString(settings));

            // The reference is kept so that Assert.Same proves the failed call, made with an empty
            // URI, did not replace the array at all, and not merely that its contents match.
            byte[] unchanged = settings;
            Assert.False(iPrintClientAccess.GetDriverSettings("", "", "admin", "Passw0rd", ref settings));
            Assert.Same(unchanged, settings);
        }
    }
}
