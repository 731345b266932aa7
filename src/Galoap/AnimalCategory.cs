/*
 * A Category subclass whose constructor fills in the singular and plural names and a fixed table
 * of six attribute words.
 */
namespace Galoap
{
    class AnimalCategory : Category
    {
        public AnimalCategory()
            : base()
        {
            PluralCategoryName = "animali";
            SingularCategoryName = "animale";

            CategoryAttributes = new string[] { "maiale", "uccello", "cavallo", "pachiderma", "pesce", "felino" };
        }
    }



}
