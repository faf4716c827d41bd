/*
 * Holds a postal address, with country and state as CRegionInfo and city, zip code and street as
 * strings, as a data contract. Clone copies the strings shallowly but replaces each non-null
 * CRegionInfo with its own Clone result.
 */
using CalreTec.Localization;
using System;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    [DataContract(Name = "SimpleAddress",
        Namespace =
            "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    public class SimpleAddress
    {
        [DataMember]
        public CRegionInfo Country { get; set; }

        [DataMember]
        public CRegionInfo State { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string ZipCode { get; set; }

        [DataMember]
        public string Street { get; set; }

        public SimpleAddress()
        {
        }

        public SimpleAddress(CRegionInfo country, CRegionInfo state, string city,
            string zipCode, string street)
        {
            Country = country;
            State = state;
            City = city;
            ZipCode = zipCode;
            Street = street;
        }

        public virtual Object Clone()
        {
            // MemberwiseClone first copies every reference, and the following lines replace the
            // two region references in that copy.
            object clone = MemberwiseClone();

            // A null region stays null in the clone; otherwise the copy takes the result of that
            // region's Clone.
            if (Country != null)
                ((SimpleAddress) clone).Country = (CRegionInfo) Country.Clone();


            if (State != null)
                ((SimpleAddress) clone).State = (CRegionInfo) State.Clone();

            return clone;
        }
    }
}
