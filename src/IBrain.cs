/*
 * Interface for anything that exposes a Character model through Model.
 */
using Pathfinding;
using UnityEngine;
using ZENTEVO.Model;

public interface IBrain
{
    Character Model { get; }
}
