/*
 * Checks the bounds and required-field rules of ValidationSaisieEntier and the category totals
 * that CategorieICA builds from questions and their answers.
 */
using System.Collections.Generic;
using System.Linq;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Objects;
using Demat.ViewModel.ValidationSaisie;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Règles de saisie de Demat.ViewModel sur lesquelles reposent les écrans de saisie des bons.
    /// </summary>
    public class ViewModelTests
    {
        [Fact]
        public void NombreHorsBornesOuVideObligatoireRefuseAvecSonMessage()
        {
            // The accepted range is 1 to 25.
            var nombre = new ValidationSaisieEntier { ValeurMin = 1, ValeurMax = 25 };

            // 26 exceeds ValeurMax, so the message names the maximum.
            nombre.ValeurSaisie = "26";
            Assert.True(nombre.ValeurInvalide);
            Assert.Equal("La valeur du champ doit être inférieure ou égale à 25", nombre.MessageErreur);

            // Empty input is refused as a required field rather than as a number out of range.
            nombre.ValeurSaisie = "";
            Assert.True(nombre.ValeurInvalide);
            Assert.Equal("Champ obligatoire", nombre.MessageErreur);

            // 25 equals ValeurMax and is accepted, so the upper bound is inclusive.
            nombre.ValeurSaisie = "25";
            Assert.False(nombre.ValeurInvalide);
        }

        /// <summary>
        /// A minimal ICategorieQuestion used only to feed CreerQuestionsReponsesParCategorie.
        /// </summary>
        private class Categorie : ICategorieQuestion
        {
            public string Nom { get; set; }
            public string Libelle { get; set; }
            public bool ATotal { get; set; }
            public IList<IQuestion> Questions { get; set; }
        }

        [Fact]
        public void IcaSaisieParQuestionDonneLesTotauxDeLaCategorie()
        {
            var categorie = new Categorie
            {
                Nom = "Toux",
                Libelle = "Toux",
                ATotal = true,
                Questions = new List<IQuestion>
                {
                    new Question { Nom = "TouxPorcs", Type = TypeQuestion.Entier },
                    new Question { Nom = "TouxReformes", Type = TypeQuestion.Entier },
                    new Question { Nom = "TouxTraite", Type = TypeQuestion.Booleen }
                }
            };

            // One category and no stored answers go in, so Single expects exactly one CategorieICA
            // to come back.
            var categorieICA = CategorieICA.CreerQuestionsReponsesParCategorie(new List<ICategorieQuestion> { categorie }, new List<IReponseQuestionICA>(), true).Single();
            // Only the two Entier questions get answers; the Booleen question stays empty.
            categorieICA.QuestionsReponses[0].Reponse.ValeurSaisie = "30";
            categorieICA.QuestionsReponses[1].Reponse.ValeurSaisie = "5";

            // The test expects Total 30 + 5 = 35, TotalPorcs 30 from TouxPorcs and TotalReformes 5
            // from TouxReformes.
            Assert.Equal(35, categorieICA.Total);
            Assert.Equal(30, categorieICA.TotalPorcs);
            Assert.Equal(5, categorieICA.TotalReformes);
            Assert.True(categorieICA.EstRenseigne);
            // The answer entered as "30" is read back as the same text.
            Assert.Equal("30", categorieICA.QuestionsReponses[0].ObtenirValeurReponse());
        }
    }
}
