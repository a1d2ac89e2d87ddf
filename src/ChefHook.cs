/*
 * Sends the chef to a recovering patient's bed after a correct recovery answer, then brings the
 * chef back. Awake hooks RecoveryCommand, and the callback finds the bed whose patient matches the
 * exercise. It then stores the exercise and starts a walk-wait-return sequence whose nested
 * callbacks flush the score, release the patient and restore the chef's interaction.
 */
using System.Linq;
using ZENTEVO.Model;
using UnityEngine;

public class ChefHook : MonoBehaviour
{
    [SerializeField]
    private ChefBrain _chefBrain;
    private Vector3 _spawnPoint;
    private IExercise _exercise;

    private void Awake()
    {
        // Captured once, so the chef always returns to where it stood at Awake.
        _spawnPoint = _chefBrain.transform.position;
        new HookCommand<RecoveryCommand>(this, command =>
        {
            if(!command.Result.IsCorrect)
            {
                return;
            }
            // Empty beds yield null through ?. and never match; with no match nothing happens and
            // no score is flushed.
            var bed = FindObjectsOfType<Bed>()
                .FirstOrDefault(b => b.Patient?.Model == command.Exercise.Patient);
            if(bed != null)
            {
                _exercise = command.Exercise;
                StartSequence(bed);
            }
        });
    }

    private void StartSequence(Bed bed)
    {
        _chefBrain.DisableInteraction();
        _chefBrain.EnablePlate();
        _chefBrain.Controller.GoTo(bed.Front)
        .Then(() => 
        {
            TimerUtil.CreateDelay(UnityEngine.Random.Range(.5f, 1.25f), () => 
            {
                Game.Model.FlushScore(_exercise);
                bed.Patient.HandleChef();
                _chefBrain.DisablePlate();
                _chefBrain.Controller.GoTo(_spawnPoint)
                .Then(() => 
                {
                    _chefBrain.EnableInteraction();
                });
            }
            );
        });
    }
}
