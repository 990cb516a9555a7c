/*
 * These tests turn search objects into DataFilter values and check the filter name, the parameter
 * names in order, and the parameter values. The record search carries its lambda conditions in a
 * ProceedsTrackingCriteria object as the first parameter. The submission search serializes its
 * profiles to an XML string and expands a single year into a date range.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using GarroTix.ClientModel;
using GarroTix.Select.Client.Profiles;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class SearchFilterTests
    {
        [Fact]
        public void RecordSearchFilterCarriesItsConditionsAndProfileFilters()
        {
            decimal least = 1000m;
            // The captured local least is expected as its value 1000. Because least sits on the
            // left of the comparison, the condition is expected as SalePrice GreaterThan. The
            // SellerName.Contains call yields no entry in the expected condition list.
            Pro1099SearchObject search = new Pro1099SearchObject(r => r.OrderNumber == "ORD-1" && least < r.SalePrice && r.SellerName.Contains("Doe"));
            search.TCCProfileFilter = "AB123";

            DataFilter filter = search.CreateFilter();

            Assert.Equal("Pro1099RecordComplexSearch", filter.Name);
            Assert.Equal(new[] { "criteria", "tcc", "payerTaxID" }, filter.Parameters.Select(p => p.Name));
            ProceedsTrackingCriteria criteria = Assert.IsType<ProceedsTrackingCriteria>(filter.Parameters[0].Value);
            Assert.Equal(new[] { "OrderNumber Equal ORD-1", "SalePrice GreaterThan 1000" }, criteria.Conditions.Select(c => c.Member + " " + c.Comparison + " " + c.Value));
            // payerTaxID is never set on this search object, so its parameter value is null.
            Assert.Equal(new object[] { "AB123", null }, filter.Parameters.Skip(1).Select(p => p.Value));
        }

        [Fact]
        public void SubmissionSearchFilterCarriesProfilesYearAndFlags()
        {
            Guid first = Guid.NewGuid();
            Guid second = Guid.NewGuid();
            // IncludeZeroProceeds is left unset, and the test expects false for it.
            RecordSubmissionSearch search = new RecordSubmissionSearch { Profiles = new IProfileInfo[] { new Profile(first), new Profile(second) }, Year = 2024, CorrectedReturnsOnly = true };

            DataFilter filter = search.CreateFilter();

            Assert.Equal("RecordSubmitSearchFilter", filter.Name);
            Assert.Equal(new[] { "profilesXML", "taxYearFrom", "taxYearThru", "includeZeroProceeds", "correctedReturnsOnly" }, filter.Parameters.Select(p => p.Name));
            // The profiles become one Profile element each, with an ID attribute, in the order
            // they were given.
            XElement profiles = XElement.Parse((string)filter.Parameters[0].Value);
            Assert.Equal(new[] { first.ToString(), second.ToString() }, profiles.Elements("Profile").Select(p => (string)p.Attribute("ID")));
            // Year 2024 becomes the range from January 1 through December 31.
            Assert.Equal(new object[] { new Date(2024, 1, 1), new Date(2024, 12, 31), false, true }, filter.Parameters.Skip(1).Select(p => p.Value));
        }
    }
}
