/*
 * Checks CyvaNix's licence decoding and its conversion helpers. LicenseReader is fed licence files
 * that the Licence helper builds and that are written to a temp path for each test.
 * PrecisionCompanyDataType is built from a dictionary of mixed value types, and Utils' Nul
 * conversions, parity checks and ControlCharacter are called directly. Each licence test writes
 * one file through Load and reads back the decoded CompanyDataType, and Dispose deletes that file
 * after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvaNix;
using Xunit;

namespace LiveUpdate.Tests
{
    // CyvaNix: part 1's, and part 3's own when compiled into LiveUpdateEXE.Tests.
    public class LicenseReaderTests : IDisposable
    {
        /// <summary>
        /// A random name in the temp folder; xUnit makes a new instance for each test, so no two
        /// tests share a file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lic");

        /// <summary>
        /// Write returns the path, which LoadLicenseFile then reads.
        /// </summary>
        private CompanyDataType Load(Licence licence) => new LicenseReader().LoadLicenseFile(licence.Write(path));

        [Fact]
        public void LoadLicenseFile_decodes_the_licence()
        {
            // Set puts a value at one position, Text a fixed-width string and Date a date; the
            // assertions read each back through the decoded fields. Fields nothing here sets, such
            // as Code and RegisteredName, come from Licence's defaults.
            var licence = new Licence().Set(60, 5).Set(61, 2).Set(62, 1).Set(73, 'F').Set(67, 66).Set(70, 66)
                .Set(75, 66).Set(64, 66).Set(97, 66).Set(120, 66).Set(154, 66)
                .Text(300, 9, "000012000").Text(310, 9, "000001500")
                .Set(399, 66).Text(401, 24, "sc-1001").Set(463, 66).Text(465, 24, "user-42");
            var companyData = Load(licence);

            // This licence decodes as version 3, which carries the maintenance values and file
            // date that a version 1 licence lacks.
            Assert.Equal(3, companyData.LicenseFileVersion);
            Assert.Equal(1234, companyData.Code);
            Assert.Equal("Test Co", companyData.RegisteredName);
            Assert.Equal(9.1f, companyData.LicensedVersion);
            Assert.Equal("F", companyData.SystemType);
            Assert.Equal(SharedEnums.KEYTYPE_CLIENT, companyData.KeyType);
            Assert.Equal("Client", companyData.KeyName);
            Assert.Equal(new short[] { 5, 2, 1 }, new[] { companyData.EngineeringUsers, companyData.AdministrativeUsers, companyData.AFRUsers });
            Assert.Equal(new[] { true, false, true, false }, new[] { companyData.ReportWriter, companyData.BOM, companyData.AFR3d, companyData.API });
            Assert.Equal(new[] { true, true, false, false, true }, companyData.Interfaces.Take(5));
            Assert.True(companyData.Interfaces[12]);
            Assert.Equal(new[] { true, true, false }, new[] { companyData.WC[0], companyData.WC[21], companyData.WC[22] });
            Assert.False(companyData.WC[55]);
            // The zero-padded nine-digit texts at 300 and 310 read as 12000 and 1500.
            Assert.Equal(12000, companyData.MaintenanceValue);
            Assert.Equal(1500, companyData.MaintenanceAmount);
            Assert.Equal(new DateTime(2025, 1, 15), companyData.LicenseFileDate);
            Assert.Equal(Licence.Expired, companyData.MaintenanceExpirationDate);
            // SystemExpirationDate is text, so it is parsed before the comparison.
            Assert.Equal(Licence.Expired, DateTime.Parse(companyData.SystemExpirationDate));
            Assert.Equal("sc-1001", companyData.ScCompanyId);
            Assert.Equal("user-42", companyData.ScUserId);
        }

        [Theory]
        [InlineData(79, SharedEnums.KEYTYPE_CLIENT, "Client")]
        [InlineData(80, SharedEnums.KEYTYPE_SUPERPRONET, "SuperProNet")]
        [InlineData(81, SharedEnums.KEYTYPE_NETINEL, "NetSentinel")]
        [InlineData(3, SharedEnums.KEYTYPE_CLOUD, "Cloud")]
        [InlineData(82, SharedEnums.KEYTYPE_TEMPORARY, "Temporary")]
        [InlineData(-1, SharedEnums.KEYTYPE_TEMPORARY, "Temporary")]
        public void LoadLicenseFile_takes_the_key_type_from_the_first_key_flag_set(int at, int keyType, string keyName)
        {
            // Position 79 starts at 33, so when at is -1 no key flag is given 66 and the key falls
            // to Temporary; every other row sets one position to 66, with 79 itself giving Client.
            var licence = new Licence().Set(79, 33);
            if (at >= 0)
                licence.Set(at, 66);
            var companyData = Load(licence);

            Assert.Equal(keyType, companyData.KeyType);
            Assert.Equal(keyName, companyData.KeyName);
        }

        [Fact]
        public void LoadLicenseFile_reads_a_first_version_licence_without_maintenance_values_or_file_date()
        {
            // Setting position 0 to 33 gives a version 1 licence: its maintenance text at 300 is
            // ignored and its file date takes the fixed default.
            var companyData = Load(new Licence().Set(0, 33).Text(300, 9, "000012000"));

            Assert.Equal(1, companyData.LicenseFileVersion);
            Assert.Equal(0, companyData.MaintenanceValue);
            Assert.Equal(new DateTime(1900, 1, 1), companyData.LicenseFileDate);
        }

        [Fact]
        public void LoadLicenseFile_refuses_a_missing_or_empty_file_and_a_maintenance_date_more_than_13_months_ahead()
        {
            var reader = new LicenseReader();
            // The file at path hasn't been written yet in this test.
            Assert.Throws<FileNotFoundException>(() => reader.LoadLicenseFile(path));
            File.WriteAllText(path, "");
            // An empty file fails as malformed rather than as missing.
            Assert.Throws<FormatException>(() => reader.LoadLicenseFile(path));
            // Fourteen months past today is beyond the thirteen allowed.
            Assert.Throws<ArgumentOutOfRangeException>(() => Load(new Licence().Date(46, DateTime.Today.AddMonths(14))));
        }

        [Fact]
        public void A_temporary_key_without_a_valid_expiry_date_or_with_one_too_far_out_expires_today()
        {
            // By the key type theory, 33 at 79 and 66 at 82 make a temporary key.
            var temporary = new Licence().Set(79, 33).Set(82, 66);

            // Zero at 39 is no valid date, so expiry falls back to today; a date 15 months out is
            // also cut back to today, while an already expired date is kept.
            Assert.Equal(DateTime.Today, DateTime.Parse(Load(temporary.Set(39, 0)).SystemExpirationDate));
            Assert.Equal(DateTime.Today, DateTime.Parse(Load(temporary.Date(39, DateTime.Today.AddMonths(15))).SystemExpirationDate));
            Assert.Equal(Licence.Expired, DateTime.Parse(Load(temporary.Date(39, Licence.Expired)).SystemExpirationDate));
        }

        /// <summary>
        /// Runs after each test; File.Delete does nothing when the file was never written.
        /// </summary>
        public void Dispose() => File.Delete(path);
    }

    public class PrecisionCompanyDataTypeTests
    {
        [Fact]
        public void Built_from_a_dictionary_it_converts_each_value_to_its_property()
        {
            // Keys are property names, and each value is converted to its property's type: text to
            // a number, a long to a number, DBNull to DateTime(0), an int to text, and mixed items
            // to bools, where 1 gives true but "False" and 0 give false. A key that matches no
            // property is skipped without error.
            var companyData = new PrecisionCompanyDataType(new Dictionary<string, object>
            {
                ["CompanyCode"] = "1234",
                ["EUsers"] = 5L,
                ["MaintExpDate"] = "2025-06-30",
                ["PurchaseDate"] = DBNull.Value,
                ["ExpirationDate"] = 20250630,
                ["WC"] = new object[] { true, 0, "False", 1 },
                ["CompanyName"] = "Test Co",
                ["NotAProperty"] = 1,
            });

            Assert.Equal(1234, companyData.CompanyCode);
            Assert.Equal(5, companyData.EUsers);
            Assert.Equal(Licence.Expired, companyData.MaintExpDate);
            Assert.Equal(new DateTime(0), companyData.PurchaseDate);
            Assert.Equal("20250630", companyData.ExpirationDate);
            Assert.Equal(new[] { true, false, false, true }, companyData.WC);
            Assert.Equal("Test Co", companyData.CompanyName);
        }
    }

    public class UtilsTests
    {
        [Fact]
        public void The_Nul_conversions_turn_DBNull_and_bad_text_into_empty_values()
        {
            // DBNull and unparsable text give 0, and NulBoolean gives false for the text "1",
            // unlike the number 1 in the dictionary test.
            Assert.Equal(new[] { 0, 42, 0 }, new[] { Utils.NulInteger(DBNull.Value), Utils.NulInteger("42"), Utils.NulInteger("x") });
            Assert.Equal(new[] { 0f, 7f, -2.5f }, new[] { Utils.NulFloat(DBNull.Value), Utils.NulFloat("7"), Utils.NulFloat("-2.5") });
            Assert.Equal(new[] { false, true, false }, new[] { Utils.NulBoolean(DBNull.Value), Utils.NulBoolean("True"), Utils.NulBoolean("1") });
            Assert.Equal(new[] { "", "5" }, new[] { Utils.NulText(DBNull.Value), Utils.NulText(5) });
            // NulDate gives DateTime(0) both for null and for text that isn't a date.
            Assert.Equal(new[] { new DateTime(0), Licence.Expired, new DateTime(0) }, new[] { Utils.NulDate(null), Utils.NulDate("2025-06-30"), Utils.NulDate("x") });
        }

        [Fact]
        public void IsEven_reads_only_the_digits_unless_told_to_parse_the_number()
        {
            // These are the same even and odd values the licence tests write.
            Assert.True(Utils.IsEven(66));
            // By default "-3.5" is not even; with false as the second argument "-4" is even and
            // "4.5" is not.
            Assert.False(Utils.IsEven("-3.5"));
            Assert.True(Utils.IsEven("-4", false));
            Assert.False(Utils.IsEven("4.5", false));
            Assert.True(Utils.IsOdd(33));
        }

        [Fact]
        public void ControlCharacter_gives_a_printable_character_with_an_even_or_odd_code()
        {
            // Repeated 20 times, to cover more than one result in case the character varies
            // between calls.
            for (var i = 0; i < 20; i++)
            {
                int even = Utils.ControlCharacter(true)[0], odd = Utils.ControlCharacter(false)[0];
                // 32 to 126 is the printable ASCII range.
                Assert.InRange(even, 32, 126);
                Assert.InRange(odd, 32, 126);
                // The even character gives remainder 0 and the odd one 1.
                Assert.Equal(new[] { 0, 1 }, new[] { even % 2, odd % 2 });
            }
        }
    }
}
