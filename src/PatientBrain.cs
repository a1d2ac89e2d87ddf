/*
 * Drives one patient character from its Patient model. Step changes go through HandleStep, which
 * cancels any idle wait and sends the patient to admission, surgery, a bed, the chef or the exit.
 * While it moves it sits in Transition, a state that blocks interaction. Reaching a target or
 * finishing an idle wait runs StartNextAction, which loops idle animations and wandering until the
 * state changes. Player interaction pauses the patient and starts, holds, fails or stops its
 * exercise through Game's static methods, and mood changes play matching animations.
 */
using System;
using System.Linq;
using ZENTEVO.Model;
using Pathfinding;
using TMPro;
using UnityEngine;

public class PatientBrain : AbstractBrain
{
    [SerializeField]
    private Interactable _interactable;
    [SerializeField]
    private float _minIdleTime;
    [SerializeField]
    private float _maxIdleTime;
    [SerializeField]
    private TextMeshPro _state;
    [SerializeField]
    private bool _setDefaults;
    [SerializeField]
    private PatientType _defaultType;
    [SerializeField]
    private PatientState _defaultState;
    private Patient _patientModel;
    /// <summary>
    /// Pending idle wait; while it is set, reaching a target does not start another action, and
    /// HandleStep cancels it.
    /// </summary>
    private Delay _idleDelay;
    /// <summary>
    /// The bed this patient reserved or lies in; null while it has none.
    /// </summary>
    private Bed _bed;
    public Patient PatientModel => _patientModel;
    public CharacterAnimation Animation => _animation;

    /// <summary>
    /// True for a patient in Surgery still without a bed, who gets a waiting message instead of an
    /// exercise.
    /// </summary>
    private bool IsWaitingForABed 
        => PatientModel.State == PatientState.Surgery && _bed == null;

    protected override void Awake()
    {
        base.Awake();
        // Relies on _model being the Patient that CreateModel builds; any other type leaves this
        // null and the next line throws.
        _patientModel = _model as Patient;
        _patientModel.StepChanged += OnStepChangedHandler;
        _patientModel.MoodChanged += OnMoodChangedHandler;
    }

    protected override void Start()
    {
        base.Start();
        // Static patients skip the step flow entirely and just stand still looking angry.
        if (_patientModel.Type != PatientType.Static)
        {
            HandleStep(_patientModel.Step);
        }
        else
        {
            _animation.DisableWalk();
            _animation.Angry(true);
        }

        var interactableStates = new PatientState[] {
            PatientState.Admission,
            PatientState.Surgery,
            PatientState.Recovery,
            PatientState.Emergencies
        };
        // Transition, Cured and every other unlisted state block interaction.
        _interactable.AddConstraint(() => interactableStates.Contains(_patientModel.State));
    }

    protected virtual void OnDestroy()
    {
        _patientModel.MoodChanged -= OnMoodChangedHandler;
    }

    private void Update()
    {
        _state.text = $"{_patientModel.State} - {_patientModel.Type}";
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _interactable.InteractionGained += OnInteractionGainedHandler;
        _interactable.InteractionLost += OnInteractionLostHandler;
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        if (_interactable != null)
        {
            _interactable.InteractionGained -= OnInteractionGainedHandler;
            _interactable.InteractionLost -= OnInteractionLostHandler;
        }
        if(_patientModel != null)
        {
            _patientModel.StepChanged -= OnStepChangedHandler;
        }
    }

    public void SetBed(Bed bed)
    {
        _bed = bed;
    }

    protected override Character CreateModel()
    {
        // Without _setDefaults every patient starts as a regular Patient in Admission.
        var model = new Patient(_setDefaults ? _defaultType : PatientType.Patient, _setDefaults ? _defaultState : PatientState.Admission);
        gameObject.name = model.Fullname;
        return model;
    }

    protected override void OnTargetHasBeenReachedHandler(object sender, EventArgs e)
    {
        if(_idleDelay != null)
        {
            return;
        }
        StartNextAction();
    }

