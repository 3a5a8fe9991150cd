/*
 * Event that holds its group for time calls before it completes.
 */
namespace thrts3.Story
{
    public class DelayEvent : Event
    {
        int count;
        int time;

        /// <summary>
        /// 指定した時間を潰すイベントを生成します。
        /// </summary>
        /// <param name="time">潰す時間</param>
        public DelayEvent(int time)
        {
            this.time = time; 
        }

        public override bool Execute()
        {
            // With time = 3, calls 1 to 3 raise count to 3 and return false, and call 4 returns
            // true. A time of 0 or less completes on the first call.
            if (time <= count)
                return true;

            count ++;
            return false;
        }

        public override bool CanExecute()
        {
            return true; 
        }

        public override void Reset()
        {
            // Resetting lets the delay run again from the start.
            count = 0; 
        }
    }

}
