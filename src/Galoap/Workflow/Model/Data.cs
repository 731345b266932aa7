/*
 * Holds one datum of an SCXML datamodel, the id and expr of a data element, fixed at construction
 * and read only through the getters.
 */
namespace Galoap.Workflow.Model
{
    /**
     * 

    <data id="caller" expr="guest"/>

     *  
     * */

    public class Data
    {
        private string id;
        private string dato;

        public Data(string id, string dato)
        {
            this.id = id;
            this.dato = dato;
        }

        public string getId()
        {
            return id;
        }

        public string getDato()
        {
            return dato;
        }
    }
}
