/*
 * Holds the details that identify a snapshot: a Guid, a name and a time, each stored as given and
 * exposed through read-write properties.
 */
namespace BRILERO.Core
{
    using System;

    public class SnapshotHeader
    {
        private Guid snapshotGuid;
        private String name;
        /// <summary>
        /// The time is kept as text, so it is neither parsed nor format-checked here.
        /// </summary>
        private String time;

        public Guid guid
        {
            get
            {
                return this.snapshotGuid;
            }
            set
            {
                this.snapshotGuid = value;
            }
        }

        public String Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public String Time
        {
            get
            {
                return this.time;
            }
            set
            {
                this.time = value;
            }
        }

        /// <summary>
        /// Assigns through the property setters rather than the fields. No argument is checked, so
        /// a null name or time, or Guid.Empty, is stored unchanged.
        /// </summary>
        public SnapshotHeader(Guid guid, String name, String time)
        {
            this.guid = guid;
            this.Name = name;
            this.Time = time;
        }
    }
}
