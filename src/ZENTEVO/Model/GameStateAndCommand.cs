/*
 * Command contract run against a Game, plus the states Progress and Ended.
 */
using Pathfinding;
using UnityEngine;

namespace ZENTEVO.Model
{
    public interface IGameCommand
    {
        void Execute(Game game);
    }
    
    public enum GameState
    {
        Progress,
        Ended
    }
}
