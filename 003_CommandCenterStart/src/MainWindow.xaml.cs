/*
 * Registers two Windows scheduled tasks from XML templates stored as resources, then closes its
 * window. The first template's first action is swapped for one launching Creator Center.exe beside
 * this program; the second template is registered as stored.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.TaskScheduler;
using System.Xml;
using System.Windows.Forms;

namespace CommandCenter_Start
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Folder of the running executable, used to build the launch path below.
            string startPath = System.Windows.Forms.Application.StartupPath;

            using (TaskService ts = new TaskService())
            {
                TaskDefinition td = ts.NewTask();
                XmlDocument xml1 = new XmlDocument();
                string scheduleXMLString;
                scheduleXMLString = CommandCenter_Start.Properties.Resources.SchedulerXML;
                xml1.InnerXml = scheduleXMLString;
                td.XmlText = xml1.InnerXml.ToString();
                // Drops the template's first action so the action added next points at this
                // install location.
                td.Actions.RemoveAt(0);
                td.Actions.Add(new ExecAction(startPath + @"\Creator Center.exe", null, null));
                ts.RootFolder.RegisterTaskDefinition(@"PELRAVEL_Creator Center", td);
            }

            using (TaskService ts = new TaskService())
            {
                TaskDefinition td = ts.NewTask();
                XmlDocument xml1 = new XmlDocument();

                string scheduleXMLString;
                scheduleXMLString = CommandCenter_Start.Properties.Resources.DCUpdater_Task;
                xml1.InnerXml = scheduleXMLString;
                td.XmlText = xml1.InnerXml.ToString();

                // Registered without edits, so its actions come entirely from the resource XML.
                ts.RootFolder.RegisterTaskDefinition("Creator_Center_updater", td);
            }

            // Closing in the constructor ends the window right after both registrations.
            this.Close();
        }
    }
}
