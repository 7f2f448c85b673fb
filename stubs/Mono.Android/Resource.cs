// Stand-in de Mono.Android : identifiants des ressources du système Android (valeurs d'Android), appelés seulement.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Attribute
        {
            public const int WindowBackground = 0x01010054;
            public const int StateEnabled = 0x0101009e;
            public const int SelectableItemBackground = 0x0101030e;
            public const int ColorPrimary = 0x01010433;
            public const int SelectableItemBackgroundBorderless = 0x0101045c;
        }

        public sealed class Color
        {
            public const int White = 0x0106000b;
            public const int Black = 0x0106000c;
            public const int Transparent = 0x0106000d;
        }

        public sealed class Drawable
        {
            public const int IcDialogAlert = 0x01080027;
        }

        /// <summary>Identifiants internes des vues du système (trouvés par GetIdentifier).</summary>
        internal sealed class Id
        {
            public const int SearchMagIcon = 0x01020370;
            public const int SearchPlate = 0x01020372;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }

        public sealed class String
        {
            public const int Cancel = 0x01040000;
            public const int Ok = 0x0104000a;
        }
    }
}
