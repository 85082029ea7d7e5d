// Stand-in for the audit library's code system (MinoTia.Security.Audit.CodeSystem), which is not
// available here. The DICOM codes (code system "DCM") and RFC 3881's participant object id type
// codes are the public ones; the codes in code system "EIS" are the service's own.
namespace MinoTia.Security.Audit.CodeSystem
{
    /// <summary>
    /// Service identifiers.
    /// </summary>
    public static class SrvID
    {
        public const string EIS = "EIS";
    }

    /// <summary>
    /// Codes shared by every service.
    /// </summary>
    public static class Common
    {
        // RFC 3881 participant object id type code 10: search criteria.
        public const string SearchCriteria = "10";
    }

    /// <summary>
    /// The EIS event types, their categories and their coded values.
    /// </summary>
    public static class EIS
    {
        #region EVENT TYPES
        public const string ApplicationStart = "ApplicationStart";
        public const string ApplicationStop = "ApplicationStop";
        public const string CreateEntity = "CreateEntity";
        public const string UpdateTraitValues = "UpdateTraitValues";
        public const string InactivateEntity = "InactivateEntity";
        public const string ActivateEntity = "ActivateEntity";
        public const string PurgeEntity = "PurgeEntity";
        public const string GetInformationForEntity = "GetInformationForEntity";
        public const string FindEntitiesByTrait = "FindEntitiesByTrait";
        public const string FindEntitiesById = "FindEntitiesById";
        public const string ListeEntitiesByEntityTypeAndDomain = "ListeEntitiesByEntityTypeAndDomain";
        #endregion EVENT TYPES

        #region CATEGORIES
        public const string ApplicationActivity = "ApplicationActivity";
        public const string Application = "Application";
        #endregion CATEGORIES

        #region CODED VALUES
        public const string ApplicationActivity_C = "110100";
        public const string ApplicationActivity_CS = "DCM";
        public const string ApplicationActivity_CD = "Application Activity";

        public const string ApplicationStart_C = "110120";
        public const string ApplicationStart_CS = "DCM";
        public const string ApplicationStart_CD = "Application Start";

        public const string ApplicationStop_C = "110121";
        public const string ApplicationStop_CS = "DCM";
        public const string ApplicationStop_CD = "Application Stop";

        public const string Query_C = "110112";
        public const string Query_CS = "DCM";
        public const string Query_CD = "Query";

        public const string EISEntityActivity_C = "EIS-E00";
        public const string EISEntityActivity_CS = "EIS";
        public const string EISEntityActivity_CD = "EIS Entity Activity";

        public const string CreateEntity_C = "EIS-E01";
        public const string CreateEntity_CS = "EIS";
        public const string CreateEntity_CD = "Create Entity";

        public const string UpdateTraitValues_C = "EIS-E02";
        public const string UpdateTraitValues_CS = "EIS";
        public const string UpdateTraitValues_CD = "Update Trait Values";

        public const string InactivateEntity_C = "EIS-E03";
        public const string InactivateEntity_CS = "EIS";
        public const string InactivateEntity_CD = "Inactivate Entity";

        public const string ActivateEntity_C = "EIS-E04";
        public const string ActivateEntity_CS = "EIS";
        public const string ActivateEntity_CD = "Activate Entity";

        public const string PurgeEntity_C = "EIS-E05";
        public const string PurgeEntity_CS = "EIS";
        public const string PurgeEntity_CD = "Purge Entity";

        public const string GetInformationForEntity_C = "EIS-Q01";
        public const string GetInformationForEntity_CS = "EIS";
        public const string GetInformationForEntity_CD = "Get Information For Entity";

        public const string FindEntitiesByTrait_C = "EIS-Q02";
        public const string FindEntitiesByTrait_CS = "EIS";
        public const string FindEntitiesByTrait_CD = "Find Entities By Trait";

        public const string FindEntitiesById_C = "EIS-Q03";
        public const string FindEntitiesById_CS = "EIS";
        public const string FindEntitiesById_CD = "Find Entities By Id";

        public const string ListeEntitiesByEntityTypeAndDomain_C = "EIS-Q04";
        public const string ListeEntitiesByEntityTypeAndDomain_CS = "EIS";
        public const string ListeEntitiesByEntityTypeAndDomain_CD = "List Entities By Entity Type And Domain";
        #endregion CODED VALUES

        #region PARTICIPANT OBJECTS
        // Participant object id type codes.
        public const string EntityIdentifier = "EIS-ID";
        public const string SearchCriteria = Common.SearchCriteria;

        // Entity type identifiers an Entity carries (HL7 v3 entity class codes).
        public const string PersonTypeCode_C = "PSN";
        public const string OrganizationTypeCode_C = "ORG";
        #endregion PARTICIPANT OBJECTS
    }
}
