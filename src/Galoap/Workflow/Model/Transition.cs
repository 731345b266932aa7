/*
 * A workflow transition that holds an event name, a condition and a target state name, and counts
 * two transitions as equal by event and condition only.
 */
namespace Galoap.Workflow.Model
{
    /**
     * 
    <transition event="IN:INFO">
        <log expr="'Command request (but is ignored cause not a DTMFRequestbefore) for ' + jid"/>
    </transition>
     *  
     * */
    public class Transition : Executable
    {
        /// <summary>
        /// Two transitions with the same event and condition but different targets compare as
        /// equal.
        /// </summary>
        private string evt;
        private string cond;
        private string target;

        public Transition(string evt, string target, string cond, Executable.fun dl)
            : base(dl)
        {
            this.cond = cond;
            this.evt = evt;
            this.target = target;
        }

        public Transition(string evt, string target) : this(evt,target,null,null)
        { 
        }

        public string getEvt()
        {
            return evt;
        }

        public string getTarget()
        {
            return target;
        }

        public string getCond()
        {
            return cond;
        }

        /// <summary>
        /// Returns false whenever either side is null, even when both are; the casts to object keep
        /// the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(Transition t1, Transition t2)
        {
            if ((object)t1 != null && (object)t2 != null)
            {
                if (t1.getEvt() == t2.getEvt() && t1.getCond() == t2.getCond()) return true;
                else return false;
            }
            else return false;
         }

        /// <summary>
        /// A null on either side gives true, consistent with == giving false for nulls.
        /// </summary>
        public static bool operator !=(Transition t1, Transition t2)
         {
             if ((object)t1 == null || (object)t2 == null) return true;
             if (t1.getEvt() == t2.getEvt() && t1.getCond() == t2.getCond()) return false;
             else return true;            
         }

        /// <summary>
        /// Arguments that are not a Transition fall back to reference equality.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Transition) 
                return this == (Transition)o;
            else
                return (object)this == o;
        }

        /// <summary>
        /// A constant hash keeps transitions that are equal in the same hash bucket, as Equals
        /// requires, but it puts every transition in that one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

    
    }
}
