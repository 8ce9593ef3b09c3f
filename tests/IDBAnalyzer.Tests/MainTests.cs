/*
 * Tests three main-module pieces. It builds the R conversion script for a temporary source tree
 * and runs it with Rscript, which must be on the PATH, then checks the joined output file. It
 * checks that ProjectManager keeps a data provider wrapping each package's engine under its
 * resource name. It also checks that the message broker delivers a notification only to receivers
 * of that message type.
 */
using System;
using System.Diagnostics;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.MainModule.Conversion;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shell;
using Xunit;

namespace LANTENOR.IDBAnalyzer.Tests
{
    public class MainTests
    {
        [Fact]
        public void ConversionScriptJoinsTheRFilesOfTheSourceInR()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = Path.Combine(root, "source"), target = Path.Combine(root, "target");
            string appendices = Path.Combine(source, "AppendicesApplications");
            Directory.CreateDirectory(appendices);
            Directory.CreateDirectory(target);
            // a.R has a blank line and two trailing lines, yet only a1, a2 and b1 are expected, so
            // the conversion drops blank lines and the last two lines of each .R file.
            File.WriteAllLines(Path.Combine(appendices, "a.R"), new[] { "a1 <- 1", "", "a2 <- 2", "footA1", "footA2" });
            File.WriteAllLines(Path.Combine(appendices, "b.R"), new[] { "b1 <- 1", "footB1", "footB2" });
            // notes.txt lacks the .R extension and must not reach the output.
            File.WriteAllText(Path.Combine(appendices, "notes.txt"), "not R");

            RConversionScriptingProcess conversion = new RConversionScriptingProcess(source, target);
            conversion.BuildScript();
            string script = Path.Combine(root, "convert.R");
            // The script is written inside root, so the Directory.Delete at the end removes it
            // too.
            File.WriteAllText(script, conversion.GetScript());

            // The path is quoted so that a temp path with spaces stays one argument; standard
            // error is captured to serve as the failure message.
            ProcessStartInfo start = new ProcessStartInfo("Rscript", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardError = true };
            using (Process r = Process.Start(start))
            {
                // Reading standard error to the end before WaitForExit keeps R from blocking on a
                // full pipe buffer.
                string errors = r.StandardError.ReadToEnd();
                r.WaitForExit();
                Assert.True(r.ExitCode == 0, errors);
            }
            // The output is named after the source folder, AppendicesApplications.R, and is placed
            // in target.
            Assert.Equal(new[] { "a1 <- 1", "a2 <- 2", "b1 <- 1" }, File.ReadAllLines(Path.Combine(target, "AppendicesApplications.R")));
            Directory.Delete(root, true);
        }

        // MainModuleViewModel (which Mono can't load) starts the engine of the chosen package and hands it to
        // ProjectManager wrapped in its DataProviderModel, named by Contracts Resource.DataProvider_X.
        [Theory]
        [InlineData("SPSS")]
        [InlineData("SAS")]
        [InlineData("R")]
        public void ProjectManagerSelectsEachEngineUnderTheNameTheStartScreenGivesIt(string package)
        {
            // The cast gives the nested conditional a single type, DataProcessingEngine.
            DataProcessingEngine engine = package == "SPSS" ? new SpssDataProcessingEngine()
                : package == "SAS" ? (DataProcessingEngine)new SasDataProcessingEngine() : new RDataProcessingEngine();
            engine.Start();
            string name = package == "SPSS" ? Resource.DataProvider_SPSS : package == "SAS" ? Resource.DataProvider_SAS : Resource.DataProvider_R;
            // GetType needs the full name, so DataProviderModel lives in no namespace; the true
            // argument throws if the type is absent.
            Type model = typeof(RConversionScriptingProcess).Assembly.GetType("DataProviderModel", true);
            // CreateInstance picks the constructor that takes the name and the engine.
            IDataProviderEngine provider = (IDataProviderEngine)Activator.CreateInstance(model, name, engine);

            ProjectManager manager = new ProjectManager();
            manager.SelectedDataProvider = provider;

            Assert.Same(provider, manager.SelectedDataProvider);
        }

        [Fact]
        public void BrokerDeliversANotificationToTheReceiversOfItsType()
        {
            MessageBroker broker = new MessageBroker();
            string received = null;
            int others = 0;
            // Both receivers are registered with this test as owner, one for NotificationMessage
            // and one for string.
            broker.AddReceiver<NotificationMessage>(this, message => received = message.Text);
            broker.AddReceiver<string>(this, message => others++);

            // Constructing the scope is what sends the notification; the object itself isn't kept.
            // The string receiver stays at 0, so delivery goes by the message's type.
            new NotificationScope(broker, "OpenMergeModuleView");

            Assert.Equal("OpenMergeModuleView", received);
            Assert.Equal(0, others);
        }
    }
}
