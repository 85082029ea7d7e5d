// The library's example: does the service's part (sets the caller on the thread, as the service
// host does for each request) and calls each AuditUtils.LogMessage form as the service would.
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;

using MinoTia.EIS;
using MinoTia.HL7.ITS.Extension.EIS;
using MinoTia.Security.Audit;

using AuditTrail = MinoTia.Security.Audit;

namespace MinoTia.EIS.Example
{
    public static class Program
    {
        public static void Main()
        {
            // Every call below runs on this thread, so this principal is the caller the entity and
            // query records are expected to name: the NameIdentifier claim as the user id and the
            // Name claim as the alternative user id.
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, "u-1001"),
                new Claim(ClaimTypes.Name, "jdoe")
            }, "example"));
            // One contract list serves every call; its entries are expected in each record's
            // header line, here as Contract=IEntityService.
            Dictionary<string, object> contractList = new Dictionary<string, object> { { "Contract", "IEntityService" } };

            // Start and stop pass null as the object; such records are expected to name the server
            // account and carry no participant object.
            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, AuditTrail.CodeSystem.EIS.ApplicationStart, null, contractList);

            Entity entity = new Entity { Identifier = "E-42", EntityTypeIdentifier = AuditTrail.CodeSystem.EIS.PersonTypeCode_C };
            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, AuditTrail.CodeSystem.EIS.CreateEntity, entity, contractList);

            // An empty TraitList is enough, because the search-criteria object carries the event
            // type name, not the traits.
            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, AuditTrail.CodeSystem.EIS.FindEntitiesByTrait, new TraitList(), contractList);

            // A ready-made message goes out as built, with no participant added.
            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS,
                                  AuditTrailHelper.GetAuditMessage(AuditTrail.CodeSystem.SrvID.EIS, AuditFacility.EIS), contractList);

            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, "Entity E-42 merged by hand", contractList);

            AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, AuditTrail.CodeSystem.EIS.ApplicationStop, null, contractList);
        }
    }
}
