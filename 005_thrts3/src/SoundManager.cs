/*
 * Queues sound requests into World.FieldToViewCommand for the view to carry out. Sound effects go
 * in as file paths; BGM requests go in as actions that receive the view's BGM player later, so the
 * parameter and fade time are captured and the loading happens only when the view runs them.
 */
namespace thrts3
{
    public class SoundManager
    {
        public World World { get; private set; }

        internal SoundManager(World world)
        {
            World = world;
        }

        /// <summary>
        /// Plays the sound effect named by its SEParameter type name. The view plays sound effects
        /// without a position, so the position is not sent.
        /// </summary>
        public void PlaySE(string name, Vector3DF position)
        {
            // Null or empty names are ignored, so no cache lookup happens.
            if (string.IsNullOrEmpty(name)) return;

            var parameter = Script.Cache.GetCache<SEParameter>(name).Create();
            World.FieldToViewCommand.SoundEffects.Add(parameter.Path);
        }

        public void PlayBGM(BGMParameter parameter, float fadeInTime)
        {
            var field = World.FieldToViewCommand;

            field.BGMs.Add
            (
                (bgm) =>
                {
                    // Loading before playing means each request brings its own path and loop start
                    // and needs nothing loaded earlier.
                    bgm.LoadBGM(parameter.Path, parameter.LoopStartingPoint);
                    bgm.PlayBGM(parameter.Path, fadeInTime);
                }
            );
        }

        /// <summary>
        /// BGMParameterの型名で指定したBGMを流します。
        /// </summary>
        /// <param name="index">番号(内容は0を渡す)</param>
        public void PlayBGM(int index, string name, float fadeInTime)
        {
            // The BGM is found by type name in the script cache and a fresh parameter is built
            // from it.
            PlayBGM(Script.Cache.GetCache<BGMParameter>(name).Create(), fadeInTime);
        }

        public void StopBGM(float fadeOutTime)
        {
            var field = World.FieldToViewCommand;

            field.BGMs.Add
            (
                (bgm) =>
                {
                    bgm.StopBGM(fadeOutTime);
                }
            );
        }

        public void CrossFadeBGM(BGMParameter parameter, float fadeTime)
        {
            var field = World.FieldToViewCommand;

            field.BGMs.Add
            (
                (bgm) =>
                {
                    // As with PlayBGM, the track is loaded in the same action before the
                    // cross-fade starts.
                    bgm.LoadBGM(parameter.Path, parameter.LoopStartingPoint);
                    bgm.CrossFadeBGM(parameter.Path, fadeTime);
                }
            );
        }
    }
}
