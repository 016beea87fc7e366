/*
 * Holds every boid in a game and moves them together. LoadContent loads the static content once:
 * the trail texture, 17 insignia textures and the ship part models. Each Flock instance owns its
 * boid list and a seeded Random. Update first takes per-team snapshots (biggest flocks, team and
 * insignia counts) and a pairwise squared-distance matrix, hands these to each boid's own Update,
 * then gives grey boids (team -1) to empty players. Methods that add or remove boids clear
 * distSquareds so the next Update reallocates it at the new size.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;
#endregion

namespace Influence
{
    class Flock
    {
        private const int SHIP_COUNT = 9;

        public static Texture2D trail;
        public static Vector2 trailCenter;

        /// <summary>
        /// Indexed by insignia number 0 to 16; LoadContent fills it before loading any model,
        /// because LoadModel reads from it.
        /// </summary>
        public static List<Texture2D> textures;

        public static Model core;
        public static Model[] agility;
        public static Model[] resistance;
        public static Model[] speed;

        /// <summary>
        /// Per-instance buffers shared by every batch in the 3D Draw; each batch resizes them to
        /// its own boid count before filling them.
        /// </summary>
        Matrix[] instanceTransforms;
        Vector4[] secondaryColor;
        Vector4[] tertiaryColor;
        Vector4[] primaryColor;
        Vector4[] otherData;

        public static readonly Color baseColor = Color.Gray;

        internal static void LoadContent(ContentManager content)
        {
            trail = content.Load<Texture2D>("trail");
            // Integer division drops the remainder, so a 33 by 17 texture gives a center of (16,
            // 8).
            trailCenter = new Vector2(trail.Width / 2, trail.Height / 2);

            //UPDATED EFFECT SHARD TEXTURES
            textures = new List<Texture2D>();
            // Seventeen textures named 0 through 16 are loaded in order, so each list index equals
            // its file number.
            for (int i = 0; i <= 16; i++)
                textures.Add(content.Load<Texture2D>("Textures/" + i));

            Effect defaultEffect = content.Load<Effect>("ComplexEffect");
            // All part models share one effect asset, but LoadModel gives each mesh part its own
            // clone.
            core = LoadModel(content, defaultEffect, "3DShips/idParts/A0");
            agility = new Model[3] { 
            LoadModel(content, defaultEffect, "3DShips/idParts/A1"), 
            LoadModel(content, defaultEffect, "3DShips/idParts/A3"),
            LoadModel(content, defaultEffect, "3DShips/idParts/A5")};
            resistance = new Model[3] { 
            LoadModel(content, defaultEffect, "3DShips/idParts/R1"), 
            LoadModel(content, defaultEffect, "3DShips/idParts/R3"),
            LoadModel(content, defaultEffect, "3DShips/idParts/R5")};
            speed = new Model[3] { 
            LoadModel(content, defaultEffect, "3DShips/idParts/S1"), 
            LoadModel(content, defaultEffect, "3DShips/idParts/S3"),
            LoadModel(content, defaultEffect, "3DShips/idParts/S5")};
        }

        /// <summary>
        /// Gives every mesh part a separate clone of e, so parameters set on one part's effect do
        /// not reach the others. Each clone goes to ComplexEffect.SetEffect, and then
        /// ComplexEffect.Texture is set to the texture for FCOptions.PlayerInsignia.
        /// </summary>
        private static Model LoadModel(ContentManager content, Effect e, string location)
        {
            Model rVal = content.Load<Model>(location);
            foreach (ModelMesh mesh in rVal.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = e.Clone();
                    NetworkStateManagement.ComplexEffect.SetEffect(meshPart.Effect);
                    NetworkStateManagement.ComplexEffect.Texture = textures[NetworkStateManagement.Screens.FCOptions.PlayerInsignia];
                }
            }
            return rVal;
        }

        /// <summary>
        /// A boid's index in this list is the ID used by GetBoidInfo(int), SetBoidInfo and the
        /// distSquareds matrix.
        /// </summary>
        List<Boid> _boids;
        System.Random _random;
        GameSettings settings;

        /// <summary>
        /// If either this or settings.Respawn is set, Update hands a grey boid to each player left
        /// with none.
        /// </summary>
        public bool RespawnThisGame = false;

        int flockCounter;
        /// <summary>
        /// The setter wraps the value into the boid count: with 10 boids, setting 13 stores 3. C# %
        /// keeps the sign, so -1 stays -1, and setting it with no boids throws
        /// DivideByZeroException.
        /// </summary>
        public int FlockCounter
        {
            get { return flockCounter; }
            set { flockCounter = value % _boids.Count; }
        }
        /// <summary>
        /// Both start true, and Update only ever sets them false: Indefatigable when a boid leaves
        /// settings.ActiveTeam, MindControl when a grey boid joins it.
        /// </summary>
        public bool Indefatigable { get; protected set; }
        public bool MindControl { get; protected set; }

        public Flock(bool multiplayer, GameSettings settings, int randomSeed)
        {
            this.settings = settings;

            _boids=new List<Boid>();
            // Flocks built with the same seed draw the same sequence from _random; BurnRandom
            // moves this sequence forward.
            _random = new Random(randomSeed);
            RespawnThisGame = false;
            MindControl = true;
            Indefatigable = true;
        }

        /// <summary>
        /// Grey boids get team -1, start at the given point (the world center by default) and face
        /// a random unit heading. distSquareds is cleared because its size must match the boid
        /// count.
        /// </summary>
        internal void AddGreyBoids(int num) { AddGreyBoids(num, settings.WorldSize / 2); }
        internal void AddGreyBoids(int num, Vector2 location)
        {
            for (int i = 0; i < num; i++)
            {
                double theta = 2 * Math.PI * Util.random.NextDouble();
                _boids.Add(new Boid(-1, location, new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta)), _random, settings));
            }
            distSquareds = null;
        }
        internal void AddColoredBoids(int num, int team, int type, Vector2 location, ParticleManager pm)
        {
            for (int i = 0; i < num; i++)
            {
                double theta = 2*Math.PI*Util.random.NextDouble();
                Boid toAdd=new Boid(team, location,
                                new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta)), _random, settings);
                // A negative type keeps whatever ship type the Boid constructor gave the boid.
                if (type >= 0) toAdd.SetShipType(type);
                // pm is optional; with null, the new boid gets no target ring.
                if (pm != null) pm.AddParticle(new TargetRingParticle(toAdd, true));
                _boids.Add(toAdd);
            }
            distSquareds = null;
        }

        /// <summary>
        /// Recomputed at the start of each Update; teamCounts is indexed by player, insigniaCounts
        /// by insignia number.
        /// </summary>
        int[] teamCounts,insigniaCounts;

        /// <summary>
        /// For each player, the boid with the largest FlockSize or FriendlyFlockSize; null for a
        /// player with no boids.
        /// </summary>
        Boid[] biggestFlockByTeam,biggestFriendlyFlockByTeam;

        /// <summary>
        /// Symmetric matrix of squared distances between boids i and j, sized to the boid count.
        /// Null means the next Update must reallocate it.
        /// </summary>
        float[,] distSquareds;

        /// <summary>
        /// The snapshots and distances are taken once, before any boid moves. Every boid in this
        /// frame therefore sees the same counts, even if earlier boids change team during the loop.
        /// </summary>
        internal void Update(float deltaInSec, ParticleManager pm)
        {
            SetBiggestFlockOfTeam(ref biggestFlockByTeam);
            SetBiggestFriendlyFlockOfTeam(ref biggestFriendlyFlockByTeam);

            //find each boids team size ahead of time.

            SetTeamCounts(out teamCounts);
            // insigniaCounts is refreshed only in team play; otherwise boids receive whatever it
            // last held, which is null if it was never set.
            if (settings.TeamPlay)
                SetInsigniaCounts(out insigniaCounts);

            //link between computer enemy AI and distance between boids.

            if (distSquareds == null) distSquareds = new float[_boids.Count, _boids.Count];
            // Each pair is computed once and mirrored: with 3 boids only (0,1), (0,2) and (1,2)
            // are measured, and the diagonal is set to zero.
            for (int i = 0; i < _boids.Count; i++)
            {
                for (int j = i; j < _boids.Count; j++)
                {
                    if (j == i) distSquareds[j, i] = 0;
                    else distSquareds[j, i]=distSquareds[i, j] 
                        = (_boids[i].Position - _boids[j].Position).LengthSquared();
                }
            }

            //update the boids.
            for (int i = 0; i < _boids.Count; i++)
            {
                // An IndexOutOfRangeException from one boid skips only that boid, including its
                // team-change check, and the loop goes on.
                try
                {
                    int oldTeam = _boids[i].Team;
                    _boids[i].Update(deltaInSec, _boids, i, distSquareds, pm, teamCounts, biggestFlockByTeam, biggestFriendlyFlockByTeam,insigniaCounts);
                    int newTeam = _boids[i].Team;
                    // Comparing the team before and after the boid's Update is what clears
                    // Indefatigable or MindControl.
                    if (oldTeam != newTeam)
                    {
                        if (oldTeam == settings.ActiveTeam) Indefatigable = false;
                        if (newTeam == settings.ActiveTeam && oldTeam == -1) MindControl = false;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    continue;
                }
            }
            if (RespawnThisGame || settings.Respawn)
            {
                // Uses live counts (forceInstant), because boids may have changed team during this
                // Update. For example, if players 1 and 3 are empty and grey boids sit at 5 and 8,
                // boid 5 goes to player 1 and boid 8 to player 3. Once no grey boid is left,
                // further empty players get none.
                int freeBoid = FindGreyBoid();
                for (int i = 0; i < settings.PlayerCount; i++)
                    if (freeBoid >= 0 && TeamCount(i, true) <= 0)
                    {
                        BoidInfo bi = GetBoidInfo(freeBoid);
                        bi.Team = i;
                        SetBoidInfo(freeBoid, bi, pm);
                        freeBoid = FindGreyBoid();
                    }
            }
            for (int i = 0; i < settings.PlayerCount; i++)
            {
                // Music receives the counts from the start of this Update, because TeamCount
                // without forceInstant reads teamCounts.
                if(settings.Music!=null)
                    settings.Music.ReportTeamSize(TeamCount(i), i);
            }
        }

        /// <summary>
        /// Adds each player's boid count to the slot of that player's insignia, so teammates who
        /// share an insignia pool their counts. For example, players 0 and 2 with insignia 4 and 10
        /// and 6 boids give 16 in slot 4. Reads the teamCounts field, so it must run after
        /// SetTeamCounts.
        /// </summary>
        private void SetInsigniaCounts(out int[] rVal)
        {
            rVal = new int[17];
            for (int i = 0; i < settings.PlayerCount; i++)
                rVal[settings.teamInsignia[i]] += teamCounts[i];
        }

        /// <summary>
        /// Builds a fresh array on each call. Grey boids (team -1) are not counted, and every other
        /// team must be below settings.PlayerCount.
        /// </summary>
        private void SetTeamCounts(out int[] rVal)
        {
            rVal = new int[settings.PlayerCount];
            foreach (Boid boid in _boids)
                if (boid.Team >= 0) rVal[boid.Team]++;
        }

        /// <summary>
        /// The array is reused across frames and created only when null, then cleared so players
        /// without boids end up null. The strict &lt; keeps the first boid in list order when sizes
        /// tie.
        /// </summary>
        private void SetBiggestFriendlyFlockOfTeam(ref Boid[] rVal)
        {
            if (rVal == null) rVal = new Boid[settings.PlayerCount];
            for (int i = 0; i < rVal.Length; i++)
                rVal[i] = null;

            foreach (Boid boid in _boids)
                if (boid.Team >= 0)
                    if (rVal[boid.Team] == null || rVal[boid.Team].FriendlyFlockSize < boid.FriendlyFlockSize)
                        rVal[boid.Team] = boid;
        }

        /// <summary>
        /// Same pass as SetBiggestFriendlyFlockOfTeam, but compares FlockSize.
        /// </summary>
        private void SetBiggestFlockOfTeam(ref Boid[] rVal)
        {
            if (rVal == null) rVal = new Boid[settings.PlayerCount];
            for (int i = 0; i < rVal.Length; i++)
                rVal[i] = null;

            foreach (Boid boid in _boids)
                if (boid.Team >= 0)
                    if (rVal[boid.Team] == null || rVal[boid.Team].FlockSize < boid.FlockSize)
                        rVal[boid.Team] = boid;
        }

        /// <summary>
        /// Returns the lowest list index of a grey boid, or -1 when there is none.
        /// </summary>
        private int FindGreyBoid()
        {
            for (int i = 0; i < _boids.Count; i++)
                if (_boids[i].Team == -1) return i;
            return -1;
        }

        internal void Draw(SpriteBatch spriteBatch)
        {
            foreach (Boid _boid in _boids)
                _boid.Draw(spriteBatch);
        }

        /// <summary>
        /// Each boid is drawn as a core model plus one model for each part kind whose level is
        /// above zero. Levels 1 to 3 go to lists 0 to 2, so a level above 3 would index past them.
        /// Each of the nine part batches and the final core batch fills the shared buffers and
        /// makes one DrawInstances call.
        /// </summary>
        internal void Draw(SpriteBatch spriteBatch, IModelManager modelManager, Vector2 camBounds)
        {
            List<Boid>[] resistance = new List<Boid>[3];
            List<Boid>[] agility = new List<Boid>[3];
            List<Boid>[] speed = new List<Boid>[3];
            for (int i = 0; i < 3; i++) 
            {
                resistance[i] = new List<Boid>();
                agility[i] = new List<Boid>();
                speed[i] = new List<Boid>();
            }
            foreach (Boid boid in _boids)
            {
                if(boid.Resistance>0)resistance[boid.Resistance-1].Add(boid);
                if(boid.Agility>0)agility[boid.Agility-1].Add(boid);
                if(boid.Speed>0)speed[boid.Speed-1].Add(boid);
            }

            for (int i = 0; i < 3; i++)
            {
                // Resizing to exactly this batch's count leaves no entries from a larger earlier
                // batch past the end; Array.Resize reallocates only when the length changes.
                Array.Resize<Matrix>(ref instanceTransforms, resistance[i].Count);
                Array.Resize<Vector4>(ref secondaryColor, resistance[i].Count);
                Array.Resize<Vector4>(ref tertiaryColor, resistance[i].Count);
                Array.Resize<Vector4>(ref primaryColor, resistance[i].Count);
                Array.Resize<Vector4>(ref otherData, resistance[i].Count);
                for (int j = 0; j < resistance[i].Count; j++)
                {
                    instanceTransforms[j] = resistance[i][j].GetWorld(camBounds);
                    primaryColor[j] = resistance[i][j].PrimaryColor;
                    secondaryColor[j] = resistance[i][j].SecondaryColor;
                    tertiaryColor[j] = resistance[i][j].TertiaryColor;
                    // Packs the insignia number and alpha with two constant 0.5 values into one
                    // vector per instance.
                    otherData[j] = new Vector4(resistance[i][j].Insignia, resistance[i][j].Alpha, 0.5f, 0.5f);
                }
                modelManager.DrawInstances(ModelManager.resistance[i], instanceTransforms,
                    primaryColor, secondaryColor, tertiaryColor, otherData,
                    settings.view, settings.projection, settings.Camera);
            }

            for (int i = 0; i < 3; i++)
            {
                Array.Resize<Matrix>(ref instanceTransforms, agility[i].Count);
                Array.Resize<Vector4>(ref secondaryColor, agility[i].Count);
                Array.Resize<Vector4>(ref tertiaryColor, agility[i].Count);
                Array.Resize<Vector4>(ref primaryColor, agility[i].Count);
                Array.Resize<Vector4>(ref otherData, agility[i].Count);
                for (int j = 0; j < agility[i].Count; j++)
                {
                    instanceTransforms[j] = agility[i][j].GetWorld(camBounds);
                    primaryColor[j] = agility[i][j].PrimaryColor;
                    secondaryColor[j] = agility[i][j].SecondaryColor;
                    tertiaryColor[j] = agility[i][j].TertiaryColor;
                    otherData[j] = new Vector4(agility[i][j].Insignia, agility[i][j].Alpha, 0.5f, 0.5f);
                }
                modelManager.DrawInstances(ModelManager.agility[i], instanceTransforms,
                    primaryColor, secondaryColor, tertiaryColor, otherData,
                    settings.view, settings.projection, settings.Camera);
            }
            
            for (int i = 0; i < 3; i++)
            {
                Array.Resize<Matrix>(ref instanceTransforms, speed[i].Count);
                Array.Resize<Vector4>(ref secondaryColor, speed[i].Count);
                Array.Resize<Vector4>(ref tertiaryColor, speed[i].Count);
                Array.Resize<Vector4>(ref primaryColor, speed[i].Count);
                Array.Resize<Vector4>(ref otherData, speed[i].Count);
                for (int j = 0; j < speed[i].Count; j++)
                {
                    instanceTransforms[j] = speed[i][j].GetWorld(camBounds);
                    primaryColor[j] = speed[i][j].PrimaryColor;
                    secondaryColor[j] = speed[i][j].SecondaryColor;
                    tertiaryColor[j] = speed[i][j].TertiaryColor;
                    otherData[j] = new Vector4(speed[i][j].Insignia, speed[i][j].Alpha, 0.5f, 0.5f);
                }
                modelManager.DrawInstances(ModelManager.speed[i], instanceTransforms,
                    primaryColor, secondaryColor, tertiaryColor, otherData,
                    settings.view, settings.projection, settings.Camera);
            }

            // Every boid gets the core model, so this last batch covers the whole list.
            Array.Resize<Matrix>(ref instanceTransforms, _boids.Count);
            Array.Resize<Vector4>(ref secondaryColor, _boids.Count);
            Array.Resize<Vector4>(ref tertiaryColor, _boids.Count);
            Array.Resize<Vector4>(ref primaryColor, _boids.Count);
            Array.Resize<Vector4>(ref otherData, _boids.Count);
            for (int j = 0; j < _boids.Count; j++)
            {
                instanceTransforms[j] = _boids[j].GetWorld(camBounds);
                primaryColor[j] = _boids[j].PrimaryColor;
                secondaryColor[j] = _boids[j].SecondaryColor;
                tertiaryColor[j] = _boids[j].TertiaryColor;
                otherData[j] = new Vector4(_boids[j].Insignia, _boids[j].Alpha, 0.5f, 0.5f);
            }
            modelManager.DrawInstances(ModelManager.core, instanceTransforms,
                primaryColor, secondaryColor, tertiaryColor, otherData,
                settings.view, settings.projection, settings.Camera);
        }

        /// <summary>
        /// Adds one boid for each team 0 to num-1, and throws if there are fewer team colors than
        /// teams. Start points are spaced evenly on a circle around the world center, with radius a
        /// quarter of the world diagonal; with num 4 they sit at 0, 90, 180 and 270 degrees. Each
        /// team takes a random remaining point and a velocity aimed at the center, whose length
        /// equals the circle radius.
        /// </summary>
        internal void AddColoredBoids(int num, ParticleManager pm)
        {
            if (num > settings.teamColors.Length)
                throw new Exception("Insufficient Colors Specified");

            distSquareds = null;
            List<Vector2> starts = new List<Vector2>();
            for (int i = 0; i < num; i++)
            {
                double theta = i * 2 * Math.PI / num;
                starts.Add(new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta)) * 0.25f * settings.WorldSize.Length() + settings.WorldSize / 2);
            }
            // This unseeded Random picks the start points, so assigning them draws nothing from
            // _random.
            Random rng = new Random();
            for (int i = 0; i < num; i++)
            {
                int remove = rng.Next(starts.Count);
                _boids.Add(new Boid(i, starts[remove], settings.WorldSize / 2 - starts[remove], _random, settings));
                // Removing the used point gives each start point to one team only.
                starts.RemoveAt(remove);
                if(pm!=null) pm.AddParticle(new TargetRingParticle(_boids[_boids.Count - 1],true));
            }
        }

        internal void AddTeamRingParticles(ParticleManager pm)
        {
            foreach (Boid _boid in _boids)
            {
                if (_boid.Team >= 0 && pm!=null)
                    pm.AddParticle(new TargetRingParticle(_boid,true));
            }
        }


        internal void DrawTrails(NetworkStateManagement.Particles3D.BoidParticleManager ps)
        {
            foreach (Boid _boid in _boids)
                _boid.DrawTrail(ps);
        }

        /// <summary>
        /// Returns the first boid of the active team whose squared distance to that team's target
        /// is under 50/Zoom. At Zoom 2 the limit is 25, which is a distance of 5.
        /// </summary>
        internal Boid ClickedBoid()
        {
            foreach (Boid _boid in _boids)
                if (_boid.Team == settings.ActiveTeam && 
                    (_boid.Position - settings.GetTarget(settings.ActiveTeam)).LengthSquared() < 50/ settings.Zoom)
                    return _boid;
            return null;
        }
        /// <summary>
        /// Reads the array filled at the start of the last Update; before the first Update it is
        /// null.
        /// </summary>
        internal Boid GetBiggestFlockOfTeam(int team)
        {
            return biggestFlockByTeam[team];
        }
        internal Boid GetBiggestFriendlyFlockOfTeam(int team)
        {
            return biggestFriendlyFlockByTeam[team];
        }
        /// <summary>
        /// Returns -1 for an empty flock, or while no side holds every boid. In team play, every
        /// boid must be non-grey and share one insignia; the player with the most boids in the
        /// cached counts is returned, and ties go to the lowest index. Otherwise all boids must
        /// share one team, which is returned, so an all-grey flock also returns -1.
        /// </summary>
        internal int GetWinner()
        {
            if (_boids.Count > 0)
            {
                if (settings.TeamPlay)
                {
                    if (_boids[0].Team < 0) return -1;
                    int insignia = settings.teamInsignia[_boids[0].Team];
                    for (int i = 0; i < _boids.Count; i++)
                    {
                        if (_boids[i].Team < 0
                            ||
                            settings.teamInsignia[_boids[i].Team] != insignia)
                            return -1;
                    }
                    int maxPlayer = 0;
                    int maxPlayerCount = TeamCount(0);
                    for(int i=1;i<settings.PlayerCount;i++)
                        if (TeamCount(i) > maxPlayerCount)
                        {
                            maxPlayerCount = TeamCount(i);
                            maxPlayer = i;
                        }
                    return maxPlayer;
                }
                else
                {
                    int team = _boids[0].Team;
                    for (int i = 0; i < _boids.Count; i++)
                    {
                        if (_boids[i].Team != team)
                            return -1;
                    }
                    return team;
                }
            }
            return -1;
        }
        internal int TeamCount(int team) { return TeamCount(team, false); }
        /// <summary>
        /// Uses the counts cached by the last Update, unless there are none, the team is negative
        /// (grey), or forceInstant asks for a live count of the list.
        /// </summary>
        internal int TeamCount(int team,bool forceInstant)
        {
            if (teamCounts == null || team < 0 || forceInstant)
            {
                int count = 0;
                foreach (Boid boid in _boids)
                    if (boid.Team == team) count++;
                return count;
            }
            return teamCounts[team];
        }
        /// <summary>
        /// List order matches _boids, so each entry's index is the ID for SetBoidInfo and
        /// GetBoidInfo(int).
        /// </summary>
        internal List<Influence.BoidInfo> GetBoidInfo()
        {
            List<Influence.BoidInfo> rVal = new List<Influence.BoidInfo>();
            foreach (Boid _boid in _boids)
                rVal.Add(_boid.GetBoidInfo());
            return rVal;
        }
        /// <summary>
        /// The new boid shares this flock's _random, and distSquareds is cleared for the new count.
        /// </summary>
        internal void AddBoidFromInfo(Influence.BoidInfo boidInfo)
        {
            _boids.Add(new Boid(boidInfo, _random, settings));
            distSquareds = null;
        }
        internal void SetBoidInfo(int boidID, BoidInfo info, ParticleManager rings)
        {
            _boids[boidID].Set(info, rings);
        }
        internal BoidInfo GetBoidInfo(int p)
        {
            return _boids[p].GetBoidInfo();
        }
        internal void ClearBoids()
        {
            _boids.Clear();
            distSquareds = null;
        }
        internal void DrawMiniMap(SpriteBatch spriteBatch, Texture2D dot, Vector2 viewScale, float alpha)
        {
            foreach (Boid _boid in _boids)
                _boid.DrawMiniMap(spriteBatch, dot, viewScale, alpha);
        }

        internal GameSettings GetSettings()
        {
            return settings;
        }

        internal void AddBoid(Boid toAdd, ParticleManager pm)
        {
            _boids.Add(toAdd);
            if (pm != null) pm.AddParticle(new TargetRingParticle(toAdd, true));
            distSquareds = null;
        }

        /// <summary>
        /// True only when every colored boid belongs to team and at least one grey boid remains. A
        /// flock of only grey boids returns true for any team, and an empty flock returns false.
        /// </summary>
        internal bool CanVanquish(int team)
        {
            bool oneGreyBoid = false;
            foreach (Boid boid in _boids)
            {
                if (boid.Team != -1)
                {
                    if (boid.Team != team) return false;
                }
                else oneGreyBoid = true;
            }
            return oneGreyBoid;
        }

        /// <summary>
        /// Walks backwards so RemoveAt never shifts an element that has not been checked yet. Every
        /// reference to boid is removed, and its ring is cleared even if it was not in the list.
        /// </summary>
        internal void RemoveBoid(Boid boid)
        {
            for (int i = _boids.Count - 1; i >= 0; i--)
            {
                if (_boids[i] == boid)
                    _boids.RemoveAt(i);
            }
            boid.ClearRing();
            distSquareds = null;
        }

        /// <summary>
        /// Returns the live list; adding or removing boids through it does not clear distSquareds.
        /// </summary>
        internal List<Boid> GetBoids()
        {
            return _boids;
        }

        /// <summary>
        /// Advances _random by p draws and discards the values, so its next value is the one a
        /// fresh Random with the same seed would give after p draws.
        /// </summary>
        internal void BurnRandom(int p)
        {
            for (int i = 0; i < p; i++)
                _random.NextDouble();
        }

        /// <summary>
        /// Moves every boid, grey ones included, to team p through a BoidInfo round trip, so that
        /// Boid.Set receives the rings manager.
        /// </summary>
        internal void SetWinner(int p, ParticleManager rings)
        {
            for (int i = 0; i < _boids.Count; i++)
            {
                BoidInfo bi = GetBoidInfo(i);
                bi.Team = p;
                SetBoidInfo(i, bi,rings);
            }
        }
    }
}
