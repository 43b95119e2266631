using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// A group of connections to scan (Settings\CommunicationSettings.xml).
    /// </summary>
    public class CommunicationSetting : SimpleViewModel
    {
        /// <summary>
        /// Name shown in the settings.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The connections of the group.
        /// </summary>
        public List<CommConfig> CommConfigs { get; set; } = new List<CommConfig>();

        /// <summary>
        /// Scan order: the group's position in the file.
        /// </summary>
        [XmlIgnore]
        public int Priority { get; set; }

        /// <summary>
        /// The connections to probe.
        /// </summary>
        public List<CommConfig> ToCommConfigs()
        {
            return new List<CommConfig>(CommConfigs);
        }
    }
}
