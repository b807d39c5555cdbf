/*
 * Builds the story screen: a camera and a canvas holding the story text, which gets a TextWriter,
 * plus a back prompt.
 */
using static Example.GameObjectBuilder;

namespace Example
{
    public static class DemoModeScene
    {
        public const string Story = "ONE DAY THE ASTEROID BELT WAS NO LONGER A QUIET PLACE. "
            + "PILOTS FROM EVERY FACTION CAME TO TEST THEIR SHIPS AGAINST ROCK, FIRE AND EACH OTHER. "
            + "ONLY THE BOLDEST CAME BACK TO TELL THE STORY.";

        public static void Build()
        {
            Camera();
            var canvas = UI("Story Canvas", null);
            var story = Text("Story Text", canvas.transform, Story);
            var writer = story.gameObject.AddComponent<TextWriter>();
            writer.TypeSpeed = 0.04f;
            var back = Text("Back Text", canvas.transform, "PRESS ANY BUTTON TO GO BACK", false);
            back.gameObject.AddComponent<BackText>();
            // Both texts share the canvas; the writer is handed the back prompt directly.
            writer.BackText = back;
        }
    }
}
