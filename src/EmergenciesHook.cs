/*
 * Stages an emergency scene. Start queues one EmergenciesEvent per configured entry into the
 * model's event buffer. Update starts the scene once no exercise is running and the held event is
 * an emergency. StartEvent pauses the player, spawns a bed with a patient and schedules the
 * camera, sound and end steps. When an emergencies exercise finishes, the handler either removes
 * the bed or sends a surgeon to wheel it away. _isActive blocks a new scene from the start of one
 * until a safety delay after its exercise ends.
 */
using System;
using Cinemachine;
using ZENTEVO.Model;
using UnityEngine;

public class EmergenciesHook : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _cameraAnimator;
    [SerializeField] private AudioSource _sound;
    [SerializeField] private CinemachineVirtualCamera _camera;

    [SerializeField] private float _soundDelay;
    [SerializeField] private float _cameraDelay;
    [SerializeField] private float _duration;

    [SerializeField] private PatientBrain _emergenciesPatientPrefab;
    [SerializeField] private Bed _bedPrefab;
    [SerializeField] private DoctorBrain _surgeonPrefab;

    [SerializeField] private Transform _surgeonSpawn;
    [SerializeField] private Transform _surgeonIntermediate;
    [SerializeField] private Transform _spawnSlot;

    [SerializeField] private float _safeDelayAfterComplete;
    [SerializeField] private PlayerController _player;

    private global::ZENTEVO.Model.Game _model;
    private bool _isActive;
    private Bed _currentBed;

    private void Start()
    {
        _model = Game.Model;
        // Completion and failure share one handler, which tells them apart by IsFailed.
        _model.ExerciseCompleted += OnExerciseDoneHandler;
        _model.ExerciseFailed += OnExerciseDoneHandler;

        foreach (EmergenciesEventConfig c in Game.GetConfig().emergenciesEvents)
        {
            _model.AddEventToBuffer(new EmergenciesEvent(c.plannedAt));
        }
    }

    private void Update()
    {
        // Starts only when no scene is running, no exercise is active and the event on hold is an
        // emergency.
        if (!_isActive && _model.Exercise == null && _model.EventOnHold != null && _model.EventOnHold is EmergenciesEvent)
        {
            StartEvent();
        }
    }

    private void StartEvent()
    {
        _isActive = true;
        _player.Pause();
        // The bed is parented to the spawn slot without keeping its world position, then placed 2
        // units below the slot's origin in local space.
        _currentBed = Instantiate(_bedPrefab, _spawnSlot, false);
        _currentBed.transform.localPosition = Vector3.down * 2;
        PatientBrain p = Instantiate(_emergenciesPatientPrefab, _currentBed.Slot, Quaternion.identity);
        _currentBed.TakePatient(p);
        p.SetBed(_currentBed);

        // All three delays are timed from this call, so _duration counts from the scene start, not
        // from the camera cut.
        TimerUtil.CreateDelay(_cameraDelay, () =>
        {
            UILetterBox.Show();
            _animator.SetBool("Active", true);
            _cameraAnimator.SetTrigger("Live");
            _camera.Priority = 100;
        });

        TimerUtil.CreateDelay(_soundDelay, () => { _sound.Play(); });

        TimerUtil.CreateDelay(_duration, () =>
        {
            _camera.Priority = 0;
            // Unparenting keeps the bed's current world position but detaches it from the slot.
            _currentBed.transform.parent = null;
            UILetterBox.Hide();
            _player.Resume();
        });

        Game.ConsumeEvent();
    }

    private void OnExerciseDoneHandler(object sender, ExerciseEventArgs e)
    {
        IExercise exercise = e.Exercise;

        // Exercises of any other type are ignored.
        if (exercise is EmergenciesExercise em)
        {
            TimerUtil.CreateDelay(2.5f, () =>
            {
                _animator.SetBool("Active", false);
                
                if (em.IsFailed)
                {
                    Destroy(_currentBed.gameObject);
                }
                else
                {
                    // Surgeon route: spawn, intermediate point, bed front, a 0.5–1.25 s pause, the
                    // bed starts following, back through the intermediate point to spawn, where
                    // bed and surgeon are destroyed.
                    DoctorBrain surgeon = Instantiate(_surgeonPrefab, _surgeonSpawn.position, Quaternion.identity, null);

                    surgeon.Controller.GoTo(_surgeonIntermediate.position).Then(() =>
                    {
                        // Each next GoTo is issued from TimerUtil's LateUpdate queue, not straight
                        // from the previous Then callback.
                        TimerUtil.InLateUpdate(() =>
                        {
                            surgeon.Controller.GoTo(_currentBed.Front).Then(() =>
                            {
                                TimerUtil.CreateDelay(UnityEngine.Random.Range(0.5f, 1.25f), () =>
                                {
                                    _currentBed.Follow(surgeon.transform);
                                    surgeon.Controller.GoTo(_surgeonIntermediate.position).Then(() =>
                                    {
                                        TimerUtil.InLateUpdate(() =>
                                        {
                                            surgeon.Controller.GoTo(_surgeonSpawn.position)
                                                .Then(() =>
                                                {
                                                    Destroy(_currentBed.gameObject);
                                                    Destroy(surgeon.gameObject);
                                                });
                                        });
                                    });
                                });
                            });
                        });
                    });
                }
                
                // This runs as soon as the surgeon walk has been started, not when it ends, so
                // _isActive can clear while the surgeon is still moving.
                TimerUtil.CreateDelay(_safeDelayAfterComplete, () =>
                {
                    _isActive = false;
                });
            });
        }
    }
}
