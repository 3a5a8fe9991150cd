/*
 * Terminator event. Its CanExecute is false, so when EventManager reaches it the whole group is
 * removed.
 */
namespace thrts3.Story
{
    public class EndEvent : Event
    {
        public override bool Execute()
        {
            return false;
        }

        public override bool CanExecute()
        {
            return false;
        }
    }

}
