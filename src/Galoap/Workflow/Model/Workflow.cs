using System.Collections.Generic;
using System.Web;

namespace Galoap.Workflow.Model
{
    public class Workflow
    {
        private string name;
        private State start, current;
        private List<State> list;
        private List<State> end;
        private Datamodel _data;

        public Workflow(string name) {
            this.name = name;
            start = null;
            current = null;
            list = new List<State>();
            end = new List<State>();
            _data = new Datamodel();
        }


        public string Name { get { return name; } set { name = value; } }


        public void addData(Data qt)
        {
            if (qt != null)
                _data.addData(qt);
         }

        /// <summary>
        /// Duplicates are detected with State's == operator. A state flagged Initial becomes start,
        /// but current is left unchanged.
        /// </summary>
        public void addState(State s) { 
            bool check = false;
            foreach (State check_state in list)
            {
                    if (check_state == s) check = true;
            
            }
            if (!check) {

                 list.Add(s);
                if (s.Initial)  start = s;
                if (s.Final) end.Add(s);
            }
        }

        /// <summary>
        /// Unlike addState, this also makes the state current, so Engine can run.
        /// </summary>
        public void addInitial(State s) { 
            addState(s);            
            start = s;
            current = s;        
        }
        /// <summary>
        /// Like addInitial, this also adds the state to list, so getStateByName finds it.
        /// </summary>
        public void addFinal(State s) { 
            addState(s);
            if (!s.Final) end.Add(s);
        }

        public void removeState(State s) {

            list.Remove(s);
            end.Remove(s);
        }

        /// <summary>
        /// Returns the last state with that name, or null if there is none.
        /// </summary>
        public State getStateByName(string StateName)
        {
            State ris = null;            
            foreach (State s in list)
            {

                if (s.Name == StateName) ris = s;
            }
            return ris;
            
        }

        public void setStartState(State start) {
            this.start = start;
            this.current = start;
        }

        public void setEndState(State end) {
            this.end.Add(end);
        }

        public State getCurrent() {
            return this.current;
        }


        /// <summary>
        /// Needs a current state, otherwise the first call throws. Returns "" when no transition
        /// matches the event or the new state has no onentry.
        /// </summary>
        public string Engine(string evn)
        {


            string target;
            State s;

            target = null;
            s = null;

            Transition t = current.getTransition(evn);
            /*
             * se non corrisponde nessun evento ritorno una stringa vuota
             */
            if ((object)t == null)
                return "";
            else
            {
                /*
                 * altrimenti vedo se ho degli onexit
                 * 
                 *  <onexit>
                        <log expr="'... exiting NO STUN.'"/>
                    </onexit>
                 * 
                 */
                Onexit x = current.getOnexit();                  
                if (x != null)
                {

                    // The onexit result is stored under the id "temp" before leaving the state.
                    Data exitData = new Data("temp", x.execute(null));
                    _data.addData(exitData);
                }

                
                target = t.getTarget();
                
                // An unknown target makes current null, and the next line then throws.
                s = getStateByName(target);
                current = s;
                /*
                 * controllo di avere condizioni di esecuzione in questaa transizione
                 * 
                 *  <onentry>
                        <log expr="'... entering D_I_D state.'"/>
                    </onentry>
                 * 
                 */

                 Onentry o = current.getOnentry();
                 if (o != null)
                 {
                     Data entryData = new Data("temp1", o.execute(null));
                     _data.addData(entryData);

                     string ritorno = o.getEntryCode();

                     string ritorno2 = " ";

                     // Builds a script prefix with one declaration per datum. For example, a datum
                     // temp=x gives " var temp='x';" followed by the entry code. Values are
                     // escaped as script string literals.
                     foreach (Data datums in _data.getAllData()){
 			    ritorno2 = ritorno2 + "var "+datums.getId()+"='"+HttpUtility.JavaScriptStringEncode(datums.getDato())+"';";
                     }
                     return ritorno2+ritorno;
                 }
                return "";
        
            }
        }
    }
}
