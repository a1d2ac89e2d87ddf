/*
 * Asset for one recovery food item. GetModel builds a RecoveryFoodItem from the id, the tag array
 * and the sprite, so matching by id or tag uses these stored values.
 */
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;
    
    [CreateAssetMenu(fileName = "Recovery food item",
                     menuName = "Panik Im Spital/Meta/Recovery food item",
                     order = 4)]
    public class MetaRecoveryFoodItem : ScriptableObject
    {
        public const char ItemSeparator = ',';

        public string _id;
        public string[] _tags;
        public Sprite _sprite;

        public string Id { get { return _id; } }
        public Sprite Sprite { get { return _sprite; } }

        public RecoveryFoodItem GetModel()
        {
            return new RecoveryFoodItem(_id, _tags, _sprite);
        }
    }
}
