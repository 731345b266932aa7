using System.Xml;
using Galoap.Workflow.Model;

namespace Galoap.Workflow.ParseScxml
{
    /// <summary>
    /// Reads an SCXML file into a Workflow: its states and finals, the initial state, the
    /// transitions, onentry and onexit, and the data of the datamodel.
    /// </summary>
    public class Parser
    {
        private XmlNamespaceManager ns;

        /// <summary>
        /// The initial state is the one the scxml element names, else the first state. A log
        /// element's expr is the code of its onentry or onexit, and what it gives when run.
        /// </summary>
        public Model.Workflow parse(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("sc", "http://www.w3.org/2005/07/scxml");

            XmlElement root = doc.DocumentElement;
            Model.Workflow wf = new Model.Workflow(root.GetAttribute("name"));

            foreach (XmlElement d in root.SelectNodes("sc:datamodel/sc:data", ns))
                wf.addData(new Data(d.GetAttribute("id"), d.GetAttribute("expr")));

            string initial = root.GetAttribute("initial");
            State first = null;
            foreach (XmlElement e in root.SelectNodes("sc:state|sc:final", ns))
            {
                State s = new State(e.GetAttribute("id"), false, e.LocalName == "final");
                if (first == null) first = s;
                s.Initial = (s.Name == initial);

                foreach (XmlElement t in e.SelectNodes("sc:transition", ns))
                {
                    string cond = t.HasAttribute("cond") ? t.GetAttribute("cond") : null;
                    string log = Log(t);
                    s.addTransition(new Transition(t.GetAttribute("event"), t.GetAttribute("target"), cond, log == null ? null : (Executable.fun)(arg => log)));
                }

                XmlElement onentry = (XmlElement)e.SelectSingleNode("sc:onentry", ns);
                if (onentry != null)
                {
                    string code = Log(onentry);
                    s.setOnentry(new Onentry(code, arg => code));
                }

                XmlElement onexit = (XmlElement)e.SelectSingleNode("sc:onexit", ns);
                if (onexit != null)
                {
                    string code = Log(onexit);
                    s.setOnexit(new Onexit(code, arg => code));
                }

                if (s.Initial) wf.addInitial(s);
                else wf.addState(s);
            }

            if (initial == "" && first != null)
            {
                first.Initial = true;
                wf.setStartState(first);
            }

            return wf;
        }

        /// <summary>
        /// The expr of the element's log child, or null when it has none.
        /// </summary>
        private string Log(XmlElement e)
        {
            XmlElement log = (XmlElement)e.SelectSingleNode("sc:log", ns);
            return log == null ? null : log.GetAttribute("expr");
        }
    }
}
