// Stand-in for RandomNameGeneratorLibrary (not served): hands on to Bogus' Name data set.
using Bogus.DataSets;

namespace RandomNameGeneratorLibrary
{
    public class PersonNameGenerator
    {
        private readonly Name _names = new Name("de");

        public string GenerateRandomFemaleFirstName() => _names.FirstName(Bogus.DataSets.Name.Gender.Female);
        public string GenerateRandomMaleFirstName() => _names.FirstName(Bogus.DataSets.Name.Gender.Male);
        public string GenerateRandomLastName() => _names.LastName();
    }
}
