/*
 * Checks that settings saved through DataServiceFormsBase by one instance are read back by another
 * and that saving null erases them, for an int, an enum and a string.
 */
using System;
using Valderel.Core.Forms.Dao;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Règles de Valderel.Core.Forms sur lesquelles reposent les écrans.
    /// </summary>
    public class FormsTests
    {
        /// <summary>Service de données réduit à ses réglages.</summary>
        private class Reglages : DataServiceFormsBase
        {
            /// <summary>
            /// Every database member throws, so the test passes only if saving and loading settings
            /// never reaches the database.
            /// </summary>
            protected override string DataBasePath => throw new NotSupportedException();
            protected override void CreateDatabase() => throw new NotSupportedException();
            protected override void DropDatabaseFile() => throw new NotSupportedException();
            protected override void DeleteAllValues() => throw new NotSupportedException();
        }

        [Fact]
        public void ReglagesRelusParUneNouvelleInstanceEtEffacesParNull()
        {
            // The Guid keeps these keys apart from settings left by other runs.
            string cle = "FormsTests-" + Guid.NewGuid();
            // Each value is saved through its own new instance, so reading it on another instance
            // shows it persists beyond the instance.
            new Reglages().SaveValue<int>(cle + "-n", 42);
            new Reglages().SaveValue<DayOfWeek>(cle + "-e", DayOfWeek.Friday);
            new Reglages().SaveValue(cle + "-s", "Ferme du Bois");

            var relus = new Reglages();
            Assert.Equal(42, relus.LoadValue<int>(cle + "-n"));
            Assert.Equal(DayOfWeek.Friday, relus.LoadValue<DayOfWeek>(cle + "-e"));
            Assert.Equal("Ferme du Bois", relus.LoadValue(cle + "-s"));

            relus.SaveValue<int>(cle + "-n", null);
            relus.SaveValue<DayOfWeek>(cle + "-e", null);
            relus.SaveValue(cle + "-s", null);
            // LoadValue<int> returns null here, so an erased key reads as no value rather than 0.
            Assert.Null(new Reglages().LoadValue<int>(cle + "-n"));
            Assert.Null(new Reglages().LoadValue<DayOfWeek>(cle + "-e"));
            Assert.Null(new Reglages().LoadValue(cle + "-s"));
        }
    }
}
