/*
 * Shared identifiers for the proceeds tracking client: the data contract namespace used by its
 * serializable types, the record lock object type name, and fixed Guids for an entry, an endpoint,
 * a position, a document classification and permissions. Permissions are grouped in nested static
 * classes, so callers write names such as Constants.Permissions.Record.Add.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;

    public static class Constants
    {
        /// <summary>
        /// Namespace for the [DataContract] attributes on this assembly's types; changing it
        /// changes their serialized contract names, so both sides of an exchange must agree.
        /// </summary>
        internal const string ProceedTrackingNamespaceV1 = "http://schemas.elnelia.com/select/proceedstracking/2011/07";
        /// <summary>
        /// Public const, so its value is compiled into any calling assembly; changing it requires
        /// rebuilding those callers.
        /// </summary>
        public const string RecordLockObjectType = "1099 Record";

        /// <summary>
        /// Guids cannot be const, so these are static readonly fields built once when the class
        /// initializes.
        /// </summary>
        internal static readonly Guid ProceedsTrackingEntryGuid = new Guid("B69AF32E-84A9-4191-8C43-D69B09984D8C");
        internal static readonly Guid ProceedsManagerEndpointGuid = new Guid("C07FAD0D-B11E-474E-ACD4-3C3E1CEFCD71");

        public static readonly Guid EscrowOfficerCloserPositionID = new Guid("D1DA55F8-6575-41C4-B4E8-3F1E71C72AAC");

        public static class DocumentClassifications
        {
            public static readonly Guid Report = new Guid("54077B56-43C1-46E6-A629-A54E8F194378");
        }

        public static class Permissions
        {
            public static readonly Guid Execute = new Guid("7EC054A2-B609-4A71-B32D-BA8B6C39F0DF");
            public static readonly Guid Reports = new Guid("1AED304D-FE1D-4C60-B6DF-3A59540D0EBA");
            public static readonly Guid Search = new Guid("FAA41A33-8F78-489e-BAF3-0A8A8B8D7E45");
            public static readonly Guid SellerProceeds = new Guid("DB9BC94B-93CE-4BED-8477-857E183218FB");
            public static readonly Guid ExcludeOrder = new Guid("F185A347-988A-4fbf-B972-8B4A32FD368D");

            /// <summary>
            /// Record and Notes each carry separate Add, Edit and Delete permissions.
            /// </summary>
            public static class Record
            {
                public static readonly Guid Add = new Guid("0E8F09CD-2A27-4034-ABD5-CEBF70A3ED47");
                public static readonly Guid Edit = new Guid("92C8D085-863B-4CB5-864E-129A43A6D2B8");
                public static readonly Guid Delete = new Guid("7EBD35D3-19E4-42D5-B819-98989A7648C6");
            }

            public static class Notes
            {
                public static readonly Guid Add = new Guid("BB8A49B9-DC9C-4d78-8FD9-0203FA49B9EF");
                public static readonly Guid Edit = new Guid("F7BE8E3B-BEF8-4D5E-BF8B-CBD575DEB5E7");
                public static readonly Guid Delete = new Guid("12C444B8-5CB4-4F1B-A106-D0C7F91CBB81");
            }
        }
    }
}
