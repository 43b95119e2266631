using System;
using BRILERO.Core.Settings;
using Xunit;

namespace BRILERO.Tests.Core
{
    /// <summary>
    /// BRILEROHost keeps its settings in its profile: a value set before a restart is read after it.
    /// Each start of the instrument is an application domain of its own; they run alone (see RunsAlone).
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class BRILEROHostTests
    {
        /// <summary>
        /// BRILEROHost as one start of the instrument sees it.
        /// </summary>
        public class Instrument : MarshalByRefObject
        {
            public string Tag
            {
                get { return BRILEROHost.Tag; }
                set { BRILEROHost.Tag = value; }
            }
        }

        private static T InNewStart<T>(Func<Instrument, T> action)
        {
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                return action((Instrument)domain.CreateInstanceAndUnwrap(typeof(Instrument).Assembly.FullName, typeof(Instrument).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TagSetBeforeARestartIsReadAfterIt()
        {
            string tag = "TAG-" + Guid.NewGuid().ToString("N");
            InNewStart(instrument => instrument.Tag = tag);
            Assert.Equal(tag, InNewStart(instrument => instrument.Tag));
        }
    }
}
