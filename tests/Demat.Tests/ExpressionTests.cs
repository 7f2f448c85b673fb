/*
 * Parses expressions with an ExpressionEngine built over a two-level SimpleParameterValueProvider
 * and checks text, number and boolean results as well as the error for a malformed expression.
 */
using System;
using System.Collections.Generic;
using Valderel.Core.Expressions.Engine;
using Valderel.Core.Expressions.Provider;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Expressions évaluées par ExpressionEngine sur un SimpleParameterValueProvider.</summary>
    public class ExpressionTests
    {
        /// <summary>
        /// Builds a new engine for each call, so tests share no provider state.
        /// </summary>
        private static ExpressionEngine Moteur()
        {
            var parent = new SimpleParameterValueProvider(new Dictionary<string, object> { { "Code", "42" }, { "Prix", 2.345m } });
            // Each child provider is given the parent, and the children form the "Lignes"
            // collection.
            parent.AddChildProvider("Lignes", new List<IParameterValueProvider>
            {
                new SimpleParameterValueProvider(new Dictionary<string, object> { { "Nom", "a" }, { "Qte", 3 } }, parent),
                new SimpleParameterValueProvider(new Dictionary<string, object> { { "Nom", "b" }, { "Qte", 5 } }, parent)
            });
            return new ExpressionEngine(parent);
        }

        /// <summary>
        /// Traces: "42" padded to width 6 gives "000042"; Replace gives "abXYef", and a length of 3
        /// from index 1 gives "bXY"; the empty piece between "||" is dropped, giving "a-b-c"; only
        /// child b has Qte 5 &gt; 3.
        /// </summary>
        [Theory]
        [InlineData("PadLeft(Code, 6, '0')", "000042")]
        [InlineData("SubString(Replace('abcdef', 'cd', 'XY'), 1, 3)", "bXY")]
        [InlineData("Join('-', Split('a|b||c'))", "a-b-c")]
        [InlineData("Join(',', Lignes('Nom', 'Qte > 3'))", "b")]
        public void Texte(string expression, string attendu)
        {
            Assert.Equal(attendu, Moteur().Parse(expression).EvaluateText());
        }

        [Fact]
        public void Arrondi_et_jours_ouvres()
        {
            // 2.345 rounds to 2.35, so a midpoint rounds away from zero, not to even.
            Assert.Equal(2.35m, Moteur().Parse("Round(Prix, 2)").EvaluateNumber());
            // 25 Dec 2026 is a Friday, yet it is not a working day; 14 Dec 2026 is a Monday.
            Assert.False(Moteur().Parse("IsWorkingDay(ToDate('2026-12-25'))").EvaluateBoolean());
            Assert.True(Moteur().Parse("IsWorkingDay(ToDate('14/12/2026', 'dd/MM/yyyy'))").EvaluateBoolean());
        }

        [Fact]
        public void Expression_mal_formee()
        {
            // The missing ')' makes Parse itself throw FormatException.
            var erreur = Assert.Throws<FormatException>(() => Moteur().Parse("SubString('abc', 1"));
            Assert.Contains("')' attendu", erreur.Message);
        }
    }
}
