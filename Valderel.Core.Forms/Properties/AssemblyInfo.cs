using Xamarin.Forms;

// Les types de Valderel.Core.Forms se nomment dans l'espace XAML par défaut de Xamarin.Forms (App.xaml : <ValderelApplication>).
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Valderel.Core.Forms")]

// Le renderer Android de ValderelPopupPicker (Valderel.Core.Forms.Droid) lit son texte formaté.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Valderel.Core.Forms.Droid")]
