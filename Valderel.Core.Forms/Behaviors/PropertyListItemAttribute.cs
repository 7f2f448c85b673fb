using System;

namespace Valderel.Core.Forms.Behaviors
{
    /// <summary>
    /// Porté par une classe de propriété : indique comment la liste de propriétés l'affiche.
    /// Sans cet attribut, la valeur est affichée comme texte.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PropertyListItemAttribute : Attribute
    {
        public PropertyListItemAttribute(PropertyListItemType propertyType)
        {
            PropertyType = propertyType;
        }

        /// <summary>
        /// Type d'affichage de la propriété.
        /// </summary>
        public PropertyListItemType PropertyType { get; private set; }
    }
}
