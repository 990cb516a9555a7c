/*
 * Checks 1099-S seller data for gaps that IRS reporting needs and turns them into warnings. Two
 * overloads read order items by string key and return RecordValidationWarning objects tied to the
 * item and field at fault. Validate walks an order's sellers, and ValidatePropertySellers walks
 * each property's seller proceeds. The Record overload instead stores plain message strings on
 * each record's Warnings and returns nothing, using IsNameValid for the individual name-format
 * rule. The class holds no state; each call keeps its own report-once flags for order-level
 * warnings.
 */
using GarroTix.ClientModel;
using GarroTix.Select.Client;
using System;
using GarroTix.Select.Client.Enumerations;

namespace GarroTix.ProceedsTracking.Client
{
    using System.Collections.Generic;
    using OrderTracking.Client.Orders;
    using System.Linq;
    using System.Text;
    using Properties;

    /// <summary>
    /// Utility methods for validating 1099-S records.
    /// </summary>
    internal sealed class RecordValidationUtils
    {
        /// <summary>
        /// Buyer/seller type flag marking a contact made up of individuals.
        /// </summary>
        private const int IndividualsBuyerSellerType = 16;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordValidationUtils"/> class.
        /// </summary>
        private RecordValidationUtils()
        {
        }

        /// <summary>
        /// Validates the specified sellers.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="sellers">The sellers.</param>
        /// <returns>List of warnings found during validation.</returns>
        internal static List<RecordValidationWarning> Validate(
            IOrderItem order,
            IEnumerable<IOrderItem> sellers)
        {
            // Both flags live for the whole call, so the settlement-date and legal-description
            // warnings, which concern the order rather than one seller, are added at most once
            // however many sellers lack them.
            var warnings = new List<RecordValidationWarning>();
            bool missingLegalDescriptionReported = false;
            bool missingSettlementDateReported = false;
            // With a null order the sellers are never enumerated and an empty list comes back.
            if (order != null)
            {
                foreach (IOrderItem seller in sellers)
                {
                    // Reset per seller so each seller gets its own combined missing-field warning.
                    bool missingFieldFound = false;
                    // The flag is tested as a bit mask, so other bits in BuyerSellerType do not
                    // matter. For example, 16 and 17 both count, and 8 does not. A set bit routes
                    // the seller to the per-individual SSN checks.
                    bool isIndividuals = (((int)seller["BuyerSellerType"]) & IndividualsBuyerSellerType) == IndividualsBuyerSellerType;
                    // Labels are joined in the order the checks below run, so the message lists
                    // fields in check order.
                    var missingFieldNames = new List<string>();
                    // Exempt sellers skip every check, including the order-level ones further
                    // down; if all sellers are exempt, no warning is produced even when the order
                    // lacks a settlement date.
                    if (!(bool)seller["Proceeds"]["Is1099Exempt"])
                    {
                        if (string.IsNullOrEmpty(seller["Name"]))
                        {
                            missingFieldNames.Add("Name");
                            missingFieldFound = true;
                        }

                        // Only sellers without the individuals bit need the contact-level TaxID;
                        // individuals are checked per person instead.
                        if (!isIndividuals)
                        {
                            if (string.IsNullOrEmpty(seller["TaxID"]))
                            {
                                missingFieldNames.Add("Tax ID/SSN");
                                missingFieldFound = true;
                            }
                        }
                        else
                        {
                            // For individuals the seller's TaxID is not read, and a missing SSN on
                            // the first individual is reported under the same Tax ID/SSN label;
                            // when Individual1 is null, no tax ID entry is added at all.
                            if (seller["Individual1"] != null && string.IsNullOrEmpty(seller["Individual1"]["SSN"]))
                            {
                                missingFieldNames.Add("Tax ID/SSN");
                                missingFieldFound = true;
                            }
                            // A second individual is flagged only when it carries an SSN but no
                            // name, so an empty second slot passes; together with an empty seller
                            // Name, the message then lists Name twice.
                            if (seller["Individual2"] != null && string.IsNullOrEmpty(seller["Individual2"]["Name"]) && !string.IsNullOrEmpty(seller["Individual2"]["SSN"]))
                            {
                                missingFieldNames.Add("Name");
                                missingFieldFound = true;
                            }
                        }

                        // The street line is required for both domestic and foreign addresses; the
                        // branch below picks which other address fields apply.
                        if (string.IsNullOrEmpty(seller["ForwardingAddress"]["Address"]["Address1Address2"]))
                        {
                            missingFieldNames.Add("forwarding street address");
                            missingFieldFound = true;
                        }

                        // Domestic addresses need city, state and zip, each reported as its own
                        // label; foreign ones need only the ForeignAddress text.
                        if (!(bool)seller["ForwardingAddress"]["Address"]["UseForeignAddress"])
                        {
                            if (string.IsNullOrEmpty(seller["ForwardingAddress"]["Address"]["City"]))
                            {
                                missingFieldNames.Add("forwarding city");
                                missingFieldFound = true;
                            }

                            // State is an IState value rather than a string, so emptiness is
                            // tested with HasValue instead of a string check.
                            if (!EnumerationExtensions.HasValue((IState)seller["ForwardingAddress"]["Address"]["State"]))
                            {
                                missingFieldNames.Add("forwarding state");
                                missingFieldFound = true;
                            }

                            if (string.IsNullOrEmpty(seller["ForwardingAddress"]["Address"]["Zip"]))
                            {
                                missingFieldNames.Add("forwarding zip code");
                                missingFieldFound = true;
                            }
                        }
                        else if (string.IsNullOrEmpty(seller["ForwardingAddress"]["Address"]["ForeignAddress"]))
                        {
                            missingFieldNames.Add("foreign address");
                            missingFieldFound = true;
                        }

                        // One label covers both flags: it is added if either is false, and at most
                        // once per seller.
                        if (!(bool)seller["Proceeds"]["IsobraNorvided"] || !(bool)seller["Proceeds"]["Is1099Signed"])
                        {
                            missingFieldNames.Add("1099-S not provided and/or signed");
                            missingFieldFound = true;
                        }

                        // Zero proceeds get their own warning on the AmountOfProceeds field of the
                        // Proceeds item and do not count as a missing field; receiving property or
                        // services instead of money suppresses it.
                        if ((decimal)seller["Proceeds"]["AmountOfProceeds"] == decimal.Zero && !(bool)seller["Proceeds"]["IsPropertyServicesReceived"])
                        {
                            var warningMessage = string.Format("Seller associated with Code {0} has $0.00 gross proceeds.  {1}", seller["Code"], Resources.ProceedsValidationMessage);
                            warnings.Add(new RecordValidationWarning(seller["Proceeds"], "AmountOfProceeds", warningMessage));
                        }

                        // Example: a seller with Code 12 lacking city and zip yields "Seller
                        // associated with Code 12 is missing the following information required by
                        // the IRS for 1099 reporting purposes: seller forwarding city, forwarding
                        // zip code." attached to the seller's Name field.
                        if (missingFieldFound)
                        {
                            var warningMessage = new StringBuilder("Seller associated with Code ");
                            warningMessage.Append(seller["Code"]);
                            warningMessage.Append(" is missing the following information required by the IRS for 1099 reporting purposes: seller ");
                            warningMessage.Append(string.Join(", ", missingFieldNames.ToArray()));
                            warningMessage.Append('.');
                            warnings.Add(new RecordValidationWarning(seller, "Name", warningMessage.ToString()));
                        }

                        // Checked inside the non-exempt branch, so it fires on the first
                        // non-exempt seller and the flag blocks repeats for later ones.
                        if (!missingSettlementDateReported && order["SettlementDate"] == null)
                        {
                            warnings.Add(new RecordValidationWarning(order, "SettlementDate", Resources.SettlementDateValidationMessage));
                            missingSettlementDateReported = true;
                        }

                        if (!missingLegalDescriptionReported && string.IsNullOrEmpty(order["IRS1099S"]["LegalDescription"]))
                        {
                            // The warning targets the IRS1099S sub-item, since that is where the
                            // LegalDescription field lives.
                            var irs1099 = order["IRS1099S"];
                            warnings.Add(new RecordValidationWarning(irs1099, "LegalDescription", Resources.LegalDescriptionValidationMessage));
                            missingLegalDescriptionReported = true;
                        }
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// Validates the sellers of the specified properties.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="properties">List of the properties to validate</param>
        /// <returns>
        /// List of warnings found during validation.
        /// </returns>
        internal static List<RecordValidationWarning> ValidatePropertySellers(IOrderItem order, IEnumerable<IOrderItem> properties)
        {
            // Applies the same rules as Validate, but each seller is a proceeds entry from a
            // property's CSS1099S list: the entry holds the exemption, signature and amount flags,
            // while its Contact holds name, tax ID and address.
            var warnings = new List<RecordValidationWarning>();
            bool missingLegalDescriptionReported = false;
            bool missingSettlementDateReported = false;
            if (order != null)
            {
                foreach (IOrderItem property in properties)
                {
                    IOrderItem css1099S = property["CSS1099S"];
                    // The collection is read as a non-generic IEnumerable and cast element by
                    // element, so every entry must be an IOrderItem or Cast throws.
                    foreach (IOrderItem seller in ((System.Collections.IEnumerable)css1099S["SellersPropertyProceeds"]).Cast<IOrderItem>())
                    {
                        IOrderItem contact = seller["Contact"];
                        bool missingFieldFound = false;
                        // Same bit test as in Validate, read from the contact rather than from the
                        // proceeds entry.
                        bool isIndividuals = (((int)contact["BuyerSellerType"]) & IndividualsBuyerSellerType) == IndividualsBuyerSellerType;
                        var missingFieldNames = new List<string>();
                        if (!(bool)seller["Is1099Exempt"])
                        {
                            if (string.IsNullOrEmpty(contact["Name"]))
                            {
                                missingFieldNames.Add("Name");
                                missingFieldFound = true;
                            }

                            if (!isIndividuals)
                            {
                                if (string.IsNullOrEmpty(contact["TaxID"]))
                                {
                                    missingFieldNames.Add("Tax ID/SSN");
                                    missingFieldFound = true;
                                }
                            }
                            else
                            {
                                if (contact["Individual1"] != null && string.IsNullOrEmpty(contact["Individual1"]["SSN"]))
                                {
                                    missingFieldNames.Add("Tax ID/SSN");
                                    missingFieldFound = true;
                                }
                                if (contact["Individual2"] != null && string.IsNullOrEmpty(contact["Individual2"]["Name"]) && !string.IsNullOrEmpty(contact["Individual2"]["SSN"]))
                                {
                                    missingFieldNames.Add("Name");
                                    missingFieldFound = true;
                                }
                            }

                            if (string.IsNullOrEmpty(contact["ForwardingAddress"]["Address"]["Address1Address2"]))
                            {
                                missingFieldNames.Add("forwarding street address");
                                missingFieldFound = true;
                            }

                            if (!(bool)contact["ForwardingAddress"]["Address"]["UseForeignAddress"])
                            {
                                if (string.IsNullOrEmpty(contact["ForwardingAddress"]["Address"]["City"]))
                                {
                                    missingFieldNames.Add("forwarding city");
                                    missingFieldFound = true;
                                }

                                if (!EnumerationExtensions.HasValue((IState)contact["ForwardingAddress"]["Address"]["State"]))
                                {
                                    missingFieldNames.Add("forwarding state");
                                    missingFieldFound = true;
                                }

                                if (string.IsNullOrEmpty(contact["ForwardingAddress"]["Address"]["Zip"]))
                                {
                                    missingFieldNames.Add("forwarding zip code");
                                    missingFieldFound = true;
                                }
                            }
                            else if (string.IsNullOrEmpty(contact["ForwardingAddress"]["Address"]["ForeignAddress"]))
                            {
                                missingFieldNames.Add("foreign address");
                                missingFieldFound = true;
                            }

                            if (!(bool)seller["IsobraNorvided"] || !(bool)seller["Is1099Signed"])
                            {
                                missingFieldNames.Add("1099-S not provided and/or signed");
                                missingFieldFound = true;
                            }

                            // Unlike Validate, a zero amount alone does not warn here; the inner
                            // condition also looks at the property and order prices.
                            if ((decimal)seller["AmountOfProceeds"] == decimal.Zero && !(bool)seller["IsPropertyServicesReceived"])
                            {
                                // Only warn if the property has no sales price while the sales contract has one and the order is not excluded
                                if ((decimal)property["SalesPrice"] == decimal.Zero && (decimal)order["SalesContract"]["SalesPrice"] > decimal.Zero && !(bool)order["IRS1099s"]["IsExcluded"])
                                {
                                    // Example: amount 0, property SalesPrice 0, contract
                                    // SalesPrice 250000 and not excluded gives this warning; a
                                    // property SalesPrice of 100000 or a contract price of 0 gives
                                    // none.
                                    var warningMessage = string.Format("1099-S Proceeds for {0} for Property {1} is blank.  {2}", contact["Name"], property["Position"], Resources.ProceedsValidationMessage);
                                    warnings.Add(new RecordValidationWarning(seller, "AmountOfProceeds", warningMessage));
                                }
                            }

                            // One combined warning per proceeds entry, attached to the contact's
                            // Name field, so a contact selling on two properties can receive two
                            // such warnings.
                            if (missingFieldFound)
                            {
                                var warningMessage = new StringBuilder("Seller associated with Code ");
                                warningMessage.Append(contact["Code"]);
                                warningMessage.Append(" is missing the following information required by the IRS for 1099 reporting purposes: seller ");
                                warningMessage.Append(string.Join(", ", missingFieldNames.ToArray()));
                                warningMessage.Append('.');
                                warnings.Add(new RecordValidationWarning(contact, "Name", warningMessage.ToString()));
                            }

                            // These flags span all properties, so only the first property with a
                            // non-exempt seller and an empty legal description is reported, even
                            // if later properties lack one too.
                            if (!missingSettlementDateReported && order["SettlementDate"] == null)
                            {
                                warnings.Add(new RecordValidationWarning(order, "SettlementDate", Resources.SettlementDateValidationMessage));
                                missingSettlementDateReported = true;
                            }

                            if (!missingLegalDescriptionReported && string.IsNullOrEmpty(css1099S["LegalDescription"]))
                            {
                                // Targets that property's CSS1099S item, not the order.
                                warnings.Add(new RecordValidationWarning(css1099S, "LegalDescription", Resources.LegalDescriptionValidationMessage));
                                missingLegalDescriptionReported = true;
                            }
                        }
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// Validates the specified records.
        /// </summary>
        /// <param name="records">The records.</param>
        internal static void Validate(params Record[] records)
        {
            // Each record's Warnings is replaced by a fresh list, so a record corrected since the
            // last call ends up with no warnings, and an exempt record always gets an empty list.
            foreach (var record in records)
            {
                var warnings = new List<string>();
                if (!record.IsExempt)
                {
                    if (record.SettlementDate == null)
                    {
                        warnings.Add(Resources.SettlementDateValidationMessage);
                    }
                    
                    // Record.Address is read without a null test, so every non-exempt record must
                    // carry one.
                    if (string.IsNullOrEmpty(record.Address.LegalDescription))
                    {
                        warnings.Add(Resources.LegalDescriptionValidationMessage);
                    }

                    // When there is no payee, the name and TIN checks are skipped entirely.
                    if (record.Payee != null)
                    {
                        // An empty name gives the missing-name message; otherwise the IsNameValid
                        // format rule applies only to individuals, so "Smith John" warns for an
                        // individual but not for a corporation.
                        if (string.IsNullOrEmpty(record.Payee.Name))
                        {
                            warnings.Add(Resources.SellerNameValidationMessage);
                        }
                        else if (record.Payee.OrganizationType == OrganizationType.Individual && !IsNameValid(record.Payee.Name))
                        {
                            warnings.Add(Resources.NameFormatValidationMessage);
                        }

                        // A second name is optional unless a second TIN is present; then the same
                        // seller-name message is added, so it can appear twice in one record's
                        // list.
                        if (string.IsNullOrEmpty(record.Payee.Name2))
                        {
                            if (!string.IsNullOrEmpty(record.Payee.TIN2))
                            {
                                warnings.Add(Resources.SellerNameValidationMessage);
                            }
                        }
                        else if (record.Payee.OrganizationType == OrganizationType.Individual && !IsNameValid(record.Payee.Name2))
                        {
                            warnings.Add(Resources.NameFormatValidationMessage);
                        }

                        // Only the first TIN is required; TIN2 matters only through the Name2
                        // check above.
                        if (string.IsNullOrEmpty(record.Payee.TIN))
                        {
                            warnings.Add(Resources.SellerSSNValidationMessage);
                        }
                    }

                    // Foreign addresses need the street line and the foreign text; domestic ones
                    // need street, city, state and zip. Any gap adds one message for the whole
                    // address.
                    if (record.Address.IsForeign)
                    {
                        if (string.IsNullOrEmpty(record.Address.Address) || string.IsNullOrEmpty(record.Address.ForeignAddress))
                        {
                            warnings.Add(Resources.ForeignPropertyValidationMessage);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(record.Address.Address) || string.IsNullOrEmpty(record.Address.City) || string.IsNullOrEmpty(record.Address.State) || string.IsNullOrEmpty(record.Address.Zip))
                        {
                            warnings.Add(Resources.PropertyValidationMessage);
                        }
                    }
                    
                    // Each flag is compared with false, and a single false flag is enough for the
                    // one combined message.
                    if (record.HasCopyBeenGivenToSeller == false || record.IsSolicitationSigned == false)
                    {
                        warnings.Add(Resources.ProvidedSignedValidationMessage);
                    }
                    
                    // A null price is treated like zero: SalePrice null with
                    // PropertyOrServiceReceived false warns, while the same price with property or
                    // services received does not.
                    if ((record.SalePrice == null || record.SalePrice == decimal.Zero) && !record.PropertyOrServiceReceived)
                    {
                        warnings.Add(Resources.ProceedsValidationMessage);
                    }
                }

                record.Warnings = warnings;
            }
        }

        /// <summary>
        /// Determines whether the name of an individual has the format required for electronic filing with the IRS,
        /// that is, a comma followed by a space.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns>True if the name has a comma followed by a space.</returns>
        internal static bool IsNameValid(string name)
        {
            bool valid = false;

            // Null, empty or comma-free names are rejected before any scanning.
            if (!string.IsNullOrEmpty(name) && name.Contains(","))
            {
                // The loop keeps going after a match, but the result only moves from false to
                // true, so any comma directly followed by a space is enough: "Doe, Jane" passes
                // (comma at 3, space at 4), "Doe,Jane" fails, and a trailing "Doe," fails because
                // the bound check stops the read past the end.
                for (int i = 0; i < name.Length; i++)
                {
                    if (name[i] == ',' && i < name.Length - 1 && name[i + 1] == ' ')
                    {
                        valid = true;
                    }
                }
            }

            return valid;
        }
    }
}
