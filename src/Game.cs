/*
 * Runs the game scene through one controller. Awake stores the static instance, picks the tutorial
 * or normal config, loads saved progress and builds the model from config, highscore and picked
 * meta. Start then wires the spawner and model events and starts the model. Static methods forward
 * player actions to that instance's model, which advances every frame by the frame's delta time.
 * Completed exercises and the final score are written to persistence as they happen.
 */
using System;
using ZENTEVO.Model;
using Cinemachine;
using MoreMountains.Feedbacks;
using UnityEngine;

public class Game : MonoBehaviour
{
    [SerializeField]
    protected Config _config;
    [SerializeField]
    protected Config _tutorialConfig;
    [SerializeField]
    private Spawner _spawner;
    [SerializeField]
    private PlayerController _player;
    [SerializeField]
    private MetaProvider _metaProvider;
    [SerializeField]
    private CinemachineVirtualCamera _introCamera;
    protected CommandHandler _commandHandler;
    protected ZENTEVO.Model.Game _model;
    protected static Game _instance;
    protected PersistenceService _persistenceService;
    /// <summary>
    /// Read once in Awake and reset there, so only the next loaded game runs the tutorial.
    /// </summary>
    public static bool StartTutorial;

    /// <summary>
    /// Throws until some Game's Awake has set _instance.
    /// </summary>
    public static ZENTEVO.Model.Game Model => _instance._model;

    private void Awake()
    {
        _instance = this;
        _commandHandler = FindObjectOfType<CommandHandler>();
        _commandHandler.CommandExecuted += OnCommandExecutedHandler;
        _persistenceService = new PersistenceService();
        _persistenceService.Load();
        if(StartTutorial)
        {
            _config = _tutorialConfig;
            StartTutorial = false;
            _persistenceService.RecordTutorial();
        }
        // Runs last because the model needs the chosen config and the loaded persistence data.
        CreateModel();
    }

    private void Start()
    {
        _spawner.Initialize(_config.spawnRate, _config.patientsAtStart);
        _spawner.Spawned += OnCharacterSpawnedEventHandler;
        _model.ExerciseCompleted += OnExerciseCompletedHandler;
        _model.Ended += OnGameEndedHandler;
        _model.Start();
        // After introCameraDuration seconds the intro camera's priority drops to 0, so a
        // higher-priority Cinemachine camera takes over.
        TimerUtil.CreateDelay(_config.introCameraDuration, () => 
        {
            _introCamera.Priority = 0;
        });
    }

    private void OnDestroy()
    {
        // Any of these sources may already be gone or never set when the object is torn down,
        // hence the null checks.
        if (_spawner != null)
        {
            _spawner.Spawned -= OnCharacterSpawnedEventHandler;
        }
        if (_commandHandler != null)
        {
            _commandHandler.CommandExecuted -= OnCommandExecutedHandler;
        }
        if(_model != null)
        {
            _model.ExerciseCompleted -= OnExerciseCompletedHandler;
            _model.Ended -= OnGameEndedHandler;
        }
    }

    private void CreateModel()
    {
        _model = new ZENTEVO.Model.Game(
            _config.duration,
            _persistenceService.Highscore,
            _metaProvider.GetMeta(_persistenceService.CompletedExercises, _config.pickingRules, _config.tutorial)
        );
    }

    void Update()
    {
        _model.Update(Time.deltaTime);
    }

    public static void StartExercise(Patient patient)
    {
        _instance._model.StartExercise(patient);
    }

    public static void HoldExercise(Patient patient)
    {
        _instance._model.HoldExercise(patient);
    }

    public static void StartExerciseOnHold()
    {
        // Restarts whichever patient the model parked through HoldExercise.
        _instance._model.StartExercise(_instance._model.ExerciseOnHold);
    }

    public static void FailExercise()
    {
        _instance._model.FailExercise();
    }

    public static void StopExercise()
    {
        _instance._model.StopExercise();
    }

    public static void ConsumeEvent()
    {
        _instance._model.ConsumeEvent();
    }

    public static Config GetConfig()
    {
        return _instance._config;
    }

    private void OnExerciseCompletedHandler(object sender, ExerciseEventArgs e)
    {
        var word = e.Exercise.Word;
        // Only when AddWord returns true is the word added to the model and announced.
        if(word != null && _persistenceService.AddWord(word.Id))
        {
            _model.AddNewWord(word);
            UIWordNotification.Show(word);
        }
        // The exercise id is recorded whether or not it carried a word, and everything is saved at
        // once.
        _persistenceService.AddExercise(e.Exercise.Id);
        _persistenceService.Save();
    }

    private void OnCharacterSpawnedEventHandler(object sender, SpawnedEventArgs e)
    {
        _model.AddCharacter(e.Character);
    }

    private void OnGameEndedHandler(object sender, EventArgs e)
    {
        _persistenceService.SaveNewScore(_model.Score);
        // Raises a MoreMountains time-scale event with a scale of 0 before ending the player's
        // animation.
        MMTimeScaleEvent.Trigger(MMTimeScaleMethods.For, 0f, 0f, false, 0f, true);
        _player.End();
    }

    private void OnCommandExecutedHandler(object sender, CommandExecutedEventArgs e)
    {
        // Leaving an exercise also closes the player's open interaction.
        if(e.Command is ExitExerciseCommand)
        {
            _player.GetComponent<Interactor>().CloseInteraction();
        }
    }
}
