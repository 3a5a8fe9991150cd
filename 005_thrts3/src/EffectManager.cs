/*
 * Creates effects in reusable slots and ticks them each frame. Create stamps each effect with
 * World.UniqueID, records it in World.CreatedEffects and then advances the counter; the string
 * overload resolves the parameter from the script cache first. Update calls the Update hook of
 * every non-null effect, and Terminate calls each Terminate hook before emptying the slot list.
 */
using System;
using System.Collections.Generic;
using thrts3.Renderer;

namespace thrts3
{
    public class EffectManager
    {
        public World World { get; private set; }

        Queue<Int32> emptyIndex = new Queue<int>();
        List<Effect> effects = new List<Effect>();
        Dictionary<Int32, Effect> uniqueIDToObject = new Dictionary<int, Effect>();

        internal EffectManager(World world)
        {
            World = world;
        }

        public Effect Create(EffectParameter parameter, Vector3DF position)
        {
            var index = 0;
            // A queued free slot is preferred; otherwise a null placeholder is appended and its
            // index taken.
            if (emptyIndex.Count > 0)
            {
                index = emptyIndex.Dequeue();
            }
            else
            {
                effects.Add(null);
                index = effects.Count - 1;
            }

            var effect = new Effect(World, position, World.UniqueID, parameter);
            effects[index] = effect;
            // Dictionary.Add throws on a repeated key, which the counter advance below prevents.
            uniqueIDToObject.Add(effect.ID, effect);

            World.CreatedEffects.Add(effect);

            World.UniqueID++;

            return effect;
        }

        /// <summary>
        /// Creates the effect named by its EffectParameter type name. The view draws effects
        /// without angle or scale, so those are not sent.
        /// </summary>
        public Effect Create(string name, Vector3DF position, float angle = 0.0f, float scale = 1.0f)
        {
            // The cached entry is looked up by EffectParameter type name, and its Create builds a
            // fresh parameter for this effect.
            return Create(Script.Cache.GetCache<EffectParameter>(name).Create(), position);
        }

        internal void Update()
        {
            foreach (var effect in effects)
            {
                if (effect != null)
                {
                    effect.Update();

                }
            }
        }

        internal void Terminate()
        {
            foreach (var effect in effects)
            {
                if (effect != null) effect.Terminate();
            }

            effects.Clear();
        }
    }
}
