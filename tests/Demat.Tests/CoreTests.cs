/*
 * Checks date parsing, long-form durations and accent-insensitive matching in Valderel.Core.Utils.
 */
using System;
using Valderel.Core.Utils;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Règles de Valderel.Core sur lesquelles reposent les saisies des écrans.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void SaisieDeDateAccepteLesFormesCourtesEtRefuseLeReste()
        {
            Assert.True(ConvertUtils.TryConvertToDateTime("2026-12-14", out var date));
            Assert.Equal(new DateTime(2026, 12, 14), date);
            // Blank input still counts as a successful conversion but yields a null date.
            Assert.True(ConvertUtils.TryConvertToDateTime("  ", out date));
            Assert.Null(date);
            // February has no 31st, so the conversion fails.
            Assert.False(ConvertUtils.TryConvertToDateTime("31/02/2026", out date));
        }

        [Fact]
        public void DureeEnLettresEtFiltreSansAccents()
        {
            // 1 day, 3 h and 5 min gives 27 hours: the days are folded into the hours.
            Assert.Equal("27 Heures 5 Minutes", ConvertUtils.ConvertToLongString(new TimeSpan(1, 3, 5, 0)));
            Assert.True(StringUtils.IsMatch("elev PORC", "Élevage du Porc"));
            Assert.False(StringUtils.IsMatch("elev abattoir", "Élevage du Porc"));
        }
    }
}
