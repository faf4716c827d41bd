using System.Linq;
using CalreTec.FirmwareUpgrader;
using Xunit;
using Xunit.Abstractions;
namespace CalreTec.Tests
{
    public class TmpGDebugTests
    {
        private readonly ITestOutputHelper _out;
        public TmpGDebugTests(ITestOutputHelper o) { _out = o; }
        [Fact]
        public void Dbg()
        {
            ProgramConfiguration.ActionFactory.AddCatalog(typeof(CalreTec.FirmwareUpgrader.Actions.DeleteFileAction).Assembly);
            foreach (var a in ProgramConfiguration.ActionFactory.AvailableActions) { _out.WriteLine("ACT " + a.Metadata.Name + " | " + a.T.Name); var o = a.NewActionObject(); _out.WriteLine("   args=" + o.Args); }
            Assert.True(false);
        }
    }
}
