using Xamarin.Forms;

// Les types de Valderel.Core.Forms se nomment dans l'espace XAML par défaut de Xamarin.Forms (App.xaml : <ValderelApplication>).
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Valderel.Core.Forms")]
