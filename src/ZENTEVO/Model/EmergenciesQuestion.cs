/*
 * Multiple-choice question whose options, the wrong ones plus the correct one, are ordered once by
 * Shuffle at construction; an answer counts as right when the picked option's first string equals
 * the correct option's.
 */
using System.Linq;

namespace ZENTEVO.Model
{
    public class EmergenciesQuestion
    {
        public string[] Correct { get; }
        public string[][] Wrong { get; }
        public string[][] AllOptions { get; }

        public EmergenciesQuestion(string[] correct, string[][] wrong)
        {
            Correct = correct;
            Wrong = wrong;
            AllOptions = Wrong.Concat(new string[][] { Correct }).ToList().Shuffle().ToArray();
        }

        public bool Solve(int optionIndex)
        {
            return AllOptions[optionIndex][0] == Correct[0];
        }
    }
}
