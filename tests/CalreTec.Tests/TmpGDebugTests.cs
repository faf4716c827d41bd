using CalreTec.FirmwareUpgrader.Actions;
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
            try { var mm = CalreTec.FirmwareUpgrader.Types.TypeMapper.Mapper; } catch (System.Exception e) { _out.WriteLine("TM " + e.InnerException); }
            var a = new UpdateDeviceInformation { Args = "--fT AoControl --fV 2.0.0.0 --ddV 1.0.0.0" };
            var o = (UpdateDeviceInformation.LocalOptions)a.ArgumentsStruct;
            _out.WriteLine("args=" + a.Args + " fT=" + o.FirmwareType + " type=" + o.GetType());
            var v = CalreTec.Platforms.CalreTecFirmware.GetAttribute("AoControl");
            _out.WriteLine("attr=" + (v == null ? "null" : v.Id.ToString()));
            var m = typeof(CalreTec.Actions.ArgumentsActionBase).GetMethod("TryParse", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance);
            var args = new object[] { "--fT AoControl --fV 2.0.0.0 --ddV 1.0.0.0", null, null };
            try { var r = m.Invoke(a, args); _out.WriteLine("r=" + r + " errs=" + string.Join("|", (System.Collections.Generic.IEnumerable<string>)args[2])); } catch (System.Exception e) { _out.WriteLine("EXC " + e); }
            Assert.True(false);
        }
    }
}
