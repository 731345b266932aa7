/*
 * Checks that the SCXML parser loads dualstat.xml and that Engine moves the current state on each
 * event, returning a script string built from onentry and onexit values. Also checks that
 * Transition equality compares event and condition only. Each test builds its own workflow.
 */
using Galoap.Workflow.Model;
using Galoap.Workflow.ParseScxml;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// The SCXML parser on dualstat.xml, the workflow engine driven by its events, and Transition
    /// equality.
    /// </summary>
    public class WorkflowTests
    {
        [Fact]
        public void EngineRunsDualstatThroughItsEvents()
        {
            Galoap.Workflow.Model.Workflow wf = new Parser().parse("dualstat.xml");

            Assert.Equal("dualstat", wf.Name);
            Assert.Equal("D_I_D", wf.getCurrent().Name);
            Assert.True(wf.getCurrent().Initial);
            Assert.True(wf.getStateByName("done").Final);
            // An event with no transition from D_I_D returns an empty script and leaves the state
            // unchanged.
            Assert.Equal("", wf.Engine("IN:NOTHING"));
            Assert.Equal("D_I_D", wf.getCurrent().Name);

            // Values are escaped as script string literals.
            Assert.Equal(" var caller='guest';var temp1='\\u0027... entering NO STUN.\\u0027';'... entering NO STUN.'", wf.Engine("IN:INFO"));
            Assert.Equal("NO_STUN", wf.getCurrent().Name);

            // D_I_D has no onentry; NO_STUN's onexit result is kept under "temp".
            Assert.Equal("", wf.Engine("IN:BACK"));
            // The temp value from the earlier exit comes before temp1, so stored values carry
            // across Engine calls.
            Assert.Equal(" var caller='guest';var temp='\\u0027... exiting NO STUN.\\u0027';var temp1='\\u0027... entering NO STUN.\\u0027';'... entering NO STUN.'", wf.Engine("IN:INFO"));

            Assert.Equal("", wf.Engine("IN:END"));
            Assert.Equal("done", wf.getCurrent().Name);
        }

        [Fact]
        public void EngineReachesAStateAddedAsFinal()
        {
            Galoap.Workflow.Model.Workflow wf = new Galoap.Workflow.Model.Workflow("a");
            State start = new State("A", true, false);
            start.addTransition(new Transition("IN:END", "B"));
            wf.addInitial(start);
            wf.addFinal(new State("B"));

            // The transition names its target only as "B", which Engine finds among the states
            // added by addFinal.
            Assert.Equal("", wf.Engine("IN:END"));
            Assert.Equal("B", wf.getCurrent().Name);
        }

        [Fact]
        public void TransitionsAreEqualOnEventAndCondition()
        {
            // The targets differ, so equality ignores the target.
            Assert.True(new Transition("IN:INFO", "A") == new Transition("IN:INFO", "B"));
            Assert.True(new Transition("IN:INFO", "A").Equals(new Transition("IN:INFO", "B")));
            // A condition on one side makes them unequal even with the same event and target.
            Assert.False(new Transition("IN:INFO", "A", "x > 1", null) == new Transition("IN:INFO", "A"));
            Assert.True(new Transition("IN:INFO", "A") != new Transition("IN:END", "A"));
            Transition none = null;
            Assert.False(none == null);
            Assert.True(none != null);
        }
    }
}
