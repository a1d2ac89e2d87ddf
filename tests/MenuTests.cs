/*
 * Drives the Menu scene through the host and checks it from outside. Each test calls Play.Start,
 * which clears PlayerPrefs and writes only the given keys, so tests share no saved data. Each test
 * then types host commands such as "click" and "wait" and checks the screen text dump and the
 * components found in the scene.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>The Menu scene's jobs, played through the host.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Play.Start writes int values with SetInt and the rest with SetString. Three
        /// ';'-separated words give the 3/13 counter, and "tutorial" makes the Tutoriel button
        /// appear.
        /// </summary>
        private static readonly (string, object)[] Profile =
        {
            ("nickname", "Alice"), ("skin", "1:f:12345"), ("highscore", 120), ("words", "kopf;besuch;suppe"), ("tutorial", "y"),
        };

        [Fact]
        public void The_saved_profile_fills_the_menu_and_the_tutorial_button_shows_once_played()
        {
            var screen = Start(Profile).Screen();
            Assert.Contains("Nickname (input): Alice", screen);
            Assert.Contains("WordsCounter: 3/13", screen);
            Assert.Contains("Highscore: 120", screen);
            Assert.Contains("Tutoriel", screen);
            // The bar's fill equals the counter ratio, 3/13 ≈ 0.2308, compared to four decimal
            // places.
            Assert.Equal(3f / 13, Named("WordsProgress").GetComponent<Image>().fillAmount, 4);
            Assert.Equal("1:f:12345", Find<CharacterSkin>().ToString());
            Assert.Equal("rig/player-badge", Find<SkeletonGraphic>().Skeleton.Attachments["badge"]);

            // Start clears PlayerPrefs, so this run has no words and no tutorial record.
            screen = Start().Screen();
            Assert.Contains("WordsCounter: 0/13", screen);
            Assert.DoesNotContain("Tutoriel", screen);
            Assert.NotEqual("0::0", Find<CharacterSkin>().ToString());
        }

        [Fact]
        public void Cards_show_unlocked_and_new_words_and_unlocked_ones_flip_to_the_source()
        {
            // Adds "suppe" through the model before the menu starts; the single "New: Nouveau !"
            // line checked below depends on this.
            new ZENTEVO.Model.Game(1, 0, null).AddNewWord(new ZENTEVO.Model.Word("suppe", "die Suppe"));
            var host = Start(Profile);
            var screen = host.Screen();
            // One unlocked word in each of three categories: 1+1+1 = 3 unlocked of 5+4+4 = 13
            // cards.
            Assert.Equal(new[] { "Amount: 1/5", "Amount: 1/4", "Amount: 1/4" }, Lines(screen, "Amount:"));
            Assert.Equal(13, Lines(screen, "Word:").Length);
            // 13 cards minus 3 unlocked leaves 10 shown as "?".
            Assert.Equal(10, Lines(screen, "Word: ?").Length);
            Assert.Single(Lines(screen, "New: Nouveau !"));
            // The third category (child index 2) lays its cards in one column of 1135-wide cells.
            var sentences = Named("Categories").transform.GetChild(2).GetComponentInChildren<GridLayoutGroup>();
            Assert.Equal(1, sentences.constraintCount);
            Assert.Equal(1135f, sentences.cellSize.x);

            // The 0.3 s wait lets the flip finish before the screen is read; a second click flips
            // the card back.
            Assert.Contains("Word: la tête", host.Do("click der Kopf", "wait 0.3"));
            Assert.Contains("Word: der Kopf", host.Do("click la tête", "wait 0.3"));
            Assert.Equal(10, Lines(host.Do("click 2", "wait 0.3"), "Word: ?").Length);
        }

        [Fact]
        public void The_female_and_male_buttons_make_a_new_skin_and_play_its_idle_animation()
        {
            var host = Start(Profile);
            // Homme comes first because the profile's skin is already "f", so each click must
            // really change the gender.
            foreach (var (button, gender) in new[] { ("Homme", "m"), ("Femme", "f") })
            {
                host.Do("click " + button);
                var skin = Find<CharacterSkin>();
                // The gender is the second ':'-separated field, e.g. "1:f:12345" gives "f".
                Assert.Equal(gender, skin.ToString().Split(':')[1]);
                Assert.StartsWith("rig/hair-" + gender, Find<SkeletonGraphic>().Skeleton.Attachments["hair"]);
                Assert.Equal("idle " + skin.SkinColor.color, Find<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
            }
        }

        [Fact]
        public void Reset_asks_first_and_on_confirm_clears_the_saved_data()
        {
            var host = Start(Profile);
            // Réinitialiser only opens the question; Annuler closes it and keeps the data, shown
            // by the highscore staying 120.
            Assert.Contains("ResetQuestion", host.Do("click Réinitialiser"));
            Assert.DoesNotContain("ResetQuestion", host.Do("click Annuler"));
            Assert.Contains("Highscore: 120", host.Screen());
            var screen = host.Do("click Réinitialiser", "click Confirmer");
            // Carriage returns are stripped so the empty-nickname line matches under either line
            // ending.
            Assert.Contains("Nickname (input): \n", screen.Replace("\r", ""));
            Assert.Contains("WordsCounter: 0/13", screen);
            Assert.Contains("Highscore: 0", screen);
            Assert.DoesNotContain("ResetQuestion", screen);
            Assert.Equal("", PlayerPrefs.GetString("words"));
        }

        [Fact]
        public void Quit_ends_the_program()
        {
            var host = Start();
            Assert.False(host.Ended);
            host.Do("click Quitter");
            Assert.True(host.Ended);
        }
    }
}
