using System.Linq;
using Cinemachine;
using MoreMountains.Feedbacks;
using Pathfinding;
using Spine.Unity;
using SpriteShadersUltimate;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using ZENTEVO.Model;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The Game scene (build index 1): the hospital's rooms, beds, characters and hooks, and the UI
    /// with its exercise views. Rooms: exit (x -5..-3), hall (0..6), surgery ward (10..20, beds
    /// above at y 4.5), operating theatre (24..27), kitchen (0..6, y 8..9, door at y 6.5).
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            Obj("TimerUtil").Add<TimerUtil>();
            Obj("CommandHandler").Add<CommandHandler>();
            Obj("Main").Add<Main>();
            var metaProvider = Obj("MetaProvider").Add<MetaProvider>();
            Obj("SkinColors").Add<SkinColors>(("_colors", MenuScene.SkinColors));
            var music = Sound("Music", null);
            music.loop = music.playOnAwake = true;
            Obj("Audio").Add<Audio>(("_music", music), ("_end", Jingle()));
            Obj("ButtonSound").Add<ButtonSound>().gameObject.Add<AudioSource>(("clip", new AudioClip { name = "click" }));

            var entrance = Obj("Entrance").At(-4, 1).transform;
            Map(entrance);
            for (int i = 0; i < 3; i++) Bed(Obj("Bed " + (i + 1)).At(11 + 4 * i, 4.5f));
            Door();
            var wind = new Material { name = "Wind" };
            foreach (var (x, y) in new[] { (-2f, 4f), (9f, 7f) })
            {
                var plant = Obj("Plant", null).At(x, y);
                plant.Add<SpriteRenderer>().sharedMaterial = wind;
                plant.Add<WindParallax>();
                plant.Add<ShaderInstancer>();
            }

            var spawner = Obj("Spawner").At(-4, 1).Add<Spawner>(("_prefab", PatientPrefab(false)));
            var vcam = Camera("PlayerCamera", 10);
            var introCamera = Camera("IntroCamera", 20);
            var playerCamera = Obj("PlayerCameraRig").Add<UIPlayerCamera>(("_vcam", vcam), ("_zoomedIn", 4f), ("_normalZoom", 6f));

            var player = Player();
            var chef = Character<ChefBrain>(Obj("Chef").At(3, 10), CharacterSkin.SkinPreset.Chef, 3f);
            var plate = Obj("ChefPlate", chef.transform).At(0.6f, 0.5f);
            WorldText("PlateLabel", plate.transform).text = "Assiette";
            Set(chef, ("_plate", plate), ("_instructionsKey", "ChefInstructions"));
            Obj("ChefHook").Add<ChefHook>(("_chefBrain", chef));
            var doctor = Character<DoctorBrain>(Obj("Doctor").At(12, 1), CharacterSkin.SkinPreset.Doctor, 3.5f);
            Set(doctor, ("_minIdleTime", 2f), ("_maxIdleTime", 4f));
            var surgeon = SurgeonPrefab();
            Obj("OperatingTheatre").At(25, 2).Add<SurgeonsHook>(("_surgeonPrefab", surgeon), ("_spawnPoint", Obj("SurgeonSpawn").At(26, 2).transform),
                ("_entrances", new[] { Obj("TheatreEntrance").At(23, 2).transform }), ("_sound", Sound("TheatreSound", null)));
            Nurse();
            Emergencies(player, surgeon);

            Obj("Game").Add<Game>(("_config", Config("Game")), ("_tutorialConfig", Config("Tutorial")), ("_spawner", spawner),
                ("_player", player), ("_metaProvider", metaProvider), ("_introCamera", introCamera));
            Ui(playerCamera);
        }

        private static AudioSource Jingle()
        {
            var jingle = Sound("EndJingle", null);
            jingle.clip.length = 5f;
            return jingle;
        }

        private static Config Config(string name) => Resources.LoadAll<Config>("Configs").First(c => c.name == name);

        private static void Map(Transform entrance)
        {
            var rooms = Obj("Rooms").Add<Tilemap>();
            void Room(string name, int x0, int x1, int y0, int y1)
            {
                var tile = ScriptableObject.CreateInstance<Tile>();
                tile.name = name;
                for (int x = x0; x <= x1; x++)
                    for (int y = y0; y <= y1; y++) rooms.SetTile(new Vector3Int(x, y, 0), tile);
            }
            Room("exit", -5, -3, 0, 2);
            Room("hall", 0, 6, 0, 4);
            Room("surgery", 10, 20, 0, 2);
            Room("operating-theatre", 24, 27, 0, 4);
            Room("kitchen", 0, 6, 8, 9);
            Obj("Map").Add<Map>(("_roomsMap", rooms), ("_spawnPoint", entrance));
        }

        private static Bed Bed(GameObject bed)
        {
            var label = WorldText("Label", bed.transform);
            Obj("Collider", bed.transform).Add<Collider2D>();
            var rolling = Sound("BedRolling", bed.transform);
            rolling.loop = true;
            return bed.Add<Bed>(("_entrances", new[] { Obj("Entrance", bed.transform).At(-1.2f, -1f).transform }),
                ("_slot", Obj("Slot", bed.transform).At(0, 0.3f).transform), ("_front", Obj("Front", bed.transform).At(0, -1.5f).transform),
                ("_sound", rolling), ("_state", label));
        }

        private static void Door()
        {
            var door = Obj("KitchenDoor").At(3, 6.5f);
            door.Add<Door>(("_left", Obj("Left", door.transform).At(-0.5f, 0).transform), ("_right", Obj("Right", door.transform).At(0.5f, 0).transform),
                ("_openingOffset", 1f), ("_openingSpeed", 5f), ("_detectionRadius", 1.2f),
                ("_openSound", Sound("DoorOpen", door.transform)), ("_closeSound", Sound("DoorClose", door.transform)));
        }

        private static CinemachineVirtualCamera Camera(string name, int priority)
        {
            var go = Obj(name);
            go.Add<CinemachineFramingTransposer>();
            return go.Add<CinemachineVirtualCamera>(("Priority", priority), ("m_Lens", new LensSettings { OrthographicSize = 6f }));
        }

        /// <summary>A character's body: skeleton, skin, animator, path, controller, animation and sounds.</summary>
        private static T Character<T>(GameObject go, CharacterSkin.SkinPreset preset, float speed) where T : AbstractBrain
        {
            var animator = go.Add<Animator>();
            Obj("Skeleton", go.transform).Add<SkeletonAnimation>();
            var skin = go.Add<CharacterSkin>(("_preset", preset), ("_animator", animator));
            var path = go.Add<AICharacterPath>(("maxSpeed", speed));
            go.Add<AIController>(("_aiPath", path), ("_skin", skin));
            var interactable = Interactable(go);
            var score = WorldText("Score", go.transform);
            score.gameObject.Add<ForceGlobalScale>();
            var sounds = go.Add<CharacterSounds>(("_interactable", interactable), ("_interactionSound", Sound("FocusSound", go.transform)),
                ("_scoreSound", Sound("ScoreSound", go.transform)), ("_failSound", Sound("FailSound", go.transform)));
            var footsteps = Sound("Footsteps", go.transform);
            footsteps.loop = true;
            Set(sounds, ("_footsteps", footsteps));
            go.Add<CharacterAnimation>(("_animator", animator), ("_score", score),
                ("_helpParticleSystem", Obj("HelpParticles", go.transform).Add<ParticleSystem>()),
                ("_sleepParticleSystem", Obj("SleepParticles", go.transform).Add<ParticleSystem>()),
                ("_scoreFeedback", Feedbacks("ScoreFeedback", go.transform)), ("_failedFeedback", Feedbacks("FailedFeedback", go.transform)));
            return go.Add<T>(("_interactable", interactable));
        }

        private static Interactable Interactable(GameObject go)
        {
            var indicator = WorldText("Indicator", go.transform);
            indicator.text = "[E]";
            return go.Add<Interactable>(("_indicator", indicator.gameObject));
        }

        private static PatientBrain PatientPrefab(bool emergency)
        {
            var brain = Character<PatientBrain>(Engine.CreatePrefab(emergency ? "EmergencyPatient" : "Patient"), CharacterSkin.SkinPreset.None, 2.5f);
            var state = WorldText("State", brain.transform);
            state.gameObject.Add<ForceGlobalScale>();
            Set(brain, ("_minIdleTime", 4f), ("_maxIdleTime", 8f), ("_state", state));
            if (emergency) Set(brain, ("_setDefaults", true), ("_defaultType", PatientType.Static), ("_defaultState", PatientState.Emergencies));
            return brain;
        }

        private static DoctorBrain SurgeonPrefab()
        {
            var surgeon = Character<DoctorBrain>(Engine.CreatePrefab("Surgeon"), CharacterSkin.SkinPreset.Surgeon, 4f);
            Set(surgeon, ("_isWanderer", false));
            return surgeon;
        }

        private static PlayerController Player()
        {
            var go = Obj("Player").At(3, 2);
            var animator = go.Add<Animator>();
            Obj("Skeleton", go.transform).Add<SkeletonAnimation>();
            var skin = go.Add<CharacterSkin>(("_preset", CharacterSkin.SkinPreset.Player), ("_animator", animator));
            go.Add<CharacterSounds>(("_footsteps", Sound("Footsteps", go.transform)));
            go.Add<CharacterAnimation>(("_animator", animator));
            go.Add<Interactor>(("_radius", 1.5f));
            return go.Add<PlayerController>(("_speed", 6f), ("_skin", skin));
        }

        /// <summary>A nurse at the kitchen door who answers in a speech bubble.</summary>
        private static void Nurse()
        {
            var nurse = Obj("Nurse").At(8, 7);
            var interactable = Interactable(nurse);
            nurse.Add<CharacterSounds>(("_interactable", interactable), ("_interactionSound", Sound("FocusSound", nurse.transform)));
            nurse.Add<MMFeedbacks>();
            var bubble = Engine.CreatePrefab("Bubble");
            var text = Obj("BubbleText", bubble.transform).Add<TextMeshProUGUI>();
            nurse.Add<OpenDialogueFeedback>(("_bubble", bubble.Add<DialogueBubble>(("_text", text), ("_charsPerSecond", 20f))),
                ("_duration", 4f), ("_sentence", "Guten Tag, Herr Doktor!"), ("_offset", new Vector2(0, 2)));
        }

        private static void Emergencies(PlayerController player, DoctorBrain surgeon)
        {
            var slot = Obj("EmergencySlot").At(-1, 7).transform;
            var bedPrefab = Bed(Engine.CreatePrefab("EmergencyBed"));
            var camera = Camera("EmergencyCamera", 0);
            var siren = Sound("Siren", null);
            siren.clip.length = 3f;
            Obj("EmergencyHook").Add<EmergenciesHook>(("_animator", Obj("Ambulance").Add<Animator>()), ("_cameraAnimator", camera.gameObject.Add<Animator>()),
                ("_sound", siren), ("_camera", camera), ("_soundDelay", 0.5f), ("_cameraDelay", 0.2f), ("_duration", 4f),
                ("_emergenciesPatientPrefab", PatientPrefab(true)), ("_bedPrefab", bedPrefab),
                ("_surgeonPrefab", surgeon), ("_surgeonSpawn", Obj("EmergencySurgeonSpawn").At(26, 2).transform),
                ("_surgeonIntermediate", Obj("EmergencyCorridor").At(8, 2).transform), ("_spawnSlot", slot),
                ("_safeDelayAfterComplete", 5f), ("_player", player));
        }

        private static void Ui(UIPlayerCamera camera)
        {
            var canvas = Obj("UI", null, true).transform;
            var score = Text("Score", canvas);
            score.material = new Material { name = "Glow" };
            score.gameObject.Add<UIScore>(("_score", score));
            score.gameObject.Add<ShaderInstancer>();
            var timer = Text("Timer", canvas);
            timer.gameObject.Add<UITimer>(("_timer", timer));
            var warning = Text("EndWarning", canvas, "Plus que quelques secondes !").gameObject.Hidden();
            Obj("Ingame", canvas, true).Add<UIIngame>(("_scoreIncreaseFeedbacks", Feedbacks("ScoreIncrease", canvas)),
                ("_endWarningFeedbacks", Feedbacks("EndWarningFeedbacks", canvas, () => warning.SetActive(true))), ("_timer", timer.gameObject));
            var notification = Text("NewWord", canvas);
            Obj("WordNotification", canvas, true).Add<UIWordNotification>(("_feedbacks", Feedbacks("NewWordFeedbacks", canvas)), ("_word", notification));
            var letterBox = Obj("LetterBox", canvas, true);
            letterBox.Add<UILetterBox>(("_animator", letterBox.Add<Animator>()));

            var main = Obj("UIMain", canvas, true);
            var dialogue = Dialogue(main.transform);
            var admission = Admission(main.transform, camera);
            var surgery = Surgery(main.transform, camera);
            var recovery = Recovery(main.transform, camera);
            var emergencies = View<UIEmergencies>("Emergencies", main.transform, camera);
            var end = End(main.transform);
            var tutorial = Tutorial(canvas);
            main.Add<UIMain>(("_end", end), ("_admission", admission), ("_surgery", surgery), ("_recovery", recovery),
                ("_emergencies", emergencies), ("_tutorial", tutorial));
        }

        private static T View<T>(string name, Transform parent, UIPlayerCamera camera) where T : UIAbstractExerciseView
        {
            var view = Obj(name, parent, true).Hidden();
            var verdict = Text("Verdict", view.transform);
            return view.Add<T>(("_playerCamera", camera),
                ("_correctFeedbacks", Feedbacks("CorrectFeedbacks", view.transform, () => verdict.text = "Correct !")),
                ("_wrongFeedbacks", Feedbacks("WrongFeedbacks", view.transform, () => verdict.text = "Faux !")));
        }

        private static UICharacter Card(string name, Transform parent, bool names)
        {
            var card = Obj(name, parent, true);
            var character = card.Add<UICharacter>(("_skeleton", card.Add<SkeletonGraphic>()));
            if (names) Set(character, ("_firstname", Text("Firstname", card.transform)), ("_lastname", Text("Lastname", card.transform)),
                ("_socialSecurityNumber", Text("SocialSecurityNumber", card.transform)));
            else Set(character, ("_combinedNames", Text("Name", card.transform)));
            return character;
        }

        private static UIDialogue Dialogue(Transform parent)
        {
            var go = Obj("Dialogue", parent, true);
            var option = Engine.CreatePrefab("Option");
            var optionText = Text("OptionText", option.transform);
            var optionComponent = option.Add<UIDialogueOption>(("_text", optionText));
            option.Add<Button>().onClick.AddListener(optionComponent.OnClicked);
            option.Add<UIScale>(("_upscale", new Vector3(0.05f, 0.05f, 0f)), ("_time", 0.2f));
            return go.Add<UIDialogue>(("_character", Card("DialogueCard", go.transform, false)), ("_text", Text("DialogueText", go.transform)),
                ("_options", Obj("Options", go.transform, true).transform), ("_optionPrefab", optionComponent),
                ("_hideFeedbacks", Feedbacks("HideDialogue", go.transform, () => go.SetActive(false))));
        }

        private static UIAdmission Admission(Transform parent, UIPlayerCamera camera)
        {
            var view = View<UIAdmission>("Admission", parent, camera);
            var stamp = Obj("Stamp", view.transform, true).Add<Image>();
            Button("Patient", view.transform, "Patient", view.AcceptPatient);
            Button("Visitor", view.transform, "Visiteur", view.AcceptVisitor);
            Button("Impostor", view.transform, "Imposteur", view.Reject);
            Set(view, ("_character", Card("AdmissionCard", view.transform, true)), ("_stompFeedbacks", Feedbacks("Stomp", view.transform)),
                ("_decision", stamp), ("_placeholderSprite", Sprite("Sprites/Stamps/none")), ("_patientSprite", Sprite("Sprites/Stamps/patient")),
                ("_visitorSprite", Sprite("Sprites/Stamps/visitor")), ("_impostorSprite", Sprite("Sprites/Stamps/impostor")));
            return view;
        }

        private static UISurgery Surgery(Transform parent, UIPlayerCamera camera)
        {
            var view = View<UISurgery>("Surgery", parent, camera);
            var body = Obj("Body", view.transform, true);
            GameObject Part(string label, string id)
            {
                var part = Obj(label, body.transform, true);
                part.Add<Image>();
                part.Add<UIBodyPart>(("_answerIds", new[] { id }), ("_hoverSound", Sound("Hover", part.transform)),
                    ("_clickSound", Sound("Click", part.transform)), ("_selectedColor", new Color(0.2f, 0.8f, 0.3f, 0.8f)), ("_pointerGetThroughTransparency", true));
                return part;
            }
            var layer1 = new[] { Part("Tête", "kopf"), Part("Bras", "arm"), Part("Jambe", "bein") };
            var layer2 = new[] { Part("Cœur", "herz"), Part("Estomac", "magen") };
            var parts = body.Add<UIBodyParts>(("_layer1", layer1), ("_layer2", layer2));
            Button("Layer", view.transform, "Changer de couche", parts.ToggleLayer);
            Button("Validate", view.transform, "Valider", view.Validate);
            Set(view, ("_bodyParts", parts));
            return view;
        }

        private static UIFoodItem FoodSlot(string name, Transform parent)
        {
            var slot = Obj(name, parent, true);
            var sprite = Obj("Sprite", slot.transform, true).Add<Image>();
            return slot.Add<UIFoodItem>(("_sprite", sprite), ("_soundClick", Sound("Click", slot.transform)), ("_soundHover", Sound("Hover", slot.transform)));
        }

        private static UIRecovery Recovery(Transform parent, UIPlayerCamera camera)
        {
            var view = View<UIRecovery>("Recovery", parent, camera);
            var patientCard = Card("RecoveryCard", view.transform, false);
            var chefCard = Card("ChefCard", view.transform, false);
            var instructions = Text("Instructions", view.transform);
            var panel = Obj("FoodPanel", view.transform, true);
            var food = Engine.CreatePrefab("Food");
            FoodSlot("Food", food.transform);
            var panelComponent = panel.Add<UIFoodPanel>(("_container", Obj("Shelf", panel.transform, true).transform), ("_prefab", food));
            var plate = Obj("Plate", view.transform, true);
            for (int i = 1; i <= 3; i++) FoodSlot("Plate slot " + i, plate.transform);
            var validate = Button("Validate", view.transform, "Servir", view.Validate);
            Set(view, ("_character", patientCard), ("_instructions", instructions), ("_foodPanel", panelComponent),
                ("_plate", plate.Add<UIFoodPlate>()), ("_chefsSkin", new[] { chefCard }),
                ("_chefsObjects", new[] { chefCard.gameObject, instructions.gameObject, panel, plate, validate.gameObject }),
                ("_patientsObjects", new[] { patientCard.gameObject }));
            return view;
        }

        private static UIEnd End(Transform parent)
        {
            var view = Obj("End", parent, true).Hidden();
            var label = Text("NewHighscore", view.transform, "Nouveau record !").gameObject;
            Button("BackToMenu", view.transform, "Retour au menu", () => SceneManager.LoadScene("Menu"));
            return view.Add<UIEnd>(("_highscoreLabel", label), ("_highscore", Text("Highscore", view.transform)),
                ("_newWords", Text("NewWords", view.transform)), ("_recovered", Text("Recovered", view.transform)), ("_gone", Text("Gone", view.transform)));
        }

        private static UITutorial Tutorial(Transform parent)
        {
            var go = Obj("Tutorial", parent, true);
            var objective = Obj("Objective", go.transform, true);
            var steps = new[]
            {
                ("Accueille le patient qui arrive et tamponne sa fiche.", "Empfange den Patienten und stemple sein Formular."),
                ("Opère le patient dans son lit : choisis la bonne partie du corps.", "Operiere den Patienten in seinem Bett."),
                ("Demande au patient ce qu'il veut manger, puis va voir le chef.", "Frag den Patienten, was er essen möchte."),
                ("Bravo ! Le chef apporte le repas.", "Bravo! Der Koch bringt das Essen."),
            }.Select((s, i) =>
            {
                var step = Obj("Step " + (i + 1), objective.transform, true).Hidden();
                return step.Add<UITutorialStep>(("_timeBeforeActivation", 1f), ("_src", Text("Source", step.transform, s.Item1).gameObject),
                    ("_target", Text("Target", step.transform, s.Item2).gameObject));
            }).ToArray();
            var start = Obj("TutorialStart", go.transform, true).Hidden();
            Text("TutorialWelcome", start.transform, "Bienvenue à l'hôpital !");
            var end = Obj("TutorialEnd", go.transform, true).Hidden();
            Text("TutorialDone", end.transform, "Tutoriel terminé !");
            var tutorial = go.Add<UITutorial>(("_popupStart", start), ("_popupEnd", end), ("_popupEndDelay", 2f),
                ("_objective", (RectTransform)objective.transform), ("_steps", steps));
            Button("StartTutorial", start.transform, "Commencer", tutorial.StartTutorial).gameObject
                .Add<UIScaleLoop>(("_a", Vector3.one), ("_b", new Vector3(1.1f, 1.1f, 1f)), ("_frequency", 1f));
            Button("EndTutorial", end.transform, "Terminer", tutorial.End);
            return tutorial;
        }
    }
}
