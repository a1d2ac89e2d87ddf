/*
 * Serializable holder of four integer weights and one threshold, named for exercise completion and
 * failure history.
 */
using System;
using UnityEngine;

namespace ZENTEVO.Meta
{
    [Serializable]
    public struct MetaPickingRules
    {
        public Int32 weightForCompletedExInGame;
        public Int32 weightForFailedExInGame;
        public Int32 weightForCompletedExNotIntGame;
        public Int32 weightForNeverCompletedNorPicked;
        public Int32 noRepickFailedExTreshold;
    }
}
