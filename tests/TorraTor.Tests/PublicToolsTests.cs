/*
 * Unit tests for the static helpers in PublicTools: the MD5-based twenty-character hash, the
 * mobile-number and email checks, and the Gregorian-to-Persian date conversions, each checked
 * against fixed inputs and against null where the method accepts it.
 */
using System;
using Xunit;

namespace TorraTor.Tests
{
    public class PublicToolsTests
    {
        [Fact]
        public void HsFunctionPicksTwentyCharactersOfTheMd5()
        {
            // MD5("abc") = 900150983CD24FB0D6963F7D28E17F72
            Assert.Equal("90F76950D2E17F73F7D2", PublicTools.HsFunction("abc"));
            // A null input gives the string "0", not a hash and not an exception.
            Assert.Equal("0", PublicTools.HsFunction(null));
        }

        [Fact]
        public void IsMobileNumberWantsZeroNineAndNineMoreDigits()
        {
            Assert.True(PublicTools.IsMobileNumber("09123456789"));
            // Each refused number changes one thing in the valid one: the second digit, the length
            // (one digit short), or a letter in the last place.
            Assert.False(PublicTools.IsMobileNumber("08123456789"));
            Assert.False(PublicTools.IsMobileNumber("0912345678"));
            Assert.False(PublicTools.IsMobileNumber("0912345678a"));
        }

        [Fact]
        public void IsEmailWantsThreeCharactersBeforeTheAtAndALateDot()
        {
            Assert.True(PublicTools.IsEmail("user@example.com"));
            Assert.False(PublicTools.IsEmail("ab@example.com"));
            // This address has four characters before the at sign and is still refused, so the
            // count before the at sign is not the only rule.
            Assert.False(PublicTools.IsEmail("abcd@e.co"));
        }

        [Fact]
        public void MiladiToShamsiGivesThePersianDate()
        {
            var nowruz = new DateTime(2021, 3, 21, 14, 5, 0);
            // 21 March 2021 is the first day of Persian year 1400, so the date is 1400/01/01; the
            // time variant adds the 24-hour time 14:05.
            Assert.Equal("1400/01/01", PublicTools.MiladiToShamsi(nowruz));
            Assert.Equal("1400/01/01 14:05", PublicTools.MiladiToShamsiTime(nowruz));
            Assert.Equal("", PublicTools.MiladiToShamsi(null));
            Assert.Equal("", PublicTools.MiladiToShamsiTime(null));
        }
    }
}
