/*
 * Simulates and draws one ship in a wrapping 2D world, combining flocking, an influence contest
 * that can change the ship's team, optional AI or player steering, and network sync. Each frame
 * the caller passes the whole flock and a squared-distance matrix to Update. Update sums
 * separation, alignment and cohesion from neighbours, adds time to the influence of the side that
 * is the local majority, and captures the ship once an influence passes its resistance threshold.
 * It then caps speed, smooths heading and roll, moves and wraps the ship, and eases the drawn
 * position toward the true one after a correction from Set. GetBoidInfo and Set carry position,
 * velocity and team over the network, with team byte 255 read as -1 for an unowned ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Particles3D;
using NetworkStateManagement;
using NetworkStateManagement.Screens;
using System.Windows.Forms;
using NetworkStateManagement.Influence;

namespace Influence
{
    /// <summary>
    /// A team of -1 marks an unowned ship: it takes its colours from Flock.baseColor, always has
    /// ship type 0, and adopts its captor's ship type when it is first taken.
    /// </summary>
    class Boid
    {
        public GameSettings Settings { get; protected set; }

        /// <summary>
        /// Seconds over which the drawn position blends back onto the true position after Set;
        /// _syncTime counts down from this value.
        /// </summary>
        const float MaxSyncTime = 1f;
        /// <summary>
        /// Seconds a music-timed flash lasts; _musicFlashTime divided by this gives the 0..1 blend
        /// toward white or black used by the colour properties.
        /// </summary>
        const float MUSIC_FLASH_TIME = .5f;

        private Vector2 _position;
        private Vector2 _velocity;
        /// <summary>
        /// Drawn position, which can lag _position after a network correction; both move by the
        /// same velocity and wrap by the same amount each step, so the lag is kept until the sync
        /// blend removes it.
        /// </summary>
        private Vector2 _displayPosition;
        private float _syncTime;

        private int _team;
        /// <summary>
        /// Accumulated capture pressure, one slot per team, or per insignia in team play; a slot
        /// grows while that side is the local majority and decays otherwise.
        /// </summary>
        private float[] _influences;

        /// <summary>
        /// Neighbour radius for alignment, cohesion and influence; the squared forms (625 and
        /// 156.25) are compared with the squared distance matrix, so no square roots are needed.
        /// </summary>
        const float LONG_DIST = 25f;
        const float SEPARATION_DIST = 12.5f;
        const float LONG_DIST2 = LONG_DIST * LONG_DIST;
        const float SEP_DIST2 = SEPARATION_DIST * SEPARATION_DIST;
        /// <summary>
        /// Margin beyond the world edge before a ship wraps to the other side.
        /// </summary>
        const float BASE_SCALE = .125f;
        /// <summary>
        /// Upper length for each steering push: alignment, cohesion and the result of SteerTo.
        /// </summary>
        const float MAX_FORCE = .025f;
        const float MODEL_SCALE = .06f;

        private int _flockSize;
        private int _friendlyFlockSize;
        /// <summary>
        /// Indexed by the two-bit Resistance, Speed and Agility fields of _shipType, so each table
        /// needs exactly four entries for levels 0 to 3; RESISTANCE is the influence in seconds a
        /// side must exceed to capture.
        /// </summary>
        private readonly float[] RESISTANCE = new float[] { 1f, 2f, 3f, 4f };
        private readonly float[] SPEED = new float[] { 1f, 1.33f, 1.66f, 2f };
        private readonly float[] AGILITY = new float[] { 2f, 2.33f, 2.66f, 3f };

        private Random _random;

        private float _rotation;

        private Boid _target;
        private float _targetTimer;

        private float _roll;

        /// <summary>
        /// Rotates where AI target scans start in the flock list, so with AI levels below 5 the
        /// first candidate found varies between ships; it is rerolled only when the flock count
        /// changes.
        /// </summary>
        int _aiOffset;
        int _offsetFlockSize;

        float _musicFlashTime;
        int _musicFlashStep;
        bool _halfStep;
        bool _musicFlashed;
        private bool _firstMusicFlash;

        /// <summary>
        /// For each insignia, the team of the nearest ship wearing it; refreshed at the end of
        /// Update in team play and used by DrawTrail to turn an insignia index into a team.
        /// </summary>
        private int[] _nearestTeamByInsignia;

        /// <summary>
        /// Added to the AGILITY, SPEED and RESISTANCE table values wherever those are read.
        /// </summary>
        private float _agAdj;
        private float _spAdj;
        private float _rsAdj;

        private int _shipType;

        public int FlockSize
        {
            get { return _flockSize; }
        }

        public int FriendlyFlockSize
        {
            get { return _friendlyFlockSize; }
        }

        public int Team
        {
            get { return _team; }
        }

        public Vector2 Position
        {
            get { return _position; }
        }

        public Vector2 DisplayPosition
        {
            get { return _displayPosition; }
        }

        public Vector2 Velocity
        {
            get { return _velocity; }
        }

        /// <summary>
        /// Returns the internal array itself, so callers see the live values and any change they
        /// make alters this ship's state.
        /// </summary>
        public float[] Influences
        {
            get { return _influences; }
        }

        public int ShipType
        {
            get { return _shipType; }
        }

        /// <summary>
        /// Builds a ship from a network record; team byte 255 means unowned and becomes -1.
        /// </summary>
        public Boid(BoidInfo bi, Random random, GameSettings settings)
            : this(bi.Team == 255 ? -1 : bi.Team, bi.Position, bi.Velocity, random, settings)
        {
            
        }

        public Boid(int team, Vector2 position, Vector2 velocity, Random random, GameSettings settings)
        {
            Settings = settings;
            _random = random;
            _team = team;
            _shipType = -1;

            // Must be set before the velocity is scaled, since the Speed property reads _shipType;
            // owned ships take their team's configured type from Settings.teamShips.
            _shipType = team >= 0 ? Settings.teamShips[team] : 0;

            _position = position;
            _velocity = velocity;

            // Only the direction of the given velocity is kept. It is then rescaled to the base
            // speed: (3,4) at speed level 2 becomes (0.6,0.8) times 1.66, about (0.996,1.328). A
            // zero vector is left at zero, since normalising it would divide by zero.
            if (_velocity != Vector2.Zero)
                _velocity.Normalize();

            _velocity *= SPEED[Speed];

            // Slot count must cover every team number, or every insignia number in team play,
            // because Update writes capture pressure straight to those indices.
            _influences = new float[Settings.TeamPlay ? 17 : 8];
            _syncTime = 0f;
            
            _displayPosition = position;
            _rotation = (float)Math.Atan2(_velocity.Y, _velocity.X);

            _aiOffset = 0;
            // -1 matches no flock count, so the first AI scan always picks a fresh random offset.
            _offsetFlockSize = -1;

            _musicFlashStep = -1;
            _nearestTeamByInsignia = new int[17];
        }

        /// <summary>
        /// Maps world X to -1 at the left edge, 0 at the centre and 1 at the right; with world
        /// width 2000, X 1500 gives (1500-1000)/1000 = 0.5.
        /// </summary>
        public float GetGlobalPan()
        {
            return Math.Min(1, Math.Max((_position.X - Settings.WorldSize.X / 2f) / (Settings.WorldSize.X / 2f), -1));
        }

        /// <summary>
        /// Pan relative to the screen: -1 at its left edge, 1 at its right, clamped beyond. For a
        /// ship with X 600, a camera at X 0 and a screen 800 wide, this gives (600-0-400)/400 =
        /// 0.5. A ship left of the camera is measured as if it lay one world width further right,
        /// following the wrap.
        /// </summary>
        public float GetPan()
        {
            float pan = (_position.X - Settings.CameraPosition.X - Settings.ScreenSize.X / 2f) / (Settings.ScreenSize.X / 2f);

            if (_position.X < Settings.CameraPosition.X)
                pan = (_position.X + Settings.WorldSize.X - Settings.CameraPosition.X - Settings.ScreenSize.X / 2f) / (Settings.ScreenSize.X / 2f);

            return Math.Min(1, Math.Max(pan, -1));
        }

        /// <summary>
        /// Same transform order as DrawModel, without the bone transform. When the zoom is not 1, a
        /// ship past the camera's left or top bound by more than camBounds/Zoom plus the wrap
        /// margin is moved on by one world size, so it is drawn on the wrapped side.
        /// </summary>
        public Matrix GetWorld(Vector2 camBounds)
        {
            return Matrix.CreateScale(MODEL_SCALE) * 
                   Matrix.CreateRotationX(-MathHelper.PiOver2) *
                   Matrix.CreateRotationX(_roll * 4) *
                   Matrix.CreateRotationZ(_rotation) *
                   (Settings.Zoom == 1 ? 
                    Matrix.CreateTranslation(new Vector3(_displayPosition.X, _displayPosition.Y, 0)) :
                    Matrix.CreateTranslation(new Vector3(_displayPosition.X + (_position.X < Settings.CameraPosition.X - camBounds.X / Settings.Zoom - BASE_SCALE ? Settings.WorldSize.X : 0),
                                                         _displayPosition.Y + (_position.Y < Settings.CameraPosition.Y - camBounds.Y / Settings.Zoom - BASE_SCALE ? Settings.WorldSize.Y : 0), 0)));
        }

        /// <summary>
        /// One simulation step for this ship. distSquareds[me, i] must hold squared distances to
        /// every flock member with zero meaning itself. biggestFriendlyFlockByTeam is indexed by team and may hold
        /// nulls.
        /// </summary>
        internal void Update(float deltaInSec, List<Boid> flock, int me, float[,] distSquareds, ParticleManager pm, int[] teamCounts, Boid[] biggestFlockByTeam, Boid[] biggestFriendlyFlockByTeam, int[] insigniaCounts)
        {
            // Steering sums over neighbours. Each separation push is (this − other)/d², whose
            // length is 1/d, so a ship 5 units away pushes with length 0.2 and closer ships push
            // harder.
            Vector2 separation = Vector2.Zero;
            Vector2 alignment = Vector2.Zero;
            Vector2 cohesion = Vector2.Zero;

            int sepCount = 0;
            int alCount = 0;

            _friendlyFlockSize = 0;

            // Counts neighbours per side, with slot 0 for unowned ships and side+1 for the rest,
            // so there is one more slot than in _influences; GetRandomMax's result minus one maps
            // back to an influence index.
            int[] influenceMax = new int[Settings.TeamPlay ? 18 : 9];
        
            int neighborMax = 0;
            for (int i = 0; i < flock.Count;i++ )
            {
                var b = flock[i];
                var distSquared = distSquareds[me, i];

                // The summary states that a zero squared distance marks this ship itself, so zero
                // entries are skipped; another ship at exactly the same point is skipped as well.
                if (distSquared > 0)
                {
                    if (distSquared < SEP_DIST2)
                    {
                        separation += (_position - b._position) / distSquared;                      
                        sepCount++;
                    }
                    
                    if (distSquared < LONG_DIST2)
                    {
                        alignment += b._velocity;
                        alCount++;
                        cohesion += b._position;
                        // In team play a neighbour counts for its team's insignia, otherwise for
                        // its team; unowned neighbours always go to slot 0.
                        influenceMax[Settings.TeamPlay ? b._team < 0 ? 0 : Settings.teamInsignia[b._team] + 1 : (b._team + 1)]++;

                        // When this ship is unowned, other unowned neighbours count as friendly
                        // too, since both teams are -1.
                        if (b.Team == Team)
                            _friendlyFlockSize++;

                        neighborMax++;
                    }
                }

                // Scanning stops once more than 150 neighbours are found, which bounds the cost in
                // dense crowds; the sums then cover only the ships seen so far, in list order.
                if (neighborMax > 150)
                    break;
            }

            if (sepCount > 0)
            {
                separation /= sepCount;
            }
            if (alCount > 0)
            {
                alignment /= alCount;
                // The averaged neighbour velocity is used directly as a push, clipped to
                // MAX_FORCE.
                if (alignment.LengthSquared() > MAX_FORCE * MAX_FORCE)
                {
                    alignment.Normalize();
                    alignment *= MAX_FORCE;
                }

                // The neighbour centroid becomes a capped steer toward it, without wrap handling.
                cohesion /= alCount;
                cohesion = SteerTo(cohesion);
            }

            // Number of neighbours within LONG_DIST, not counting this ship; AI target choice and
            // the doubled steering below read it.
            _flockSize = alCount;

            // -1 means no side had a neighbour, or the unowned slot won; then no slot gains this
            // frame.
            int i2 = GetRandomMax(influenceMax) - 1;
            if (i2 >= 0)
                _influences[i2] += deltaInSec;

            for (int i = 0; i < _influences.Length; i++)
            {
                // Every other slot drains at 0.1 per second, so an influence of 2 takes 20 seconds
                // to empty.
                if (i != i2)
                    _influences[i] = Math.Max(_influences[i] - deltaInSec * .1f, 0);

                // Capture needs more than RESISTANCE plus _rsAdj seconds of pressure: just over 1
                // second at resistance level 0, just over 4 at level 3. Pressure from the ship's
                // own side never captures it.
                if (_influences[i] > RESISTANCE[Resistance] + _rsAdj)
                {
                    bool capture = false;
                    if (Settings.TeamPlay)
                    {
                        if (_team < 0 || i != Settings.teamInsignia[_team])
                            capture = true;
                    }
                    else
                    {
                        if (i != Team)
                            capture = true;
                    }

                    if (capture)
                    {
                        bool wasNoTeam = _team == -1;

                        if (Settings.TeamPlay)
                        {
                            // In team play the slot is an insignia, so the new team is taken from
                            // the nearest ship wearing it.
                            _team = GetNearestBoidOfInsignia(i, flock, me, distSquareds)._team;
                        }
                        else
                        {
                            _team = i;
                        }

                        if (_team == Settings.ActiveTeam)
                            FCOptions.BoidsOvertaken++;

                        // Only an unowned ship adopts the captor's ship type; an owned ship keeps
                        // its own type when it changes sides.
                        if (wasNoTeam)
                            _shipType = Settings.teamShips[_team];

                        if (Settings.Music != null)
                        {
                            // ReportCapture returns a music step; a fractional part marks the half
                            // step, and both choose when this ship's colour flash happens.
                            float step = Settings.Music.ReportCapture(_team, this);
                            _musicFlashStep = (int)step;
                            _halfStep = step != Math.Truncate(step);
                            // The first time the music reaches the reported step no flash is
                            // started; each later arrival at that step flashes once.
                            _firstMusicFlash = true;
                        }

                        // Every slot restarts at zero after a capture, including the one that won.
                        for (int ii = 0; ii < _influences.Length; ii++)
                            _influences[ii] = 0;

                        // Both breaks end the influence loop, so at most one capture happens per
                        // update.
                        if (_team == -1 || pm == null)
                            break;

                        pm.AddParticle(new TargetRingParticle(this, false, _musicFlashStep, _halfStep));
                        break;
                    }                    
                }
            }

            if (_team == -1)
                _shipType = 0;

            // Separation counts twice as much as alignment and cohesion.
            _velocity += 2 * separation + alignment + cohesion;
                
            if (Settings.IsPlayerControlled(_team))
            {
                // Player ships steer toward the player's target and always take the wrapped
                // shortest path when zoomed. The push is doubled when exactly one other ship is
                // nearby, then scaled by agility: 2 at level 0, 3 at level 3.
                _velocity += SteerTo(Settings.GetTarget(_team), Settings.GetZoomed(_team)) * (_flockSize == 1 ? 2 : 1) * (AGILITY[Agility] + _agAdj);        
            }
            else if (_team >= 0 && Settings.AILevel > 1 && teamCounts[_team] < flock.Count)
            {
                // AI steering runs only at AI level 2 and up, and only while the ship's team, or
                // in team play its insignia, does not yet hold the whole flock.
                if (!Settings.TeamPlay || insigniaCounts == null || insigniaCounts[Settings.teamInsignia[Team]] < flock.Count)
                {
                    // A new target is chosen when there is none, on every frame below AI level 5,
                    // when the target has joined this team, or after more than 5 seconds on one
                    // target.
                    if (_target == null || Settings.AILevel < 5 || _target.Team == Team || _targetTimer > 5)
                    {
                        _targetTimer = 0f;

                        bool foundTarget = false;

                        List<float> distances = new List<float>();
                        List<Boid> potentialTargets = new List<Boid>();

                        if (_offsetFlockSize != flock.Count)
                        {
                            _aiOffset = _random.Next(flock.Count);
                            _offsetFlockSize = flock.Count;
                        }

                        for (int jk = 0; jk < flock.Count; jk++)
                        {
                            // Scans start at the random offset and wrap around the list, and the
                            // same rotated index is used to read the distance matrix.
                            Boid b = flock[(jk + _aiOffset) % flock.Count];

                            bool isEnemy = false;
                            if (Settings.TeamPlay)
                            {
                                if (b.Team < 0)
                                    isEnemy = true;
                                else
                                    isEnemy = Settings.teamInsignia[_team] != Settings.teamInsignia[b._team];
                            }
                            else
                            {
                                isEnemy = (b._team != _team);
                            }

                            if (isEnemy)
                            {
                                float distSqrd = distSquareds[me, (jk + _aiOffset) % flock.Count];

                                // Only enemies beyond neighbour range are candidates; nearer ones
                                // already add influence through the loop above.
                                if (distSqrd > LONG_DIST2)
                                {
                                    // Candidates are enemies whose own neighbour count is no
                                    // larger than this ship's; below level 5 the whole neighbour
                                    // count can be compared, otherwise only friendly neighbours
                                    // count.
                                    if (((b._flockSize <= _flockSize && Settings.AILevel < 5) || (b._flockSize <= _friendlyFlockSize)))
                                    {
                                        distances.Add(distSqrd);
                                        potentialTargets.Add(b);
                                        foundTarget = true;
                                    }
                                }
                            }
                        }

                        // At AI level 3 and up, a ship with no enemy to chase heads for a distant
                        // ship of its own team instead.
                        if (!foundTarget && Settings.AILevel > 2)
                        {
                            for (int jk = 0; jk < flock.Count; jk++)
                            {
                                Boid b = flock[(jk + _aiOffset) % flock.Count];
                                if (b._team == _team)
                                {
                                    float distSqrd = distSquareds[me, (jk + _aiOffset) % flock.Count];

                                    if (distSqrd > LONG_DIST2)
                                    {
                                        distances.Add(distSqrd);
                                        potentialTargets.Add(b);
                                        foundTarget = true;
                                    }
                                }
                            }
                        }

                        if (foundTarget)
                        {
                            int jq = 0;
                            // At AI level 5 and up the nearest candidate wins; below that the
                            // first found in rotated order is taken.
                            if (Settings.AILevel > 4)
                            {
                                for (int jk = 1; jk < distances.Count; jk++)
                                {
                                    if (distances[jk] < distances[jq])
                                        jq = jk;
                                }
                            }

                            _target = potentialTargets[jq];

                            // Above level 5, if another team's leading group has more friendly
                            // neighbours than this ship's, the ship rallies to its own team's
                            // entry in biggestFriendlyFlockByTeam.
                            if (Settings.AILevel > 5 && teamCounts[Team] < flock.Count)
                            {
                                // The entry for this ship's own team may be null, leaving _target
                                // null; the null check below then skips AI steering this frame.
                                for (int jk = 0; jk < Settings.PlayerCount; jk++)
                                {
                                    if (jk != Team)
                                    {
                                        var b = biggestFriendlyFlockByTeam[jk];

                                        if (b != null)
                                        {
                                            var ffs = b._friendlyFlockSize;

                                            if (ffs > FriendlyFlockSize && ffs < teamCounts[Team])
                                            {
                                                _target = biggestFriendlyFlockByTeam[Team];
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The retarget timer only runs while an existing target is kept.
                        _targetTimer += deltaInSec;
                    }

                    if (_target != null)
                    {
                        // From AI level 4 the steer follows the wrapped shortest path to the
                        // target.
                        _velocity += SteerTo(_target._position, Settings.AILevel > 3) * (_flockSize == 1 ? 2 : 1) * (AGILITY[Agility] + _agAdj);
                    }
                }
            }

            // Caps speed at the table value plus _spAdj; steering above can only raise speed up to
            // this limit.
            if (_velocity.LengthSquared() > (SPEED[Speed] + _spAdj) * (SPEED[Speed] + _spAdj))
            {
                _velocity.Normalize();
                _velocity *= SPEED[Speed] + _spAdj;
            }

            float ta = (float)Math.Atan2(_velocity.Y, _velocity.X);

            // A gap above pi means the heading crossed the ±pi seam of Atan2; the rotation then
            // snaps to the new heading instead of blending the long way round, and roll keeps its
            // last value.
            if (Math.Abs(_rotation - ta) > Math.PI)
            {
                _rotation = ta;
            }
            else
            {
                // Roll low-pass filters the turn rate, and the model is banked by four times roll.
                _roll = .9f * _roll + .1f * (ta - _rotation);

                float absRoll = Math.Abs(_roll * 4);
                // Once the bank would exceed pi/2, roll is reset to ±pi/8, giving a bank of
                // exactly pi/2; roll 0.5 gives bank 2.0, so roll becomes about 0.393.
                if (absRoll > MathHelper.PiOver2)
                    _roll = Math.Sign(_roll) * MathHelper.PiOver4 / 2f;

                // The heading moves 30% of the way to the velocity direction each step.
                _rotation = .7f * _rotation + .3f * ta;
            }

            _position += _velocity;
            _displayPosition += _velocity;
            
            // Wraps with a margin: in a world 1000 wide, X −0.2 becomes −0.2 + 1000.125 = 999.925.
            // The drawn position shifts by the same amount so its offset from the true position is
            // kept.
            if (_position.X < -BASE_SCALE)
            {
                _position.X += Settings.WorldSize.X + BASE_SCALE;
                _displayPosition.X += Settings.WorldSize.X + BASE_SCALE;
            }

            if (_position.X > Settings.WorldSize.X + BASE_SCALE)
            {
                _position.X -= Settings.WorldSize.X + BASE_SCALE;
                _displayPosition.X -= Settings.WorldSize.X + BASE_SCALE;
            }

            if (_position.Y < -BASE_SCALE)
            {
                _position.Y += Settings.WorldSize.Y + BASE_SCALE;
                _displayPosition.Y += Settings.WorldSize.Y + BASE_SCALE;
            }

            if (_position.Y > Settings.WorldSize.Y + BASE_SCALE)
            {
                _position.Y -= Settings.WorldSize.Y + BASE_SCALE;
                _displayPosition.Y -= Settings.WorldSize.Y + BASE_SCALE;
            }

            // Each frame the remaining offset is scaled by the fraction of sync time left, so it
            // shrinks faster than linearly and is gone once the timer runs out.
            if (_syncTime > 0)
            {
                _syncTime -= deltaInSec;
                _displayPosition = _position + (_displayPosition - _position) * _syncTime / MaxSyncTime;
            }
            else
            {
                _displayPosition = _position;
                _syncTime = 0f;
            }

            if (_musicFlashTime > 0)
            {
                _musicFlashTime -= deltaInSec;
            }
            else
            {
                _musicFlashTime = 0f;
            }

            // A flash fires when the music is on this ship's capture step; on a half step, the
            // half step must have been played as well.
            if (Settings.Music != null && Settings.Music.CurrentStep == _musicFlashStep && 
                (!_halfStep || Settings.Music.PlayedHalfStep))
            {
                if (_firstMusicFlash)
                {
                    _firstMusicFlash = false;
                    _musicFlashed = true;
                }

                if (!_musicFlashed)
                {
                    _musicFlashed = true;
                    _musicFlashTime = MUSIC_FLASH_TIME;
                }
            }
            else
            {
                _musicFlashed = false; 
            }

            if (Settings.TeamPlay)
            {
                for (int jk = 0; jk < Settings.PlayerCount; jk++)
                {
                    var b = GetNearestBoidOfInsignia(Settings.teamInsignia[jk], flock, me, distSquareds);
                    // With no ship of that insignia, the entry falls back to this ship's own team.
                    _nearestTeamByInsignia[Settings.teamInsignia[jk]] = b != null ? b.Team : this.Team;
                }
            }
        }

        /// <summary>
        /// Counts the ships in the flock whose team equals i.
        /// </summary>
        private int TeamCount(int i, List<Boid> flock)
        {
            int cc = 0;

            foreach (var b in flock)
            {
                if (b.Team == i) cc++;
            }

            return cc;
        }

        /// <summary>
        /// Nearest other owned ship with the given insignia, by the squared distance matrix;
        /// returns null if none, and on ties keeps the first in list order.
        /// </summary>
        private Boid GetNearestBoidOfInsignia(int insignia, List<Boid> flock, int me, float[,] distSquareds)
        {
            float dist = -1;

            Boid nearest = null;
            for (int j = 0; j < flock.Count; j++)
            {
                var b = flock[j];
                if (j != me && b._team >= 0 && Settings.teamInsignia[b._team] == insignia)
                {
                    float thisDist = distSquareds[me, j];
                    if (dist < 0 || dist > thisDist)
                    {
                        dist = thisDist;
                        nearest = b;
                    }
                }
            }

            return nearest;
        }

        private Vector2 SteerTo(Vector2 target)
        {
            return SteerTo(target, false);
        }

        /// <summary>
        /// Returns a push that turns the current velocity toward full speed aimed at the target,
        /// clipped to MAX_FORCE, and zero when the target is exactly here. With wrap set, each axis
        /// takes the shorter way round the world: from X 10 toward X 990 in a world 1000 wide, the
        /// target becomes X −10.
        /// </summary>
        private Vector2 SteerTo(Vector2 target, bool wrap)
        {
            Vector2 dest = target;

            if (wrap)
            {
                if (Math.Abs(dest.X - _position.X) > Settings.WorldSize.X / 2f)
                {
                    if (dest.X > _position.X)
                        dest.X -= Settings.WorldSize.X;
                    else
                        dest.X += Settings.WorldSize.X;
                }

                if (Math.Abs(dest.Y - _position.Y) > Settings.WorldSize.Y / 2f)
                {
                    if (dest.Y > _position.Y)
                        dest.Y -= Settings.WorldSize.Y;
                    else
                        dest.Y += Settings.WorldSize.Y;
                }
            }

            dest -= _position;

            if (dest != Vector2.Zero)
            {
                dest.Normalize();
                dest *= SPEED[Speed] + _spAdj;
                dest -= _velocity;

                if (dest.LengthSquared() > MAX_FORCE * MAX_FORCE)
                {
                    dest.Normalize();
                    dest *= MAX_FORCE;
                }
            }

            return dest;
        }

        /// <summary>
        /// Returns the index of the largest count, needing at least 1. An equal count replaces the
        /// current best on a coin flip, so with three tied entries the last wins half the time. All
        /// zeros return 0.
        /// </summary>
        private int GetRandomMax(int[] arr)
        {
            int key = 1;
            int max = 0;

            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] > key || arr[i] == key && _random.Next(2) == 0)
                {
                    max = i;
                    key = arr[i];
                }
            }

            return max;
        }

        /// <summary>
        /// Blends the team colour toward white on a dark background, or black otherwise, by the
        /// fraction of flash time left; 0.25 s left of 0.5 gives a 50% blend.
        /// </summary>
        public Vector4 PrimaryColor
        {
            get
            {
                return Vector4.Lerp((_team < 0 ? Flock.baseColor : Settings.teamColors[_team]).ToVector4(), FCOptions.DarkBG ? Vector4.One : Vector4.Zero, _musicFlashTime / MUSIC_FLASH_TIME);
            }
        }

        public Vector4 SecondaryColor
        {
            get
            {
                return Vector4.Lerp((_team < 0 ? Flock.baseColor : Settings.secondaryColors[_team]).ToVector4(), FCOptions.DarkBG ? Vector4.One : Vector4.Zero, _musicFlashTime / MUSIC_FLASH_TIME);
            }
        }

        public Vector4 TertiaryColor
        {
            get
            {
                return Vector4.Lerp((_team < 0 ? Flock.baseColor : Settings.tertiaryColors[_team]).ToVector4(), FCOptions.DarkBG ? Vector4.One : Vector4.Zero, _musicFlashTime / MUSIC_FLASH_TIME);
            }
        }

        public float Alpha
        {
            get
            {
                // Half the colour's own alpha, scaled to 0..1.
                return (_team < 0 ? Flock.baseColor.A : Settings.teamColors[_team].A) / 255f / 2f;
            }
        }

        public byte Insignia
        {
            get
            {
                if (_team >= 0)
                    return Settings.teamInsignia[_team];
                return 0;
            }
        }

        /// <summary>
        /// _shipType packs three levels: bits 0–1 agility, 2–3 resistance, 4–5 speed. Type 39
        /// (binary 100111) gives agility 3, resistance 1 and speed 2.
        /// </summary>
        public int Agility
        {
            get
            {
                return _shipType & 3;
            }
        }

        public int Resistance
        {
            get
            {
                return (_shipType & 12) >> 2;
            }
        }

        public int Speed
        {
            get
            {
                return (_shipType & 48) >> 4;
            }
        }

        /// <summary>
        /// Draws the core model, then one model for each nonzero upgrade; those arrays are indexed
        /// by level minus one.
        /// </summary>
        internal void Draw(SpriteBatch spriteBatch)
        {
            DrawModel(Flock.core);
            if (Agility > 0)
                DrawModel(Flock.agility[Agility - 1]);
            if (Resistance > 0)
                DrawModel(Flock.resistance[Resistance - 1]);
            if (Speed > 0)
                DrawModel(Flock.speed[Speed - 1]);
        }

        private void DrawModel(Model myModel)
        {
            Matrix[] transforms = new Matrix[myModel.Bones.Count];
            myModel.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // ComplexEffect is set up again for each effect, since each mesh draw uses
                    // whatever state it holds last.
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();

                    ComplexEffect.Alpha = (_team < 0 ? Flock.baseColor.A : Settings.teamColors[_team].A) / 255f / 2f;
                    ComplexEffect.PrimaryColor = Vector3.Lerp((_team < 0 ? Flock.baseColor : Settings.teamColors[_team]).ToVector3(), FCOptions.DarkBG ? Vector3.One : Vector3.Zero, _musicFlashTime / MUSIC_FLASH_TIME);
                    ComplexEffect.SecondaryColor = Vector3.Lerp((_team < 0 ? Flock.baseColor : Settings.secondaryColors[_team]).ToVector3(), FCOptions.DarkBG ? Vector3.One : Vector3.Zero, _musicFlashTime / MUSIC_FLASH_TIME);
                    ComplexEffect.TertiaryColor = Vector3.Lerp((_team < 0 ? Flock.baseColor : Settings.tertiaryColors[_team]).ToVector3(), FCOptions.DarkBG ? Vector3.One : Vector3.Zero, _musicFlashTime / MUSIC_FLASH_TIME);

                    // Bone transform first, then scale, a −90° tilt about X to lay the model flat,
                    // the bank, the heading and the move to the drawn position; unlike GetWorld,
                    // no wrap offset is added.
                    ComplexEffect.World = transforms[mesh.ParentBone.Index] *
                                              Matrix.CreateScale(MODEL_SCALE) *
                                              Matrix.CreateRotationX(-MathHelper.PiOver2) *
                                              Matrix.CreateRotationX(_roll * 4) *
                                              Matrix.CreateRotationZ(_rotation) *
                                              Matrix.CreateTranslation(new Vector3(_displayPosition.X, _displayPosition.Y, 0));

                    ComplexEffect.View = Settings.view;
                    ComplexEffect.Projection = Settings.projection;
                    ComplexEffect.CameraPosition = Settings.Camera;
                    // Unowned ships use texture 0; owned ships use the texture for their team's
                    // insignia.
                    if (_team >= 0)
                        ComplexEffect.Texture = Flock.textures[Settings.teamInsignia[_team]];
                    else
                        ComplexEffect.Texture = Flock.textures[0];
                }

                mesh.Draw();
            }
        }

        internal void DrawTrail(BoidParticleManager ps)
        {
            float infl = 0, inflScnd = 0;
            int teamHighestInfl = -1, teamSecondInfl = -1;

            // Scans for the strongest pressure from other sides; the ship's own slot, its team or
            // its insignia, is skipped.
            for (int i = 0; i < _influences.Length; i++)
            {
                bool sk = true;

                if (Settings.TeamPlay)
                    sk = Insignia != i;
                else
                    sk = Team != i;

                if (sk)
                {
                    if (_influences[i] > infl)
                    {
                        inflScnd = infl;
                        teamSecondInfl = teamHighestInfl;
                        teamHighestInfl = i;
                        infl = _influences[i];
                    }
                }
            }

            if (Settings.TeamPlay)
            {
                // In team play the winning slots are insignias, so they are mapped to the nearest
                // team of that insignia to pick a trail colour.
                if (teamHighestInfl >= 0)
                    teamHighestInfl = _nearestTeamByInsignia[teamHighestInfl];

                if (teamSecondInfl >= 0)
                    teamSecondInfl = _nearestTeamByInsignia[teamSecondInfl];
            }

            // Four copies at offsets 0, one world width, one world height and both, so the trail
            // shows across the wrap seams. Influence is sent as a fraction of the capture
            // threshold: 1.5 of 2 gives 0.75.
            ps.AddParticle(new Vector3(_displayPosition.X, _displayPosition.Y, 0f), _team, Speed, _rotation + MathHelper.PiOver2, teamHighestInfl, infl / (RESISTANCE[Resistance] + _rsAdj), teamSecondInfl, inflScnd / (RESISTANCE[Resistance] + _rsAdj));
            ps.AddParticle(new Vector3(_displayPosition.X + Settings.WorldSize.X, _displayPosition.Y, 0f), _team, Speed, _rotation + MathHelper.PiOver2, teamHighestInfl, infl / (RESISTANCE[Resistance] + _rsAdj), teamSecondInfl, inflScnd / (RESISTANCE[Resistance] + _rsAdj));
            ps.AddParticle(new Vector3(_displayPosition.X, _displayPosition.Y + Settings.WorldSize.Y, 0f), _team, Speed, _rotation + MathHelper.PiOver2, teamHighestInfl, infl / (RESISTANCE[Resistance] + _rsAdj), teamSecondInfl, inflScnd / (RESISTANCE[Resistance] + _rsAdj));
            ps.AddParticle(new Vector3(_displayPosition.X + Settings.WorldSize.X, _displayPosition.Y + Settings.WorldSize.Y, 0f), _team, Speed, _rotation + MathHelper.PiOver2, teamHighestInfl, infl / (RESISTANCE[Resistance] + _rsAdj), teamSecondInfl, inflScnd / (RESISTANCE[Resistance] + _rsAdj));
        }

        /// <summary>
        /// Network record holding the true position, not the drawn one; Set is the receiving side.
        /// </summary>
        internal BoidInfo GetBoidInfo()
        {
            return new BoidInfo()
            {
                Position = _position,
                Velocity = _velocity,
                Team = _team,
            };
        }

        internal void Set(BoidInfo info, ParticleManager pm)
        {
            _position = info.Position;

            // A jump over √5000 ≈ 70.7 units moves the drawn position at once; a smaller one keeps
            // the old drawn position and restarts the sync blend.
            if ((_displayPosition - _position).LengthSquared() > 5000f)
                _displayPosition = _position;
            else
                _syncTime = MaxSyncTime;

            _velocity = info.Velocity;

            // Only a changed team triggers the capture effects, the overtaken count, the music
            // report and the influence reset, so repeating an update changes nothing.
            if ((info.Team == 255 ? -1 : info.Team) != _team)
            {
                // As in a local capture, only a ship that was unowned adopts the new team's ship
                // type.
                if (info.Team != 255 && _team == -1)
                    _shipType = Settings.teamShips[info.Team];

                _team = info.Team == 255 ? -1 : info.Team;

                if (_team != -1 && pm != null)
                {
                    pm.AddParticle(new TargetRingParticle(this, false));
                }

                if (_team == Settings.ActiveTeam)
                    FCOptions.BoidsOvertaken++;

                if (Settings.Music != null)
                    Settings.Music.ReportCapture(info.Team == 255 ? -1 : info.Team, this);

                for (int i = 0; i < _influences.Length; i++)
                {
                    _influences[i] = 0f;
                }
            }

            if (_team == -1)
                _shipType = 0;
        }

        /// <summary>
        /// Marks ships outside the view on the minimap edge. The position is first wrapped to
        /// within half a world of the screen centre, then turned into an offset from the view
        /// centre. Ships inside the view draw nothing.
        /// </summary>
        internal void DrawMiniMap(SpriteBatch spriteBatch, Texture2D dot, Vector2 viewScale, float fadeAlpha)
        {
            var cr = Settings.CameraPosition + Settings.ScreenSize / 2f;

            var v = _position;

            if (v.X > cr.X + Settings.WorldSize.X / 2f)
                v.X -= Settings.WorldSize.X;
            if (v.X < cr.X - Settings.WorldSize.X / 2f)
                v.X += Settings.WorldSize.X;
            if (v.Y > cr.Y + Settings.WorldSize.Y / 2f)
                v.Y -= Settings.WorldSize.Y;
            if (v.Y < cr.Y - Settings.WorldSize.Y / 2f)
                v.Y += Settings.WorldSize.Y;

            v = (v - Settings.CameraPosition) * Settings.Zoom * viewScale;

            var csz = viewScale * Settings.WorldSize / 2;
            var v2 = v - csz;
            v2 /= viewScale;

            if (Math.Abs(v2.X) > csz.X || Math.Abs(v2.Y) > csz.Y)
            {
                // Unowned ships start at half alpha, and each clamped axis fades the dot further
                // by how far past the edge it lies: twice the half-size gives half alpha.
                float alpha = fadeAlpha * (_team < 0 ? .5f : 1f);

                if (Math.Abs(v2.X) > csz.X)
                {
                    alpha *= csz.X / Math.Abs(v2.X);
                    v2.X = csz.X * Math.Sign(v2.X);
                }
                if (Math.Abs(v2.Y) > csz.Y)
                {
                    alpha *= csz.Y / Math.Abs(v2.Y);
                    v2.Y = csz.Y * Math.Sign(v2.Y);
                }

                v = csz + v2;

                spriteBatch.Draw(dot, v - new Vector2(dot.Width, dot.Height) / 2f, (_team < 0 ? Flock.baseColor : Settings.teamColors[_team]) * alpha);
            }
        }

        /// <summary>
        /// Takes the raw packed value; the Agility, Resistance and Speed properties decode it.
        /// </summary>
        internal void SetShipType(int type)
        {
            _shipType = type;
        }

        /// <summary>
        /// Set once the ship leaves its flock, so that its rings die with it.
        /// </summary>
        internal bool RingCleared { get; private set; }

        internal void ClearRing()
        {
            RingCleared = true;
        }
    }
}
