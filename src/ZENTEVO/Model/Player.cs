/*
 * Player properties return a fixed null or 0 and discard any value assigned.
 */
namespace ZENTEVO.Model
{
    public class Player
    {
        public string Nickname { get => null; set { } }
        public int Highscore { get => 0; set { } }
        public string Avatar { get => null; set { } }
    }
}
