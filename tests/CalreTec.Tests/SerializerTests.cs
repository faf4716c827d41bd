using System.Composition;
using System.Composition.Hosting;
using Xunit;

namespace CalreTec.Tests
{
    public interface IProbeA { }
    public interface IProbeB : IProbeA { }
    [Export(typeof(IProbeB))]
    public class ProbeMsg : IProbeA { }
    public class Importer { [ImportMany] public System.Collections.Generic.IEnumerable<IProbeB> Items { get; set; } }

    public class SerializerTests
    {
        [Fact]
        public void Probe()
        {
            var i = new Importer();
            new ContainerConfiguration().WithPart<ProbeMsg>().CreateContainer().SatisfyImports(i);
            Assert.Single(i.Items);
        }
    }
}
