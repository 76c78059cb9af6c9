/*
 * Enumerates the help menu entries and share targets, each including a rating item.
 */
namespace Evrerel.StarWalk
{
    public enum HelpItemTypes
    {
        VideoTutorial, Faq, Subscribe, Feedback, Credits, Privacy, Rate
    }

    public enum ShareItemTypes
    {
        Email, Facebook, Other, Gallery, Rate
    }
}
