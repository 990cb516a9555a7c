/*
 * Builds the named data filter for a submission search from a set of profiles, a tax year and two
 * flags. CreateFilter serializes the profiles into an XML string and turns the single year into a
 * date range for the filter parameters.
 */
using GarroTix.ClientModel;
using GarroTix.Select.Client.Profiles;
using System.Collections.Generic;
using System.Xml.Linq;

namespace GarroTix.ProceedsTracking.Client
{
    public class RecordSubmissionSearch : SearchObject
    {
        public IProfileInfo[] Profiles
        {
            get;
            set;
        }

        public int Year
        {
            get;
            set;
        }

        public bool IncludeZeroProceeds
        {
            get;
            set;
        }

        public bool CorrectedReturnsOnly
        {
            get;
            set;
        }

        internal override DataFilter CreateFilter()
        { 
            DataFilter f = new DataFilter("RecordSubmitSearchFilter");
            string profiles = MakeProfilesXML();
            f.Parameters.Add(new DataFilter.DataFilterParameter("profilesXML", profiles));
            // The year becomes an inclusive range: a Year of Y gives January 1 of Y as the start
            // and December 31 of Y as the end.
            f.Parameters.Add(new DataFilter.DataFilterParameter("taxYearFrom", new Date(Year,1,1)));
            f.Parameters.Add(new DataFilter.DataFilterParameter("taxYearThru", new Date(Year,12,31)));
            f.Parameters.Add(new DataFilter.DataFilterParameter("includeZeroProceeds", IncludeZeroProceeds));
            f.Parameters.Add(new DataFilter.DataFilterParameter("correctedReturnsOnly", CorrectedReturnsOnly));

            return f;
        }

        private string MakeProfilesXML()
        {
            List<XElement> inner = new List<XElement>();
            // Profiles must be set before CreateFilter runs, because the loop enumerates it
            // directly. An empty array yields an empty Profiles element, and two profiles yield a
            // Profiles element with two Profile children, each holding an ID attribute.
            foreach (var profile in Profiles)
            {
                inner.Add(new XElement("Profile", new XAttribute("ID", profile.ID)));
            }

            var xml = new XElement("Profiles", inner);
            return xml.ToString();
        }
    }
}
