namespace Galoap.Workflow.Model
{
    /// <summary>
    /// Base of the SCXML parts that run code: the delegate given at construction does the work.
    /// </summary>
    public class Executable
    {
        public delegate string fun(object arg);

        private fun dl;

        public Executable(fun dl)
        {
            this.dl = dl;
        }

        /// <summary>
        /// Runs the delegate with the argument and returns its result; null when there is none.
        /// </summary>
        public string execute(object arg)
        {
            if (dl == null) return null;
            return dl(arg);
        }
    }
}
