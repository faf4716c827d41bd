/*
 * Fills the about box's product and version texts from the name of the executing assembly.
 */
using System.Reflection;

namespace MeldeDex
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public partial class AboutBox
    {
        public AboutBox()
        {
            InitializeComponent();
            // The executing assembly is the one this class is compiled into.
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            ProductText.Text = assemblyName.Name;
            VersionText.Text = "Version " + assemblyName.Version;
        }
    }
}
