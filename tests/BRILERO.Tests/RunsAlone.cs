using Xunit;

namespace BRILERO.Tests
{
    /// <summary>
    /// Tests that start processes or application domains run after the others, one at a time: the
    /// pauses these cause in the test process time out other tests' simulated device replies.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class RunsAlone
    {
        public const string Name = "Runs alone";
    }
}
