using Bots.Terminal.App.Helper;
using Xunit;

namespace Bots.Terminal.App.Tests
{
    /// <summary>
    /// The module name the scan takes from a device's version string.
    /// </summary>
    public class DeviceVerTypeToModuleTests
    {
        [Theory]
        [InlineData("BRILERO-HOST 1.2.3.4", "CONST602")]
        [InlineData("const320ex V2.10", "ConST320EX")]
        [InlineData("ConST221_2,V1.0", "ConST221_2")]
        [InlineData("XYZ-9 1.0", "XYZ-9")]
        [InlineData(null, "")]
        public void VersionGivesModule(string version, string module)
        {
            Assert.Equal(module, DeviceVerTypeToModule.Parse(version));
        }
    }
}
