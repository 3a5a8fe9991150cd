/*
 * Keeps the battle's view-side scene in step with two command streams. UI-to-view commands set the
 * camera, click effects, sounds, selection sets and on-screen and visibility state. Field-to-view
 * commands create, change and dispose bullets, map accessories, units, buildings, resources and
 * effects. Objects are kept in ID-keyed dictionaries and added to or removed from this renderer
 * layer. Objects touched by one field batch are gathered in changed sets and have Fix called at
 * the start of the next field batch. OnUpdating prunes finished effects, and OnDrawAdditionally
 * draws rotating selection markers plus building-area overlays taken from World.UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ace;
using thrts3.Network;

namespace thrts3.View
{
    class FieldLayer : thrts3.Renderer.FieldLayer
    {
        #region Properties
        /// <summary>
        /// Owning world; Initialize replaces its Map, viewing-area commands write into that Map,
        /// and its UI supplies the building areas drawn each frame.
        /// </summary>
        public World World { get; private set; }
        /// <summary>
        /// Rebuilt from scratch on every UI command from its OnScreenObjects list; map accessories
        /// get a visibility level but no on-screen set.
        /// </summary>
        public HashSet<IUnit> OnScreenUnits { get; private set; }
        public HashSet<Building> OnScreenBuildings { get; private set; }
        public HashSet<Resource> OnScreenResources { get; private set; }
        /// <summary>
        /// Time of the latest field batch; it drives both the marker rotation angle and the
        /// every-10-ticks effect cleanup in OnUpdating.
        /// </summary>
        public int CurrentFieldTime { get; private set; }
        public int CurrentUITime { get; private set; }
        /// <summary>
        /// UI time expressed on model time, divided by 3 and added to CurrentFieldTime for the
        /// marker angle; for example, a value of 2 gives 0.667.
        /// </summary>
        public float SubFrame { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// Keyed by command ID. Create uses Add, so a repeated ID throws; Change, HPChange and
        /// Dispose use the indexer, so an unknown ID throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, IUnit> Units = new Dictionary<int, IUnit>();
        private Dictionary<int, Building> Buildings = new Dictionary<int, Building>();
        private Dictionary<int, Resource> Resources = new Dictionary<int, Resource>();
        private Dictionary<int, MapAccessory> MapAccessories = new Dictionary<int, MapAccessory>();
        private Dictionary<int, Bullet> Bullets = new Dictionary<int, Bullet>();
        private Dictionary<int, Effect> Effects = new Dictionary<int, Effect>();

        /// <summary>
        /// Objects touched during one field batch, including disposed ones, so each gets a Fix call
        /// at the start of the next batch before the set is cleared.
        /// </summary>
        private HashSet<IUnit> changedUnits = new HashSet<IUnit>();
        private HashSet<Building> changedBuildings = new HashSet<Building>();
        private HashSet<Effect> changedEffects = new HashSet<Effect>();
        private HashSet<Bullet> changedBullets = new HashSet<Bullet>();

        /// <summary>
        /// Preselected, selected and focused sets are all rebuilt from scratch by each UI command;
        /// only the selected sets also drive the objects' IsSelected flags.
        /// </summary>
        private HashSet<IUnit> preselectedUnits = new HashSet<IUnit>();
        private HashSet<Building> preselectedBuildings = new HashSet<Building>();
        private HashSet<Resource> preselectedResources = new HashSet<Resource>();

        private HashSet<IUnit> selectedUnits = new HashSet<IUnit>();
        private HashSet<Building> selectedBuildings = new HashSet<Building>();
        private HashSet<Resource> selectedResources = new HashSet<Resource>();

        private HashSet<IUnit> focusedUnits = new HashSet<IUnit>();
        private HashSet<Building> focusedBuildings = new HashSet<Building>();
        private HashSet<Resource> focusedResources = new HashSet<Resource>();

        /// <summary>
        /// Reusable buffer of effect keys to delete, because removing from Effects while
        /// enumerating it would throw.
        /// </summary>
        private List<int> removingIDs = new List<int>();

        /// <summary>
        /// Marker textures come in three sizes, picked by marker half-size r: below 16 uses the 64
        /// set, below 32 the 128 set, otherwise the 512 set.
        /// </summary>
        private Texture2D select64;
        private Texture2D preselect64;
        private Texture2D focused64;

        private Texture2D select128;
        private Texture2D preselect128;
        private Texture2D focused128;

        private Texture2D select512;
        private Texture2D preselect512;
        private Texture2D focused512;

        /// <summary>
        /// Each click effect is loaded once and wrapped in one reusable 3D object; a new click only
        /// moves that object and plays it again.
        /// </summary>
        private ace.Effect clickPoint;
        private ace.Effect clickObject;

        private EffectObject3D clickPointObj;
        private EffectObject3D clickObjectObj;

        private SoundSource clickObjectSE;

        /// <summary>
        /// Maps a sound path to its source; filled lazily on first play and shared by both
        /// ApplyCommands overloads.
        /// </summary>
        private Dictionary<string, SoundSource> soundSourceCaches = new Dictionary<string, SoundSource>();
        #endregion

        public FieldLayer(World world)
            : base(1280, 720, world.Game.RenderSetting)
        {
            this.World = world;
            OnScreenUnits = new HashSet<IUnit>();
            OnScreenBuildings = new HashSet<Building>();
            OnScreenResources = new HashSet<Resource>();

            // Marker textures are loaded once here and reused every frame by DrawObjectMarker.
            select64 = Engine.Graphics.CreateTexture2D("UI/Battle/Select64.png");
            preselect64 = Engine.Graphics.CreateTexture2D("UI/Battle/Preselect64.png");
            focused64 = Engine.Graphics.CreateTexture2D("UI/Battle/Focused64.png");

            select128 = Engine.Graphics.CreateTexture2D("UI/Battle/Select128.png");
            preselect128 = Engine.Graphics.CreateTexture2D("UI/Battle/Preselect128.png");
            focused128 = Engine.Graphics.CreateTexture2D("UI/Battle/Focused128.png");

            select512 = Engine.Graphics.CreateTexture2D("UI/Battle/Select512.png");
            preselect512 = Engine.Graphics.CreateTexture2D("UI/Battle/Preselect512.png");
            focused512 = Engine.Graphics.CreateTexture2D("UI/Battle/Focused512.png");

            clickObject = Engine.Graphics.CreateEffect("thrts3/Effect/UI_ClickObject.efk");
            clickPoint = Engine.Graphics.CreateEffect("thrts3/Effect/UI_ClickPoint.efk");

            clickObjectObj = new EffectObject3D();
            clickObjectObj.SetEffect(clickObject);
            clickPointObj = new EffectObject3D();
            clickPointObj.SetEffect(clickPoint);
            
            clickObjectSE = Engine.Sound.CreateSoundSource("thrts3/SE/COMMAND_OBJECT.wav", true);

            // Both click-effect objects join the layer once here, so ApplyCommands only needs to
            // set Position and call Play.
            AddObject(clickPointObj);
            AddObject(clickObjectObj);
        }

        /// <summary>
        /// Builds a map with the given grid counts, stores it on World and adds it to the layer;
        /// viewing-area commands later write into this map.
        /// </summary>
        public void Initialize(int gridWidthCount, int gridHeightCount)
        {
            World.Map = new Map(gridWidthCount, gridHeightCount);
            AddObject(World.Map);
        }

        /// <summary>
        /// Applies one UI frame: times and camera first, then click effects and sounds, then the
        /// rebuilt selection sets, and finally on-screen sets and visibility levels.
        /// </summary>
        public void ApplyCommands(Command.UIToViewCommand uiToViewCommands)
        {
            CurrentUITime = uiToViewCommands.CurrentTime;
            // For example, CurrentUITimeOnModelTime 1 gives SubFrame 0.333, which
            // OnDrawAdditionally adds to the field time.
            SubFrame = (float)uiToViewCommands.CurrentUITimeOnModelTime / 3.0f;

            CameraFocus = uiToViewCommands.CameraFocus;
            CameraPosition = uiToViewCommands.CameraPosition;
            CameraFieldOfView = uiToViewCommands.CameraFov;
            CameraZFar = uiToViewCommands.CameraZfar;
            CameraZNear = uiToViewCommands.CameraZnear;

            // Both flags may be set in one command; the two effects then play at the same
            // ClickedPosition.
            if (uiToViewCommands.IsClickedOnObject)
            {
                clickObjectObj.Position = uiToViewCommands.ClickedPosition;
                clickObjectObj.Play();
            }

            if (uiToViewCommands.IsClickedOnGround)
            {
                clickPointObj.Position = uiToViewCommands.ClickedPosition;
                clickPointObj.Play();
            }

            // The first use of a path creates and caches its source; a path listed twice in one
            // command is played twice, the second time from the cache.
            foreach (var sound in uiToViewCommands.SoundEffects)
            {
                SoundSource source = null;
                if(soundSourceCaches.TryGetValue(sound, out source))
                {
                    Engine.Sound.Play(source);
                }
                else
                {
                    source = Engine.Sound.CreateSoundSource(sound, true);
                    Engine.Sound.Play(source);
                    soundSourceCaches.Add(sound, source);
                }
            }

            // Select and Preselect
            foreach (var u in selectedUnits)
            {
                // Flags of the previous selection are reset before clearing, since the new ID list
                // fully replaces it; an object disposed since then is still reset here.
                u.IsSelected = false;
            }
            selectedUnits.Clear();
            foreach (var u in selectedBuildings)
            {
                u.IsSelected = false;
            }
            selectedBuildings.Clear();
            foreach (var u in selectedResources)
            {
                u.IsSelected = false;
            }
            selectedResources.Clear();
            preselectedUnits.Clear();
            preselectedBuildings.Clear();
            preselectedResources.Clear();
            focusedUnits.Clear();
            focusedBuildings.Clear();
            focusedResources.Clear();
            // Each ID is looked up in units, then buildings, then resources, and the first hit
            // wins; IDs found in none of these, such as already disposed objects, are skipped.
            foreach (var id in uiToViewCommands.SelectedObjectIDs)
            {
                IUnit u;
                if (Units.TryGetValue(id, out u))
                {
                    selectedUnits.Add(u);
                    u.IsSelected = true;
                }
                else
                {
                    Building b;
                    if (Buildings.TryGetValue(id, out b))
                    {
                        selectedBuildings.Add(b);
                        b.IsSelected = true;
                    }
                    else
                    {
                        Resource r;
                        if (Resources.TryGetValue(id, out r))
                        {
                            selectedResources.Add(r);
                            r.IsSelected = true;
                        }
                    }
                }
            }
            // Preselected objects get no flag; they only feed marker drawing.
            foreach (var id in uiToViewCommands.PreselectedObjectIDs)
            {
                IUnit u;
                if (Units.TryGetValue(id, out u))
                {
                    preselectedUnits.Add(u);
                }
                else
                {
                    Building b;
                    if (Buildings.TryGetValue(id, out b))
                    {
                        preselectedBuildings.Add(b);
                    }
                    else
                    {
                        Resource r;
                        if (Resources.TryGetValue(id, out r))
                        {
                            preselectedResources.Add(r);
                        }
                    }
                }
            }
            // Focused objects also count as selected for drawing: OnDrawAdditionally leaves them
            // out of the selected markers and draws only the focused marker.
            foreach (var id in uiToViewCommands.FocusedObjectIDs)
            {
                IUnit u;
                if (Units.TryGetValue(id, out u))
                {
                    focusedUnits.Add(u);
                }
                else
                {
                    Building b;
                    if (Buildings.TryGetValue(id, out b))
                    {
                        focusedBuildings.Add(b);
                    }
                    else
                    {
                        Resource r;
                        if (Resources.TryGetValue(id, out r))
                        {
                            focusedResources.Add(r);
                        }
                    }
                }
            }

            // update view areas
            OnScreenUnits.Clear();
            OnScreenBuildings.Clear();
            OnScreenResources.Clear();
            // Visibility level per object: IsShown gives 0, otherwise IsSearched gives 1,
            // otherwise 2. Units are only added to their on-screen set, and map accessories only
            // get a level.
            foreach (var gameObject in uiToViewCommands.OnScreenObjects)
            {
                IUnit unit;
                Building building;
                Resource resource;
                MapAccessory mapAccessory;
                if (Units.TryGetValue(gameObject.ID, out unit))
                {
                    OnScreenUnits.Add(unit);
                }
                else if (Buildings.TryGetValue(gameObject.ID, out building))
                {
                    OnScreenBuildings.Add(building);
                    if (gameObject.IsShown)
                    {
                        building.ChangeVisibleLevel(0);
                    }
                    else if (gameObject.IsSearched)
                    {
                        building.ChangeVisibleLevel(1);
                    }
                    else
                    {
                        building.ChangeVisibleLevel(2);
                    }
                }
                else if (Resources.TryGetValue(gameObject.ID, out resource))
                {
                    OnScreenResources.Add(resource);
                    if (gameObject.IsShown)
                    {
                        resource.ChangeVisibleLevel(0);
                    }
                    else if (gameObject.IsSearched)
                    {
                        resource.ChangeVisibleLevel(1);
                    }
                    else
                    {
                        resource.ChangeVisibleLevel(2);
                    }
                }
                else if (MapAccessories.TryGetValue(gameObject.ID, out mapAccessory))
                {
                    if (gameObject.IsShown)
                    {
                        mapAccessory.ChangeVisibleLevel(0);
                    }
                    else if (gameObject.IsSearched)
                    {
                        mapAccessory.ChangeVisibleLevel(1);
                    }
                    else
                    {
                        mapAccessory.ChangeVisibleLevel(2);
                    }
                }
            }
        }

        /// <summary>
        /// A null batch returns at once, so the changed sets keep their contents until the next
        /// non-null batch.
        /// </summary>
        public void ApplyCommands(Command.FieldToViewCommand fieldToViewCommands)
        {
            if (fieldToViewCommands == null) return;

            // Objects changed in the previous batch get Fix before this batch sets any new frame
            // values or parameters; the sets are then cleared to collect this batch's changes.
            foreach (var u in changedUnits)
            {
                u.Fix();
            }
            foreach (var u in changedBuildings)
            {
                u.Fix();
            }
            foreach (var b in changedBullets)
            {
                b.Fix();
            }
            foreach (var e in changedEffects)
            {
                e.Fix();
            }
            changedUnits.Clear();
            changedBuildings.Clear();
            changedBullets.Clear();
            changedEffects.Clear();

            CurrentFieldTime = fieldToViewCommands.CurrentTime;

            // Create, Change and Dispose are tested with separate ifs, so a command matches at
            // most one branch through its single Command value.
            foreach (var unitCommand in fieldToViewCommands.BulletCommands)
            {
                if (unitCommand.Command == Command.FieldToViewCommand.BulletCommand.CommandType.Create)
                {
                    // 弾丸生成
                    var bullet = new Bullet(this, unitCommand.Path);
                    // The effect is loaded from the same path that was passed to the constructor.
                    bullet.SetEffect(EffectContainer.Load(unitCommand.Path));
                    // From, to, existing time and current time together define the bullet's flight
                    // for the view.
                    bullet.SetParameters(unitCommand.PositionFrom, unitCommand.PositionTo, unitCommand.ExistingTime, unitCommand.CurrentTime);
                    Bullets.Add(unitCommand.ID, bullet);
                    AddObject(bullet);
                    changedBullets.Add(bullet);
                    bullet.Play();
                }
                if (unitCommand.Command == Command.FieldToViewCommand.BulletCommand.CommandType.Change)
                {
                    // 弾丸移動
                    var u = Bullets[unitCommand.ID];
                    u.SetParameters(unitCommand.PositionFrom, unitCommand.PositionTo, unitCommand.ExistingTime, unitCommand.CurrentTime);
                    changedBullets.Add(u);
                }
                if (unitCommand.Command == Command.FieldToViewCommand.BulletCommand.CommandType.Dispose)
                {
                    // 弾丸消去
                    var u = Bullets[unitCommand.ID];
                    // The disposed bullet stays in changedBullets, so it still gets one Fix at the
                    // next batch after leaving the dictionary.
                    u.Vanish();
                    Bullets.Remove(unitCommand.ID);
                    changedBullets.Add(u);
                }
            }

            // Map accessories are only created here; no command changes or removes them.
            foreach (var mapAccessoryCommand in fieldToViewCommands.MapAccessoryCommands)
            {
                if (mapAccessoryCommand.Command == Command.FieldToViewCommand.MapAccessoryCommand.CommandType.Create)
                {
                    var mapAccessory = new MapAccessory(this);
                    mapAccessory.LoadObject(mapAccessoryCommand.ModelPath);
                    mapAccessory.Position = mapAccessoryCommand.Position;
                    AddObject(mapAccessory);
                    MapAccessories.Add(mapAccessoryCommand.ID, mapAccessory);
                }
            }

            foreach (var objectCommand in fieldToViewCommands.ObjectCommands)
            {
                if (objectCommand.Command == Command.FieldToViewCommand.ObjectCommand.CommandType.Create)
                {
                    // 物体生成
                    if (objectCommand.Object == ObjectType.Unit)
                    {
                        // IsMassModel picks a Unit, otherwise a UniqueUnit; both get the same
                        // setup and share the Units dictionary.
                        if (objectCommand.IsMassModel)
                        {
                            var u = new Unit(this);
                            u.LoadObject(objectCommand.ModelPath);
                            u.Radius = objectCommand.Radius;
                            u.Height = objectCommand.Height;
                            u.HpBarHeight = objectCommand.HpBarHeight;
                            // The final argument is true on Create and false on Change; the second
                            // overload sets hp and maxHP as floats.
                            u.SetFrameValues(ref objectCommand.PositionFrom, ref objectCommand.PositionTo, objectCommand.FrontAngleFrom, objectCommand.FrontAngleTo, true);
                            u.SetFrameValues((float)objectCommand.hp, (float)objectCommand.maxHP);
                            Units.Add(objectCommand.ID, u);
                            AddObject(u);
                            changedUnits.Add(u);
                        }
                        else
                        {
                            var u = new UniqueUnit(this);
                            u.LoadObject(objectCommand.ModelPath);
                            u.Radius = objectCommand.Radius;
                            u.Height = objectCommand.Height;
                            u.HpBarHeight = objectCommand.HpBarHeight;
                            u.SetFrameValues(ref objectCommand.PositionFrom, ref objectCommand.PositionTo, objectCommand.FrontAngleFrom, objectCommand.FrontAngleTo, true);
                            u.SetFrameValues((float)objectCommand.hp, (float)objectCommand.maxHP);
                            Units.Add(objectCommand.ID, u);
                            AddObject(u);
                            changedUnits.Add(u);
                        }
                    }
                    else if (objectCommand.Object == ObjectType.Building)
                    {
                        var b = new Building(this);
                        b.LoadObject(objectCommand.ModelPath, objectCommand.ModelLevel);
                        b.Width = objectCommand.Width;
                        b.Height = objectCommand.Height;
                        b.HpBarHeight = objectCommand.HpBarHeight;
                        b.SetFrameValues(ref objectCommand.PositionFrom, ref objectCommand.PositionTo, objectCommand.FrontAngleFrom, objectCommand.FrontAngleTo, true);
                        b.SetFrameValues((float)objectCommand.hp, (float)objectCommand.maxHP);
                        Buildings.Add(objectCommand.ID, b);
                        AddObject(b);
                        changedBuildings.Add(b);
                    }
                    else if (objectCommand.Object == ObjectType.Resource)
                    {
                        // Resources take PositionFrom directly instead of using frame values, and
                        // never join a changed set, so Fix is never called on them.
                        var r = new Resource(this);
                        r.LoadObject(objectCommand.ModelPath);
                        r.Position = objectCommand.PositionFrom;
                        r.Radius = objectCommand.Radius;
                        r.Width = objectCommand.Width;
                        r.Height = objectCommand.Height;
                        Resources.Add(objectCommand.ID, r);
                        AddObject(r);
                    }
                }
                // Change reloads the building model at ModelLevel every time, but a unit only gets
                // new frame values and a motion state.
                if (objectCommand.Command == Command.FieldToViewCommand.ObjectCommand.CommandType.Change)
                {
                    // データ変更
                    if (objectCommand.Object == ObjectType.Unit)
                    {
                        var u = Units[objectCommand.ID];
                        u.SetFrameValues(ref objectCommand.PositionFrom, ref objectCommand.PositionTo, objectCommand.FrontAngleFrom, objectCommand.FrontAngleTo, false);
                        u.SetMotionState(objectCommand.MotionState);
                        changedUnits.Add(u);
                    }
                    else if (objectCommand.Object == ObjectType.Building)
                    {
                        var b = Buildings[objectCommand.ID];
                        b.SetFrameValues(ref objectCommand.PositionFrom, ref objectCommand.PositionTo, objectCommand.FrontAngleFrom, objectCommand.FrontAngleTo, false);
                        // The model of the building's construction state (planned, under construction, built).
                        b.LoadObject(objectCommand.ModelPath, objectCommand.ModelLevel);
                        changedBuildings.Add(b);
                    }
                }
                // HPChange is its own if, and Dispose is the else of it, so a command of any other
                // type skips both.
                if (objectCommand.Command == Command.FieldToViewCommand.ObjectCommand.CommandType.HPChange)
                {
                    // データ変更
                    if (objectCommand.Object == ObjectType.Unit)
                    {
                        var u = Units[objectCommand.ID];
                        u.SetFrameValues((float)objectCommand.hp, (float)objectCommand.maxHP);
                        changedUnits.Add(u);
                    }
                    else if (objectCommand.Object == ObjectType.Building)
                    {
                        var b = Buildings[objectCommand.ID];
                        b.SetFrameValues((float)objectCommand.hp, (float)objectCommand.maxHP);
                        changedBuildings.Add(b);
                    }
                }
                else if (objectCommand.Command == Command.FieldToViewCommand.ObjectCommand.CommandType.Dispose)
                {
                    // 物体削除
                    if (objectCommand.Object == ObjectType.Unit)
                    {
                        var u = Units[objectCommand.ID];
                        // The unit is cast to Object3D because RemoveObject takes an object, not
                        // the IUnit interface.
                        var uo = (u as Object3D);
                        Units.Remove(objectCommand.ID);
                        RemoveObject(uo);
                        // A disposed unit or building still joins the changed set, so it gets a
                        // last Fix at the next batch.
                        changedUnits.Add(u);
                    }
                    else if (objectCommand.Object == ObjectType.Building)
                    {
                        var b = Buildings[objectCommand.ID];
                        Buildings.Remove(objectCommand.ID);
                        RemoveObject(b);
                        changedBuildings.Add(b);
                    }
                    else if (objectCommand.Object == ObjectType.Resource)
                    {
                        var r = Resources[objectCommand.ID];
                        Resources.Remove(objectCommand.ID);
                        RemoveObject(r);
                    }
                }
            }

            // Change indexes the dictionary and throws on an unknown ID, while Stop and StopRoot
            // ignore unknown IDs.
            foreach (var effectCommand in fieldToViewCommands.EffectCommands)
            {
                if (effectCommand.Command == Command.FieldToViewCommand.EffectCommand.CommandType.Create)
                {
                    var effect = new Effect(this, effectCommand.Path);
                    effect.SetParameters(effectCommand.PositionFrom, effectCommand.PositionTo);
                    AddObject(effect);
                    Effects.Add(effectCommand.ID, effect);
                    changedEffects.Add(effect);
                    effect.Play();
                }
                else if (effectCommand.Command == Command.FieldToViewCommand.EffectCommand.CommandType.Change)
                {
                    var u = Effects[effectCommand.ID];
                    u.SetParameters(effectCommand.PositionFrom, effectCommand.PositionTo);
                    changedEffects.Add(u);
                }
                else if (effectCommand.Command == Command.FieldToViewCommand.EffectCommand.CommandType.Stop)
                {
                    Effect u = null;
                    if (Effects.TryGetValue(effectCommand.ID, out u))
                    {
                        u.Stop();
                        u.Vanish();
                        Effects.Remove(effectCommand.ID);
                        changedEffects.Add(u);
                    }
                }
                else if (effectCommand.Command == Command.FieldToViewCommand.EffectCommand.CommandType.StopRoot)
                {
                    Effect u = null;
                    if (Effects.TryGetValue(effectCommand.ID, out u))
                    {
                        // StopRoot keeps the effect in the dictionary; OnUpdating removes it once
                        // IsPlaying turns false.
                        u.StopRoot();
                        changedEffects.Add(u);
                    }
                }
            }


            // Uses the same path cache as the UI sounds, so a source made by either stream is
            // reused by the other.
            foreach (var sound in fieldToViewCommands.SoundEffects)
            {
                SoundSource source = null;
                if (soundSourceCaches.TryGetValue(sound, out source))
                {
                    Engine.Sound.Play(source);
                }
                else
                {
                    source = Engine.Sound.CreateSoundSource(sound, true);
                    Engine.Sound.Play(source);
                    soundSourceCaches.Add(sound, source);
                }
            }


            if (fieldToViewCommands.ViewingAreaCommand_ != null)
            {
                var c = fieldToViewCommands.ViewingAreaCommand_;
                // Raw viewing-area data and its dimensions go to the map unchanged.
                World.Map.SetViewingArea(c.Data, c.Width, c.Height);
            }
        }

        protected override void OnUpdating()
        {
            base.OnUpdating();

            // Cleanup runs only when the field time is a multiple of 10, and runs again on each
            // frame that the time stays there; for example, every frame while CurrentFieldTime is
            // 20.
            if (CurrentFieldTime % 10 == 0)
            {
                removingIDs.Clear();
                foreach (var o in Effects)
                {
                    // An effect that has stopped playing is vanished and its key queued; the keys
                    // are removed after the loop.
                    if (!o.Value.IsPlaying())
                    {
                        removingIDs.Add(o.Key);
                        o.Value.Vanish();
                    }
                }

                foreach (var i in removingIDs)
                {
                    Effects.Remove(i);
                }
            }
        }

        /// <summary>
        /// 物体を中心にオブジェクトを描画する
        /// </summary>
        const float markerHeight = 2;
        /// <summary>
        /// Chooses which texture of a size set a marker uses.
        /// </summary>
        private enum ObjectMarkerType { Preselected, Selected, Focused }

        /// <summary>
        /// Draws a rotating square textured quad under each object, markerHeight above its
        /// position, and skips objects found in without. Here c and s are the cosine and sine of
        /// the rotation angle.
        /// </summary>
        private void DrawObjectMarker<T>(IEnumerable<Renderer.IObject> objects, ISet<T> without, float c, float s, ObjectMarkerType type) where T : class ,Renderer.IObject
        {
            foreach (var o in objects)
            {
                if (without != null && without.Contains(o)) continue;

                if (o.Radius > 0.0f)
                {
                    // The half-size is 1.2 times the radius; for example, radius 20 gives r = 24,
                    // which selects the 128 textures.
                    var r = o.Radius * 1.2f;

                    Color color = new Color(255, 255, 255, 255);
                    Texture2D texture = null;
                    if (r < 16)
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect64;
                        if (type == ObjectMarkerType.Selected) texture = select64;
                        if (type == ObjectMarkerType.Focused) texture = focused64;
                    }
                    else if (r < 32)
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect128;
                        if (type == ObjectMarkerType.Selected) texture = select128;
                        if (type == ObjectMarkerType.Focused) texture = focused128;
                    }
                    else
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect512;
                        if (type == ObjectMarkerType.Selected) texture = select512;
                        if (type == ObjectMarkerType.Focused) texture = focused512;
                    }

                    var h = markerHeight;

                    // Each corner is (±r, ±r) rotated in the XZ plane: x = c·dx + s·dz and z =
                    // −s·dx + c·dz. The UVs (0,0), (1,0), (1,1), (0,1) follow the corner order.
                    DrawSpriteAdditionally(o.Position + new Vector3DF(+c * -r + +s * -r, h, -s * -r + +c * -r), o.Position + new Vector3DF(+c * +r + +s * -r, h, -s * +r + +c * -r), o.Position + new Vector3DF(+c * +r + +s * +r, h, -s * +r + +c * +r), o.Position + new Vector3DF(+c * -r + +s * +r, h, -s * -r + +c * +r), color, color, color, color, new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1), texture, AlphaBlendMode.Blend, false, true);
                }
                else
                {
                    // 矩形の判定を含む
                    var w = o.Width;
                    var h = o.Height;

                    // Objects with no positive radius use half the diagonal of width and height,
                    // scaled by 1.2. For example, a 10×10 object gives sqrt(200)·1.2/2 ≈ 8.49, so
                    // it uses the 64 textures.
                    var r = (float)Math.Sqrt(w * w + h * h) * 1.2f / 2.0f;

                    Color color = new Color(255, 255, 255, 255);
                    Texture2D texture = null;
                    if (r < 16)
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect64;
                        if (type == ObjectMarkerType.Selected) texture = select64;
                        if (type == ObjectMarkerType.Focused) texture = focused64;
                    }
                    else if (r < 32)
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect128;
                        if (type == ObjectMarkerType.Selected) texture = select128;
                        if (type == ObjectMarkerType.Focused) texture = focused128;
                    }
                    else
                    {
                        if (type == ObjectMarkerType.Preselected) texture = preselect512;
                        if (type == ObjectMarkerType.Selected) texture = select512;
                        if (type == ObjectMarkerType.Focused) texture = focused512;
                    }

                    var hh = markerHeight;

                    DrawSpriteAdditionally(o.Position + new Vector3DF(+c * -r + +s * -r, hh, -s * -r + +c * -r), o.Position + new Vector3DF(+c * +r + +s * -r, hh, -s * +r + +c * -r), o.Position + new Vector3DF(+c * +r + +s * +r, hh, -s * +r + +c * +r), o.Position + new Vector3DF(+c * -r + +s * +r, hh, -s * -r + +c * +r), color, color, color, color, new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1), texture, AlphaBlendMode.Blend, false, true);
                }
            }
        }

        /// <summary>
        /// Draws selection markers, then building-area overlays, after the base drawing.
        /// </summary>
        protected override void OnDrawAdditionally()
        {
            base.OnDrawAdditionally();
            // The rotation angle in radians grows by 1 every 30 field ticks; for example, time 30
            // with SubFrame 0 gives d = 1.
            var d = (CurrentFieldTime + SubFrame) / 30.0f;
            var c = (float)Math.Cos(d);
            var s = (float)Math.Sin(d);

            // 選択オブジェクト
            DrawObjectMarker<Renderer.IObject>(preselectedUnits, null, c, s, ObjectMarkerType.Preselected);
            DrawObjectMarker<Renderer.IObject>(preselectedBuildings, null, c, s, ObjectMarkerType.Preselected);
            DrawObjectMarker<Renderer.IObject>(preselectedResources, null, c, s, ObjectMarkerType.Preselected);
            // Focused objects are left out here, so a focused selected object shows only the
            // focused marker drawn below.
            DrawObjectMarker(selectedUnits, focusedUnits, c, s, ObjectMarkerType.Selected);
            DrawObjectMarker(selectedBuildings, focusedBuildings, c, s, ObjectMarkerType.Selected);
            DrawObjectMarker(selectedResources, focusedResources, c, s, ObjectMarkerType.Selected);
            DrawObjectMarker<Renderer.IObject>(focusedUnits, null, c, s, ObjectMarkerType.Focused);
            DrawObjectMarker<Renderer.IObject>(focusedBuildings, null, c, s, ObjectMarkerType.Focused);
            DrawObjectMarker<Renderer.IObject>(focusedResources, null, c, s, ObjectMarkerType.Focused);

            // 建築めりめり情報
            Color okColor = new Color(0, 255, 0, 100);
            Color ngColor = new Color(255, 0, 0, 100);
            foreach (var area in World.UI.BuildingAreas)
            {
                if (area.Enabled)
                {
                    // Each area is an untextured quad from (1,1,1) to (15,1,15) relative to the
                    // area position.
                    DrawSpriteAdditionally(area.Position + new Vector3DF(1, 1, 1), area.Position + new Vector3DF(15, 1, 1), area.Position + new Vector3DF(15, 1, 15), area.Position + new Vector3DF(1, 1, 15), okColor, okColor, okColor, okColor, new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1), null, AlphaBlendMode.Blend, false, true);
                }
                else
                {
                    DrawSpriteAdditionally(area.Position + new Vector3DF(1, 1, 1), area.Position + new Vector3DF(15, 1, 1), area.Position + new Vector3DF(15, 1, 15), area.Position + new Vector3DF(1, 1, 15), ngColor, ngColor, ngColor, ngColor, new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1), null, AlphaBlendMode.Blend, false, true);

                }
            }
        }

        /// <summary>
        /// Picks a renderer debug buffer from keys Q, W, E, R, T, Y and U; if several are pushed in
        /// the same frame, the first in that order wins.
        /// </summary>
        private void DebugGraphics()
        {
            var set = Settings;
            if (Engine.Keyboard.GetKeyState(Keys.Q) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.FinalImage;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.W) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.DiffuseColor;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.E) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.SpecularColor;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.R) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.Smoothness;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.T) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.Occulusion;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.Y) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.Normal;
            }
            else if (Engine.Keyboard.GetKeyState(Keys.U) == KeyState.Push)
            {
                VisualizedBuffer = Renderer.VisualizedBufferType.Environment;
            }

            Settings = set;
        }
    }
}
