using System.ComponentModel;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    ///     The study table.
    /// </summary>
    /// <seealso cref="GenericExpandableObjectConverter{StudySettings}" />
    /// <seealso cref="SetupObjectTable{StudySettings}" />
    [TypeConverter(typeof(GenericExpandableObjectConverter<SetupObjectTable<StudySettings>>))]
    public class StudyTable : SetupObjectTable<StudySettings>
    {
        /// <summary>
        ///     The maximum number of simultaneous studies. The instrument really only supports 5 but the design has the capacity
        ///     for 8 so we support that.
        /// </summary>
        public const int MaximumStudies = 8;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StudyTable" /> class.
        /// </summary>
        public StudyTable() : base(new StudySettings[0])
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StudyTable" /> class using the specified studies.
        /// </summary>
        /// <param name="studies">The studies.</param>
        public StudyTable(params StudySettings[] studies)
            : base(studies)
        {
        }

        /// <summary>
        ///     Gets the name of the table entry.
        /// </summary>
        /// <value>The name of the table entry.</value>
        protected internal override string TableEntryName => "Study";

        /// <summary>
        ///     Gets the maximum number of simultaneous studies.
        /// </summary>
        /// <value>The maximum number of simultaneous studies.</value>
        public int MaximumSimultaneousStudies => MaximumStudies;
    }
}
