/*
 * A workflow element that stores an exit code string and passes its delegate to the Executable
 * base; the one-argument constructor passes a null delegate.
 */
namespace Galoap.Workflow.Model
{
    /**
     * 

    <onexit>
            <log expr="'... exiting NO STUN.'"/>
    </onexit>

     *  
     * */

    public class Onexit : Executable
    {

        private string exit_code;

        public Onexit(string xit, fun dl)
            : base(dl)
        {
            exit_code = xit;
        }

        public Onexit(string xit)
            : this(xit, null)
        {

        }

        public string getexitcode()
        {
            return exit_code;
        }

    }
}
