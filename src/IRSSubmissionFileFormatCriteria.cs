/*
 * Empty Criteria subclass that gives IRS submission file format queries their own data contract
 * type.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System.Runtime.Serialization;
    using GarroTix.ClientModel.Linq;

    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class IRSSubmissionFileFormatCriteria : Criteria
    {
    }
}
