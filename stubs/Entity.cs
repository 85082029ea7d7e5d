// Stand-in for the service's HL7 data types (MinoTia.HL7.ITS.Extension.EIS), which are not
// available here: only the members the audit helper reads.
namespace MinoTia.HL7.ITS.Extension.EIS
{
    public class Entity
    {
        public string Identifier { get; set; }

        public string EntityTypeIdentifier { get; set; }
    }

    /// <summary>
    /// The traits a query searches by; the audit helper only tests for this type.
    /// </summary>
    public class TraitList
    {
    }
}
