/*
 * ScriptableObject base for exercise assets. It stores an id, an enabled flag, a tutorial flag and
 * a difficulty, and exposes them through read-only properties. Three of these properties satisfy
 * IMetaExercise.
 */
namespace ZENTEVO.Meta
{
    using UnityEngine;
    
    public class AbstractMetaExercise : ScriptableObject, IMetaExercise
    {
        [ReadOnly]
        public string _id;
        public bool _isEnabled;
        public bool _tutorial;
        
        public MetaDifficulty _difficulty;

        public string Id { get { return _id; } }
        public bool IsEnabled { get { return _isEnabled; } }
        public bool Tutorial { get { return _tutorial; } }
        public MetaDifficulty Difficulty { get { return _difficulty; } }
    }
}
