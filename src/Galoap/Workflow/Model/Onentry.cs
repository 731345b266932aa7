/*
 * Holds the code of a state's onentry beside the delegate Executable runs; the one-argument
 * constructor passes a null delegate, so execute then returns null.
 */
namespace Galoap.Workflow.Model
{
    /**
     * 

    <onentry>
            <log expr="'... entering D_I_D state.'"/>
    </onentry>

     *  
     * */

    public class Onentry : Executable
    {

        private string entry_code;

        public Onentry(string entry, fun dl)
            : base(dl)
        {
            entry_code = entry;
        }

        public Onentry(string entry)
            : this(entry, null)
        {

        }

        public string getEntryCode()
        {
            return entry_code;
        }

    }
}
