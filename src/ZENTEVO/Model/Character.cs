/*
 * Builds a character with a random gender, a given or generated name that matches that gender, and
 * a random number formatted like a social security number; the skin id is set afterwards through
 * SetSkin.
 */
using RandomNameGeneratorLibrary;
using UnityEngine;

namespace ZENTEVO.Model
{
    public class Character
    {
        public string Firstname { get; }
        public string Lastname { get; }
        public string Fullname => Firstname + " " + Lastname;
        public string SocialSecurityNumber { get; }
        public string Gender { get; }
        public string SkinUid { get; protected set; }

        public Character(string firstname = null, string lastname = null)
        {
            var generator = new PersonNameGenerator();
            var genders = new string[] { "f", "m" };
            // Unity's integer Random.Range excludes the upper bound, so this picks index 0 or 1.
            Gender = genders[Random.Range(0, 2)];
            Firstname = firstname ??
                (Gender == "f" ? generator.GenerateRandomFemaleFirstName() : generator.GenerateRandomMaleFirstName());
            Lastname = lastname ?? generator.GenerateRandomLastName();
            SocialSecurityNumber = GetSocialSecurityNumber();
        }

        public void SetSkin(string uid) => SkinUid = uid;

        private string GetSocialSecurityNumber()
        {
            // Integer ranges exclude the top, so the two groups are 1000–9998 and the digit after
            // the fixed 9 is 1–8.
            return $"756.{Random.Range(1000, 9999)}.{Random.Range(1000, 9999)}.9{Random.Range(1, 9)}";
        }
    }
}
