/*
 * Builds the Menu scene's objects and wires them together. It registers the skin colors and a
 * click sound, then builds the canvas content: a scene loader whose feedbacks launch the Game
 * scene, the player preview, the profile and word-count texts, the words panel fed by a category
 * template, and a reset popup. The Menu component is created after everything it references, and
 * the buttons come last because each one calls a Menu method. The tutorial button reference is set
 * on Menu afterwards for the same reason.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The Menu scene (build index 0): profile, word collection, skin, reset, play and quit.</summary>
    public static class MenuScene
    {
        /// <summary>
        /// Three entries, each pairing a color key with an animator controller whose name follows
        /// that key. The SkinColors component at the top of Build receives this same array.
        /// </summary>
        public static readonly SkinColor[] SkinColors =
        {
            new SkinColor { color = "light", controller = new RuntimeAnimatorController { name = "Animators/light" } },
            new SkinColor { color = "tan", controller = new RuntimeAnimatorController { name = "Animators/tan" } },
            new SkinColor { color = "dark", controller = new RuntimeAnimatorController { name = "Animators/dark" } },
        };

        public static void Build()
        {
            Obj("SkinColors").Add<SkinColors>(("_colors", SkinColors));
            Obj("ButtonSound").Add<ButtonSound>().gameObject.Add<AudioSource>(("clip", new AudioClip { name = "click" }));

            var canvas = Obj("Canvas", null, true).transform;
            // The fader is made on the same canvas and handed to the loader together with a flag
            // set to true, so the loader gets both from this one call.
            var loader = Obj("SceneLoader", canvas).Add<LoadSceneAsync>(("_fader", Obj("Fader", canvas, true).Add<MMFader>()), ("_fadeBeforeLoaded", true));
            // Playing these feedbacks is what starts loading the Game scene. The lambda captures
            // loader, so loader has to be built first.
            var load = Feedbacks("LoadGameFeedbacks", canvas, () => loader.LaunchLoading("Game"));

            var preview = Obj("PlayerPreview", canvas, true);
            var skeleton = preview.Add<SkeletonGraphic>();
            var skin = preview.Add<CharacterSkin>(("_preset", CharacterSkin.SkinPreset.Player));

            var nickname = Obj("Nickname", canvas, true).Add<TMP_InputField>();
            var counter = Text("WordsCounter", canvas);
            var progress = Obj("WordsProgress", canvas, true).Add<Image>();
            var highscore = Text("Highscore", canvas);

            // The category template is built once, outside the scene, and passed in with the
            // Categories container, which is where its copies are meant to go.
            var words = Obj("Words", canvas, true).Add<UIWords>(("_container", Obj("Categories", canvas, true).transform), ("_category", CategoryPrefab()));

            var popup = Obj("ResetConfirm", canvas, true);
            Text("ResetQuestion", popup.transform, "Effacer toutes les données ?");

            // Menu receives every reference built above in a single call, so all of those objects
            // must exist before this line.
            var menu = Obj("Menu", canvas).Add<Menu>(
                ("_loadGameFeedbacks", load), ("_nickname", nickname), ("_characterSkin", skin), ("_skeletonGraphic", skeleton),
                ("_wordsCounter", counter), ("_wordsProgressBar", progress), ("_highscore", highscore), ("_uiWords", words),
                ("_resetConfirmPopup", popup));

            Button("Confirm", popup.transform, "Confirmer", menu.ResetData);
            Button("Cancel", popup.transform, "Annuler", menu.CancelReset);
            var play = Button("Play", canvas, "Jouer", menu.StartGame);
            var tutorial = Button("Tutorial", canvas, "Tutoriel", menu.StartTutorial);
            // The tutorial button can only be made after Menu, since it calls menu.StartTutorial,
            // so its reference is set on Menu here rather than in the Add call.
            Set(menu, ("_tutorialButton", tutorial.gameObject));
            // Female passes "f" to GeneratePlayerSkin and Male passes "m".
            Button("Female", canvas, "Femme", () => menu.GeneratePlayerSkin("f"));
            Button("Male", canvas, "Homme", () => menu.GeneratePlayerSkin("m"));
            Button("Reset", canvas, "Réinitialiser", menu.OpenResetConfirm);
            Button("Quit", canvas, "Quitter", menu.Quit);
            // Only Play and Tutorial get the scale effect, with half the upscale of a word card
            // (0.1 against 0.2) and the same 0.2 time.
            foreach (var button in new[] { play, tutorial })
                button.gameObject.Add<UIScale>(("_upscale", new Vector3(0.1f, 0.1f, 0f)), ("_time", 0.2f));
        }

        /// <summary>
        /// Each call also builds a new word template through WordPrefab and nests it in the
        /// category's UICategory.
        /// </summary>
        private static UICategory CategoryPrefab()
        {
            var prefab = Engine.CreatePrefab("Category");
            var name = Text("Category", prefab.transform);
            var amount = Text("Amount", prefab.transform);
            var grid = Obj("Grid", prefab.transform, true);
            // Grid cells are 280 by 80, and the constraint count of 4 is set on the same
            // component, fetched again.
            grid.Add<GridLayoutGroup>().cellSize = new Vector2(280, 80);
            grid.GetComponent<GridLayoutGroup>().constraintCount = 4;
            return prefab.Add<UICategory>(("_container", grid.transform), ("_word", WordPrefab()), ("_name", name), ("_amount", amount));
        }

        private static UIWord WordPrefab()
        {
            var prefab = Engine.CreatePrefab("Word");
            var background = prefab.Add<Image>();
            // Every card starts with the locked sprite. The target and source sprites and colors
            // below are only handed to UIWord for it to use later.
            background.sprite = Sprite("Sprites/UI/card-locked");
            var text = Text("Word", prefab.transform);
            var label = Text("New", prefab.transform, "Nouveau !").gameObject;
            prefab.Add<UIScale>(("_upscale", new Vector3(0.2f, 0.2f, 0f)), ("_time", 0.2f));
            return prefab.Add<UIWord>(("_bg", background), ("_text", text), ("_newLabel", label),
                ("_targetBg", Sprite("Sprites/UI/card-target")), ("_sourceBg", Sprite("Sprites/UI/card-source")),
                ("_targetColor", new Color(0.1f, 0.2f, 0.5f)), ("_sourceColor", new Color(0.5f, 0.1f, 0.1f)),
                ("_sound", Sound("FlipSound", prefab.transform)));
        }
    }
}
