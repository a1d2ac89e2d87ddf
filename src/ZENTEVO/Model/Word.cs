/*
 * Immutable model that pairs a word id with its text, both set once at construction.
 */
namespace ZENTEVO.Model
{
    public class Word
    {
        public string Id { get; }
        public string Text { get; }

        public Word(string id, string text)
        {
            Id = id;
            Text = text;
        }
    }
}