    private void StartNextAction()
    {
        // No new action while moving between places, cured or in Poussiere, and visitors parked in
        // Surgery stay put.
        if (new PatientState[] { PatientState.Transition, PatientState.Cured, PatientState.Poussiere }.Contains(_patientModel.State))
        {
            return;
        }
        if (_patientModel.State == PatientState.Surgery && _patientModel.Type == PatientType.Visitor)
        {
            return;
        }
        TimerUtil.CreateDelay(1f, () => 
        {
            // Range(0, 2) on ints returns 0 or 1, so a bedded surgery patient plays Ill half the
            // time and Help otherwise.
            if (_patientModel.State == PatientState.Surgery && _bed != null && UnityEngine.Random.Range(0, 2) > 0)
            {
                _animation.Ill(false);
            }
            else 
            {
                _animation.Help(false);
            }
        });
        var duration = UnityEngine.Random.Range(_minIdleTime, _maxIdleTime);
        _idleDelay = TimerUtil.CreateDelay(duration, () =>
        {
            // Cleared before the branch runs, so a StartNextAction called below keeps the new delay
            // it builds.
            _idleDelay = null;
            // A bedless surgery patient retries for a bed, an admission patient walks to a new
            // point, and any other state simply idles again.
            if (_patientModel.State == PatientState.Surgery && _bed == null)
            {
                GoToSurgery();
            }
            else if(_patientModel.State == PatientState.Admission)
            {
                Wander(GetWanderZone());
            }
            else
            {
                StartNextAction();
            }
        });
    }

    private Map.Zone GetWanderZone()
    {
        return _patientModel.State switch
        {
            PatientState.Admission => Map.Zone.Admission,
            PatientState.Surgery => Map.Zone.Surgery,
            _ => Map.Zone.Admission,
        };
    }

    private void GoToAdmission()
    {
        // Transition while walking keeps the patient non-interactive; Admission is set only on
        // arrival.
        _patientModel.SetState(PatientState.Transition);
        _controller.GoTo((Vector2)Map.GetRandomPoint(Map.Zone.Admission))
            .Then(() => _patientModel.SetState(PatientState.Admission));
    }

    private void GoToSurgery()
    {
        // A patient already in Surgery keeps that state, so while it waits it stays interactable
        // and counts as waiting for a bed.
        if(_patientModel.State != PatientState.Surgery)
        {
            _patientModel.SetState(PatientState.Transition);
        }
        if (!FindABed())
        {
            // No free bed: walk to a surgery point, and StartNextAction later retries through its
            // idle wait.
            _controller.GoTo((Vector2)Map.GetRandomPoint(Map.Zone.Surgery))
                .Then(() => _patientModel.SetState(PatientState.Surgery));
        }
    }

    private void Visit()
    {
        // An always-false constraint makes visitors never interactable.
        _interactable.ClearConstraints();
        _interactable.AddConstraint(() => false);
        // Surgery state plus Visitor type makes StartNextAction return at once, so the visitor
        // just stands at its spot.
        _patientModel.SetState(PatientState.Surgery);
        var bed = Map.GetRandomOccupiedBed();
        if(bed != null)
        {
            _controller.GoTo((Vector2)bed.RandomEntrance + UnityEngine.Random.insideUnitCircle);
        }
        else
        {
            _controller.GoTo((Vector2)Map.GetRandomPoint(Map.Zone.Kitchen));   
        }
        // The visitor leaves through the model after a random 45 to 90 seconds.
        TimerUtil.CreateDelay(UnityEngine.Random.Range(45f, 90f), () => 
        {
            _patientModel.Leave();
        });
    }

    /// <summary>
    /// Returns true when a bed is already held or one was just reserved, false only when no free
    /// bed was found.
    /// </summary>
    private bool FindABed()
    {
        if (_bed == null)
        {
            _bed = Map.GetFreeBed();
            if (_bed != null)
            {
                _patientModel.SetState(PatientState.Transition);
                // Reserved before the walk; the patient only takes the bed on arrival, after
                // teleporting into its slot.
                _bed.Reserve();
                _controller.GoTo((Vector2)_bed.RandomEntrance)
                    .Then(() => 
                    {
                        _controller.Teleport(_bed.Slot);
                        _animation.DisableWalk();
                        _patientModel.SetState(PatientState.Surgery);
                        _bed.TakePatient(this);
                    });
                return true;
            }
        }
        else 
        {
            return true;
        }
        return false;
    }

    private void Recover()
    {
        // No bed yet, as for a patient spawned straight into recovery: take a free one and
        // teleport into it at once; with none free the patient stays as it is.
        if (_bed == null)
        {
            var bed = Map.GetFreeBed();
            if (bed != null)
            {
                bed.Reserve();
                bed.TakePatient(this);
                _bed = bed;
                _controller.Teleport(bed.Slot)
                    .Then(() => 
                    {
                        _patientModel.SetState(PatientState.Recovery);
                        StartNextAction();
                    });
                return;
            }
        }
        else
        {
            // Already bedded from surgery: sleep in Transition for recoveryTime seconds, then wake
            // up and become interactable in Recovery.
            _patientModel.SetState(PatientState.Transition);
            TimerUtil.CreateDelay(Game.GetConfig().recoveryTime, () => 
            {
                _animation.WakeUp();
                _patientModel.SetState(PatientState.Recovery);
               StartNextAction();
            });
        }
    }

