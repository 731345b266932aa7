/*
 * Category keeps a word list that subclasses fill in their constructors, and it looks words up by
 * position, by text or at random. ColorCategory adds a second array, parallel to the first, that
 * holds a code for each word.
 */
namespace Galoap
{
    using System;

    public class Category
    {
        public string SingularCategoryName;
        public string PluralCategoryName;
        /// <summary>
        /// Stays null until a subclass constructor assigns it, so on a plain Category every method
        /// below throws NullReferenceException.
        /// </summary>
        protected string[] CategoryAttributes;
        public virtual string GetRandmAttribute()
        {
            Random cat;

            cat = new Random();

            return CategoryAttributes[cat.Next(CategoryAttributes.Length)];

        }

        /// <summary>
        /// An index at or past the end raises InvalidOperationException, while a negative index
        /// passes the check and the array access throws IndexOutOfRangeException instead.
        /// </summary>
        public virtual string GetAttribute(int index)
        {
            if (index < CategoryAttributes.Length)
                return CategoryAttributes[index];
            else
                throw new System.InvalidOperationException("Index out of range.");
            
        }

        /// <summary>
        /// The argument is lowercased before an exact comparison, so "MAIALE" finds "maiale" in
        /// AnimalCategory.
        /// </summary>
        public virtual string GetAttribute(string attribute)
        {
            attribute = attribute.ToLower();

            foreach (string str in CategoryAttributes)
            {
                if (str.Equals(attribute))
                    return str;
            }
            throw new System.InvalidOperationException("Attribute inexistant in category attribute table.");
        
        }

        public virtual bool IsDefinedInCategory(string attribute)
        {
            attribute = attribute.ToLower();

            foreach (string str in CategoryAttributes)
            {
                if (str.Equals(attribute))
                    return true;
            }
            return false;
            
        }
    }

    class ColorCategory : Category
    {
        private string[] Exadecimal;

        public ColorCategory()
            : base()
        {
            PluralCategoryName = "colori";
            SingularCategoryName = "colore";
            CategoryAttributes = new string[] {"giallo", "rosso", "verde", "nero", "grigio", "blu", "bianco", "viola", "arancio", "azzurro"};

            // Entry i here pairs with entry i of CategoryAttributes, so both arrays must keep the
            // same length and order.
            Exadecimal = new string[] {"#ffff00","#ff0000","#40ff00","#000000","#808080","#2000c0","#ffffff","#a000c0","#ff8000","#00a0ff"};
            }

        /// <summary>
        /// Unlike GetAttribute, this does not lowercase the name, so only an exact match finds a
        /// code; an unknown name gives the empty string.
        /// </summary>
        public String GetColorCode(String colorname)
        {
            for (int i = 0; i < CategoryAttributes.Length; i++)
            {
                if (CategoryAttributes[i].Equals(colorname))
                    return Exadecimal[i];
            }
            return "";
        }
    }

}
