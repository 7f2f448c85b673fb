using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valderel.Core.Navigation;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Écrans de Demat.View : chaque page enregistrée par App s'ouvre avec son view model.
    /// </summary>
    [Collection("Appli")]
    public class ViewTests
    {
        [Fact]
        public void ChaquePageEnregistreeSOuvreAvecSonViewModel()
        {
            // L'application démarrée comme par le lanceur : Xamarin.Forms initialisé sans écran, App chargée.
            AndroidHost.Launcher.Start();

            var vues = (Dictionary<Type, Type>)NavigationService.Instance.GetType().BaseType
                .GetProperty("ViewTypes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NavigationService.Instance);
            Assert.Equal(52, vues.Count);

            // Les pages d'audit affichent l'identifiant de l'utilisateur connecté.
            var reglages = Demat.Business.BusinessService.BusinessServices.SettingsService;
            string identifiant = reglages.Identifiant;
            reglages.Identifiant = "chauffeur1";
            var echecs = new List<string>();
            foreach (Type page in vues.Values)
            {
                ConstructorInfo ctor = page.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                try
                {
                    var vue = (Xamarin.Forms.Page)ctor.Invoke(ctor.GetParameters().Select(p => Valeur(p.ParameterType)).ToArray());
                    if (vue.BindingContext == null)
                        echecs.Add(page.Name + " : pas de view model");
                }
                catch (TargetInvocationException e)
                {
                    echecs.Add(page.Name + " : " + e.InnerException);
                }
            }
            reglages.Identifiant = identifiant;
            Assert.True(echecs.Count == 0, string.Join("\n", echecs));
        }

        /// <summary>
        /// Argument de constructeur : l'objet métier qui réalise l'interface (avec ses objets liés, ex. le questionnaire
        /// d'un audit), la valeur par défaut sinon.
        /// </summary>
        private static object Valeur(Type type, int profondeur = 0)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            Type concret = type.IsInterface
                ? type.Assembly.GetTypes().FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                : null;
            if (concret == null)
                return null;
            object objet = Activator.CreateInstance(concret);
            if (profondeur == 0)
                foreach (PropertyInfo lien in concret.GetProperties().Where(p => p.PropertyType.IsInterface && p.CanWrite && p.GetIndexParameters().Length == 0))
                    lien.SetValue(objet, Valeur(lien.PropertyType, 1));
            return objet;
        }
    }
}
