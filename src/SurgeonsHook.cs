using System;
using System.Linq;
using ZENTEVO.Model;
using UnityEngine;

/// <summary>
/// On each correct SurgeryCommand, finds the bed holding that exercise's patient and runs a surgeon
/// sequence. The surgeon walks from spawn to the bed, lets it follow, passes the entrance nearest
/// this hook and reaches the spawn point. After the configured theatre duration, the patient is set
/// to sleep and the surgeon brings the bed back to its first spot and releases it. A shared counter
/// keeps the theatre sound playing while any operation is running.
/// </summary>
public class SurgeonsHook : MonoBehaviour
{
    [SerializeField] private DoctorBrain _surgeonPrefab;
    [SerializeField] private Transform _spawnPoint;
    [SerializeField] private Transform[] _entrances;
    [SerializeField] private AudioSource _sound;
    
    /// <summary>
    /// Number of surgeons currently in theatre. With two overlapping operations, the sound starts
    /// at 0→1, keeps playing at 2→1 and stops at 1→0.
    /// </summary>
    private int _operationsCount;
    
    private void Awake()
    {
        // The hook is never stored; it stays alive as long as the command event holds on to its
        // handler, and lets go at the first command after this hook is destroyed.
        new HookCommand<SurgeryCommand>(this, command =>
        {
            // Incorrect results start nothing.
            if (!command.Result.IsCorrect)
            {
                return;
            }
            
            // A bed with no patient yields null here, so it matches only when the exercise's
            // patient is null.
            Bed bed = FindObjectsOfType<Bed>()
                .FirstOrDefault(b => b.Patient?.Model == command.Exercise.Patient);

            if (bed != null)
            {
                StartSequence(bed);
            }

        });
    }

    private void StartSequence(Bed bed)
    {
        DoctorBrain surgeon = Instantiate(_surgeonPrefab, _spawnPoint.position, Quaternion.identity, null);
        // Taken before the bed moves, so the return leg ends where the bed first stood.
        Vector3 initialPos = bed.Front;

        surgeon.Controller.GoTo(bed.Front)
            .Then(() =>
            {
                TimerUtil.CreateDelay(UnityEngine.Random.Range(0.5f, 1.25f), () =>
                {
                    bed.Follow(surgeon.transform);

                    // The entrance is chosen by distance to this hook's transform, not to the bed
                    // or surgeon; an empty array makes First throw.
                    Transform entrance = _entrances.OrderBy(e => Vector3.Distance(e.position, transform.position)).First();

                    // Aims at a random point within 1.5 units of the entrance, drawn anew on each
                    // leg.
                    surgeon.Controller.GoTo(entrance.position + (Vector3)UnityEngine.Random.insideUnitCircle * 1.5f)
                        .Then(() =>
                        {
                            // The next GoTo is queued for TimerUtil's LateUpdate instead of being
                            // issued inside this Then callback.
                            TimerUtil.InLateUpdate(() =>
                            {
                                surgeon.Controller.GoTo(_spawnPoint.position)
                                    .Then(() =>
                                    {
                                        if (_operationsCount == 0)
                                        {
                                            _sound.Play();
                                        }
                                        
                                        _operationsCount++;
                                        
                                        // The duration is read from the config when the surgeon
                                        // reaches the spawn point.
                                        TimerUtil.CreateDelay(Game.GetConfig().operationTheatreDuration, () =>
                                        {
                                            _operationsCount--;
                                            if (_operationsCount == 0)
                                            {
                                                _sound.Stop();
                                            }
                                            bed.Patient.Animation.Sleep();
                                            TimerUtil.InLateUpdate(() =>
                                            {
                                                surgeon.Controller.GoTo(entrance.position + (Vector3)UnityEngine.Random.insideUnitCircle * 1.5f)
                                                    .Then(() =>
                                                    {
                                                        TimerUtil.InLateUpdate(() =>
                                                        {
                                                            surgeon.Controller.GoTo(initialPos)
                                                                .Then(() =>
                                                                {
                                                                    TimerUtil.CreateDelay(0.5f, () =>
                                                                    {
                                                                        // The bed is released half a second after the
                                                                        // surgeon is back at its first position, before the
                                                                        // surgeon heads to spawn.
                                                                        bed.Release();
                                                                        TimerUtil.InLateUpdate(() =>
                                                                        {
                                                                            surgeon.Controller
                                                                                .GoTo(_spawnPoint.position);
                                                                        });
                                                                    });
                                                                });
                                                        });
                                                    });
                                            });
                                        });
                                    });
                                
                                
                            });
                        });
                });
            });
    }
}
