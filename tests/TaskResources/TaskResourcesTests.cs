/*
 * Parses the scheduled-task XML resources of two programs and checks their shape: the Task
 * Scheduler namespace, version 1.2, one logon trigger, one group principal with no logon type, no
 * run-time limit, and one Exec action.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace Tests.TaskResources
{
    // The task XML that 003 and 014 hand to TaskDefinition.XmlText, read as the programs read it.
    public class TaskResourcesTests
    {
        private static readonly XNamespace T = "http://schemas.microsoft.com/windows/2004/02/mit/task";

        /// <summary>
        /// Loading through XmlDocument first means malformed XML throws there, before XElement
        /// re-parses the same text for the checks.
        /// </summary>
        private static XElement ParseTask(string resource)
        {
            var xml = new XmlDocument();
            xml.InnerXml = resource;
            var task = XElement.Parse(xml.InnerXml);
            Assert.Equal(T + "Task", task.Name);
            Assert.Equal("1.2", (string)task.Attribute("version"));
            Assert.Single(task.Element(T + "Triggers").Elements(T + "LogonTrigger"));
            var principal = Assert.Single(task.Element(T + "Principals").Elements());
            Assert.NotNull(principal.Element(T + "GroupId"));
            Assert.Null(principal.Element(T + "LogonType"));
            // In Task Scheduler, PT0S as ExecutionTimeLimit means the task is never stopped for
            // running too long.
            Assert.Equal("PT0S", (string)task.Element(T + "Settings").Element(T + "ExecutionTimeLimit"));
            return task;
        }

        [Fact]
        public void LogonTemplates_HoldTheOnePlaceholderExecTheProgramsReplace()
        {
            foreach (var resource in new[] { CommandCenter_Start.Properties.Resources.SchedulerXML, TwiceRestart.Properties.Resources.SchedulerXML })
            {
                // Only the count and kind of the action are checked here, since the command
                // differs between templates.
                var action = Assert.Single(ParseTask(resource).Element(T + "Actions").Elements());
                Assert.Equal(T + "Exec", action.Name);
            }
        }

        [Fact]
        public void UpdaterTask_RunsTheUpdaterProgramAtLogon()
        {
            var action = Assert.Single(ParseTask(CommandCenter_Start.Properties.Resources.DCUpdater_Task).Element(T + "Actions").Elements());
            Assert.Equal(T + "Exec", action.Name);
            // The updater task must launch a path ending in Updater.exe.
            Assert.EndsWith(@"\Updater.exe", (string)action.Element(T + "Command"));
        }
    }
}
