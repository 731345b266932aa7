/*
 * Models one SCXML state: its name, whether it is initial or final, its ordered outgoing
 * transitions and an optional onentry and onexit. A lookup by event returns the first matching
 * transition. Equality and hashing go by name alone, so two instances with the same name count as
 * one state.
 */
using System.Collections.Generic;

namespace Galoap.Workflow.Model
{
    /**
     * 

    <state id="NO_STUN">
            <onentry> ... </onentry>
            <transition event="IN:INFO" target="D_I_D"/>
            <onexit> ... </onexit>
    </state>

     *  
     * */

    public class State
    {
        private string name;
        private bool initial;
        private bool final;
        /// <summary>
        /// Kept in insertion order; when two transitions share an event, only the earlier one is
        /// ever returned.
        /// </summary>
        private List<Transition> transitions;
        private Onentry onentry;
        private Onexit onexit;

        public State(string name, bool initial, bool final)
        {
            this.name = name;
            this.initial = initial;
            this.final = final;
            transitions = new List<Transition>();
            onentry = null;
            onexit = null;
        }

        public State(string name) : this(name, false, false)
        {
        }

        public string Name { get { return name; } set { name = value; } }

        public bool Initial { get { return initial; } set { initial = value; } }

        public bool Final { get { return final; } set { final = value; } }

        public void addTransition(Transition t)
        {
            transitions.Add(t);
        }

        /// <summary>
        /// Returns the first transition on the event, or null if there is none.
        /// </summary>
        public Transition getTransition(string evt)
        {
            foreach (Transition t in transitions)
            {
                if (t.getEvt() == evt) return t;
            }
            return null;
        }

        public Onentry getOnentry()
        {
            return onentry;
        }

        public void setOnentry(Onentry o)
        {
            onentry = o;
        }

        public Onexit getOnexit()
        {
            return onexit;
        }

        public void setOnexit(Onexit o)
        {
            onexit = o;
        }

        /// <summary>
        /// Two states are equal when their names are; null is equal only to null.
        /// </summary>
        public static bool operator ==(State s1, State s2)
        {
            // Casting to object gives a reference comparison, which avoids calling this operator
            // again and recursing; two nulls are equal, one null is not.
            if ((object)s1 == null || (object)s2 == null) return (object)s1 == (object)s2;
            return s1.Name == s2.Name;
        }

        public static bool operator !=(State s1, State s2)
        {
            return !(s1 == s2);
        }

        public override bool Equals(object o)
        {
            return o is State && this == (State)o;
        }

        public override int GetHashCode()
        {
            // The hash follows the name so equal states hash alike; as Name has a setter, a state
            // must not be renamed while held in a hashed collection.
            return name == null ? 0 : name.GetHashCode();
        }
    }
}
