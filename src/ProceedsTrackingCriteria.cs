using GarroTix.ClientModel;
using GarroTix.ClientModel.Linq;
using System;
using System.Runtime.Serialization;

namespace GarroTix.ProceedsTracking.Client
{
    /// <summary>
    /// These KnownType entries let criteria values of these types serialize over WCF. Removing one
    /// would make queries that compare against that type fail to serialize.
    /// </summary>
    [KnownType(typeof(PayeeType))]
    [KnownType(typeof(OrganizationType))]
    [KnownType(typeof(TaxIdentifierType))]
    [KnownType(typeof(CorrectionStatusType))]

    //We need to send a date to the service
    //We use this instead of the DateTime type due to WCF date issues
    [KnownType(typeof(Date))]
    [DataContract(Namespace = "http://schemas.garrotixcorp.com/select/proceedstracking/2011/07")]
    class ProceedsTrackingCriteria : Criteria
    {
        public ProceedsTrackingCriteria()
        {
        }
    }
}
