using System;
using System.Collections;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using Xunit;

namespace LANTENOR.IDBAnalyzer.Tests
{
    public class SharedTests
    {
        // The generators write one statement per Append; the syntax file is ToString().
        [Fact]
        public void ScriptAppendWritesOneLinePerCall()
        {
            Script script = new SpssScript();
            script.Append("* comment.");
            script.Append("");
            script.Append("GET FILE='a.sav'.").AppendFormat("EXECUTE {0}.", "now");

            string[] lines = script.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[] { "* comment.", "", "GET FILE='a.sav'.", "EXECUTE now.", "" }, lines);
        }

        // DelegateCommand takes (canExecute, execute), DelegateCommandEx<T> (execute, canExecute).
        [Fact]
        public void CommandsCallTheirDelegatesInTheirOrder()
        {
            bool executed = false;
            DelegateCommand command = new DelegateCommand(o => o != null, o => executed = true);
            Assert.False(command.CanExecute(null));
            Assert.True(command.CanExecute("x"));
            command.Execute(null);
            Assert.True(executed);

            IList received = null;
            DelegateCommandEx<IList> commandEx = new DelegateCommandEx<IList>(l => received = l, l => l.Count > 0);
            IList items = new ArrayList { "a" };
            Assert.True(commandEx.CanExecute(items));
            Assert.False(commandEx.CanExecute(new ArrayList()));
            commandEx.Execute(items);
            Assert.Same(items, received);
        }
    }
}
