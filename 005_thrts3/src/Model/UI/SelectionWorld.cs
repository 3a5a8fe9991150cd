/*
 * Keeps a 3D collision map with one box per game object or map accessory, so the UI can pick them
 * with a ray or a screen rectangle. Each entry is added with a start and end position. SetSubFrame
 * interpolates every changing entry between the two, moves its box and updates the map;
 * ClearChangingObjects stops that motion. Each box carries its SelectableObject as user data,
 * which maps hits back to the object. Picking fills SelectedObjects (and AccessoryObjects for
 * rectangles), filtered by what a faction may see, and Terminate disposes the boxes and the map
 * and must be the last call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;

namespace thrts3.Model.UI
{
    class SelectionWorld
    {
        RTS.CollisionMap3D collisionMap = null;

        /// <summary>
        /// Results of the latest GetObject call, cleared at its start; GetSingleObject reads them
        /// too.
        /// </summary>
        public List<Object> SelectedObjects
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled only by the rectangle GetObject; the ray pick leaves it as it was.
        /// </summary>
        public List<MapAccessory> AccessoryObjects
        {
            get;
            private set;
        }

        public float SubFrame
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds either an Object or a MapAccessory, set by whichever constructor is used; Position
        /// is the base point, and the box center sits Size.Y / 2 above it.
        /// </summary>
        class SelectableObject
        {
            public Object Object
            {
                get;
                private set;
            }

            public MapAccessory Accessory
            {
                get;
                private set;
            }

            /// <summary>
            /// Current interpolated base position written by SetSubFrame; the rectangle pick
            /// projects this point.
            /// </summary>
            public Vector3DF Position;
            public Vector3DF PositionFrom;
            public Vector3DF PositionTo;
            public Vector3DF Size;
            public RTS.CollisionObject3DBox CollisionObject { get; set; }

            public SelectableObject(Object o)
            {
                this.Object = o;
            }

            public SelectableObject(MapAccessory accessory)
            {
                this.Accessory = accessory;
            }
        }

        /// <summary>
        /// Only Objects are keyed here, so RemoveObject and ChangeObject can't reach accessories
        /// and their boxes stay until Terminate.
        /// </summary>
        Dictionary<Object, SelectableObject> o2so = new Dictionary<Object, SelectableObject>();

        /// <summary>
        /// Entries moved on each SetSubFrame; being a set, adding an entry twice keeps one.
        /// </summary>
        HashSet<SelectableObject> changeingObjects = new HashSet<SelectableObject>();

        /// <summary>
        /// Every box made by AddObject, accessories included; the rectangle pick walks this set.
        /// </summary>
        HashSet<RTS.CollisionObject3DBox> collisionObjects = new HashSet<RTS.CollisionObject3DBox>();

        public SelectionWorld()
        {
            SelectedObjects = new List<Object>();
            AccessoryObjects = new List<MapAccessory>();

            collisionMap = RTS.CollisionMap3D.Create();
        }

        public void Terminate()
        {
            // Boxes are disposed before the map that holds them.
            foreach (var collisionObject in collisionObjects)
            {
                collisionObject.Dispose();
            }
            collisionMap.Dispose();
            collisionObjects.Clear();
            collisionMap = null;
        }

        public void SetSubFrame(float subframe)
        {
            this.SubFrame = subframe;
            foreach (var so in changeingObjects)
            {
                Vector3DF pos;
                // E.g. from Y 0 to Y 4 at SubFrame 0.25 gives Y 1.
                MathUtils.Lerp(out pos, ref so.PositionFrom, ref so.PositionTo, SubFrame);
                so.Position = pos;
                // Lifting by half the height sets the box on the base point: Position.Y 0 and
                // Size.Y 2 put the center at Y 1.
                so.CollisionObject.SetPosition(so.Position.X, so.Position.Y + so.Size.Y / 2, so.Position.Z);
            }

            // Runs after all boxes have moved, so later ray queries see the new positions.
            collisionMap.Update();
        }

        public void ClearChangingObjects()
        {
            foreach (var so in changeingObjects)
            {
                // Position keeps its last interpolated value; the entry stops moving until
                // ChangeObject adds it again.
                so.PositionTo.X = so.PositionFrom.X;
                so.PositionTo.Y = so.PositionFrom.Y;
                so.PositionTo.Z = so.PositionFrom.Z;
            }
            changeingObjects.Clear();
        }

        public void AddObject(Object o, ref Vector3DF positionFrom, ref Vector3DF positionTo, ref Vector3DF size)
        {
            var so = new SelectableObject(o);
            so.Position = positionFrom;
            so.PositionFrom = positionFrom;
            so.PositionTo = positionTo;
            so.Size = size;
            so.CollisionObject = RTS.CollisionObject3DBox.Create(collisionMap, size.X, size.Y, size.Z, 1, 1);
            so.CollisionObject.UserData = so;
            // The box starts at o.Position, not positionFrom; the next SetSubFrame moves it to the
            // interpolated point.
            so.CollisionObject.SetPosition(o.Position.X, o.Position.Y + size.Y / 2, o.Position.Z);
            // Dictionary.Add throws if this object was already added.
            o2so.Add(o, so);

            collisionObjects.Add(so.CollisionObject);

            changeingObjects.Add(so);
        }

        public void AddObject(MapAccessory o, ref Vector3DF position, ref Vector3DF size)
        {
            var so = new SelectableObject(o);
            so.Position = position;
            so.PositionFrom = position;
            so.PositionTo = position;
            so.Size = size;
            so.CollisionObject = RTS.CollisionObject3DBox.Create(collisionMap, size.X, size.Y, size.Z, 1, 1);
            so.CollisionObject.UserData = so;
            so.CollisionObject.SetPosition(o.Position.X, o.Position.Y + size.Y / 2, o.Position.Z);

            collisionObjects.Add(so.CollisionObject);

            changeingObjects.Add(so);
        }

        public void RemoveObject(Object o)
        {
            // Throws KeyNotFoundException for an object never added or already removed.
            var so = o2so[o];
            so.CollisionObject.Dispose();
            collisionObjects.Remove(so.CollisionObject);
            o2so.Remove(o);
            changeingObjects.Remove(so);
        }

        public void ChangeObject(Object o, ref Vector3DF positionFrom, ref Vector3DF positionTo)
        {
            var so = o2so[o];
            so.PositionFrom = positionFrom;
            so.PositionTo = positionTo;
            // The box keeps its old place until the next SetSubFrame interpolates from the new
            // start.
            changeingObjects.Add(so);
        }

        public void GetObject(ref Vector3DF from, ref Vector3DF to, Faction faction)
        {
            SelectedObjects.Clear();

            collisionMap.GetObjectsWithRay(from.X, from.Y, from.Z,
                to.X, to.Y, to.Z, 1, 1);

            foreach (var hitObject in collisionMap.HitObjects)
            {
                var selectableOBject = ((SelectableObject)(hitObject).UserData);
                // Accessory boxes can be hit but are skipped here, since their Object is null.
                if (selectableOBject.Object != null && IsSelectable(selectableOBject.Object, faction))
                {
                    SelectedObjects.Add(selectableOBject.Object);
                }
            }
        }

        /// <summary>
        /// Selects the objects whose position, projected onto a screen of the given size, lies in
        /// the area (edges included); the accessories in the area go to AccessoryObjects.
        /// </summary>
        public void GetObject(ref Vector2DF screenSize, ref RectF area, ref Matrix44 projectionMatrix, Faction faction)
        {
            SelectedObjects.Clear();
            AccessoryObjects.Clear();

            foreach (var collisionObject in collisionObjects)
            {
                var so = (SelectableObject)collisionObject.UserData;

                // Normalized device coordinates to pixels, Y flipped, as the HP bars do.
                var p = projectionMatrix.Transform3D(so.Position);
                // E.g. on an 800x600 screen, p (0,0) gives (400,300) and p (-1,1) gives the
                // top-left corner (0,0).
                var x = (p.X + 1.0f) * screenSize.X / 2;
                var y = -(p.Y - 1.0f) * screenSize.Y / 2;
                // Edges count as inside, so a zero-size area keeps only points exactly on it.
                if (x < area.X || area.X + area.Width < x || y < area.Y || area.Y + area.Height < y)
                {
                    continue;
                }

                // Accessories bypass the faction filter.
                if (so.Accessory != null)
                {
                    AccessoryObjects.Add(so.Accessory);
                }
                else if (IsSelectable(so.Object, faction))
                {
                    SelectedObjects.Add(so.Object);
                }
            }
        }

        /// <summary>
        /// A null faction turns off visibility filtering. Resources count if the faction has
        /// searched them or can currently see them; all other objects count only while shown.
        /// </summary>
        static bool IsSelectable(Object o, Faction faction)
        {
            if (faction == null) return true;

            if (o is Resource)
            {
                return o.IsSearched(faction) || o.IsShown(faction);
            }

            return o.IsShown(faction);
        }

        public Object GetSingleObject(ref Vector3DF from, ref Vector3DF to, Faction faction)
        {
            this.GetObject(ref from, ref to, faction);
            // A ref parameter can't be captured by a lambda, so from is copied.
            var from_ = from;
            var norm = to - from;
            norm.Normalize();
            // The dot with the unit ray direction is the distance along the ray, so nearer hits
            // sort first; points behind from get negative values.
            var nearest = SelectedObjects
                .OrderBy(_ =>
                {
                    var c = _.Position - from_;
                    var Dot = Vector3DF.Dot(norm, c);
                    return Dot;
                })
                .OrderBy(_ => (_ is Unit) ? 0 : 255)
                .FirstOrDefault();
            return nearest;
        }
    }
}
