using System.Diagnostics;
using System.IO;
using LANTENOR.IDBAnalyzer.MainModule.Conversion;
using LANTENOR.IDBAnalyzer.Shared;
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
            File.WriteAllLines(Path.Combine(appendices, "a.R"), new[] { "a1 <- 1", "", "a2 <- 2", "footA1", "footA2" });
            File.WriteAllLines(Path.Combine(appendices, "b.R"), new[] { "b1 <- 1", "footB1", "footB2" });
            File.WriteAllText(Path.Combine(appendices, "notes.txt"), "not R");

            RConversionScriptingProcess conversion = new RConversionScriptingProcess(source, target);
            conversion.BuildScript();
            string script = Path.Combine(root, "convert.R");
            File.WriteAllText(script, conversion.GetScript());

            ProcessStartInfo start = new ProcessStartInfo("Rscript", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardError = true };
            using (Process r = Process.Start(start))
            {
                string errors = r.StandardError.ReadToEnd();
                r.WaitForExit();
                Assert.True(r.ExitCode == 0, errors);
            }
            Assert.Equal(new[] { "a1 <- 1", "a2 <- 2", "b1 <- 1" }, File.ReadAllLines(Path.Combine(target, "AppendicesApplications.R")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void BrokerDeliversANotificationToTheReceiversOfItsType()
        {
            MessageBroker broker = new MessageBroker();
            string received = null;
            int others = 0;
            broker.AddReceiver<NotificationMessage>(this, message => received = message.Text);
            broker.AddReceiver<string>(this, message => others++);

            new NotificationScope(broker, "OpenMergeModuleView");

            Assert.Equal("OpenMergeModuleView", received);
            Assert.Equal(0, others);
        }
    }
}
