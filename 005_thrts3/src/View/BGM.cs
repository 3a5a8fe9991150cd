/*
 * Keeps looping background music sources keyed by file path and plays, fades and cross-fades them
 * through the engine sound player. LoadBGM must register a path before PlayBGM can play it. Each
 * play adds a sound ID to a list, and the stop and cross-fade calls fade out every ID in that
 * list. ApplyCommands runs queued actions against this object, then drops IDs that are no longer
 * playing.
 */
using System;
using System.Collections.Generic;

using thrts3.Command;

namespace thrts3.View
{
    class BGM
    {
        /// <summary>
        /// Holds one source per path. A repeated LoadBGM for the same path keeps the first loop
        /// point.
        /// </summary>
        Dictionary<string, ace.SoundSource> bgms = new Dictionary<string, ace.SoundSource>();
        List<int> playing = new List<int>();

        public void PlayBGM(string path, float fadeInTime)
        {
            ace.SoundSource bgm = null;
            // A path that was never loaded is ignored silently.
            if(this.bgms.TryGetValue(path, out bgm))
            {
                int id = ace.Engine.Sound.Play(bgm);
                ace.Engine.Sound.FadeIn(id, fadeInTime);
                playing.Add(id);
            }
        }

        public void StopBGM(float fadeOutTime)
        {
            foreach (var playingID in this.playing)
            {
                ace.Engine.Sound.FadeOut(playingID, fadeOutTime);
            }
        }

        public void CrossFadeBGM(string path, float fadeTime)
        {
            foreach (int playingID in playing)
            {
                ace.Engine.Sound.FadeOut(playingID, fadeTime);
            }
            this.PlayBGM(path, fadeTime);
        }

        public void LoadBGM(string path, float loopStartingPoint)
        {
            if(this.bgms.ContainsKey(path))
            {
                return;
            }

            var bgm = ace.Engine.Sound.CreateSoundSource(path, false);
            bgm.LoopStartingPoint = loopStartingPoint;
            bgm.IsLoopingMode = true;

            this.bgms.Add(path, bgm);
        }

        public void ApplyCommands(FieldToViewCommand fieldToViewCommands)
        {
            foreach(System.Action<BGM> bgmAct in fieldToViewCommands.BGMs)
            {
                bgmAct(this);
            }

            playing.RemoveAll(a => !ace.Engine.Sound.IsPlaying(a));
        }
    }
}
