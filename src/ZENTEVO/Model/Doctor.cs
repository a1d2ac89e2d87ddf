/*
 * A character with a random gender and name and no extra state.
 */
namespace ZENTEVO.Model
{
    public class Doctor : Character
    {
        public Doctor() : base()
        {
        }
    }
}
