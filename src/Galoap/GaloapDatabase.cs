/*
 * Holds one shared GaloapEntities context used by every caller.
 */
namespace Galoap
{
    class GaloapDatabase
    {

        public static GaloapEntities Database = new GaloapEntities();

    }
}
