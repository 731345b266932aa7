using System.Collections.Generic;

namespace Galoap.Workflow.Model
{
    /**
     * 

    <datamodel>
            <data id="caller" expr="guest"/>
    </datamodel>

     *  
     * */

    public class Datamodel
    {
        private List<Data> data;

        public Datamodel()
        {
            data = new List<Data>();
        }

        /// <summary>
        /// A datum replaces the one already held under the same id.
        /// </summary>
        public void addData(Data d)
        {
            data.RemoveAll(old => old.getId() == d.getId());
            data.Add(d);
        }

        public List<Data> getAllData()
        {
            return data;
        }
    }
}
