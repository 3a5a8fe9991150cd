/*
 * Keeps every live bullet in a slot list, creating each one from a parameter and ticking them once
 * per frame. Creation resolves the parameter, takes a free slot or appends one, stamps the bullet
 * with the world's shared UniqueID counter and records it in World.CreatedBullets. Update ticks
 * every bullet, then frees the slots of vanished ones and records those bullets in
 * World.RemovedBullets. Freed slot numbers wait in a queue so later bullets reuse them, and an ID
 * dictionary mirrors the live set.
 */
using System;
using System.Collections.Generic;
using ace;
using RTS;
using thrts3.Command;

#pragma warning disable 1591

namespace thrts3
{
    public class BulletManager
    {
        public World World { get; private set; }

        /// <summary>
        /// Slot numbers freed by Update, handed out again first-in first-out by Create.
        /// </summary>
        Queue<Int32> emptyIndex = new Queue<int>();
        List<Bullet> bullets = new List<Bullet>();
        Dictionary<Int32, Bullet> uniqueIDToObject = new Dictionary<int, Bullet>();

        internal BulletManager(World world)
        {
            World = world;
        }

        /// <summary>
        /// The name is resolved by the generator itself, Unit or Building, through its
        /// GetModifiedBulletParameter, so the bullet gets that generator's version of the
        /// parameter.
        /// </summary>
        public Bullet Create(string parameter, Vector3DF position, WorkObject generator, Object target = null)
        {
            BulletParameter param = null;
            var generatorUnit = generator as Unit;
            var generatorBuilding = generator as Building;

            if (generatorUnit != null)
            {
                var faction = generatorUnit.faction;
                param = generatorUnit.GetModifiedBulletParameter(parameter);
            }
            if (generatorBuilding != null)
            {
                var faction = generatorBuilding.faction;
                param = generatorBuilding.GetModifiedBulletParameter(parameter);
            }

            return Create(param, position, generator, target);
        }

        public Bullet Create(BulletParameter parameter, Vector3DF position, WorkObject generator, Object target)
        {
            var index = 0;
            if (emptyIndex.Count > 0)
            {
                index = emptyIndex.Dequeue();
            }
            else
            {
                bullets.Add(null);
                index = bullets.Count - 1;
            }

            // The bullet starts with a zero vector, the parameter's MaxRange and a final argument
            // of 0; the ID is read here and the counter is only advanced below.
            var bullet = new Bullet(World, position, World.UniqueID, parameter, new Vector3DF(), parameter.MaxRange, generator, target, 0);
            bullets[index] = bullet;
            uniqueIDToObject.Add(bullet.ID, bullet);

            World.CreatedBullets.Add(bullet);

            // Advancing the shared counter after use keeps IDs distinct across bullets, effects,
            // resources and map accessories; Dictionary.Add above throws on a repeated ID.
            World.UniqueID++;

            return bullet;
        }

        internal void Update()
        {
            // All bullets update before any is removed, so a bullet that vanishes this frame is
            // still reported in the same frame's RemovedBullets by the loop below.
            foreach (var bullet in bullets)
            {
                if (bullet != null)
                {
                    bullet.Update();
                }
            }

            // 消えた弾を取り除き、その枠を空ける。
            for (int i = 0; i < bullets.Count; i++)
            {
                if (bullets[i] != null && bullets[i].IsVanished)
                {
                    World.RemovedBullets.Add(bullets[i]);
                    uniqueIDToObject.Remove(bullets[i].ID);
                    bullets[i] = null;
                    emptyIndex.Enqueue(i);
                }
            }
        }

        internal void Terminate()
        {
            foreach (var bullet in bullets)
            {
            }

            bullets.Clear();
        }
    }
}