    private void WaitForChef()
    {
        // Transition blocks interaction until the chef, through HandleChef, sends the patient
        // away.
        _patientModel.SetState(PatientState.Transition);      
    }

    public void HandleChef()
    {
        // Called by the chef; after 2 to 3 seconds the model's Leave runs, not this class's
        // private Leave.
        TimerUtil.CreateDelay(UnityEngine.Random.Range(2f, 3f), () =>
            {
                _patientModel.Leave();
            });
    }

    private void Leave()
    {
        _patientModel.SetState(PatientState.Transition);
        TimerUtil.CreateDelay(2f, () => 
        {
            _controller.Teleport(_bed?.RandomEntrance ?? transform.position)
                .Then(() => 
                {
                    if(_bed != null)
                    {
                        // Frees the bed and detaches the patient from any parent before it walks
                        // to the exit, where the object is destroyed.
                        _bed.ReleasePatient();
                        _bed = null;
                    }
                    transform.SetParent(null);
                    _animation.EnableWalk();
                    TimerUtil.InLateUpdate(() => 
                    {
                        _controller.GoTo((Vector2)Map.GetExit())
                        .Then(() => Destroy(gameObject));
                    });
                });
        });
    }

    private void Wander(Map.Zone zone)
    {
        _controller.GoTo((Vector2)Map.GetRandomPoint(zone));
    }

    private void HandleStep(int step)
    {
        // Cancels the pending idle wait so it cannot fire into the new step.
        TimerUtil.RemoveDelay(_idleDelay, false);
        _idleDelay = null;
        switch (step)
        {
            // LeaveStep means leaving early. Steps 5 and anything not listed are ignored.
            case Patient.LeaveStep:
                Leave();
                break;
            case 1:
                GoToAdmission();
                break;
            case 2:
                switch (_patientModel.Type)
                {
                    case PatientType.Impostor:
                        Leave();
                        break;
                    case PatientType.Visitor:
                        Visit();
                        break;
                    case PatientType.Patient:
                        GoToSurgery();
                        break;
                }
                break;
            case 3:
                Recover();
                break;
            case 4:
                WaitForChef();
                break;
            case 6:
                _patientModel.SetState(PatientState.Transition);
                break;
            default:
                break;
        }
    }

    private void OnInteractionGainedHandler(object sender, EventArgs e)
    {
        // Both movement and the idle timer freeze while the player is interacting.
        _controller.Pause();
        _idleDelay?.Pause();
        
        if (_patientModel.State == PatientState.Recovery)
        {
            // In Recovery the exercise is held instead of started, and the recovery panel shows
            // the patient.
            Game.HoldExercise(_patientModel);
            UIDialogue.Show(_patientModel, (_patientModel.Exercise as RecoveryExercise).Text, false);
            GameObject.FindObjectOfType<UIMain>().UIRecovery.EnablePatient();
        }
        else if (!IsWaitingForABed)
        {
            Game.StartExercise(_patientModel);
        }
        else 
        {
            // A bedless surgery patient only gets a fixed waiting message.
            UIDialogue.Show(_patientModel, "J'attends qu'un lit se libère pour qu'on s'occupe de moi!", true);
        }
    }

    private void OnInteractionLostHandler(object sender, EventArgs e)
    {
        _idleDelay?.Resume();
        // Movement resumes only for a waiting surgery patient or one in Admission.
        if (IsWaitingForABed)
        {
            _controller.Resume();
            UIDialogue.Hide();
        }
        if (_patientModel.State == PatientState.Admission)
        {
            _controller.Resume();
        }
        else if (_patientModel.State == PatientState.Recovery)
        {
            UIDialogue.Hide();
            GameObject.FindObjectOfType<UIMain>().UIRecovery.Disable();
        }
        else if(_patientModel.State == PatientState.Emergencies && !_patientModel.Exercise.IsCompleted)
        {
            // Walking away from an unfinished emergency counts as a failure.
            Game.FailExercise();
        }
        // Reached in every branch, so the current exercise is stopped whenever the interaction
        // ends.
        Game.StopExercise();
    }

    protected virtual void OnMoodChangedHandler(object sender, MoodChangedEventArgs e)
    {
        switch (e.Mood)
        {
            case Patient.Mood.Happy:
                _animation.Happy(false);
                // Last throws on an empty sequence, so Happy expects at least one exercise in the
                // list.
                _animation.ShowScore(_patientModel.Exercises.Last().Result.Score);
                break;
            case Patient.Mood.Angry:
                _animation.Angry(false);
                break;
            case Patient.Mood.Failed:
                _animation.Angry(true);
                _animation.Failed();
                break;
        }
    }

    private void OnStepChangedHandler(object sender, StepChangedEventArgs e)
    {
        HandleStep(e.Step);
    }
}
