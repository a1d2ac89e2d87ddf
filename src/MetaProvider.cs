/*
 * Loads every exercise definition from Resources and wraps them in one Meta, together with the
 * completed exercises, picking rules and tutorial flag. The four kinds are concatenated in the
 * order admission, surgery, recovery, emergencies, and assets are reloaded on each call.
 */
using System.Collections.Generic;
using System.Linq;
using ZENTEVO.Meta;
using ZENTEVO.Model;
using UnityEngine;

public class MetaProvider : MonoBehaviour
{
    public Meta GetMeta(IList<string> completedExercises, MetaPickingRules pickingRules, bool tutorial)
    {
        IMetaExercise[] admissionExercises = Resources.LoadAll<MetaAdmission>("Meta/Admission");
        IMetaExercise[] surgeryExercises = Resources.LoadAll<MetaSurgery>("Meta/Surgery");
        IMetaExercise[] recoveryExercises = Resources.LoadAll<MetaRecovery>("Meta/Recovery");
        IMetaExercise[] emergenciesExercises = Resources.LoadAll<MetaEmergencies>("Meta/Emergencies");
        // Same folder as the recovery exercises; LoadAll by type keeps only the food item assets.
        var recoveryFoodItems = Resources.LoadAll<MetaRecoveryFoodItem>("Meta/Recovery");
        
        return new Meta(completedExercises, 
            admissionExercises.Concat(surgeryExercises).Concat(recoveryExercises).Concat(emergenciesExercises).ToArray(), 
            pickingRules,
            recoveryFoodItems,
            tutorial);
    }
}
